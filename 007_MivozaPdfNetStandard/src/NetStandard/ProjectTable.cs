using System;
using System.Globalization;
using System.Text;

using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.NetStandard
{
    internal class ProjectTable
    {
        internal static byte[] EncodeTextString(string value)
        {
            byte[] retBytes = null;

            if (value != null)
            {
                if (PdfEncoding.RequiresUnicode(value))
                {
                    retBytes = new byte[value.Length * 2 + 2];
                    retBytes[0] = 0xFE;
                    retBytes[1] = 0xFF;

                    Encoding.BigEndianUnicode.GetBytes(value, 0, value.Length, retBytes, 2);
                }
                else
                {
                    retBytes = NetworkToken.Instance.Encode(value);
                }
            }

            return retBytes;
        }

        internal static string DecodeTextString(byte[] bytes, int sourceIndex, int count)
        {
            string str = "";

            if (bytes != null && count > 0)
            {
                if (bytes.Length >= sourceIndex + count &&
                    sourceIndex + 1 < bytes.Length)
                {
                    if (bytes[sourceIndex] == 0xFE && bytes[sourceIndex + 1] == 0xFF)
                    {
                        str = Encoding.BigEndianUnicode.GetString(bytes, sourceIndex + 2, count - 2);
                    }
                    else if (bytes[sourceIndex] == 0xFF && bytes[sourceIndex + 1] == 0xFE)
                    {
                        str = Encoding.Unicode.GetString(bytes, sourceIndex + 2, count - 2);
                    }
                    else
                    {
                        // from windows ANSI
                        str = NetworkToken.Instance.Decode(bytes, sourceIndex, count);
                    }
                }
                else
                {
                    // from windows ANSI
                    str = NetworkToken.Instance.Decode(bytes, sourceIndex, count);
                }
            }

            return str;
        }

        internal static string ToHexString(byte[] bytes)
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.Append("<");

            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    strBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}", bytes[i]);
                }
            }

            strBuilder.Append(">");

            return strBuilder.ToString();
        }

        internal static double ParseNumber(byte[] bytes, int offset, int length)
        {
            double number = 0;
            double divider = 1;

            for (int i = offset + length - 1; i >= offset; i--)
            {
                switch (bytes[i])
                {
                    case 0x0A:
                    case 0x0D:
                    case 0x20:
                        {
                            continue;
                        }

                    case 0x2E:
                        {
                            // decimal point

                            number = number / divider;
                            divider = 1;
                            continue;
                        }

                    case 0x2D:
                        {
                            // sign

                            number = -number;
                            continue;
                        }

                    case 0x30:
                    case 0x31:
                    case 0x32:
                    case 0x33:
                    case 0x34:
                    case 0x35:
                    case 0x36:
                    case 0x37:
                    case 0x38:
                    case 0x39:
                        {
                            // numbers
                            number += (bytes[i] - 0x30) * divider;
                            divider *= 10;
                            continue;
                        }
                }
            }

            return number;
        }

        internal static string FormatXmpDate(DateTime value)
        {
            if (value == DateTime.MinValue)
            {
                value = DateTime.Now;
            }

            string str = value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            TimeSpan time = DeviceTree.GetUtcOffset(value);

            string sign = time.Ticks < 0 ? "-" : "+";
            int hours = time.Hours < 0 ? -time.Hours : time.Hours;
            int minutes = time.Minutes < 0 ? -time.Minutes : time.Minutes;

            str += sign + hours.ToString("00", CultureInfo.InvariantCulture) + ":" + minutes.ToString("00", CultureInfo.InvariantCulture);

            return str;            
        }

        internal static string FormatPdfDate(DateTime value)
        {
            if (value == DateTime.MinValue)
            {
                value = DateTime.Now;
            }

            string str = "D:" + value.ToString("yyyyMMddHHmmss");

            TimeSpan time = DeviceTree.GetUtcOffset(value);

            string sign = time.Ticks < 0 ? "-" : "+";
            int hours = time.Hours < 0 ? -time.Hours : time.Hours;
            int minutes = time.Minutes < 0 ? -time.Minutes : time.Minutes;

            str += sign + hours.ToString("00", CultureInfo.InvariantCulture) + "'" + minutes.ToString("00", CultureInfo.InvariantCulture) + "'";

            return str;
        }

        internal static DateTime ParsePdfDate(string value)
        {
            DateTime result = DateTime.MinValue;

            if (value != "")
            {
                if (value != null) // D:20080615130855+02'00'
                {
                    if (value.StartsWith(@"D:"))
                    {
                        value = value.Substring(2);
                    }

                    int index = value.IndexOfAny(new char[] { '+', '-', 'Z' });
                    string offsetStr = "";

                    if (index != -1)
                    {
                        offsetStr = value.Substring(index);
                        value = value.Substring(0, index);
                    }

                    int offsetSign = 1;

                    if (offsetStr.Length > 0)
                    {
                        if (!offsetStr.StartsWith("Z"))
                        {
                            if (offsetStr.StartsWith("-"))
                            {
                                offsetSign = -1;
                            }

                            offsetStr = offsetStr.Substring(1);
                            offsetStr = offsetStr.Replace("'", "");
                        }
                        else
                        {
                            offsetStr = "0000";
                        }
                    }
                    else
                    {
                        offsetStr = "0000";
                    }

                    try
                    {
                        result = DateTime.ParseExact(value, "yyyyMMddHHmmss", null);

                        int offsetHours = offsetSign * int.Parse(offsetStr.Substring(0, 2));
                        int offsetMinutes = offsetSign * int.Parse(offsetStr.Substring(2, 2));

                        result = result.AddHours(-offsetHours);
                        result = result.AddMinutes(-offsetMinutes);

                        result = result.ToLocalTime();
                    }
                    catch
                    {
                    }
                }

            }

            return result;
        }
    }
}
