// Stands in for Android.Bluetooth.LE: the LE scanner reports the advertisements of the devices in devices.json
// ("bluetooth"/"devices" with an "advertisement" hex scan record and "rssi") to each running ScanCallback, over and
// over until StopScan, on the main looper as on a phone; the advertiser keeps what it was asked to transmit and
// reports success to the AdvertiseCallback.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.OS;

namespace Android.Bluetooth.LE
{
    public enum ScanMode { Opportunistic = -1, LowPower = 0, Balanced = 1, LowLatency = 2 }

    public enum ScanCallbackType { AllMatches = 1, FirstMatch = 2, MatchLost = 4 }

    public enum ScanFailure { AlreadyStarted = 1, ApplicationRegistrationFailed = 2, InternalError = 3, FeatureUnsupported = 4 }

    public enum AdvertiseMode { LowPower = 0, Balanced = 1, LowLatency = 2 }

    public enum AdvertiseTx { UltraLow = 0, Low = 1, Medium = 2, High = 3 }

    public enum AdvertiseFailure { DataTooLarge = 1, TooManyAdvertisers = 2, AlreadyStarted = 3, InternalError = 4, FeatureUnsupported = 5 }

    public abstract class ScanCallback
    {
        public virtual void OnScanResult(ScanCallbackType callbackType, ScanResult result) { }
        public virtual void OnBatchScanResults(IList<ScanResult> results) { }
        public virtual void OnScanFailed(ScanFailure errorCode) { }
    }

    public abstract class AdvertiseCallback
    {
        public virtual void OnStartFailure(AdvertiseFailure errorCode) { }
        public virtual void OnStartSuccess(AdvertiseSettings settingsInEffect) { }
    }

    public sealed class ScanRecord
    {
        readonly byte[] bytes;

        internal ScanRecord(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] GetBytes() => bytes;

        /// <summary>The service UUIDs listed in the record's 16-, 32- and 128-bit UUID fields (AD types 0x02-0x07).</summary>
        internal List<Guid> ServiceUuids()
        {
            var uuids = new List<Guid>();
            for (int i = 0; i + 1 < bytes.Length && bytes[i] > 0; i += bytes[i] + 1)
            {
                int length = bytes[i] - 1, type = bytes[i + 1], size = type <= 0x03 ? 2 : type <= 0x05 ? 4 : type <= 0x07 ? 16 : 0;
                if (type < 0x02 || size == 0 || i + 2 + length > bytes.Length)
                    continue;
                for (int at = i + 2; at + size <= i + 2 + length; at += size)
                {
                    var hex = new System.Text.StringBuilder();
                    for (int k = size - 1; k >= 0; k--)
                        hex.Append(bytes[at + k].ToString("x2"));
                    var text = size == 16 ? hex.ToString() : hex.ToString().PadLeft(8, '0') + "00001000800000805f9b34fb";
                    uuids.Add(Guid.ParseExact(text, "N"));
                }
            }
            return uuids;
        }
    }

    public sealed class ScanResult
    {
        internal ScanResult(BluetoothDevice device, int rssi, ScanRecord record)
        {
            Device = device;
            Rssi = rssi;
            ScanRecord = record;
        }

        public BluetoothDevice Device { get; }
        public int Rssi { get; }
        public ScanRecord ScanRecord { get; }
    }

    public sealed class ScanFilter
    {
        public ParcelUuid ServiceUuid { get; private set; }

        internal bool Matches(ScanRecord record) => ServiceUuid == null || record.ServiceUuids().Contains(ServiceUuid.Uuid);

        public sealed class Builder
        {
            ParcelUuid serviceUuid;

            public Builder SetServiceUuid(ParcelUuid serviceUuid)
            {
                this.serviceUuid = serviceUuid;
                return this;
            }

            public ScanFilter Build() => new ScanFilter { ServiceUuid = serviceUuid };
        }
    }

    public sealed class ScanSettings
    {
        public ScanMode ScanMode { get; private set; }

        public sealed class Builder
        {
            ScanMode mode = ScanMode.LowPower;

            public Builder SetScanMode(ScanMode scanMode)
            {
                mode = scanMode;
                return this;
            }

            public ScanSettings Build() => new ScanSettings { ScanMode = mode };
        }
    }

    public sealed class BluetoothLeScanner
    {
        readonly Dictionary<ScanCallback, Timer> scans = new Dictionary<ScanCallback, Timer>();
        readonly Handler handler = new Handler();

        internal BluetoothLeScanner()
        {
        }

        /// <summary>Reports every matching advertisement at once and then once per scan period until StopScan.</summary>
        public void StartScan(IList<ScanFilter> filters, ScanSettings settings, ScanCallback callback)
        {
            lock (scans)
            {
                if (scans.ContainsKey(callback))
                {
                    handler.Post(() => callback.OnScanFailed(ScanFailure.AlreadyStarted));
                    return;
                }
                var mode = settings?.ScanMode ?? ScanMode.LowPower;
                int period = mode == ScanMode.LowLatency ? 100 : mode == ScanMode.Balanced ? 500 : 5000;
                scans[callback] = new Timer(_ => Report(filters, callback), null, 0, period);
            }
        }

        public void StopScan(ScanCallback callback)
        {
            lock (scans)
            {
                if (scans.Remove(callback, out var timer))
                    timer.Dispose();
            }
        }

        void Report(IList<ScanFilter> filters, ScanCallback callback)
        {
            foreach (var entry in BluetoothAdapter.KnownDevices())
            {
                var advertisement = DeviceData.String(entry, "advertisement");
                if (advertisement == null)
                    continue;
                var record = new ScanRecord(Convert.FromHexString(advertisement.Replace(" ", "")));
                bool matches = filters == null || filters.Count == 0;
                foreach (var filter in filters ?? new ScanFilter[0])
                    matches |= filter.Matches(record);
                if (!matches)
                    continue;
                var result = new ScanResult(new BluetoothDevice(DeviceData.String(entry, "address"), entry), (int)DeviceData.Number(entry, "rssi", -127), record);
                handler.Post(() =>
                {
                    lock (scans)
                    {
                        if (scans.ContainsKey(callback))
                            callback.OnScanResult(ScanCallbackType.AllMatches, result);
                    }
                });
            }
        }
    }

    public sealed class AdvertiseSettings
    {
        public AdvertiseMode Mode { get; private set; }
        public bool IsConnectable { get; private set; }
        public int Timeout { get; private set; }
        public AdvertiseTx TxPowerLevel { get; private set; }

        public sealed class Builder
        {
            readonly AdvertiseSettings settings = new AdvertiseSettings { Mode = AdvertiseMode.LowPower, IsConnectable = true, TxPowerLevel = AdvertiseTx.Medium };

            public Builder SetAdvertiseMode(AdvertiseMode advertiseMode) { settings.Mode = advertiseMode; return this; }
            public Builder SetConnectable(bool connectable) { settings.IsConnectable = connectable; return this; }
            public Builder SetTimeout(int timeoutMillis) { settings.Timeout = timeoutMillis; return this; }
            public Builder SetTxPowerLevel(AdvertiseTx txPowerLevel) { settings.TxPowerLevel = txPowerLevel; return this; }

            public AdvertiseSettings Build() => new AdvertiseSettings
            {
                Mode = settings.Mode, IsConnectable = settings.IsConnectable, Timeout = settings.Timeout, TxPowerLevel = settings.TxPowerLevel
            };
        }
    }

    public sealed class AdvertiseData
    {
        public bool IncludeDeviceName { get; private set; }
        public bool IncludeTxPowerLevel { get; private set; }
        public IDictionary<int, byte[]> ManufacturerSpecificData { get; } = new Dictionary<int, byte[]>();

        public sealed class Builder
        {
            readonly AdvertiseData data = new AdvertiseData();

            public Builder SetIncludeDeviceName(bool includeDeviceName) { data.IncludeDeviceName = includeDeviceName; return this; }
            public Builder SetIncludeTxPowerLevel(bool includeTxPowerLevel) { data.IncludeTxPowerLevel = includeTxPowerLevel; return this; }
            public Builder AddManufacturerData(int manufacturerId, byte[] manufacturerSpecificData)
            {
                data.ManufacturerSpecificData[manufacturerId] = (byte[])manufacturerSpecificData.Clone();
                return this;
            }

            public AdvertiseData Build()
            {
                var built = new AdvertiseData { IncludeDeviceName = data.IncludeDeviceName, IncludeTxPowerLevel = data.IncludeTxPowerLevel };
                foreach (var item in data.ManufacturerSpecificData)
                    built.ManufacturerSpecificData[item.Key] = item.Value;
                return built;
            }
        }
    }

    public sealed class BluetoothLeAdvertiser
    {
        readonly Dictionary<AdvertiseCallback, KeyValuePair<AdvertiseSettings, AdvertiseData>> advertisements =
            new Dictionary<AdvertiseCallback, KeyValuePair<AdvertiseSettings, AdvertiseData>>();
        readonly Handler handler = new Handler();

        internal BluetoothLeAdvertiser()
        {
        }

        /// <summary>What the phone transmits now: settings and data per running advertisement.</summary>
        public List<KeyValuePair<AdvertiseSettings, AdvertiseData>> Transmitting
        {
            get { lock (advertisements) return new List<KeyValuePair<AdvertiseSettings, AdvertiseData>>(advertisements.Values); }
        }

        public void StartAdvertising(AdvertiseSettings settings, AdvertiseData advertiseData, AdvertiseCallback callback)
        {
            lock (advertisements)
            {
                if (advertisements.ContainsKey(callback))
                {
                    handler.Post(() => callback.OnStartFailure(AdvertiseFailure.AlreadyStarted));
                    return;
                }
                advertisements[callback] = new KeyValuePair<AdvertiseSettings, AdvertiseData>(settings, advertiseData);
            }
            handler.Post(() => callback.OnStartSuccess(settings));
        }

        public void StopAdvertising(AdvertiseCallback callback)
        {
            lock (advertisements)
                advertisements.Remove(callback);
        }
    }
}
