using System;
using System.Collections.Generic;
using System.Text;

using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Encodings
{
    /// <summary>
    /// Maps character codes of a font to text and back. Codes 0-255 are single-byte codes; encodings with
    /// two-byte codes keep the codes above 255 as well.
    /// </summary>
    public class PdfEncoding
    {
        private readonly string name;
        private readonly string[] singleByte = new string[256];
        private Dictionary<int, string> multiByte;
        private Dictionary<char, int> reverse;

        /// <summary>
        /// Creates an empty encoding with the given name.
        /// </summary>
        /// <param name="name">The encoding name as it appears in PDF, e.g. "/MyEncoding".</param>
        public PdfEncoding(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Creates an encoding from a table of 256 characters, '\0' meaning an unused code.
        /// </summary>
        internal PdfEncoding(string name, string table)
            : this(name)
        {
            for (int code = 0; code < 256 && code < table.Length; code++)
            {
                if (table[code] != '\0')
                {
                    this.singleByte[code] = table[code].ToString();
                }
            }
        }

        /// <summary>
        /// Gets the encoding name, e.g. "/WinAnsiEncoding".
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Sets the text a character code stands for.
        /// </summary>
        /// <param name="code">The character code.</param>
        /// <param name="text">The text, usually one character.</param>
        public void SetCharacter(int code, string text)
        {
            this.SetText(code, text);
        }

        /// <summary>
        /// Gets the encoding name (same as Name).
        /// </summary>
        internal string EncodingName
        {
            get { return this.name; }
        }

        /// <summary>
        /// Sets the text for a code (Differences array, ToUnicode CMap).
        /// </summary>
        internal void SetText(int code, string text)
        {
            if (code >= 0 && code < 256)
            {
                this.singleByte[code] = text;
            }
            else
            {
                if (this.multiByte == null)
                {
                    this.multiByte = new Dictionary<int, string>();
                }

                this.multiByte[code] = text;
            }

            this.reverse = null;
        }

        /// <summary>
        /// Returns the characters a code stands for, or null when the code is not used.
        /// </summary>
        internal virtual char[] GetCharacters(int code)
        {
            string text = this.GetText(code);
            return text == null ? null : text.ToCharArray();
        }

        /// <summary>
        /// Encodes text: one byte per character. Characters the encoding does not have become '?'.
        /// </summary>
        internal virtual byte[] Encode(string text)
        {
            if (text == null)
            {
                return null;
            }

            Dictionary<char, int> map = this.GetReverse();
            byte[] result = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                int code;
                result[i] = map.TryGetValue(text[i], out code) && code < 256 ? (byte)code : (byte)'?';
            }

            return result;
        }

        /// <summary>
        /// Decodes all the bytes.
        /// </summary>
        internal string Decode(byte[] bytes)
        {
            return this.Decode(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Decodes count bytes starting at offset, one code per byte. A code the encoding does not use stands for the
        /// character of the same value, so that any bytes survive a decode and encode.
        /// </summary>
        internal virtual string Decode(byte[] bytes, int offset, int count)
        {
            StringBuilder sb = new StringBuilder(count);
            for (int i = offset; i < offset + count; i++)
            {
                string text = this.singleByte[bytes[i]];
                if (text != null)
                {
                    sb.Append(text);
                }
                else
                {
                    sb.Append((char)bytes[i]);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Tells whether a character can be encoded.
        /// </summary>
        internal bool CanEncode(char c)
        {
            return this.GetReverse().ContainsKey(c);
        }

        /// <summary>
        /// Tells whether every character of a text can be encoded.
        /// </summary>
        internal bool CanEncode(string text)
        {
            foreach (char c in text)
            {
                if (!this.CanEncode(c))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the text for a code, or null.
        /// </summary>
        internal string GetText(int code)
        {
            if (code >= 0 && code < 256)
            {
                return this.singleByte[code];
            }

            string text;
            if (this.multiByte != null && this.multiByte.TryGetValue(code, out text))
            {
                return text;
            }

            return null;
        }

        private Dictionary<char, int> GetReverse()
        {
            Dictionary<char, int> map = this.reverse;
            if (map == null)
            {
                map = new Dictionary<char, int>();
                for (int code = 0; code < 256; code++)
                {
                    string text = this.singleByte[code];
                    if (text != null && text.Length == 1 && !map.ContainsKey(text[0]))
                    {
                        map[text[0]] = code;
                    }
                }

                // codes the encoding does not use stand for the character of the same value
                for (int code = 0; code < 256; code++)
                {
                    if (this.singleByte[code] == null && !map.ContainsKey((char)code))
                    {
                        map[(char)code] = code;
                    }
                }

                this.reverse = map;
            }

            return map;
        }

        /// <summary>
        /// Tells whether a text string must be written as Unicode (UTF-16BE). Text strings are otherwise written
        /// with WinAnsi bytes and read as PDFDocEncoding, so a character can go as one byte only when both
        /// encodings give it the same code.
        /// </summary>
        internal static bool RequiresUnicode(string text)
        {
            if (text == null)
            {
                return false;
            }

            PdfDocEncoding pdfDoc = PdfDocEncoding.Instance;
            NetworkToken winAnsi = NetworkToken.Instance;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c < 0x20)
                {
                    continue;
                }

                if (!winAnsi.CanEncode(c) || !pdfDoc.CanEncode(c))
                {
                    return true;
                }

                string text1 = pdfDoc.GetText(winAnsi.Encode(c.ToString())[0]);
                if (text1 == null || text1[0] != c)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns a new encoding for an encoding name ("/WinAnsiEncoding", "/MacRomanEncoding", "/PdfDocEncoding",
        /// "/StandardEncoding"); WinAnsi for other or empty names.
        /// </summary>
        internal static PdfEncoding FromName(string encodingName)
        {
            switch (encodingName)
            {
                case "/MacRomanEncoding":
                    return new DatabaseFactory();
                case "/PdfDocEncoding":
                    return new Database();
                case "/StandardEncoding":
                    return new StandardEncoding();
                default:
                    return new NetworkToken();
            }
        }

        /// <summary>
        /// Returns a new encoding for the /Encoding entry of a simple font: a name, or a dictionary with
        /// /BaseEncoding and /Differences (glyph names are read with the Adobe glyph list and "uniXXXX").
        /// </summary>
        internal static PdfEncoding FromEncodingEntry(PdfCosObject encodingObject)
        {
            PdfCosName encodingName = encodingObject as PdfCosName;
            if (encodingName != null)
            {
                return FromName(encodingName.Value);
            }

            PdfCosDictionary encodingDictionary = encodingObject as PdfCosDictionary;
            if (encodingDictionary == null)
            {
                return new NetworkToken();
            }

            PdfCosName baseName = encodingDictionary[PdfNames.BaseEncoding] as PdfCosName;
            PdfEncoding encoding = FromName(baseName != null ? baseName.Value : string.Empty);
            PdfCosArray differences = encodingDictionary[PdfNames.Differences] as PdfCosArray;
            if (differences != null)
            {
                int code = 0;
                for (int i = 0; i < differences.Length; i++)
                {
                    PdfCosNumber number = differences[i] as PdfCosNumber;
                    if (number != null)
                    {
                        code = (int)number.Value;
                        continue;
                    }

                    PdfCosName glyphName = differences[i] as PdfCosName;
                    if (glyphName != null)
                    {
                        string text = GlyphNameToText(glyphName.Value.Substring(1));
                        if (text != null)
                        {
                            encoding.SetText(code, text);
                        }

                        code++;
                    }
                }
            }

            return encoding;
        }

        /// <summary>
        /// Reads a glyph name: Adobe glyph list names, "uniXXXX" and "uXXXX[XX]".
        /// </summary>
        internal static string GlyphNameToText(string glyphName)
        {
            char c;
            if (PdfAdobeGlyphList.Glyphs.TryGetValue(glyphName, out c))
            {
                return c.ToString();
            }

            int value;
            if (glyphName.Length == 7 && glyphName.StartsWith("uni", StringComparison.Ordinal) &&
                int.TryParse(glyphName.Substring(3), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                return ((char)value).ToString();
            }

            if (glyphName.Length >= 5 && glyphName.Length <= 7 && glyphName[0] == 'u' &&
                int.TryParse(glyphName.Substring(1), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out value) &&
                value <= 0x10FFFF)
            {
                return char.ConvertFromUtf32(value);
            }

            return null;
        }
    }
}
