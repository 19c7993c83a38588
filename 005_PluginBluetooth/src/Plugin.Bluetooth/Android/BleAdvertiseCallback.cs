using System;

using Android.Content;
using Android.Bluetooth.LE;

namespace Plugin.Bluetooth
{
	/// <summary>
	/// Ble advertise callback.
	/// </summary>
	public class BleAdvertiseCallback : AdvertiseCallback
	{
        /// <summary>
        /// Raises the start failure event.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        public override void OnStartFailure(AdvertiseFailure errorCode)
		{
			// A failed advertise start only surfaces here. _IsAdvertising in
			// BluetoothImplementation stays true regardless.
			System.Console.WriteLine("Adevertise start failure {0}", errorCode);
			base.OnStartFailure(errorCode);
		}

        public override void OnStartSuccess(AdvertiseSettings settingsInEffect)
		{
			System.Console.WriteLine("Adevertise start success {0}", settingsInEffect.Mode);
			base.OnStartSuccess(settingsInEffect);
		}

	}
}
