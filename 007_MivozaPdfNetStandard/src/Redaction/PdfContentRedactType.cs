/*
 * Redaction targets as bit flags; Text | Image gives 3.
 */
using System;

namespace Mivoza.Pdf.Redaction
{
    [Flags]
    public enum PdfContentRedactType
    {
        Text = 0x0001,
        Image = 0x0002
    }
}
