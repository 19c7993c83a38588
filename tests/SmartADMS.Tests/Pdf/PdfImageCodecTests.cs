using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Images embedded from PNG, JPEG and TIFF files, and image data decoded when extracted
    // (Flate with PNG predictors, LZW, CCITT Group 4, DCT, JBIG2).
    public class PdfImageCodecTests
    {
        // 16 x 8 RGB JPEG (baseline, 4:2:0) and its pixels as decoded by libjpeg (djpeg -nosmooth -dct float).
        private const string SmallJpeg = "/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDAAIBAQEBAQIBAQECAgICAgQDAgICAgUEBAMEBgUGBgYFBgYGBwkIBgcJBwYGCAsICQoKCgoKBggLDAsKDAkKCgr/2wBDAQICAgICAgUDAwUKBwYHCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgr/wAARCAAIABADASIAAhEBAxEB/8QAHwAAAQUBAQEBAQEAAAAAAAAAAAECAwQFBgcICQoL/8QAtRAAAgEDAwIEAwUFBAQAAAF9AQIDAAQRBRIhMUEGE1FhByJxFDKBkaEII0KxwRVS0fAkM2JyggkKFhcYGRolJicoKSo0NTY3ODk6Q0RFRkdISUpTVFVWV1hZWmNkZWZnaGlqc3R1dnd4eXqDhIWGh4iJipKTlJWWl5iZmqKjpKWmp6ipqrKztLW2t7i5usLDxMXGx8jJytLT1NXW19jZ2uHi4+Tl5ufo6erx8vP09fb3+Pn6/8QAHwEAAwEBAQEBAQEBAQAAAAAAAAECAwQFBgcICQoL/8QAtREAAgECBAQDBAcFBAQAAQJ3AAECAxEEBSExBhJBUQdhcRMiMoEIFEKRobHBCSMzUvAVYnLRChYkNOEl8RcYGRomJygpKjU2Nzg5OkNERUZHSElKU1RVVldYWVpjZGVmZ2hpanN0dXZ3eHl6goOEhYaHiImKkpOUlZaXmJmaoqOkpaanqKmqsrO0tba3uLm6wsPExcbHyMnK0tPU1dbX2Nna4uPk5ebn6Onq8vP09fb3+Pn6/9oADAMBAAIRAxEAPwDyTwT/AMEqT8n/ABTgH/bKvXvBP/BKn7n/ABTh/wC/VFFeR9MPxN4v/wBo/f8Afv8A5n5v9Fbxi48/cf7T27/5n//Z";
        private const string SmallJpegPixels = "AATsAQfvHQTPIAfSPwSsQgevYAWOYgeQfwRsggdvnwVOoghRvwUswggv3gUO4QgRERf/FBr/MBfiMxrlURa+VBnBchegdBmikRZ+kxiAsRdgtBpj0BY90xlA8Bcg8hkiAEfrAEntHUfNH0nPPUepQEqsXEeKXkmMfEZof0lrm0ZLnklOvEYov0kr20cL3koOD1j8Elv/LljeMVvhTli6UVu9blmccFuej1l7kVt9rllesVxhzlg60Vs97loe8FwgAITtAIfwHYXOIIjRPYWtQIiwXoaOYIiQfoZugIhwnYdOoIpRvYYswIkv3YcQ34kSEJf/Epn/MJjhM5vkUJjAU5vDcJigc5ujj5d/kpqCrphfsZtiz5g+0ptB7pgh8ZskAMbtAsjvH8bPIsnSP8WsQsivX8aOYciQf8VsgcdunsVOochRvsUqwcgt3sYO4MgQEtj/FNr/MdjhM9rjUde+VNrBcNefctmhkdd+lNqBsNdgs9pj0dg91NtA8Ngg89sj";

        // Embedded JBIG2 stream (page information, an arithmetic-coded symbol dictionary of 6 symbols, a text region
        // placing 14 of them, end of page) for a 120 x 40 page, and that page as 1-bit rows (1 is black), as jbig2dec reads it.
        private const string TextJbig2 = "AAAAADAAAQAAABMAAAB4AAAAKAAAAAAAAAAAAAAAAAAAAQAAAQAAAD8AAAP//f8C/v7+AAAABgAAAAZNQ/WLNxU/raOAUJnHpZBjlOie3Z2msnptIZxkW3516XTt7j2xbphExI1H/6wAAAACBiABAQAAACkAAAB4AAAAKAAAAAAAAAAAAAAAAAAADp8BUi9u3kKdocRsvW6Wx3//rAAAAAMxAAEAAAAA";
        private const string TextJbig2Page = "AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAADBhigABgAAAAAAAAAAAAGDBBgADAAAAAAAAAAAAAChQ5AIBTWAAAAAAAAAAAHjwaBED2WAAAAAAAAAAAGjRahvTRaAAAAAAAAAAAECBoEkyHUAAAAAAAAAAABgwsgBgwYAAAAAAAAAAAECBhGnCGQAAAAAAAAAAAECAkHPSHUAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAADWawA1g1gAAAAAAAAAAAGWyxBlhlgQQAAAAAAAAABaLRgWgWgYYAAAAAAAAAHU6kh1B1BJIAAAAAAAAAAYDAAGAGAAAAAAAAAAAAGQyGhkBkBpoAAAAAAAAAHU6nB1B1BxwAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA";

        // TextJbig2 with its text region's TRANSPOSED flag set, page and region 48 x 80, and that page as jbig2dec reads it.
        private const string TransposedJbig2 = "AAAAADAAAQAAABMAAAAwAAAAUAAAAAAAAAAAAAAAAAAAAQAAAQAAAD8AAAP//f8C/v7+AAAABgAAAAZNQ/WLNxU/raOAUJnHpZBjlOie3Z2msnptIZxkW3516XTt7j2xbphExI1H/6wAAAACBiABAQAAACkAAAAwAAAAUAAAAAAAAAAAAABAAAAADp8BUi9u3kKdocRsvW6Wx3//rAAAAAMxAAEAAAAA";
        private const string TransposedJbig2Page = "AAAAAAAAAAAAAAAAAAAAAAAAAAYAAawAAAwAAywAAAUAALQAAA8AA6gAAA0AADAAAAgAAyAAAAMAA6gAAAgAAAAAAAgAAawAAAAAAywAAAAAALQAAAAAA6gAAAYAADAAAAwAAyAAAAUAA6gAAA8AAAAAAA0AAAAAAAgAAIAAAAMAAMAAAAgAAkAAAAgAAAAAAAAAA0AAAAAAA4AAAAAAAAAAAAxQAAAAAAgwAAAAAAcgAAAAAANAAawAAAtQAywAAA0AALQAAAWQA6gAAAwgADAAAASAAyAAAAAAA6gAAAAAAAAAAAAAAAAAAAIAAAAAAAMAAAAAAAkAAawAAAAAAywAAA0AALQAAA4AA6gAAAAAADAAAAgAAyAAAAQAA6gAAA9AAAAAAATAAAAAAAGAAAAAAAcAAAAAAA9AAAAAAAAAAIAAAAAAAMAAAAYAAkAAAAwAAAAAAAUAA0AAAA8AA4AAAA0AAAAAAAgAAAAAAAMAAAAAAAgAAIAAAAgAAMAAAAAAAkAAAAawAAAAAAywA0AAAALQA4AAAA6gAAAAAADAAAAAAAyAAAAAAA6gAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA";

        // LZW strip written by libtiff for a 16 x 8 gray image whose pixel (x, y) is (17x + 5y) mod 256.
        private const string GrayLzw = "gAACIiGZEKpmO6ITKqXbMbruf4FCwnHBJLRrPiNTyvYDRcTzAgKDYsHpOL5wQKSUa0YrWc74BIPEAxIRTMh1QyXVC5ZTbdj9BwUEo2I5YNJ6RacVq+Z7geICCYZFQ7JhdNx/SChWTDajlewHDAeF5AKJiOaESqmW7IbLqfYMDojGhFKxnPCJTSrXjNbzvgQigIA=";

        private static PdfVisualImage ExtractSingleImage(PdfFixedDocument document)
        {
            var images = new PdfContentExtractor(PdfDocumentTests.Reload(document).Pages[0]).ExtractImages(true);
            return Assert.Single(images);
        }

        private static byte[] Samples(PdfVisualImage image)
        {
            var stream = new MemoryStream();
            image.ImageStream.Position = 0;
            image.ImageStream.CopyTo(stream);
            return stream.ToArray();
        }

        private static PdfVisualImage Embed(PdfImage image)
        {
            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawImage(image, 50, 50, 100, 50);
            return ExtractSingleImage(document);
        }

        // A one-page PDF whose page shows one image XObject with the given dictionary entries and stream data.
        private static PdfFixedDocument DocumentWithImage(string imageEntries, byte[] data)
        {
            var pdf = new MemoryStream();
            var offsets = new List<long>();
            void Write(string text) { var bytes = Encoding.ASCII.GetBytes(text); pdf.Write(bytes, 0, bytes.Length); }
            void Object(string body, byte[] stream = null)
            {
                offsets.Add(pdf.Position);
                Write(offsets.Count + " 0 obj\n" + body);
                if (stream != null)
                {
                    Write("\nstream\n");
                    pdf.Write(stream, 0, stream.Length);
                    Write("\nendstream");
                }

                Write("\nendobj\n");
            }

            byte[] content = Encoding.ASCII.GetBytes("q 100 0 0 50 50 50 cm /Im0 Do Q");
            Write("%PDF-1.5\n");
            Object("<< /Type /Catalog /Pages 2 0 R >>");
            Object("<< /Type /Pages /Kids [3 0 R] /Count 1 >>");
            Object("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Resources << /XObject << /Im0 4 0 R >> >> /Contents 5 0 R >>");
            Object("<< /Type /XObject /Subtype /Image " + imageEntries + " /Length " + data.Length + " >>", data);
            Object("<< /Length " + content.Length + " >>", content);
            long xref = pdf.Position;
            Write("xref\n0 6\n0000000000 65535 f \n");
            foreach (long offset in offsets)
            {
                Write(offset.ToString("D10") + " 00000 n \n");
            }

            Write("trailer\n<< /Size 6 /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            pdf.Position = 0;
            return new PdfFixedDocument(pdf);
        }

        private static byte[] Png(int width, int height, int bitDepth, int colorType, byte[] rows, byte[] palette = null, byte[] transparency = null)
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            void Chunk(string type, byte[] data)
            {
                var header = new byte[8];
                header[0] = (byte)(data.Length >> 24); header[1] = (byte)(data.Length >> 16); header[2] = (byte)(data.Length >> 8); header[3] = (byte)data.Length;
                Encoding.ASCII.GetBytes(type, 0, 4, header, 4);
                png.Write(header);
                png.Write(data);
                uint crc = Crc32(header.Skip(4).Concat(data).ToArray());
                png.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
            }

            Chunk("IHDR", new byte[] { 0, 0, 0, (byte)width, 0, 0, 0, (byte)height, (byte)bitDepth, (byte)colorType, 0, 0, 0 });
            if (palette != null) Chunk("PLTE", palette);
            if (transparency != null) Chunk("tRNS", transparency);
            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true)) zlib.Write(rows);
            Chunk("IDAT", compressed.ToArray());
            Chunk("IEND", new byte[0]);
            return png.ToArray();
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }

            return crc ^ 0xFFFFFFFF;
        }

        // Rows of a PNG as the encoder wrote them (filter type 0 on every row), without the filter bytes.
        private static byte[] PngRows(byte[] png, out int width, out int height, out int colorType)
        {
            width = height = colorType = 0;
            var idat = new MemoryStream();
            for (int p = 8; p < png.Length;)
            {
                int length = (png[p] << 24) | (png[p + 1] << 16) | (png[p + 2] << 8) | png[p + 3];
                string type = Encoding.ASCII.GetString(png, p + 4, 4);
                if (type == "IHDR")
                {
                    width = (png[p + 10] << 8) | png[p + 11];
                    height = (png[p + 14] << 8) | png[p + 15];
                    colorType = png[p + 17];
                }
                else if (type == "IDAT")
                {
                    idat.Write(png, p + 8, length);
                }

                p += 12 + length;
            }

            idat.Position = 0;
            var raw = new MemoryStream();
            using (var zlib = new ZLibStream(idat, CompressionMode.Decompress)) zlib.CopyTo(raw);
            byte[] all = raw.ToArray();
            int rowLength = all.Length / height;
            var rows = new MemoryStream();
            for (int y = 0; y < height; y++)
            {
                Assert.Equal(0, all[y * rowLength]);
                rows.Write(all, y * rowLength + 1, rowLength - 1);
            }

            return rows.ToArray();
        }

        // Little-endian TIFF of one strip per entry of strips.
        private static byte[] Tiff(int width, int height, int bits, int photometric, int compression, int rowsPerStrip, params byte[][] strips)
        {
            var entries = new List<(int Tag, int Type, int Count, int Value)>
            {
                (256, 4, 1, width), (257, 4, 1, height), (258, 3, 1, bits), (259, 3, 1, compression), (262, 3, 1, photometric),
                (273, 4, strips.Length, 0), (277, 3, 1, 1), (278, 4, 1, rowsPerStrip), (279, 4, strips.Length, 0),
            };
            int directory = 8;
            int arrays = directory + 2 + entries.Count * 12 + 4;
            int data = arrays + strips.Length * 8;
            var offsets = new List<int>();
            foreach (byte[] strip in strips) { offsets.Add(data); data += strip.Length; }

            var tiff = new BinaryWriter(new MemoryStream());
            tiff.Write((byte)'I'); tiff.Write((byte)'I'); tiff.Write((short)42); tiff.Write(directory);
            tiff.Write((short)entries.Count);
            foreach (var e in entries)
            {
                int value = e.Value;
                if (e.Tag == 273) value = strips.Length == 1 ? offsets[0] : arrays;
                if (e.Tag == 279) value = strips.Length == 1 ? strips[0].Length : arrays + strips.Length * 4;
                tiff.Write((short)e.Tag); tiff.Write((short)e.Type); tiff.Write(e.Count);
                if (e.Type == 3 && e.Count == 1) { tiff.Write((short)value); tiff.Write((short)0); } else tiff.Write(value);
            }

            tiff.Write(0);
            foreach (int offset in offsets) tiff.Write(offset);
            foreach (byte[] strip in strips) tiff.Write(strip.Length);
            foreach (byte[] strip in strips) tiff.Write(strip);
            return ((MemoryStream)tiff.BaseStream).ToArray();
        }

        private static byte[] Deflate(byte[] data)
        {
            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true)) zlib.Write(data);
            return compressed.ToArray();
        }

        [Fact]
        public void PngAlphaBecomesASoftMaskAndColourStaysExact()
        {
            // 3 x 2 RGBA: the colour of each pixel and an alpha that falls from 255 to 0
            byte[] rgba = { 255, 0, 0, 255, 0, 255, 0, 200, 0, 0, 255, 150, 10, 20, 30, 100, 40, 50, 60, 50, 70, 80, 90, 0 };
            var rows = new MemoryStream();
            for (int y = 0; y < 2; y++) { rows.WriteByte(0); rows.Write(rgba, y * 12, 12); }

            var visual = Embed(new PdfPngImage(new MemoryStream(Png(3, 2, 8, 6, rows.ToArray()))));

            Assert.Equal(new byte[] { 255, 0, 0, 0, 255, 0, 0, 0, 255, 10, 20, 30, 40, 50, 60, 70, 80, 90 }, Samples(visual));
            var png = new MemoryStream();
            visual.Save(png, PdfVisualImageSaveFormat.Png);
            byte[] saved = PngRows(png.ToArray(), out int width, out int height, out int colorType);
            Assert.Equal((3, 2, 6), (width, height, colorType));
            Assert.Equal(rgba, saved);
        }

        [Theory]
        [InlineData(1, false)]
        [InlineData(1, true)]
        [InlineData(8, false)]
        [InlineData(8, true)]
        [InlineData(32946, false)]
        public void TiffStripsGiveThePixelsBack(int compression, bool readWhenSaved)
        {
            // 16 x 8 gray in two strips of 4 rows
            byte[] pixels = Enumerable.Range(0, 128).Select(i => (byte)(i * 7 % 256)).ToArray();
            byte[] top = pixels.Take(64).ToArray(), bottom = pixels.Skip(64).ToArray();
            if (compression != 1) { top = Deflate(top); bottom = Deflate(bottom); }
            var file = new MemoryStream(Tiff(16, 8, 8, 1, compression, 4, top, bottom));

            PdfImage image = readWhenSaved ? new PdfXLTiffImage(file) : new PdfTiffImage(file);
            var visual = Embed(image);

            Assert.Equal(pixels, Samples(visual));
        }

        [Fact]
        public void BilevelTiffIsStoredAsGroup4AndDecodesToTheSameBits()
        {
            // 20 x 6, 1 bit: stripes and a black block; 0 is black
            int stride = 3;
            var bits = new byte[stride * 6];
            for (int y = 0; y < 6; y++)
                for (int x = 0; x < 20; x++)
                    if (!((x / 3 + y) % 2 == 0 || (x > 14 && y < 3))) bits[y * stride + x / 8] |= (byte)(0x80 >> (x % 8));

            var visual = Embed(new PdfTiffImage(new MemoryStream(Tiff(20, 6, 1, 1, 1, 6, bits))));

            Assert.Equal(1, visual.BitsPerComponent);
            byte[] samples = Samples(visual);
            for (int i = 0; i < bits.Length; i++)
            {
                int mask = i % stride == stride - 1 ? 0xF0 : 0xFF; // padding bits of each row
                Assert.Equal(bits[i] & mask, samples[i] & mask);
            }
        }

        [Fact]
        public void JpegIsDecodedWhenSavedAsPng()
        {
            var visual = Embed(new PdfJpegImage(new MemoryStream(Convert.FromBase64String(SmallJpeg))));
            Assert.Equal(PdfVisualImageFormat.Jpeg, visual.ImageFormat);

            var png = new MemoryStream();
            visual.Save(png, PdfVisualImageSaveFormat.Png);
            byte[] rgb = PngRows(png.ToArray(), out int width, out int height, out int colorType);

            Assert.Equal((16, 8, 2), (width, height, colorType));
            byte[] expected = Convert.FromBase64String(SmallJpegPixels);
            Assert.Equal(expected.Length, rgb.Length);
            Assert.All(rgb.Zip(expected), pair => Assert.InRange(pair.First - pair.Second, -2, 2));
        }

        [Fact]
        public void LzwImageDataIsDecoded()
        {
            var document = DocumentWithImage("/Width 16 /Height 8 /BitsPerComponent 8 /ColorSpace /DeviceGray /Filter /LZWDecode", Convert.FromBase64String(GrayLzw));

            var visual = Assert.Single(new PdfContentExtractor(document.Pages[0]).ExtractImages(true));

            byte[] expected = Enumerable.Range(0, 128).Select(i => (byte)((i % 16 * 17 + i / 16 * 5) % 256)).ToArray();
            Assert.Equal(expected, Samples(visual));
        }

        [Fact]
        public void ImageDataWithoutFilterIsTakenAsItIs()
        {
            byte[] pixels = Enumerable.Range(0, 32).Select(i => (byte)(i * 8)).ToArray();
            var document = DocumentWithImage("/Width 8 /Height 4 /BitsPerComponent 8 /ColorSpace /DeviceGray", pixels);

            var visual = Assert.Single(new PdfContentExtractor(document.Pages[0]).ExtractImages(true));

            Assert.Equal(pixels, Samples(visual));
        }

        [Theory]
        [InlineData(0, "ABNaKBQAYooMAE1ooFABiiicAE1ooowAYoon")]
        [InlineData(1, "ABmtFAoAIGCBGiADNaKBQAQMECNAUAGa0UUYAIGCBAgQUA==")]
        public void Group3FaxDataIsDecoded(int k, string data)
        {
            // 20 x 6 stripes and a block (written by libtiff); 0 is black
            var document = DocumentWithImage("/Width 20 /Height 6 /BitsPerComponent 1 /ColorSpace /DeviceGray /Filter /CCITTFaxDecode /DecodeParms << /K " + k + " /Columns 20 /Rows 6 >>", Convert.FromBase64String(data));

            var visual = Assert.Single(new PdfContentExtractor(document.Pages[0]).ExtractImages(true));

            Assert.Equal(Convert.FromBase64String("HHAA444AHHAA444wHHHA444w"), Samples(visual));
        }

        [Fact]
        public void Jbig2SymbolsAndTextRegionDecodeToThePage()
        {
            var document = DocumentWithImage("/Width 120 /Height 40 /BitsPerComponent 1 /ColorSpace /DeviceGray /Filter /JBIG2Decode", Convert.FromBase64String(TextJbig2));

            var visual = Assert.Single(new PdfContentExtractor(document.Pages[0]).ExtractImages(true));

            // the filter gives 0 for black, JBIG2 pages have 1 for black
            byte[] expected = Convert.FromBase64String(TextJbig2Page).Select(b => (byte)~b).ToArray();
            Assert.Equal(expected, Samples(visual));

            // the same region transposed (S runs down the page, T across it), on a 48 x 80 page: symbols stay upright
            document = DocumentWithImage("/Width 48 /Height 80 /BitsPerComponent 1 /ColorSpace /DeviceGray /Filter /JBIG2Decode", Convert.FromBase64String(TransposedJbig2));
            visual = Assert.Single(new PdfContentExtractor(document.Pages[0]).ExtractImages(true));
            expected = Convert.FromBase64String(TransposedJbig2Page).Select(b => (byte)~b).ToArray();
            Assert.Equal(expected, Samples(visual));
        }
    }
}
