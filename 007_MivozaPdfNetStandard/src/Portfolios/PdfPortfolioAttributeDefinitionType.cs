/*
 * Lists portfolio attribute types; the two negative values sit below the data types that start at
 * 0.
 */
using System;

namespace Mivoza.Pdf.Portfolios
{
    public enum PdfPortfolioAttributeDefinitionType
    {
        NoType = -2,
        Unknown = -1,
        String = 0,
        Date = 1,
        Number = 2,
        FileName = 3,
        Description = 4,
        ModDate = 5,
        CreationDate = 6,
        Size = 7
    }
}
