/*
 * Keeps a Manufacturer list in one static field that any code can read or replace through a static
 * property.
 */
using System.Collections.Generic;

namespace Plugin.Bluetooth.Abstractions
{
	public static partial class BluetoothMfg
	{
		private static List<Manufacturer> _Manufacturers;

		public static List<Manufacturer> Manufacturers
		{
			get
			{
				// Returns the stored list itself, so all callers share one instance.
				return _Manufacturers;
			}
			set
			{
				_Manufacturers = value;
			}
		}
	}
}
