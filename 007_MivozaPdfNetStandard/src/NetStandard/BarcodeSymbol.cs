namespace Mivoza.Pdf.NetStandard {

    /// <summary>
    /// Barcode character whose bars and spaces are given as widths in X dimensions
    /// (Matrix 2 of 5, MSI Plessey, Pharmacode, PZN).
    /// </summary>
    internal class BarcodeSymbol : FileCollection {

        internal BarcodeSymbol(char symbol, int value, byte[] widths) :
            base(symbol, value, widths) {
        }

        /// <summary>
        /// Gets the widths of the bars and spaces, starting with a bar.
        /// </summary>
        internal byte[] Widths {
            get {
                return bars;
            }
        }
    }

    /// <summary>
    /// Postal barcode character: one entry per bar giving the bar's kind (height and position), with a unit space
    /// between bars (PLANET, POSTNET, RM4SCC, KIX). For RM4SCC the value packs the row (high byte) and column (low
    /// byte) used by the check digit.
    /// </summary>
    internal class PostalBarcodeSymbol : UnitBarcodeCharacter {

        internal PostalBarcodeSymbol(char symbol, int value, byte[] bars) :
            base(symbol, value, bars) {
        }
    }
}
