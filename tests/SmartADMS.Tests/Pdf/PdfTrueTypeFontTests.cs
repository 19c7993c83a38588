using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // TrueType fonts embedded as Unicode (Type 0 / Identity-H) fonts, reduced to the glyphs used.
    public class PdfTrueTypeFontTests
    {
        // A small TrueType font made here: glyph 1 'A' (triangle, advance 500), 2 'Ω' (square, 600),
        // 3 'Å' (composite: glyph 1 moved up, 700); 1000 units per em; PostScript name TestSans.
        private static byte[] TestFont()
        {
            byte[] triangle = Glyph(0, 0, 450, 700, new short[] { 0, 0, 225, 700, 450, 0 });
            byte[] square = Glyph(50, 0, 550, 500, new short[] { 50, 0, 50, 500, 550, 500, 550, 0 });
            var composite = new BigEndian();
            composite.I16(-1).I16(0).I16(0).I16(450).I16(900);
            composite.U16(0x0003).U16(1).I16(0).I16(200); // words, x/y offsets, glyph 1, no more components
            byte[][] glyphs = { new byte[0], triangle, square, composite.ToArray() };

            var glyf = new BigEndian();
            var loca = new BigEndian();
            foreach (byte[] glyph in glyphs)
            {
                loca.U16(glyf.Length / 2);
                glyf.Bytes(glyph);
                if (glyf.Length % 2 != 0) glyf.Bytes(new byte[1]);
            }

            loca.U16(glyf.Length / 2);

            var cmap = new BigEndian();
            cmap.U16(0).U16(1).U16(3).U16(1).U32(12);
            int[] starts = { 0x41, 0xC5, 0x3A9, 0xFFFF };
            int[] ids = { 1, 3, 2, 0 };
            int segments = starts.Length;
            var format4 = new BigEndian();
            format4.U16(4).U16(16 + segments * 8).U16(0).U16(segments * 2).U16(4).U16(1).U16(segments * 2 - 4);
            foreach (int c in starts) format4.U16(c);
            format4.U16(0);
            foreach (int c in starts) format4.U16(c);
            for (int i = 0; i < segments; i++) format4.U16(starts[i] == 0xFFFF ? 1 : (ids[i] - starts[i]) & 0xFFFF); // id deltas
            foreach (int c in starts) format4.U16(0);
            cmap.Bytes(format4.ToArray());

            var hmtx = new BigEndian();
            foreach (int advance in new[] { 400, 500, 600, 700 }) hmtx.U16(advance).I16(0);

            var head = new BigEndian();
            head.U32(0x00010000).U32(0x00010000).U32(0).U32(0x5F0F3CF5).U16(0).U16(1000).Bytes(new byte[16])
                .I16(0).I16(0).I16(550).I16(900).U16(0).U16(8).I16(2).I16(0).I16(0);
            var hhea = new BigEndian();
            hhea.U32(0x00010000).I16(800).I16(-200).I16(0).U16(700).I16(0).I16(0).I16(550).I16(1).I16(0).I16(0).Bytes(new byte[8]).I16(0).U16(4);
            var maxp = new BigEndian();
            maxp.U32(0x00005000).U16(4);
            var name = new BigEndian();
            byte[] postScriptName = Encoding.BigEndianUnicode.GetBytes("TestSans");
            name.U16(0).U16(1).U16(6 + 12).U16(3).U16(1).U16(0x409).U16(6).U16(postScriptName.Length).U16(0).Bytes(postScriptName);
            var post = new BigEndian();
            post.U32(0x00030000).Bytes(new byte[28]);

            var tables = new SortedDictionary<string, byte[]>(StringComparer.Ordinal)
            {
                ["cmap"] = cmap.ToArray(), ["glyf"] = glyf.ToArray(), ["head"] = head.ToArray(), ["hhea"] = hhea.ToArray(),
                ["hmtx"] = hmtx.ToArray(), ["loca"] = loca.ToArray(), ["maxp"] = maxp.ToArray(), ["name"] = name.ToArray(), ["post"] = post.ToArray(),
            };
            var font = new BigEndian();
            font.U32(0x00010000).U16(tables.Count).U16(128).U16(3).U16(tables.Count * 16 - 128);
            int offset = 12 + tables.Count * 16;
            foreach (var table in tables)
            {
                font.Bytes(Encoding.ASCII.GetBytes(table.Key)).U32(0).U32(offset).U32(table.Value.Length);
                offset += (table.Value.Length + 3) & ~3;
            }

            foreach (var table in tables)
            {
                font.Bytes(table.Value).Bytes(new byte[((table.Value.Length + 3) & ~3) - table.Value.Length]);
            }

            return font.ToArray();
        }

        // Simple glyph: one closed contour through the given points (all on the curve).
        private static byte[] Glyph(short xMin, short yMin, short xMax, short yMax, short[] points)
        {
            var glyph = new BigEndian();
            int count = points.Length / 2;
            glyph.I16(1).I16(xMin).I16(yMin).I16(xMax).I16(yMax).U16(count - 1).U16(0);
            for (int i = 0; i < count; i++) glyph.Bytes(new byte[] { 0x01 });
            short x = 0, y = 0;
            for (int i = 0; i < count; i++) { glyph.I16((short)(points[2 * i] - x)); x = points[2 * i]; }
            for (int i = 0; i < count; i++) { glyph.I16((short)(points[2 * i + 1] - y)); y = points[2 * i + 1]; }
            return glyph.ToArray();
        }

        private sealed class BigEndian
        {
            private readonly MemoryStream stream = new MemoryStream();
            public int Length => (int)this.stream.Length;
            public BigEndian U16(int value) { this.stream.WriteByte((byte)(value >> 8)); this.stream.WriteByte((byte)value); return this; }
            public BigEndian I16(int value) => this.U16(value & 0xFFFF);
            public BigEndian U32(uint value) { this.U16((int)(value >> 16)); return this.U16((int)(value & 0xFFFF)); }
            public BigEndian U32(int value) => this.U32((uint)value);
            public BigEndian Bytes(byte[] bytes) { this.stream.Write(bytes, 0, bytes.Length); return this; }
            public byte[] ToArray() => this.stream.ToArray();
        }

        private static byte[] SavedPdf(string text)
        {
            var font = new PdfUnicodeTrueTypeFont(new MemoryStream(TestFont()), 20, true);
            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawString(text, font, new PdfBrush(PdfRgbColor.Black), 50, 50);
            var stream = new MemoryStream();
            document.Save(stream);
            return stream.ToArray();
        }

        // The data of the stream object the dictionary entry key refers to, inflated when it is Flate encoded
        // (the file is saved without object streams).
        private static byte[] ReferencedStream(byte[] pdf, string key)
        {
            string text = Encoding.Latin1.GetString(pdf);
            string number = Regex.Match(text, "/" + key + " (\\d+) 0 R").Groups[1].Value;
            int objectStart = Regex.Match(text, "(^|\\n)" + number + " 0 obj").Index;
            int start = text.IndexOf("stream\n", objectStart, StringComparison.Ordinal) + 7;
            int end = text.IndexOf("\nendstream", start, StringComparison.Ordinal);
            if (!text.Substring(objectStart, start - objectStart).Contains("/FlateDecode"))
            {
                return pdf.Skip(start).Take(end - start).ToArray();
            }

            var output = new MemoryStream();
            using (var zlib = new ZLibStream(new MemoryStream(pdf, start, end - start), CompressionMode.Decompress)) zlib.CopyTo(output);
            return output.ToArray();
        }

        // Lengths of the glyphs in the glyf table of an embedded font file (long loca offsets).
        private static int[] GlyphLengths(byte[] font)
        {
            int tables = (font[4] << 8) | font[5];
            var offsets = new Dictionary<string, (int Offset, int Length)>();
            for (int i = 0; i < tables; i++)
            {
                int p = 12 + i * 16;
                int Read32(int at) => (font[at] << 24) | (font[at + 1] << 16) | (font[at + 2] << 8) | font[at + 3];
                offsets[Encoding.ASCII.GetString(font, p, 4)] = (Read32(p + 8), Read32(p + 12));
            }

            var loca = offsets["loca"];
            int count = loca.Length / 4 - 1;
            int Offset(int glyph) { int at = loca.Offset + glyph * 4; return (font[at] << 24) | (font[at + 1] << 16) | (font[at + 2] << 8) | font[at + 3]; }
            return Enumerable.Range(0, count).Select(g => Offset(g + 1) - Offset(g)).ToArray();
        }

        [Fact]
        public void UnicodeTextComesBackThroughTheEmbeddedFont()
        {
            byte[] pdf = SavedPdf("AΩA");

            var fragment = new PdfContentExtractor(new PdfFixedDocument(new MemoryStream(pdf)).Pages[0]).ExtractTextFragments().Single();
            Assert.Equal("AΩA", fragment.Text);
            Assert.Equal("TestSans", fragment.PostScriptFontName);
            // a subset is named with a six-letter tag
            Assert.Matches("/BaseFont /[A-Z]{6}\\+TestSans", Encoding.Latin1.GetString(pdf));
        }

        [Fact]
        public void WidthsComeFromTheFontsAdvances()
        {
            // advances 500 and 600 per 1000 units, at 20 points
            var font = new PdfUnicodeTrueTypeFont(new MemoryStream(TestFont()), 20, true);
            Assert.Equal(32.0, PdfTextEngine.MeasureString("AΩA", font).Width, 3);
        }

        [Fact]
        public void SubsetKeepsOnlyTheGlyphsUsedAndTheirComponents()
        {
            int[] onlyOmega = GlyphLengths(ReferencedStream(SavedPdf("Ω"), "FontFile2"));
            Assert.True(onlyOmega[2] > 0);
            Assert.Equal(0, onlyOmega[1]);
            Assert.Equal(0, onlyOmega[3]);

            // the composite 'Å' brings the 'A' it is built from
            int[] ring = GlyphLengths(ReferencedStream(SavedPdf("Å"), "FontFile2"));
            Assert.True(ring[3] > 0);
            Assert.True(ring[1] > 0);
            Assert.Equal(0, ring[2]);
        }

        [Fact]
        public void ToUnicodeMapsTheGlyphsUsedToTheirCharacters()
        {
            string cmap = Encoding.ASCII.GetString(ReferencedStream(SavedPdf("ΩA"), "ToUnicode"));

            Assert.Contains("<0002> <03A9>", cmap);
            Assert.Contains("<0001> <0041>", cmap);
            Assert.DoesNotContain("<0003>", cmap);
        }
    }
}
