using System;
using System.Collections.Generic;
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// PDF name escaping (#xx sequences) and byte-level helpers used by the parsers.
    /// </summary>
    internal class StubType
    {
        private static readonly Encoding StrictUtf8 = new UTF8Encoding(false, true);

        /// <summary>
        /// Escapes a name value (without the leading slash) for writing.
        /// </summary>
        internal static string EscapeName(string name)
        {
            return EscapeName(name, false);
        }

        /// <summary>
        /// Escapes a name value for writing: characters outside the regular range, delimiters and '#'
        /// become #xx (UTF-8 bytes for characters above 0x7F).
        /// </summary>
        /// <param name="name">The name value.</param>
        /// <param name="hasSlash">true if the value starts with the slash that marks a name; the slash is kept.</param>
        internal static string EscapeName(string name, bool hasSlash)
        {
            if (name == null)
            {
                return null;
            }

            int start = hasSlash && name.Length > 0 && name[0] == '/' ? 1 : 0;
            StringBuilder sb = new StringBuilder(name.Length + 8);
            if (start == 1)
            {
                sb.Append('/');
            }

            byte[] bytes = Encoding.UTF8.GetBytes(name.Substring(start));
            for (int i = 0; i < bytes.Length; i++)
            {
                byte b = bytes[i];
                if (b < 0x21 || b > 0x7E || IsDelimiter(b) || b == (byte)'#')
                {
                    sb.Append('#');
                    sb.Append(b.ToString("X2"));
                }
                else
                {
                    sb.Append((char)b);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Reverses the name escaping: #xx sequences become bytes, read as UTF-8 when they form valid UTF-8,
        /// otherwise one character per byte.
        /// </summary>
        internal static string UnescapeName(string name)
        {
            if (name == null || name.IndexOf('#') < 0)
            {
                return name;
            }

            List<byte> bytes = new List<byte>(name.Length);
            bool nonAscii = false;
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (c == '#' && i + 2 < name.Length && IsHex(name[i + 1]) && IsHex(name[i + 2]))
                {
                    bytes.Add((byte)((HexValue(name[i + 1]) << 4) | HexValue(name[i + 2])));
                    i += 2;
                }
                else if (c > 0xFF)
                {
                    bytes.AddRange(Encoding.UTF8.GetBytes(c.ToString()));
                }
                else
                {
                    bytes.Add((byte)c);
                }
            }

            byte[] data = bytes.ToArray();
            foreach (byte b in data)
            {
                if (b > 0x7F)
                {
                    nonAscii = true;
                    break;
                }
            }

            if (nonAscii)
            {
                try
                {
                    return StrictUtf8.GetString(data);
                }
                catch (DecoderFallbackException)
                {
                }
            }

            char[] chars = new char[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                chars[i] = (char)data[i];
            }

            return new string(chars);
        }

        /// <summary>
        /// Tells whether a byte is PDF white space (NUL, TAB, LF, FF, CR, SPACE).
        /// </summary>
        internal static bool IsWhiteSpace(int value)
        {
            return value == 0x20 || value == 0x0A || value == 0x0D || value == 0x09 || value == 0x0C || value == 0x00;
        }

        /// <summary>
        /// Returns the index of the first occurrence of pattern in buffer at or after start, or -1.
        /// </summary>
        internal static int IndexOf(byte[] buffer, int start, byte[] pattern)
        {
            for (int i = start; i <= buffer.Length - pattern.Length; i++)
            {
                if (BytesEqual(buffer, i, pattern, 0, pattern.Length))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Compares length bytes of two arrays at the given offsets.
        /// </summary>
        internal static bool BytesEqual(byte[] first, int firstOffset, byte[] second, int secondOffset, int length)
        {
            if (firstOffset < 0 || secondOffset < 0 || firstOffset + length > first.Length || secondOffset + length > second.Length)
            {
                return false;
            }

            for (int i = 0; i < length; i++)
            {
                if (first[firstOffset + i] != second[secondOffset + i])
                {
                    return false;
                }
            }

            return true;
        }

        private static bool IsDelimiter(byte b)
        {
            switch (b)
            {
                case (byte)'(':
                case (byte)')':
                case (byte)'<':
                case (byte)'>':
                case (byte)'[':
                case (byte)']':
                case (byte)'{':
                case (byte)'}':
                case (byte)'/':
                case (byte)'%':
                    return true;
                default:
                    return false;
            }
        }

        private static bool IsHex(char c)
        {
            return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
        }

        private static int HexValue(char c)
        {
            if (c <= '9')
            {
                return c - '0';
            }

            return (c | 0x20) - 'a' + 10;
        }
    }
}
