/*
 * Lists preferred display units in blocks of a hundred: lengths from 1, areas from 101 and angles
 * from 201.
 */
namespace Mivoza.Pdf.Spatial
{
    public enum PdfPreferredDisplayUnit
    {
        Metre = 1,
        Kilometre = 2,
        Foot = 3,
        USFoot = 4,
        Mile = 5,
        NauticalMile = 6,
        SquareMetre = 101,
        Hectare = 102,
        SquareKilometre = 103,
        SquareUSFoot = 104,
        Acre = 105,
        SquareMile = 106,
        Degree = 201,
        Grad = 202
    }
}
