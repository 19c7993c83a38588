/*
 * Lists portfolio display modes, from Details at 0 to Hidden at 2.
 */
namespace Mivoza.Pdf.Portfolios
{
    public enum PdfPortfolioDisplayMode
    {
        Details = 0,
        Tile = 1,
        Hidden = 2
    }
}
