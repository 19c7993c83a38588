namespace Plugin.Bluetooth.Abstractions
{
    public interface IBluetoothDevice
    {
        string Name { get; set; }
        string Address { get; set; }
    }
}
