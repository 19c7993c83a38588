namespace Mivoza.Pdf.NetStandard {

    /// <summary>
    /// This class represents generic barcode character table.
    /// </summary>
    internal class FileCollection {
        protected char symbol;
        protected int value;
        protected byte[] bars;

        internal FileCollection() {
        }

        internal FileCollection(char symbol, int value, byte[] bars) {
            this.symbol = symbol;
            this.value = value;
            this.bars = bars;
        }

        /// <summary>
        /// Gets or sets keyboard code for the barcode character.
        /// </summary>
        internal char Symbol {
            get {
                return symbol;
            }
            set {
                symbol = value;
            }
        }

        /// <summary>
        /// Gets or sets index of the barcode character.
        /// </summary>
        internal int Value {
            get {
                return value;
            }
            set {
                this.value = value;
            }
        }

        /// <summary>
        /// Gets or sets bars in barcode character.
        /// </summary>
        internal byte[] Bars {
            get {
                return bars;
            }
            set {
                bars = value;
            }
        }

        /// <summary>
        /// This method gets total size considering that each byte in the array represents Xdimension.
        /// </summary>
        /// <returns></returns>
        internal virtual double GetTotalSize(double wideBarRatio) {
            double totalSize = 0;
            double defaultBarSize = 1;

            if (bars != null) {
                if (wideBarRatio == 1) {
                    for (int index = 0; index < bars.Length; index++) {
                        totalSize += bars[index];
                    }
                } else {
                    for (int index = 0; index < bars.Length; index++) {
                        if (bars[index] > 1) {
                            totalSize += (wideBarRatio * defaultBarSize);
                        } else {
                            totalSize += defaultBarSize;
                        }
                    }
                }
            }

            return totalSize;
        }
    }
}
