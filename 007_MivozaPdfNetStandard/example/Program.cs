using System;
using System.IO;
using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;

namespace MivozaPdfExample
{
    /// <summary>
    /// Writes a one-page PDF the way SmartADMS draws a load ticket (App.CreatePDF/DrawPage): standard-font text,
    /// a line, a rectangle and a QR code. Usage: MivozaPdfExample &lt;output.pdf&gt;
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: MivozaPdfExample <output.pdf>");
                return 2;
            }

            var doc = new PdfFixedDocument();
            var page = doc.Pages.Add();
            page.Width = 144;  // 2 inches, as the ticket
            page.Height = 252; // 3 1/2 inches

            var font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 16);
            var small = new PdfStandardFont(PdfStandardFontFace.Helvetica, 8);
            var brush = new PdfBrush { Color = PdfRgbColor.Black };
            var whitebrush = new PdfBrush { Color = PdfRgbColor.White };
            var pen = new PdfPen(PdfRgbColor.Black, 20);

            // top border line with the title in white on it
            page.Graphics.DrawLine(pen, 0, 17, 144, 17);
            page.Graphics.DrawString("AlviTra",
                new PdfStringAppearanceOptions { Brush = whitebrush, Font = font },
                new PdfStringLayoutOptions { HorizontalAlign = PdfStringHorizontalAlign.Center, VerticalAlign = PdfStringVerticalAlign.Middle, X = 72, Y = 17 });

            // a framed block of ticket fields
            page.Graphics.DrawRectangle(new PdfPen(PdfRgbColor.Black, 1), 3, 40, 138, 40);
            string[,] fields = { { "Date", "12/10/2026 09:30:00 AM" }, { "Truck", "T-1042" }, { "Mat", "Vegetative" } };
            for (int i = 0; i < fields.GetLength(0); i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    page.Graphics.DrawString(fields[i, j], new PdfStringAppearanceOptions { Brush = brush, Font = small },
                        new PdfStringLayoutOptions { HorizontalAlign = PdfStringHorizontalAlign.Left, VerticalAlign = PdfStringVerticalAlign.Top, X = j == 0 ? 5 : 36, Y = 45 + 10 * i });
                }
            }

            // the ticket's QR code, centred at the bottom
            var barcode = new PdfQrBarcode();
            barcode.XDimension = 2;
            barcode.Data = "T-1042|Vegetative|12/10/2026 09:30:00";
            barcode.CharacterSet = PdfQrBarcodeCharacterSet.KanjiShiftJis;
            page.Graphics.DrawBarcode(barcode, page.Width / 2 - barcode.Width / 2, page.Height - 5 - barcode.Height);
            page.Graphics.CompressAndClose();

            using (var output = File.Create(args[0]))
            {
                doc.Save(output, doc.SecurityHandler);
            }
            Console.WriteLine("wrote " + args[0]);
            return 0;
        }
    }
}
