namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Byte values of the white-space characters the content parser tests after an inline image's ID operator.
    /// </summary>
    internal enum CharBits : byte
    {
        /// <summary>Line feed.</summary>
        LF = 0x0A,

        /// <summary>Carriage return.</summary>
        CR = 0x0D,

        /// <summary>Space.</summary>
        Space = 0x20
    }
}
