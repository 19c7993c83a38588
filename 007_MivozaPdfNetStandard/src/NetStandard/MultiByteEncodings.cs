using System.Collections.Generic;
using System.Text;

using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Two-byte UCS-2 encoding (Identity-H and the Uni*-UCS2-H/V CMaps of the CJK standard fonts):
    /// each code is the UTF-16 code unit of its character, unless a code was given other text.
    /// </summary>
    internal class EmulatorDesigner : PdfEncoding
    {
        private static readonly EmulatorDesigner shared = new EmulatorDesigner();

        internal EmulatorDesigner()
            : base("/Identity-H")
        {
        }

        /// <summary>
        /// Gets the shared instance; it must not be changed.
        /// </summary>
        internal static EmulatorDesigner Shared
        {
            get { return shared; }
        }

        internal override char[] GetCharacters(int code)
        {
            string text = this.GetText(code);
            if (text != null)
            {
                return text.ToCharArray();
            }

            return code >= 0 && code <= 0xFFFF ? new char[] { (char)code } : null;
        }

        /// <summary>
        /// Encodes text as UTF-16BE, two bytes per character.
        /// </summary>
        internal override byte[] Encode(string text)
        {
            if (text == null)
            {
                return null;
            }

            return Encoding.BigEndianUnicode.GetBytes(text);
        }

        internal override string Decode(byte[] bytes, int offset, int count)
        {
            StringBuilder sb = new StringBuilder(count / 2);
            for (int i = offset; i + 1 < offset + count; i += 2)
            {
                char[] chars = this.GetCharacters((bytes[i] << 8) | bytes[i + 1]);
                if (chars != null)
                {
                    sb.Append(chars);
                }
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Two-byte encoding whose codes (e.g. glyph ids) have text only where it was set.
    /// </summary>
    internal class ConnectionType : PdfEncoding
    {
        internal ConnectionType(string name)
            : base(name)
        {
        }

        internal override string Decode(byte[] bytes, int offset, int count)
        {
            StringBuilder sb = new StringBuilder(count / 2);
            for (int i = offset; i + 1 < offset + count; i += 2)
            {
                string text = this.GetText((bytes[i] << 8) | bytes[i + 1]);
                if (text != null)
                {
                    sb.Append(text);
                }
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Mixed one/two-byte encoding: bytes below 0x80 are single ASCII codes, a byte from 0x80 up starts a
    /// two-byte code (as in the RKSJ and EUC CMaps); two-byte codes have text where it was set.
    /// </summary>
    internal class NetworkLoader : PdfEncoding
    {
        internal NetworkLoader(string name)
            : base(name)
        {
            for (int code = 0x20; code < 0x7F; code++)
            {
                this.SetText(code, ((char)code).ToString());
            }
        }

        internal override string Decode(byte[] bytes, int offset, int count)
        {
            StringBuilder sb = new StringBuilder(count);
            for (int i = offset; i < offset + count; i++)
            {
                int code = bytes[i];
                if (code >= 0x80 && i + 1 < offset + count)
                {
                    code = (code << 8) | bytes[++i];
                }

                string text = this.GetText(code);
                if (text != null)
                {
                    sb.Append(text);
                }
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Encoding read from a ToUnicode CMap: each mapped code keeps its length in bytes (1 or 2).
    /// </summary>
    internal class ControlQueue : PdfEncoding
    {
        private readonly HashSet<int> oneByteCodes = new HashSet<int>();
        private readonly HashSet<int> twoByteCodes = new HashSet<int>();

        internal ControlQueue()
            : base("/ToUnicode")
        {
        }

        /// <summary>
        /// Tells whether a byte is a mapped one-byte code.
        /// </summary>
        internal bool IsOneByteCode(int code)
        {
            return this.oneByteCodes.Contains(code);
        }

        /// <summary>
        /// Tells whether a value is a mapped two-byte code.
        /// </summary>
        internal bool IsTwoByteCode(int code)
        {
            return this.twoByteCodes.Contains(code);
        }

        /// <summary>
        /// Records the length in bytes of a mapped code.
        /// </summary>
        internal void SetCodeLength(int code, int length)
        {
            if (length <= 1)
            {
                this.oneByteCodes.Add(code);
            }
            else
            {
                this.twoByteCodes.Add(code);
            }
        }

        internal override string Decode(byte[] bytes, int offset, int count)
        {
            StringBuilder sb = new StringBuilder(count);
            for (int i = offset; i < offset + count; i++)
            {
                int code = bytes[i];
                if (i + 1 < offset + count && this.twoByteCodes.Contains((code << 8) | bytes[i + 1]))
                {
                    code = (code << 8) | bytes[++i];
                }

                string text = this.GetText(code);
                if (text != null)
                {
                    sb.Append(text);
                }
            }

            return sb.ToString();
        }
    }
}
