using System;
using Android.Bluetooth;
using Android.Content;

namespace Plugin.Bluetooth
{
    /// <summary>
    /// Receives the Bluetooth discovery broadcasts (discovery started, device found, discovery finished).
    /// </summary>
    public class CustomBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            switch (intent.Action)
            {
                case BluetoothAdapter.ActionDiscoveryStarted:
                    Console.WriteLine("Bluetooth discovery started");
                    break;
                case BluetoothAdapter.ActionDiscoveryFinished:
                    Console.WriteLine("Bluetooth discovery finished");
                    break;
                case BluetoothDevice.ActionFound:
                    Console.WriteLine("Bluetooth device found");
                    break;
            }
        }
    }
}
