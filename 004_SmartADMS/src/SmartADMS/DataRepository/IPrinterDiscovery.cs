/*
 * Contract for finding Bluetooth and USB printers through a LinkOS discovery handler, asking for
 * USB permission on a found printer, and cancelling discovery.
 */
using LinkOS.Plugin.Abstractions;


namespace com.alvitra.SmartADMS
{
    public interface IPrinterDiscovery
    {
        void FindBluetoothPrinters(IDiscoveryHandler handler);
        void FindUSBPrinters(IDiscoveryHandler handler);

        void RequestUSBPermission(IDiscoveredPrinterUsb printer);
        void CancelDiscovery();
    }
}
