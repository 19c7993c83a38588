/*
 * Receives results of the BLE scan that BluetoothImplementation starts and merges each into that
 * object's Devices collection. Every advertisement is parsed by
 * BluetoothHelpers.ParseAdvertisement; a device whose address and beacon type are not yet listed
 * is appended, otherwise the listed entry is updated in place with fresh readings and a distance
 * from BluetoothHelpers.calculateAccuracy. Batch results and scan failures only reach the base
 * class. Any exception while handling a result is swallowed, so that result is dropped.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Bluetooth;
using Android.Bluetooth.LE;
namespace Plugin.Bluetooth
{
	/// <summary>
	/// My scan callback.
	/// </summary>
	public class MyScanCallback : ScanCallback
	{
		BluetoothImplementation _implementation;
		/// <summary>
		/// Initializes a new instance of the <see cref="MyScanCallback"/> class.
		/// </summary>
		/// <param name="implementation">App.</param>
		public MyScanCallback(BluetoothImplementation implementation)
		{
			_implementation = implementation;

		}

		/// <summary>
		/// Raises the scan result event.
		/// </summary>
		/// <param name="callbackType">Callback type.</param>
		/// <param name="result">Result.</param>
        public override void OnScanResult(ScanCallbackType callbackType, ScanResult result)
        {
				base.OnScanResult(callbackType, result);

			try
			{
				string devname = result.Device.Name;
				string devaddress = result.Device.Address;
				// Bond state travels as the text "True" or "False", and every result is marked
				// connectable.
				string devpaired = (result.Device.BondState == Bond.Bonded).ToString();
				bool devconnectable = true;
				int devrssi = result.Rssi;
				byte[] AdvertisementBytes = result.ScanRecord.GetBytes();

                var _device = Plugin.Bluetooth.Abstractions.BluetoothHelpers.ParseAdvertisement(devname, devaddress, devpaired, devconnectable, devrssi, AdvertisementBytes);



                // An entry matches on a non-blank, equal address and the same beacon type, so one
                // address seen as two beacon types gets two entries; with no match FirstOrDefault
                // gives null and IndexOf then gives -1.
                var findDevice = _implementation.Devices.Where(x => (string.IsNullOrWhiteSpace(x.Address) == false) && x.Address.Equals(_device.Address) && (x.BeaconType == _device.BeaconType)).FirstOrDefault();

				var foundidx = _implementation.Devices.IndexOf(findDevice);

				if (foundidx < 0)
				{
					_implementation.Devices.Add(_device);
				}
				else
				{
					// Fields are set on the listed object rather than replacing it, so references
					// to it stay valid; name and address keep their first values.
					_implementation.Devices[foundidx].RAW = _device.RAW;
                    _implementation.Devices[foundidx].BeaconType = _device.BeaconType;
                    _implementation.Devices[foundidx].Rssi = _device.Rssi;
                    _implementation.Devices[foundidx].TXPower = _device.TXPower;
                    _implementation.Devices[foundidx].Distance = Plugin.Bluetooth.Abstractions.BluetoothHelpers.calculateAccuracy(_device.TXPower, _device.Rssi);
                    _implementation.Devices[foundidx].LastRead = _device.LastRead;
				}

			}
			catch (Exception ex)
			{ }
		}

		/// <summary>
		/// Raises the batch scan results event.
		/// </summary>
		/// <param name="results">Results.</param>
		public override void OnBatchScanResults(IList<ScanResult> results)
		{
			base.OnBatchScanResults(results);
		}

		/// <summary>
		/// Raises the scan failed event.
		/// </summary>
		/// <param name="errorCode">Error code.</param>
		public override void OnScanFailed(ScanFailure errorCode)
		{
			base.OnScanFailed(errorCode);
		}
	}
}
