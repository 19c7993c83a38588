using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.Bluetooth;
using com.alvitra.SmartADMS.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(Rongta))]
namespace com.alvitra.SmartADMS.Droid
{
    /// <summary>Rongta printers over Bluetooth: a serial-port (RFCOMM) connection to the printer's address, sending the
    /// ticket as App.GetESCBytes builds it for Rongta (ESC/POS).</summary>
    public class Rongta : IRongta
    {
        const string SerialPortService = "00001101-0000-1000-8000-00805f9b34fb";

        /// <summary>Prints the ticket; a failure is said in an alert. The printing is done when the call returns (the app
        /// does not await it).</summary>
        public Task Print(ADMSTicket ticket, string address)
        {
            try
            {
                byte[] data = App.GetESCBytes(ticket, PrinterType.PrinterTypes.Rongta);
                BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter ?? throw new InvalidOperationException("This phone has no Bluetooth");
                if (!adapter.IsEnabled)
                    throw new InvalidOperationException("Bluetooth is off");
                if (string.IsNullOrWhiteSpace(address))
                    throw new ArgumentException("No printer is chosen");
                if (address.StartsWith("BT:", StringComparison.OrdinalIgnoreCase))
                    address = address.Substring(3);
                BluetoothDevice printer = adapter.GetRemoteDevice(address.ToUpperInvariant());
                BluetoothSocket socket = printer.CreateRfcommSocketToServiceRecord(Java.Util.UUID.FromString(SerialPortService));
                try
                {
                    socket.Connect();
                    socket.OutputStream.Write(data, 0, data.Length);
                    socket.OutputStream.Flush();
                }
                finally
                {
                    socket.Close();
                }
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return UserDialogs.Instance.AlertAsync(e.Message, "Rongta", "OK");
            }
        }
    }
}
