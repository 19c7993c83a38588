// Stands in for Android.Bluetooth: the phone's Bluetooth adapter and the devices around it, from devices.json
// ("bluetooth": "enabled", "devices": name, address, type, bonded, uuids, rssi, advertisement hex, serial text).
// An RFCOMM socket connects when the device offers the requested service; its input stream gives the device's
// serial bytes and then waits until the socket is closed; what is written goes to <data>/printers/<address>.bin.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Threading;
using Android.App;
using Android.Bluetooth.LE;
using Android.OS;

namespace Android.Bluetooth
{
    public enum BluetoothDeviceType
    {
        Unknown = 0,
        Classic = 1,
        Le = 2,
        Dual = 3
    }

    public enum Bond
    {
        None = 10,
        Bonding = 11,
        Bonded = 12
    }

    public sealed class BluetoothManager : Java.Lang.Object
    {
        public BluetoothAdapter Adapter => BluetoothAdapter.DefaultAdapter;
    }

    public sealed class BluetoothAdapter
    {
        public const string ActionDiscoveryStarted = "android.bluetooth.adapter.action.DISCOVERY_STARTED";
        public const string ActionDiscoveryFinished = "android.bluetooth.adapter.action.DISCOVERY_FINISHED";

        static readonly Lazy<BluetoothAdapter> adapter = new Lazy<BluetoothAdapter>(() =>
            DeviceData.Section("bluetooth").ValueKind == JsonValueKind.Object ? new BluetoothAdapter() : null);

        readonly BluetoothLeScanner scanner = new BluetoothLeScanner();
        readonly BluetoothLeAdvertiser advertiser = new BluetoothLeAdvertiser();

        BluetoothAdapter()
        {
        }

        /// <summary>The phone's adapter; null when devices.json has no "bluetooth" section (no Bluetooth hardware).</summary>
        public static BluetoothAdapter DefaultAdapter => adapter.Value;

        public bool IsEnabled => DeviceData.Bool(DeviceData.Section("bluetooth"), "enabled");

        public ICollection<BluetoothDevice> BondedDevices
        {
            get
            {
                var bonded = new List<BluetoothDevice>();
                if (IsEnabled)
                    foreach (var entry in KnownDevices())
                        if (DeviceData.Bool(entry, "bonded"))
                            bonded.Add(new BluetoothDevice(DeviceData.String(entry, "address"), entry));
                return bonded;
            }
        }

        public BluetoothLeScanner BluetoothLeScanner => IsEnabled ? scanner : null;

        public BluetoothLeAdvertiser BluetoothLeAdvertiser => IsEnabled ? advertiser : null;

        /// <summary>A device by its address ("00:11:22:AA:BB:CC", upper case), known to the phone or not.</summary>
        public BluetoothDevice GetRemoteDevice(string address)
        {
            if (!CheckBluetoothAddress(address))
                throw new Java.Lang.Exception(address + " is not a valid Bluetooth address");
            foreach (var entry in KnownDevices())
                if (DeviceData.String(entry, "address") == address)
                    return new BluetoothDevice(address, entry);
            return new BluetoothDevice(address, default);
        }

        public static bool CheckBluetoothAddress(string address)
        {
            if (address == null || address.Length != 17)
                return false;
            for (int i = 0; i < address.Length; i++)
            {
                char c = address[i];
                bool ok = i % 3 == 2 ? c == ':' : (c >= '0' && c <= '9') || (c >= 'A' && c <= 'F');
                if (!ok)
                    return false;
            }
            return true;
        }

        internal static JsonElement[] KnownDevices() => DeviceData.Array(DeviceData.Section("bluetooth"), "devices");
    }

    public sealed class BluetoothDevice
    {
        public const string ActionFound = "android.bluetooth.device.action.FOUND";

        internal readonly JsonElement Entry;

        internal BluetoothDevice(string address, JsonElement entry)
        {
            Address = address;
            Entry = entry;
        }

        public string Address { get; }

        public string Name => DeviceData.String(Entry, "name");

        public BluetoothDeviceType Type =>
            Enum.TryParse(DeviceData.String(Entry, "type"), true, out BluetoothDeviceType type) ? type : BluetoothDeviceType.Unknown;

        public Bond BondState => DeviceData.Bool(Entry, "bonded") ? Bond.Bonded : Bond.None;

        /// <summary>Starts a service discovery; false when Bluetooth is off.</summary>
        public bool FetchUuidsWithSdp() => BluetoothAdapter.DefaultAdapter?.IsEnabled == true;

        /// <summary>The device's service UUIDs; null when none are known.</summary>
        public ParcelUuid[] GetUuids()
        {
            var uuids = DeviceData.Array(Entry, "uuids");
            if (uuids.Length == 0)
                return null;
            var result = new ParcelUuid[uuids.Length];
            for (int i = 0; i < uuids.Length; i++)
                result[i] = ParcelUuid.FromString(uuids[i].GetString());
            return result;
        }

        public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket(this, uuid);
    }

    public sealed class BluetoothSocket
    {
        readonly Java.Util.UUID uuid;
        SerialInputStream input;
        bool closed;

        internal BluetoothSocket(BluetoothDevice device, Java.Util.UUID uuid)
        {
            RemoteDevice = device;
            this.uuid = uuid;
        }

        public BluetoothDevice RemoteDevice { get; }

        public bool IsConnected { get; private set; }

        public Stream InputStream => input;

        public Stream OutputStream { get; private set; }

        /// <summary>Connects when Bluetooth is on and the device offers the service; throws Java.IO.IOException otherwise.</summary>
        public void Connect()
        {
            if (closed)
                throw new Java.IO.IOException("socket closed");
            var offered = false;
            foreach (var service in RemoteDevice.GetUuids() ?? new ParcelUuid[0])
                offered |= service.ToString() == uuid.ToString();
            if (BluetoothAdapter.DefaultAdapter?.IsEnabled != true || !offered)
                throw new Java.IO.IOException("read failed, socket might closed or timeout, read ret: -1");
            input = new SerialInputStream(Encoding.ASCII.GetBytes(DeviceData.String(RemoteDevice.Entry, "serial") ?? ""));
            OutputStream = new DeviceFileStream(RemoteDevice.Address);
            IsConnected = true;
        }

        public void Close()
        {
            closed = true;
            IsConnected = false;
            input?.Close();
        }

        /// <summary>Gives the device's bytes, then blocks until the socket is closed and fails as a closed socket does.</summary>
        sealed class SerialInputStream : Stream
        {
            readonly byte[] bytes;
            readonly ManualResetEventSlim closed = new ManualResetEventSlim();
            int position;

            public SerialInputStream(byte[] bytes)
            {
                this.bytes = bytes;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                lock (bytes)
                {
                    if (!closed.IsSet && position < bytes.Length && count > 0)
                    {
                        int n = Math.Min(count, bytes.Length - position);
                        Array.Copy(bytes, position, buffer, offset, n);
                        position += n;
                        return n;
                    }
                }
                closed.Wait();
                throw new IOException("bt socket closed, read return: -1");
            }

            public override void Close()
            {
                closed.Set();
                base.Close();
            }

            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => false;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        }

        /// <summary>Appends what is sent to the device to &lt;data&gt;/printers/&lt;address&gt;.bin.</summary>
        sealed class DeviceFileStream : Stream
        {
            readonly string path;

            public DeviceFileStream(string address)
            {
                path = Path.Combine(DeviceData.DataFolder, "printers", address + ".bin");
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (var file = new FileStream(path, FileMode.Append, FileAccess.Write))
                    file.Write(buffer, offset, count);
            }

            public override bool CanRead => false;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override void Flush() { }
            public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
        }
    }
}
