using System;
using System.Globalization;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Low-level writer primitives: text, integers, reals, colour operators and the file header.
    /// Numbers are followed by one space so that an operator or another operand can follow directly.
    /// </summary>
    internal class PluginSite
    {
        /// <summary>
        /// Writes a string, one byte per character.
        /// </summary>
        internal static void WriteString(Stream stream, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            byte[] bytes = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                bytes[i] = (byte)text[i];
            }

            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Writes integers, each followed by a space.
        /// </summary>
        internal static void WriteIntegers(Stream stream, long[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                WriteString(stream, values[i].ToString(CultureInfo.InvariantCulture));
                stream.WriteByte((byte)' ');
            }
        }

        /// <summary>
        /// Writes real numbers, each followed by a space.
        /// </summary>
        internal static void WriteReals(Stream stream, params double[] values)
        {
            WriteReals(stream, values, 0, values.Length);
        }

        /// <summary>
        /// Writes count real numbers of the array starting at start, each followed by a space.
        /// </summary>
        internal static void WriteReals(Stream stream, double[] values, int start, int count)
        {
            for (int i = start; i < start + count; i++)
            {
                WriteString(stream, FormatReal(values[i]));
                stream.WriteByte((byte)' ');
            }
        }

        /// <summary>
        /// Writes a device colour operator for count components of the array starting at start:
        /// 1 component is gray (G/g), 3 are RGB (RG/rg), 4 are CMYK (K/k).
        /// </summary>
        /// <param name="stroke">true for the stroking colour, false for the filling colour.</param>
        internal static void WriteDeviceColor(Stream stream, double[] components, int start, int count, bool stroke)
        {
            string op;
            switch (count)
            {
                case 1:
                    op = "G";
                    break;
                case 3:
                    op = "RG";
                    break;
                case 4:
                    op = "K";
                    break;
                default:
                    throw new ArgumentException("A device colour has 1, 3 or 4 components.", "count");
            }

            WriteReals(stream, components, start, count);
            WriteString(stream, (stroke ? op : op.ToLowerInvariant()) + "\n");
        }

        /// <summary>
        /// Writes the PDF header for the given version ("1.4", ...) followed by a binary comment.
        /// </summary>
        internal static void WriteHeader(Stream stream, string version)
        {
            WriteString(stream, "%PDF-" + version + "\n");
            stream.Write(new byte[] { (byte)'%', 0xE2, 0xE3, 0xCF, 0xD3, (byte)'\n' }, 0, 6);
        }

        /// <summary>
        /// Formats a real number the way PDF expects it: invariant culture, no exponent, at most 6 decimals.
        /// </summary>
        internal static string FormatReal(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                value = 0;
            }

            string text = value.ToString("0.######", CultureInfo.InvariantCulture);
            return text == "-0" ? "0" : text;
        }
    }
}
