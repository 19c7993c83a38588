// Stands in for the Star printers themselves: the ones listed in devices.json ("starPrinters"), their status
// (as Star's automatic status bytes and flags) and the file each writes what it is sent to:
// <data>/printers/<port name made file-safe>.bin.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.App;

namespace StarIO
{
    /// <summary>One Star printer from devices.json.</summary>
    internal sealed class Printer
    {
        static readonly object gate = new object();
        static List<Printer> all;

        readonly JsonElement entry;
        readonly Queue<byte> replies = new Queue<byte>();
        int etbCounter;

        Printer(JsonElement entry)
        {
            this.entry = entry;
            PortName = DeviceData.String(entry, "portName") ?? "";
            MacAddress = DeviceData.String(entry, "macAddress") ?? "";
            ModelName = DeviceData.String(entry, "modelName") ?? "";
            USBSerialNumber = DeviceData.String(entry, "usbSerialNumber") ?? "";
            Portable = DeviceData.String(entry, "deviceType") == "portable";
            Rssi = (int)DeviceData.Number(entry, "rssi", -100);
        }

        public string PortName { get; }
        public string MacAddress { get; }
        public string ModelName { get; }
        public string USBSerialNumber { get; }
        public bool Portable { get; }
        public int Rssi { get; }
        public JsonElement BluetoothDefaults => DeviceData.Get(entry, "bluetooth");

        public static IReadOnlyList<Printer> All
        {
            get
            {
                lock (gate)
                    return all ?? (all = Entries().Select(e => new Printer(e)).ToList());
            }
        }

        static IEnumerable<JsonElement> Entries()
        {
            var section = DeviceData.Section("starPrinters");
            return section.ValueKind == JsonValueKind.Array ? section.EnumerateArray() : Enumerable.Empty<JsonElement>();
        }

        /// <summary>The printer a port name names: its full port name, or its interface with its MAC address
        /// ("BT:00:12:F3:..."), case-insensitively; null when there is none.</summary>
        public static Printer Find(string portName)
        {
            if (string.IsNullOrEmpty(portName))
                return null;
            return All.FirstOrDefault(p => string.Equals(p.PortName, portName, StringComparison.OrdinalIgnoreCase)
                || (p.MacAddress.Length > 0 && string.Equals(p.Interface + p.MacAddress, portName, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>"BT:", "TCP:" or "USB:".</summary>
        public string Interface => PortName.Substring(0, PortName.IndexOf(':') + 1).ToUpperInvariant();

        /// <summary>The file-safe form of the port name, the name of the printer's files.</summary>
        public string FileName
        {
            get
            {
                var chars = PortName.ToCharArray();
                for (int i = 0; i < chars.Length; i++)
                {
                    if ("\\/:*?\"<>|".IndexOf(chars[i]) >= 0 || char.IsControl(chars[i]) || char.IsWhiteSpace(chars[i]))
                        chars[i] = '_';
                }
                return new string(chars);
            }
        }

        public string DataPath(string extension)
        {
            string folder = Path.Combine(DeviceData.DataFolder, "printers");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, FileName + extension);
        }

        bool Flag(string name) => DeviceData.Bool(DeviceData.Get(entry, "status"), name);

        /// <summary>Offline as the printer reports it: set off line, or stopped by an open cover, an empty roll or an error.</summary>
        public bool Offline => Flag("offline") || Flag("coverOpen") || Flag("receiptPaperEmpty") || Flag("cutterError") || Flag("mechError") || Flag("unrecoverableError");

        public int EtbCounter { get { lock (replies) return etbCounter; } }

        /// <summary>Prints: appends the bytes to the printer's file. An automatic status request (ESC ACK SOH)
        /// queues the status bytes for the next read.</summary>
        public void Receive(byte[] data, int offset, int size)
        {
            lock (replies)
            {
                using (var file = new FileStream(DataPath(".bin"), FileMode.Append, FileAccess.Write))
                    file.Write(data, offset, size);
                for (int i = offset; i < offset + size; i++)
                {
                    if (i + 2 < offset + size && data[i] == 0x1B && data[i + 1] == 0x06 && data[i + 2] == 0x01)
                    {
                        foreach (byte b in StatusBytes())
                            replies.Enqueue(b);
                    }
                }
            }
        }

        /// <summary>The end of a checked block (ETB): counted (0-31) while the printer is on line.</summary>
        public void CountBlock()
        {
            lock (replies)
            {
                if (!Offline)
                    etbCounter = (etbCounter + 1) & 0x1F;
            }
        }

        public int Reply(byte[] data, int offset, int size)
        {
            lock (replies)
            {
                int n = 0;
                while (n < size && replies.Count > 0)
                    data[offset + n++] = replies.Dequeue();
                return n;
            }
        }

        /// <summary>Star automatic status (ASB), 7 bytes: header, then the status bits of bytes 2-5 and the ETB counter.</summary>
        public byte[] StatusBytes()
        {
            var b = new byte[7];
            b[0] = 0x0F;                                        // header: 7 bytes, version 0
            if (Offline) b[1] |= 0x08;
            if (Flag("coverOpen")) b[1] |= 0x20;
            if (Flag("compulsionSwitch")) b[1] |= 0x04;
            if (Flag("mechError")) b[2] |= 0x04;
            if (Flag("cutterError")) b[2] |= 0x08;
            if (Flag("unrecoverableError")) b[2] |= 0x20;
            if (Flag("headThermistorError")) b[2] |= 0x40;
            if (Flag("headUpError")) b[3] |= 0x04;
            if (Flag("overTemp")) b[3] |= 0x40;
            if (Flag("voltageError")) b[3] |= 0x08;
            if (Flag("receiptPaperNearEmptyOuter")) b[4] |= 0x02;
            if (Flag("receiptPaperNearEmptyInner")) b[4] |= 0x04;
            if (Flag("receiptPaperEmpty")) b[4] |= 0x08;
            b[5] = (byte)(EtbCounter << 1);
            return b;
        }

        /// <summary>The printer's status as the SDK's StarPrinterStatus.</summary>
        public StarPrinterStatus Status()
        {
            var raw = StatusBytes();
            return new StarPrinterStatus
            {
                offline = Offline,
                coverOpen = Flag("coverOpen"),
                compulsionSwitch = Flag("compulsionSwitch"),
                mechError = Flag("mechError"),
                cutterError = Flag("cutterError"),
                unrecoverableError = Flag("unrecoverableError"),
                headThermistorError = Flag("headThermistorError"),
                headUpError = Flag("headUpError"),
                overTemp = Flag("overTemp"),
                voltageError = Flag("voltageError"),
                receiptPaperEmpty = Flag("receiptPaperEmpty"),
                receiptPaperNearEmptyInner = Flag("receiptPaperNearEmptyInner"),
                receiptPaperNearEmptyOuter = Flag("receiptPaperNearEmptyOuter"),
                etbAvailable = true,
                etbCounter = EtbCounter,
                raw = raw,
                rawLength = raw.Length,
            };
        }
    }
}
