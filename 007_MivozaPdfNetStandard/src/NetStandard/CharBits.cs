namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Byte values the content-stream parser tests for.
    /// </summary>
    internal static class CharBits
    {
        internal const byte LF = 0x0A;
        internal const byte CR = 0x0D;
        internal const byte Space = 0x20;
    }
}
