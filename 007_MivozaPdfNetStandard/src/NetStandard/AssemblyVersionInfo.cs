using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Assembly information class.
    /// </summary>
    internal class AssemblyVersionInfo
    {
        /// <summary>
        /// Assembly file version string.
        /// </summary>
        internal const string FileVersion = "8.4.0.1";
        internal const string ProductVersion = "8.4.0";
        private const string AssemblyVersion = "8.4.0";
    }
} // Mivoza.Pdf.NetStandard
