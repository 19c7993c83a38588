using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <summary>
    /// Writes text and integer operands of inline content operators to a stream.
    /// </summary>
    internal static class PdfStreamWriteExtensions
    {
        /// <summary>
        /// Writes a string, one byte per character.
        /// </summary>
        internal static void Write(this Stream stream, string text)
        {
            PluginSite.WriteString(stream, text);
        }

        /// <summary>
        /// Writes integers, each followed by a space.
        /// </summary>
        internal static void Write(this Stream stream, long[] values)
        {
            PluginSite.WriteIntegers(stream, values);
        }
    }
}
