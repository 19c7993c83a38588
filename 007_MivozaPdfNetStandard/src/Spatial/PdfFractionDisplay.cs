/*
 * Lists four ways to display fractional values, numbered 0 to 3.
 */
using System;

namespace Mivoza.Pdf.Spatial
{
    public enum PdfFractionDisplay
    {
        Decimal = 0,
        Fraction = 1,
        Round = 2,
        Truncate = 3
    }
}
