using System;
using System.Collections.Generic;

namespace Plugin.Bluetooth.Abstractions
{
    public static class BluetoothHelpers
    {
        // Eddystone-URL expansion codes: index = code (0x00 - 0x0D)
        public static readonly string[] EddyStoneUrlExpansions = new string[]
        {
            ".com/", ".org/", ".edu/", ".net/", ".info/", ".biz/", ".gov/",
            ".com", ".org", ".edu", ".net", ".info", ".biz", ".gov"
        };

        public static byte[] GetEddyStoneUrlBytes(string url)
        {
            var bytes = new List<byte>();
            if (string.IsNullOrEmpty(url))
                return bytes.ToArray();

            int pos = 0;
            while (pos < url.Length)
            {
                int code = -1;
                for (int i = 0; i < EddyStoneUrlExpansions.Length; i++)
                {
                    if (string.CompareOrdinal(url, pos, EddyStoneUrlExpansions[i], 0, EddyStoneUrlExpansions[i].Length) == 0)
                    {
                        code = i;
                        break;
                    }
                }

                if (code >= 0)
                {
                    bytes.Add((byte)code);
                    pos += EddyStoneUrlExpansions[code].Length;
                }
                else
                {
                    bytes.Add((byte)url[pos]);
                    pos++;
                }
            }
            return bytes.ToArray();
        }

        public static byte[] StringToByteArray(string hex)
        {
            if (string.IsNullOrEmpty(hex))
                return new byte[0];

            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }
    }
}
