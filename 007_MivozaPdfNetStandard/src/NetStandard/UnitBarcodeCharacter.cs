namespace Mivoza.Pdf.NetStandard {
    internal class UnitBarcodeCharacter : FileCollection {
        internal UnitBarcodeCharacter() {
        }

        internal UnitBarcodeCharacter(char symbol, int value, byte[] bars) :
            base(symbol, value, bars) {
        }

        /// <summary>
        /// This method gets total size considering that each byte in the array represents one bar or one space.
        /// </summary>
        /// <returns></returns>
        internal override double GetTotalSize(double wideBarRatio) {
            double totalSize = 0;

            if (bars != null) {
                totalSize = 2 * bars.Length - 1;
            }

            return totalSize;
        }
    }

}
