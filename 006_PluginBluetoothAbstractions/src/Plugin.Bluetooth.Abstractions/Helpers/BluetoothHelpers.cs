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
        /// <summary>
        /// Reads a scan record (AD structures: length, type, data) into a device. The beacon frame is looked for in the
        /// manufacturer data (0xFF: company id, then the iBeacon 0x02 0x15, AltBeacon 0xBE 0xAC or Eddystone frame, UUIDs
        /// big-endian) and in the service data (0x16: the Eddystone frame). Other records stay in RAW with type Unknown.
        /// </summary>
        public static BluetoothLEDevice ParseAdvertisement(string name, string address, string paired, bool connectable, int rssi, byte[] adv)
        {
            var device = new BluetoothLEDevice
            {
                Name = name ?? "", Address = address ?? "", State = paired, IsConnectable = connectable, Rssi = rssi,
                RAW = adv, Length = adv == null ? 0 : adv.Length, LastRead = DateTime.Now
            };
            for (int i = 0; adv != null && i + 1 < adv.Length && adv[i] > 0; i += adv[i] + 1)
            {
                int type = adv[i + 1];
                var data = new byte[Math.Min(adv[i] - 1, adv.Length - i - 2)];
                Array.Copy(adv, i + 2, data, 0, data.Length);
                if (type == 0xFF && data.Length >= 2 && ParseFrame(device, ManufacturerFrame(data), data[0] | data[1] << 8))
                    break;
                if (type == 0x16 && ParseFrame(device, data, -1))
                    break;
            }
            device.Distance = calculateAccuracy(device.TXPower, rssi);
            return device;
        }

        /// <summary>The frame in manufacturer data, behind the company id.</summary>
        static byte[] ManufacturerFrame(byte[] data)
        {
            var frame = new byte[data.Length - 2];
            Array.Copy(data, 2, frame, 0, frame.Length);
            return frame;
        }

        static bool ParseFrame(BluetoothLEDevice device, byte[] f, int company)
        {
            if (f.Length >= 4 && f[0] == 0xAA && f[1] == 0xFE)
            {
                switch (f[2])
                {
                    case 0x00 when f.Length >= 20:
                        device.BeaconType = BluetoothLEDevice.TypeOfBeacon.EddyStoneUID;
                        device.TXPower = (sbyte)f[3];
                        device.NID = Hex(f, 4, 10);
                        device.BID = Hex(f, 14, 6);
                        device.RFU1 = f.Length > 20 ? f[20] : 0;
                        device.RFU2 = f.Length > 21 ? f[21] : 0;
                        return true;
                    case 0x10 when f.Length >= 5:
                        device.BeaconType = BluetoothLEDevice.TypeOfBeacon.EddyStoneURL;
                        device.TXPower = (sbyte)f[3];
                        device.URLScheme = f[4];
                        var url = new System.Text.StringBuilder();
                        for (int i = 5; i < f.Length; i++)
                            url.Append(f[i] < EddyStoneUrlExpansions.Length ? EddyStoneUrlExpansions[f[i]] : ((char)f[i]).ToString());
                        device.URL = url.ToString();
                        return true;
                    case 0x20 when f[3] == 0x00 && f.Length >= 16:
                        device.BeaconType = BluetoothLEDevice.TypeOfBeacon.EddyStoneTLMUnEncrypted;
                        device.Version = 0;
                        device.VBATT = f[4] << 8 | f[5];
                        device.TEMP = (short)(f[6] << 8 | f[7]) / 256f;
                        device.ADV_CNT = f[8] << 24 | f[9] << 16 | f[10] << 8 | f[11];
                        device.SEC_CNT = f[12] << 24 | f[13] << 16 | f[14] << 8 | f[15];
                        return true;
                    case 0x20 when f[3] == 0x01 && f.Length >= 20:
                        device.BeaconType = BluetoothLEDevice.TypeOfBeacon.EddyStoneTLMEncrypted;
                        device.Version = 1;
                        device.ETLM = Hex(f, 4, 12);
                        device.SALT = Hex(f, 16, 2);
                        device.MIC = Hex(f, 18, 2);
                        return true;
                    case 0x30 when f.Length >= 12:
                        device.BeaconType = BluetoothLEDevice.TypeOfBeacon.EddyStoneEID;
                        device.TXPower = (sbyte)f[3];
                        device.EID = Hex(f, 4, 8);
                        return true;
                }
                return false;
            }
            if (f.Length == 24 && f[0] == 0xBE && f[1] == 0xAC)
            {
                device.BeaconType = BluetoothLEDevice.TypeOfBeacon.AltBeacon;
                device.MfgRsvd = f[23];
            }
            else if (f.Length == 23 && f[0] == 0x02 && f[1] == 0x15)
                device.BeaconType = BluetoothLEDevice.TypeOfBeacon.iBeacon;
            else
                return false;
            device.MfgID = company;
            device.GUID = new Guid(Hex(f, 2, 16)).ToString();
            device.Major = f[18] << 8 | f[19];
            device.Minor = f[20] << 8 | f[21];
            device.TXPower = (sbyte)f[22];
            return true;
        }

        static string Hex(byte[] bytes, int start, int count)
        {
            return BitConverter.ToString(bytes, start, count).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>
        /// Estimated distance in metres from the beacon's calibrated power at 1 m and the received RSSI
        /// (the AltBeacon fit); -1 when either is unknown (0).
        /// </summary>
        public static double calculateAccuracy(int txPower, int rssi)
        {
            if (rssi == 0 || txPower == 0)
                return -1.0;
            double ratio = rssi * 1.0 / txPower;
            if (ratio < 1.0)
                return Math.Pow(ratio, 10);
            return 0.89976 * Math.Pow(ratio, 7.7095) + 0.111;
        }
    }
}
