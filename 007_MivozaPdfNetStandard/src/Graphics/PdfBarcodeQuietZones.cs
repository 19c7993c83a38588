namespace Mivoza.Pdf.Graphics {

    /// <summary>
    /// This class stores barcode quiet zones.
    /// </summary>
    public class PdfBarcodeQuietZones {
        
        /// <summary>
        /// This value represents left quiet zone.
        /// </summary>
        private double left;

        /// <summary>
        /// This value represents right quiet zone.
        /// </summary>
        protected double right;

        /// <summary>
        /// This value represents top quiet zone.
        /// </summary>
        protected double top;

        /// <summary>
        /// This value represents bottom quiet zone.
        /// </summary>
        protected double bottom;

        /// <summary>
        /// Creates an instance of PdfBarcodeQuietZones class.
        /// </summary>
        public PdfBarcodeQuietZones() {
        }

        /// <summary>
        /// Gets or sets left quiet zone for the barcode. This is the quiet zone between left margin of
        /// barcode and quiet zone. The default value is 3 points.
        /// </summary>
        public double Left {
            get {
                return left;
            }
            set {
                // Stored exactly as given. No range check is made, so negative or non-finite
                // values are kept.
                left = value;
            }
        }

        /// <summary>
        /// Gets or sets right quiet zone for the barcode. This is the quiet zone between right margin of
        /// barcode and quiet zone. The default value is 3 points.
        /// </summary>
        public double Right {
            get {
                return right;
            }
            set {
                // Stored as given with no range check, like Left.
                right = value;
            }
        }

        /// <summary>
        /// Gets or sets top quiet zone for the barcode. This is the quiet zone between top margin of
        /// barcode and quiet zone. The default value is 3 points.
        /// </summary>
        public double Top {
            get {
                return top;
            }
            set {
                // Stored as given with no range check, like Left.
                top = value;
            }
        }

        /// <summary>
        /// Gets or sets bottom quiet zone for the barcode. This is the quiet zone between bottom margin of
        /// barcode and quiet zone. The default value is 3 points.
        /// </summary>
        public double Bottom {
            get {
                return bottom;
            }
            set {
                // Stored as given with no range check, like Left.
                bottom = value;
            }
        }
    }
}
