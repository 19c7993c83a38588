using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard {

    /// <summary>
    /// Drawing context of a barcode: the graphics it is drawn on, with the two primitives barcodes need.
    /// </summary>
    internal class DomainStream {

        private PdfGraphics graphics;

        internal DomainStream() {
        }

        /// <summary>
        /// Gets or sets the graphics the barcode is drawn on.
        /// </summary>
        internal PdfGraphics Graphics {
            get {
                return graphics;
            }
            set {
                graphics = value;
            }
        }

        /// <summary>
        /// Fills a rectangle (a bar or a background) with a colour.
        /// </summary>
        internal void FillRectangle(double x, double y, double width, double height, PdfColor color) {
            if (graphics == null || color == null || width <= 0 || height <= 0) {
                return;
            }

            graphics.DrawRectangle(new PdfBrush(color), x, y, width, height);
        }

        /// <summary>
        /// Draws the barcode text centred over the barcode width, at the top or the bottom of the barcode area,
        /// over a background box of the text's size (which hides the bars when the text is embedded in them).
        /// </summary>
        internal void DrawText(string text, PdfFont font, double left, double top, double width, double height,
            double textWidth, PdfStringVerticalAlign verticalAlign, PdfColor textColor, PdfColor backgroundColor) {
            if (graphics == null || font == null || string.IsNullOrEmpty(text)) {
                return;
            }

            double textHeight = font.Size;
            double textTop = verticalAlign == PdfStringVerticalAlign.Top ? top : top + height - textHeight;

            if (backgroundColor != null) {
                FillRectangle(left + (width - textWidth) / 2 - 1, textTop, textWidth + 2, textHeight, backgroundColor);
            }

            PdfStringAppearanceOptions appearance = new PdfStringAppearanceOptions();
            appearance.Font = font;
            appearance.Brush = new PdfBrush(textColor ?? new PdfRgbColor(0, 0, 0));

            PdfStringLayoutOptions layout = new PdfStringLayoutOptions();
            layout.X = left + width / 2;
            layout.Y = verticalAlign == PdfStringVerticalAlign.Top ? textTop : textTop + textHeight;
            layout.HorizontalAlign = PdfStringHorizontalAlign.Center;
            layout.VerticalAlign = verticalAlign;

            graphics.DrawString(text, appearance, layout);
        }

        /// <summary>
        /// Draws the barcode text aligned to the left, the centre or the right of the given box, at its top or bottom,
        /// over a background box of the text's size (EAN/UPC first digit, digit groups and check digit).
        /// </summary>
        internal void DrawText(string text, PdfFont font, double left, double top, double width, double height,
            double textWidth, PdfStringHorizontalAlign horizontalAlign, PdfStringVerticalAlign verticalAlign,
            PdfColor textColor, PdfColor backgroundColor) {
            if (graphics == null || font == null || string.IsNullOrEmpty(text)) {
                return;
            }

            double textHeight = font.Size;
            double textTop = verticalAlign == PdfStringVerticalAlign.Top ? top : top + height - textHeight;
            double textLeft = left + (width - textWidth) / 2;
            if (horizontalAlign == PdfStringHorizontalAlign.Left) {
                textLeft = left;
            } else if (horizontalAlign == PdfStringHorizontalAlign.Right) {
                textLeft = left + width - textWidth;
            }

            if (backgroundColor != null) {
                FillRectangle(textLeft - 1, textTop, textWidth + 2, textHeight, backgroundColor);
            }

            PdfStringAppearanceOptions appearance = new PdfStringAppearanceOptions();
            appearance.Font = font;
            appearance.Brush = new PdfBrush(textColor ?? new PdfRgbColor(0, 0, 0));

            PdfStringLayoutOptions layout = new PdfStringLayoutOptions();
            layout.X = textLeft;
            layout.Y = verticalAlign == PdfStringVerticalAlign.Top ? textTop : textTop + textHeight;
            layout.HorizontalAlign = PdfStringHorizontalAlign.Left;
            layout.VerticalAlign = verticalAlign;

            graphics.DrawString(text, appearance, layout);
        }
    }
}
