/*
 * Declares the asynchronous contract for a Bluetooth service. It covers checking the adapter,
 * listing paired devices, looking up devices by identifier, scanning for LE devices, and
 * advertising a beacon. It also opens a serial read whose incoming bytes and status messages are
 * reported through two events.
 */
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Plugin.Bluetooth.Abstractions
{
    public interface IBluetooth
    {
        Task<bool> IsBluetoothOn();

        Task<IBluetoothDevice> NewIBluetoothDevice();

        Task<List<IBluetoothDevice>> GetPairedDevices();

        Task<List<IBluetoothDevice>> FindDevicesWithIdentifier(string identifier);

        int TxPower { get; set; }
        bool IsScanning { get; }
        ObservableCollection<BluetoothLEDevice> Devices { get; set; }

        Task<bool> StartScan(List<string> uuid);
        Task<bool> StopScan();
        Task ClearDevices();

        bool IsAdvertising { get; }
        Task<bool> StartTransmitting(BluetoothLEDevice beacon);
        Task<bool> StopTransmitting();

        /// <summary>
        /// Line settings come in as enum members rather than raw numbers. No member of this
        /// interface returns received serial data, so the SerialPortChanged event is the only place
        /// it can surface.
        /// </summary>
        Task<bool> StartReadingBluetooth(string port,
                                         int buffer_length,
                                         Serial_BaudRate buadrate,
                                         Serial_Parity parity,
                                         Serial_DataBits databits,
                                         Serial_StopBits stopbits);
        Task<bool> StopReadingBluetooth();

        event SerialPortEventHandler SerialPortChanged;
        event SerialPortNotificationEventHandler SerialPortNotification;
    }
}
