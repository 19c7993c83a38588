/*
 * Describes a named, addressed Bluetooth device that can be paired asynchronously.
 */
using System.Threading.Tasks;

namespace Plugin.Bluetooth
{
    public interface IPairableBluetoothDevice
    {
        string Name { get; set; }
        string Address { get; set; }

        Task Pair();
    }
}
