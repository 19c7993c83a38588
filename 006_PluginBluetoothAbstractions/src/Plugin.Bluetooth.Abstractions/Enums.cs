/*
 * Lists Bluetooth device kinds, numbered from zero with Classic first and Unknown last.
 */
namespace Plugin.Bluetooth.Abstractions
{
    public enum BluetoothDeviceType
    {
        Classic = 0,
        Dual,
        Le,
        Unknown
    }
}
