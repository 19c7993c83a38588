using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Plugin.Bluetooth.Abstractions;

namespace Plugin.Bluetooth
{
    /// <summary>
    /// Base class for the platform implementations of IBluetooth: the serial-port events and their raisers.
    /// </summary>
    public abstract class BaseBluetooth : IBluetooth
    {
        public abstract Task<bool> IsBluetoothOn();
        public abstract Task<IBluetoothDevice> NewIBluetoothDevice();
        public abstract Task<List<IBluetoothDevice>> GetPairedDevices();
        public abstract Task<List<IBluetoothDevice>> FindDevicesWithIdentifier(string identifier);

        public abstract int TxPower { get; set; }
        public abstract bool IsScanning { get; }
        public abstract ObservableCollection<BluetoothLEDevice> Devices { get; set; }

        public abstract Task<bool> StartScan(List<string> uuid);
        public abstract Task<bool> StopScan();
        public abstract Task ClearDevices();

        public abstract bool IsAdvertising { get; }
        public abstract Task<bool> StartTransmitting(BluetoothLEDevice beacon);
        public abstract Task<bool> StopTransmitting();

        public abstract Task<bool> StartReadingBluetooth(string port, int buffer_length, Serial_BaudRate buadrate, Serial_Parity parity, Serial_DataBits databits, Serial_StopBits stopbits);
        public abstract Task<bool> StopReadingBluetooth();

        /// <summary>Bytes read from the serial port.</summary>
        public event SerialPortEventHandler SerialPortChanged;

        /// <summary>Connection state changes and messages of the serial port.</summary>
        public event SerialPortNotificationEventHandler SerialPortNotification;

        protected virtual void OnSerialPortChanged(SerialPortEventArgs e)
        {
            SerialPortChanged?.Invoke(this, e);
        }

        protected virtual void OnSerialPortNotification(SerialPortNotificationEventArgs e)
        {
            SerialPortNotification?.Invoke(this, e);
        }
    }
}
