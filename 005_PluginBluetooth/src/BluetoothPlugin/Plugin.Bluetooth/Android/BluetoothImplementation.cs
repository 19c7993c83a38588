/*
 * Android implementation of BaseBluetooth that works through one BluetoothAdapter in four areas:
 * listing bonded devices, running a BLE scan whose results MyScanCallback merges into Devices,
 * advertising a beacon's bytes as manufacturer data, and opening a serial link through
 * BluetoothSerialService. The constructor picks the adapter once and the other operations share
 * it, except IsBluetoothOn, which looks one up again on each call. Start registers a broadcast
 * receiver for discovery events and runs lazily through CheckStarted, which GetPairedDevices calls
 * first. Scanning and advertising keep their callback objects in fields because each stop call
 * must pass the same instance its start call used. Serial events come back through
 * BluetoothSerialHandler, which turns them into OnSerialPortNotification and OnSerialPortChanged
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Bluetooth.LE;
using Android.OS;
using Android.Runtime;
using Android.Bluetooth.LE;
using BleDevice = Plugin.Bluetooth.Abstractions.BluetoothLEDevice;
using Android.App;
using Android.Content;
using Android.Util;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Plugin.Bluetooth.Abstractions;

namespace Plugin.Bluetooth
{
    public class BluetoothImplementation :BaseBluetooth , INotifyPropertyChanged
    {
        /// <summary>
        /// Adapter chosen by the constructor; null when the device has no Bluetooth, which the scan
        /// methods test for before use.
        /// </summary>
        BluetoothAdapter btAdapter;
        CustomBroadcastReceiver broadcastReceiver; private Activity CurrentActivity;
        /// <summary>
        /// Set only after the receiver registration succeeds, so a Start that threw is tried again
        /// by the next CheckStarted.
        /// </summary>
        bool started = false;
        void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Scan results land here through MyScanCallback, which reaches it via the Devices
        /// property.
        /// </summary>
        ObservableCollection<Abstractions.BluetoothLEDevice> devices = new ObservableCollection<Abstractions.BluetoothLEDevice>();
        /// <summary>
        /// Created on the first scan and kept, because StopScanningForBeacons must hand Android the
        /// same callback object that the scan was started with.
        /// </summary>
        MyScanCallback blecallback;
        bool mIsScanning = false;
        /// <summary>
        /// Only stored and returned by TxPower; StartTransmitting always requests AdvertiseTx.High.
        /// </summary>
        int txpower = 0;
        AdvertiseSettings myAdvertiseSettings;
        AdvertiseData myAdvertiseData;
        BluetoothLeAdvertiser myBluetoothLeAdvertiser;
        /// <summary>
        /// Set when an advertise request is issued, not when BleAdvertiseCallback reports success;
        /// StartTransmitting refuses a second advertisement while it is true.
        /// </summary>
        bool _IsAdvertising = false;
        /// <summary>
        /// One callback for the life of the object, since StopAdvertising identifies the
        /// advertisement by this instance.
        /// </summary>
        BleAdvertiseCallback bleadvertisecallback = new BleAdvertiseCallback();

        public BluetoothImplementation()
        {
            // Default adapter first, so the field still has a value if the API 18+ branch finds no
            // BluetoothManager.
            btAdapter = BluetoothAdapter.DefaultAdapter;
                if ((int)Android.OS.Build.VERSION.SdkInt < 18)
            {
                btAdapter = BluetoothAdapter.DefaultAdapter;
            }
            else
            {
                // From API level 18 the adapter comes from the BluetoothManager system service; if
                // that lookup returns null the default adapter set above stays.
                var manager = ((BluetoothManager)Application.Context.GetSystemService(Context.BluetoothService));
                if (manager != null)
                    btAdapter = manager.Adapter;

            }
        

        }
        /// <summary>
        /// Creates a new AndroidBluetoothDevice for callers of the abstract API; nothing is
        /// awaited.
        /// </summary>
        public override async Task<IBluetoothDevice> NewIBluetoothDevice()
        {
            return new Plugin.Bluetooth.AndroidBluetoothDevice();
        }
        /// <summary>
        /// Guard so that Start repeats only until one registration has succeeded.
        /// </summary>
        public void CheckStarted()
        {
            if (!started)
                this.Start();
        }

        public void Start()
        {
            try
            {
                // Receiver for device-found and discovery start/finish broadcasts, registered on
                // the application context rather than on an activity.
                broadcastReceiver = new CustomBroadcastReceiver();
                CurrentActivity = Android.App.Application.Context as Activity;
                IntentFilter filter = new IntentFilter();
                filter.AddAction(BluetoothDevice.ActionFound);
                filter.AddAction(BluetoothAdapter.ActionDiscoveryStarted);
                filter.AddAction(BluetoothAdapter.ActionDiscoveryFinished);
                Android.App.Application.Context.RegisterReceiver(broadcastReceiver, filter);
                started = true;
            }
            catch (Exception ex)
            { }

        }
        /// <summary>
        /// Resolves an adapter afresh rather than using btAdapter: DefaultAdapter below API 18, the
        /// BluetoothManager's adapter otherwise. No adapter is reported as an exception rather than
        /// false; otherwise the adapter's enabled flag is returned.
        /// </summary>
        public override async Task<bool> IsBluetoothOn()
        {
            BluetoothAdapter mBluetoothAdapter = null;

                if ((int)Android.OS.Build.VERSION.SdkInt < 18)
            {
                mBluetoothAdapter = BluetoothAdapter.DefaultAdapter;
            }
            else
            {
                var manager = ((BluetoothManager)Application.Context.GetSystemService(Context.BluetoothService));
                if (manager != null)
                    mBluetoothAdapter = manager.Adapter;

            }
            if (mBluetoothAdapter == null)
            {
                throw new Exception("Device does not support Bluetooth");
            }
            else
            {
                return mBluetoothAdapter.IsEnabled;
            }
        }

        /// <summary>
        /// Builds one AndroidBluetoothDevice per bonded device holding name, address, the native
        /// BluetoothDevice, the mapped type and any known service UUIDs. With no bonded devices the
        /// result is an empty list.
        /// </summary>
        public override async Task<List<IBluetoothDevice>> GetPairedDevices()
        {
            CheckStarted();
            var nList = new List<IBluetoothDevice>();

            try
            {
                var bondedDevices = btAdapter.BondedDevices;
                if (btAdapter.BondedDevices != null && bondedDevices.Count > 0)
                {
                    
                    foreach (var device in bondedDevices)
                    {
                        var _device = new AndroidBluetoothDevice
                        {
                            Name = device.Name,
                            Address = device.Address,
                            bluetoothdevice = device
                        };
                        // Type mapping has its own try, so a failure here leaves Type at its
                        // default and the device is still listed.
                        try
                        {
                            switch (device.Type)
                            {
                                case Android.Bluetooth.BluetoothDeviceType.Classic:
                                    _device.Type = Abstractions.BluetoothDeviceType.Classic;
                                    break;
                                case Android.Bluetooth.BluetoothDeviceType.Dual:
                                    _device.Type = Abstractions.BluetoothDeviceType.Dual;
                                    break;
                                case Android.Bluetooth.BluetoothDeviceType.Le:
                                    _device.Type = Abstractions.BluetoothDeviceType.Le;
                                    break;
                                case Android.Bluetooth.BluetoothDeviceType.Unknown:
                                    _device.Type = Abstractions.BluetoothDeviceType.Unknown;
                                    break;
                                default:
                                    break;
                            }
                        }
                        catch (Exception ex) { }

                        try
                        {
                            //https://developer.android.com/reference/android/os/ParcelUuid.html
                            _device.bluetoothdevice.FetchUuidsWithSdp();  //Gets UUIDs with an SDP query if you do not do this GetUUids returns empty array

                            // FetchUuidsWithSdp only starts an SDP query whose results arrive
                            // later by broadcast, so GetUuids returns what the system already
                            // holds, which can be null for a device never queried.
                            var uuids = device.GetUuids();
                            if (uuids != null)
                            {
                                foreach (ParcelUuid uuid in uuids.ToList())
                                {
                                    // ParcelUuid text is the hyphenated 8-4-4-4-12 form that
                                    // Guid.Parse accepts; a parse failure ends this device's UUID
                                    // loop, but the device is still added below.
                                    _device.UniqueIdentifiers.Add(Guid.Parse(uuid.ToString()));
                                }
                            }
                        }
                        catch (Exception ex) { }

                        nList.Add(_device);
                    }
                }

            }
            catch (Java.Lang.Exception e)
            {
                // Java exceptions from the adapter are rethrown as a plain System.Exception
                // carrying only the message.
                throw new Exception(e.Message);
            }

            return nList;


        }
        /// <summary>
        /// Lists paired devices through a separate BluetoothImplementation instance, keeps those
        /// for which ContainsUniqueIdentifier(identifier) is true and calls
        /// SetUniqueIdentifier(identifier) on each kept one. The cast to AndroidBluetoothDevice
        /// holds because GetPairedDevices builds only that type.
        /// </summary>
        public override async Task<List<IBluetoothDevice>> FindDevicesWithIdentifier(string identifier)
        {
            var DeviceList = await (new BluetoothImplementation()).GetPairedDevices();

            var nList = new List<IBluetoothDevice>();
            foreach (IBluetoothDevice _device in DeviceList)
            {
                AndroidBluetoothDevice device = (AndroidBluetoothDevice)_device;
                if (device.ContainsUniqueIdentifier(identifier))
                {
                    device.SetUniqueIdentifier(identifier);
                    nList.Add(device);
                }
            }
            return nList;
        }


        /// <summary>
        /// MyScanCallback reads and writes through this property on every scan result, so whichever
        /// collection is set here receives later results.
        /// </summary>
        public override ObservableCollection<Abstractions.BluetoothLEDevice> Devices
        {
            set
            {
                devices = value;
            }
            get
            {
                return devices;
            }
        }
        public override bool IsScanning
        {
            get { return this.mIsScanning; }
        }

        public override int TxPower
        {
            get
            {
                return txpower;
            }
            set
            {
                txpower = value;
            }
        }
        /// <summary>
        /// Replaces the collection instead of clearing it: anyone holding the old collection keeps
        /// its items, and no PropertyChanged is raised.
        /// </summary>
        public override async Task ClearDevices()
        {
            devices = new ObservableCollection<Abstractions.BluetoothLEDevice>();
        }


        /// <summary>
        /// Returns false only when StartScanningForBeacons throws, for example on a UUID string
        /// that is not 32 hex digits. When the adapter is missing or off nothing is started and the
        /// result is still true.
        /// </summary>
        public override  async Task<bool> StartScan(List<string> uuid)
        {
            bool ret = false;
            try
            {
                StartScanningForBeacons(uuid);
            }
            catch (Exception e)
            { return ret; }

            ret = true;
            return ret;
        }
        /// <summary>
        /// Exceptions from stopping are swallowed, so the result is true in every case.
        /// </summary>
        public override async Task<bool> StopScan()
        {
            bool ret = false;
            try
            {
                StopScanningForBeacons();
            }
            catch (Exception e)
            {}

            ret = true;

            return ret;
        }
        /// <summary>
        /// Starts a balanced-mode BLE scan, filtered by service UUID when non-blank UUIDs are
        /// given. Each UUID must be 32 hex digits without hyphens (format N), e.g.
        /// 0000180f00001000800000805f9b34fb becomes 0000180f-0000-1000-8000-00805f9b34fb for
        /// ParcelUuid.FromString.
        /// </summary>
        public void StartScanningForBeacons(List<string> uuids)
        {


            if ((btAdapter != null) && (btAdapter.IsEnabled))
            {
                List<ScanFilter> filterarray = null;
                // A null or empty list leaves filterarray null, which Android treats as no filter;
                // a list of only blank strings yields an empty filter list instead.
                if ((uuids != null) && (uuids.Count > 0))
                {
                    filterarray = new List<ScanFilter>();

                    foreach (string uuid in uuids)
                    {
                        if(string.IsNullOrWhiteSpace(uuid) == false)
                        {
                            var  filter = new ScanFilter.Builder();
                            filter.SetServiceUuid(ParcelUuid.FromString(Guid.ParseExact(uuid, "N").ToString()));
                            filterarray.Add(filter.Build());

                        }

                    }
                }

                var scanmode = Android.Bluetooth.LE.ScanMode.Balanced;
                var settings = new ScanSettings.Builder();
                settings.SetScanMode(scanmode);
                if (blecallback == null)
                    blecallback = new MyScanCallback(this);

                // IsEnabled is checked above because BluetoothLeScanner is null while Bluetooth is
                // off.
                btAdapter.BluetoothLeScanner.StartScan(filterarray, settings.Build(), blecallback);
                this.mIsScanning = true;
            }

        }

        /// <summary>
        /// Stops the scan registered with the shared callback; mIsScanning changes only when the
        /// adapter is present and on.
        /// </summary>
        public void StopScanningForBeacons()
        {
            if ((btAdapter != null) && (btAdapter.IsEnabled))
            {
                btAdapter.BluetoothLeScanner.StopScan(blecallback);
                this.mIsScanning = false;
            }

        }
        public override bool IsAdvertising
        {
            get { return _IsAdvertising; }

        }

        /// <summary>
        /// Advertises the beacon's bytes as manufacturer-specific data in low-latency, connectable
        /// mode with high TX power, plus the device name and TX power level. Returns false without
        /// doing anything when an advertisement is already active or the beacon has no bytes. The
        /// advertiser is fetched from btAdapter on first use and then reused.
        /// </summary>
        public override async Task<bool> StartTransmitting(BleDevice beacon)
        {
            bool ret = false;

            byte[] advertisementbytes = beacon.GetAdvertisementBytes();
            if ((this._IsAdvertising) || (advertisementbytes == null) || ((advertisementbytes != null) && (advertisementbytes.Length < 1)))
                return ret;

            if (myBluetoothLeAdvertiser == null)
                myBluetoothLeAdvertiser = btAdapter.BluetoothLeAdvertiser;

            AdvertiseSettings.Builder adsettings = new AdvertiseSettings.Builder();
            adsettings.SetAdvertiseMode(Android.Bluetooth.LE.AdvertiseMode.LowLatency);
            adsettings.SetConnectable(true);
            // A timeout of 0 keeps advertising until StopTransmitting.
            adsettings.SetTimeout(0);
            adsettings.SetTxPowerLevel(Android.Bluetooth.LE.AdvertiseTx.High);
            Android.Bluetooth.LE.AdvertiseData.Builder addata = new AdvertiseData.Builder();

            addata.SetIncludeDeviceName(true);

            // Default manufacturer id is the bitwise OR of the first two bytes, e.g. 0x4C and 0x00
            // give 0x4C; a one-byte array uses its only byte.
            int manufacturerid = advertisementbytes.Length > 1 ? advertisementbytes[0] | advertisementbytes[1] : advertisementbytes[0];
            // iBeacon and AltBeacon use the beacon's MfgID instead; only iBeacon also drops the
            // first two bytes from the payload.
            if (beacon.BeaconType == BleDevice.TypeOfBeacon.iBeacon || beacon.BeaconType == BleDevice.TypeOfBeacon.AltBeacon)
                manufacturerid = beacon.MfgID;
            if (beacon.BeaconType == BleDevice.TypeOfBeacon.iBeacon)
                advertisementbytes = advertisementbytes.Skip(2).ToArray(); // the company bytes go out as manufacturerid

            addata.AddManufacturerData(manufacturerid, advertisementbytes);
            // Device name and TX power level share the legacy 31-byte advertising payload with the
            // manufacturer data, so a long name can make the start fail in BleAdvertiseCallback.
            addata.SetIncludeTxPowerLevel(true);

            myAdvertiseSettings = adsettings.Build();
            myAdvertiseData = addata.Build();

            myBluetoothLeAdvertiser.StartAdvertising(myAdvertiseSettings, myAdvertiseData, bleadvertisecallback);
            // Set before Android confirms; success or failure arrives later in
            // BleAdvertiseCallback, which only logs it.
            this._IsAdvertising = true;
            ret = true;

            return ret;

        }
        /// <summary>
        /// Stops the advertisement tied to the shared callback. If nothing was ever advertised the
        /// advertiser field is null, the exception is swallowed and _IsAdvertising keeps its value.
        /// </summary>
        public override async Task<bool> StopTransmitting()
        {
            bool ret = false;

            try
            {
                myBluetoothLeAdvertiser.StopAdvertising(bleadvertisecallback);
                this._IsAdvertising = false;
            }
            catch (Exception ex)
            {}

            return ret;
        }



        protected string connectedDeviceName;
        /// <summary>
        /// Created anew by each StartReadingBluetooth call; StopReadingBluetooth stops the most
        /// recent one.
        /// </summary>
        BluetoothSerialService bluetoothSerialService;

        // Message types sent from the BluetoothSerialService Handler
        public const int MESSAGE_STATE_CHANGE = 1;
        public const int MESSAGE_READ = 2;
        public const int MESSAGE_WRITE = 3;
        public const int MESSAGE_DEVICE_NAME = 4;
        public const int MESSAGE_TOAST = 5;
        public const int READ_WAIT_MILLIS = 200;
        public const int WRITE_WAIT_MILLIS = 200;

        // Key names received from the BluetoothSerialService Handler
        public const String DEVICE_NAME = "device_name";
        public const String TOAST = "toast";



        /// <summary>
        /// Turns messages from BluetoothSerialService into the base class's serial events: state
        /// changes, writes, the device name and toast text become OnSerialPortNotification
        /// messages, while read bytes go to OnSerialPortChanged. Built with the parameterless
        /// Handler constructor, so messages are delivered on the looper of the thread that calls
        /// StartReadingBluetooth, and a thread without a looper makes construction throw.
        /// </summary>
        class BluetoothSerialHandler : Handler
        {
            BluetoothImplementation Implementation;
            public BluetoothSerialHandler(BluetoothImplementation implementation)
            {
                Implementation = implementation;
            }

            public override void HandleMessage(Message msg)
            {
                switch (msg.What)
                {
                    case MESSAGE_STATE_CHANGE:
                        // STATE_NONE and STATE_LISTEN both report "STATE_LISTEN"; other state
                        // values raise nothing.
                        switch (msg.Arg1)
                        {
                            case BluetoothSerialService.STATE_CONNECTED:
                                Implementation.OnSerialPortNotification(new SerialPortNotificationEventArgs() {Message = "STATE_CONNECTED" });
                                break;
                            case BluetoothSerialService.STATE_CONNECTING:
                                Implementation.OnSerialPortNotification(new SerialPortNotificationEventArgs() { Message = "STATE_CONNECTING" });
                                break;
                            case BluetoothSerialService.STATE_NONE:
                            case BluetoothSerialService.STATE_LISTEN:
                                Implementation.OnSerialPortNotification(new SerialPortNotificationEventArgs() { Message = "STATE_LISTEN" });
                                break;
                            default:
                                break;
                        }
                        break;

                    case MESSAGE_WRITE:
                        // Written bytes arrive in Obj and become a Java string for the
                        // notification text.
                        var writeBuf = new Java.Lang.String((byte[])msg.Obj);
                        Implementation.OnSerialPortNotification(new SerialPortNotificationEventArgs() { Message = "Writing: " + writeBuf });
                        break;

                    case MESSAGE_READ:
                        byte[] readBuf = (byte[])msg.Obj;
                        // Read bytes are passed on as they are, without decoding.
                        Implementation.OnSerialPortChanged(new SerialPortEventArgs(){RawData = readBuf});
                        break;

                    case MESSAGE_DEVICE_NAME:
                        // save the connected device's name
                        Implementation.connectedDeviceName = msg.Data.GetString(DEVICE_NAME);
                        Implementation.OnSerialPortNotification(new SerialPortNotificationEventArgs() { Message = "Connected to " + Implementation.connectedDeviceName });
                        break;
                    case MESSAGE_TOAST:
                        Implementation.OnSerialPortNotification(new SerialPortNotificationEventArgs() { Message = msg.Data.GetString(TOAST) });
                        break;
                }
            }
        }

        /// <summary>
        /// Connects to the remote device whose MAC address is given in port, through a new
        /// BluetoothSerialService using buffer_length. An invalid address makes GetRemoteDevice
        /// throw, which yields false; otherwise true is returned at once and connection progress
        /// arrives later through the handler.
        /// </summary>
        public override async Task<bool> StartReadingBluetooth(string port, int buffer_length, Abstractions.Serial_BaudRate buadrate, Abstractions.Serial_Parity parity, Abstractions.Serial_DataBits databits, Abstractions.Serial_StopBits stopbits)
        {
            bool ret = false;
            try
            {
                if (btAdapter != null)
                {
                    BluetoothDevice dev = btAdapter.GetRemoteDevice(port);
                    var context = Android.App.Application.Context;

                    bluetoothSerialService = new BluetoothSerialService(context, new BluetoothSerialHandler(this),buffer_length);
                    bluetoothSerialService.Connect(dev);
                }


            }
            catch (Exception ex)
            {
                ret = false;
                return ret;
            }

            ret = true;
            return ret;
        }
        /// <summary>
        /// If no serial session was started the field is null, the exception is caught and false
        /// comes back.
        /// </summary>
        public override async Task<bool> StopReadingBluetooth()
        {
            bool ret = false;
            try
            {
                bluetoothSerialService.Stop();

            }
            catch (Exception ex)
            {
                ret = false;
                return ret;
            }

            ret = true;
            return ret;

        }

    }
}
