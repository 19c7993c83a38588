using System;
using System.Collections.ObjectModel;
using Android.Bluetooth;
using Plugin.Bluetooth.Abstractions;

namespace Plugin.Bluetooth
{
    /// <summary>
    /// A paired Bluetooth device on Android with the service UUIDs it offers.
    /// </summary>
    public class AndroidBluetoothDevice : IBluetoothDevice
    {
        // Short (16- and 32-bit) service ids stand for UUIDs on the Bluetooth base UUID.
        const string BaseUuidTail = "-0000-1000-8000-00805f9b34fb";

        public string Name { get; set; }
        public string Address { get; set; }
        public BluetoothDevice bluetoothdevice { get; set; }
        public Abstractions.BluetoothDeviceType Type { get; set; } = Abstractions.BluetoothDeviceType.Unknown;

        /// <summary>The service UUIDs the device offers.</summary>
        public ObservableCollection<Guid> UniqueIdentifiers { get; } = new ObservableCollection<Guid>();

        /// <summary>The service chosen to talk to the device (Guid.Empty until one is set).</summary>
        public Guid UniqueIdentifier { get; private set; }

        public bool ContainsUniqueIdentifier(string identifier)
        {
            Guid uuid;
            return TryParseIdentifier(identifier, out uuid) && UniqueIdentifiers.Contains(uuid);
        }

        public void SetUniqueIdentifier(string identifier)
        {
            Guid uuid;
            if (!TryParseIdentifier(identifier, out uuid))
                throw new ArgumentException("Not a service id: " + identifier, nameof(identifier));
            UniqueIdentifier = uuid;
        }

        /// <summary>Reads a full UUID in any Guid format, or a 4- or 8-digit hex short id ("1101" is the serial port).</summary>
        static bool TryParseIdentifier(string identifier, out Guid uuid)
        {
            uuid = Guid.Empty;
            if (string.IsNullOrWhiteSpace(identifier))
                return false;
            identifier = identifier.Trim();
            if (identifier.Length == 4 || identifier.Length == 8)
                identifier = identifier.PadLeft(8, '0') + BaseUuidTail;
            return Guid.TryParse(identifier, out uuid);
        }
    }
}
