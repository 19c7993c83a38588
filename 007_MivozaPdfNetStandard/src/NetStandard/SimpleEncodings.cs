using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// WinAnsiEncoding (PDF 32000-1, Annex D): Windows code page 1252; 0x81, 0x8D, 0x8F, 0x90 and 0x9D are unused.
    /// </summary>
    internal class NetworkToken : BitmapHelper
    {
        internal const string Table =
            "\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0" +
            "\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0" +
            " !\u0022#$%&'()*+,-./" +
            "0123456789:;<=>?" +
            "@ABCDEFGHIJKLMNO" +
            "PQRSTUVWXYZ[\u005C]^_" +
            "`abcdefghijklmno" +
            "pqrstuvwxyz{|}~\0" +
            "\u20AC\0\u201A\u0192\u201E\u2026\u2020\u2021\u02C6\u2030\u0160\u2039\u0152\0\u017D\0" +
            "\0\u2018\u2019\u201C\u201D\u2022\u2013\u2014\u02DC\u2122\u0161\u203A\u0153\0\u017E\u0178" +
            "\u00A0\u00A1\u00A2\u00A3\u00A4\u00A5\u00A6\u00A7\u00A8\u00A9\u00AA\u00AB\u00AC\u00AD\u00AE\u00AF" +
            "\u00B0\u00B1\u00B2\u00B3\u00B4\u00B5\u00B6\u00B7\u00B8\u00B9\u00BA\u00BB\u00BC\u00BD\u00BE\u00BF" +
            "\u00C0\u00C1\u00C2\u00C3\u00C4\u00C5\u00C6\u00C7\u00C8\u00C9\u00CA\u00CB\u00CC\u00CD\u00CE\u00CF" +
            "\u00D0\u00D1\u00D2\u00D3\u00D4\u00D5\u00D6\u00D7\u00D8\u00D9\u00DA\u00DB\u00DC\u00DD\u00DE\u00DF" +
            "\u00E0\u00E1\u00E2\u00E3\u00E4\u00E5\u00E6\u00E7\u00E8\u00E9\u00EA\u00EB\u00EC\u00ED\u00EE\u00EF" +
            "\u00F0\u00F1\u00F2\u00F3\u00F4\u00F5\u00F6\u00F7\u00F8\u00F9\u00FA\u00FB\u00FC\u00FD\u00FE\u00FF";

        private static readonly NetworkToken shared = new NetworkToken();

        /// <summary>
        /// Creates a WinAnsi encoding that can be changed (Differences).
        /// </summary>
        internal NetworkToken()
            : base("/WinAnsiEncoding", Table)
        {
        }

        /// <summary>
        /// Gets the shared WinAnsi encoding; it must not be changed.
        /// </summary>
        internal static NetworkToken Instance
        {
            get { return shared; }
        }
    }

    /// <summary>
    /// PDFDocEncoding (PDF 32000-1, Annex D) as a font encoding.
    /// </summary>
    internal class Database : BitmapHelper
    {
        private static readonly Database shared = new Database();

        internal Database()
            : base("/PdfDocEncoding", PdfDocEncoding.Table)
        {
        }

        internal static Database Instance
        {
            get { return shared; }
        }
    }

    /// <summary>
    /// MacRomanEncoding (PDF 32000-1, Annex D).
    /// </summary>
    internal class DatabaseFactory : BitmapHelper
    {
        internal const string Table =
            "\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0" +
            "\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0" +
            " !\u0022#$%&'()*+,-./" +
            "0123456789:;<=>?" +
            "@ABCDEFGHIJKLMNO" +
            "PQRSTUVWXYZ[\u005C]^_" +
            "`abcdefghijklmno" +
            "pqrstuvwxyz{|}~\0" +
            "\u00C4\u00C5\u00C7\u00C9\u00D1\u00D6\u00DC\u00E1\u00E0\u00E2\u00E4\u00E3\u00E5\u00E7\u00E9\u00E8" +
            "\u00EA\u00EB\u00ED\u00EC\u00EE\u00EF\u00F1\u00F3\u00F2\u00F4\u00F6\u00F5\u00FA\u00F9\u00FB\u00FC" +
            "\u2020\u00B0\u00A2\u00A3\u00A7\u2022\u00B6\u00DF\u00AE\u00A9\u2122\u00B4\u00A8\u2260\u00C6\u00D8" +
            "\u221E\u00B1\u2264\u2265\u00A5\u00B5\u2202\u2211\u220F\u03C0\u222B\u00AA\u00BA\u03A9\u00E6\u00F8" +
            "\u00BF\u00A1\u00AC\u221A\u0192\u2248\u2206\u00AB\u00BB\u2026\u00A0\u00C0\u00C3\u00D5\u0152\u0153" +
            "\u2013\u2014\u201C\u201D\u2018\u2019\u00F7\u25CA\u00FF\u0178\u2044\u00A4\u2039\u203A\uFB01\uFB02" +
            "\u2021\u00B7\u201A\u201E\u2030\u00C2\u00CA\u00C1\u00CB\u00C8\u00CD\u00CE\u00CF\u00CC\u00D3\u00D4" +
            "\0\u00D2\u00DA\u00DB\u00D9\u0131\u02C6\u02DC\u00AF\u02D8\u02D9\u02DA\u00B8\u02DD\u02DB\u02C7";

        private static readonly DatabaseFactory shared = new DatabaseFactory();

        internal DatabaseFactory()
            : base("/MacRomanEncoding", Table)
        {
        }

        internal static DatabaseFactory Instance
        {
            get { return shared; }
        }
    }

    /// <summary>
    /// StandardEncoding (PDF 32000-1, Annex D): Adobe's standard Latin text encoding.
    /// </summary>
    internal class StandardEncoding : BitmapHelper
    {
        internal const string Table =
            "\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0" +
            "\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0" +
            " !\u0022#$%&\u2019()*+,-./" +
            "0123456789:;<=>?" +
            "@ABCDEFGHIJKLMNO" +
            "PQRSTUVWXYZ[\u005C]^_" +
            "\u2018abcdefghijklmno" +
            "pqrstuvwxyz{|}~\0" +
            "\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0" +
            "\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0" +
            "\0\u00A1\u00A2\u00A3\u2044\u00A5\u0192\u00A7\u00A4\u0027\u201C\u00AB\u2039\u203A\uFB01\uFB02" +
            "\0\u2013\u2020\u2021\u00B7\0\u00B6\u2022\u201A\u201E\u201D\u00BB\u2026\u2030\0\u00BF" +
            "\0\u0060\u00B4\u02C6\u02DC\u00AF\u02D8\u02D9\u00A8\0\u02DA\u00B8\0\u02DD\u02DB\u02C7" +
            "\u2014\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0" +
            "\0\u00C6\0\u00AA\0\0\0\0\u0141\u00D8\u0152\u00BA\0\0\0\0" +
            "\0\u00E6\0\0\0\u0131\0\0\u0142\u00F8\u0153\u00DF\0\0\0\0";

        internal StandardEncoding()
            : base("/StandardEncoding", Table)
        {
        }
    }

    /// <summary>
    /// Base of the single-byte encodings (one code per byte, text decoders read them byte by byte); also used alone
    /// for encodings built code by code (font-specific encodings, e.g. Type 3 fonts), where unset codes are unused.
    /// </summary>
    internal class BitmapHelper : PdfEncoding
    {
        internal BitmapHelper(string name)
            : base(name)
        {
        }

        internal BitmapHelper(string name, string table)
            : base(name, table)
        {
        }
    }
}
