using com.alvitra.SmartADMS.Droid;
using LinkOS.Plugin;
using LinkOS.Plugin.Abstractions;
using Xamarin.Forms;

[assembly: Dependency(typeof(PrinterDiscovery))]
namespace com.alvitra.SmartADMS.Droid
{
    /// <summary>Zebra printer discovery through LinkOS. The app's handler hears of the printers found until the
    /// discovery is cancelled.</summary>
    public class PrinterDiscovery : IPrinterDiscovery
    {
        static readonly object gate = new object();
        static IDiscoveryHandler running;

        public void FindBluetoothPrinters(IDiscoveryHandler handler) =>
            BluetoothDiscoverer.Current.FindPrinters(Forms.Context, Forward(handler));

        public void FindUSBPrinters(IDiscoveryHandler handler) =>
            UsbDiscoverer.Current.FindPrinters(Forms.Context, Forward(handler));

        public void RequestUSBPermission(IDiscoveredPrinterUsb printer)
        {
            if (!printer.HasPermissionToCommunicate)
                printer.RequestPermission(Forms.Context);
        }

        /// <summary>Stops the running discovery: nothing more reaches the app's handler.</summary>
        public void CancelDiscovery()
        {
            lock (gate) running = null;
        }

        /// <summary>A LinkOS handler that passes what it hears to the app's handler while this discovery runs.</summary>
        static IDiscoveryHandler Forward(IDiscoveryHandler handler)
        {
            IDiscoveryHandler discovery = DiscoveryHandlerFactory.Current.GetInstance();
            lock (gate) running = discovery;
            discovery.OnFoundPrinter += (h, printer) => { if (IsRunning(h)) handler.FoundPrinter(printer); };
            discovery.OnDiscoveryError += (h, message) => { if (End(h)) handler.DiscoveryError(message); };
            discovery.OnDiscoveryFinished += h => { if (End(h)) handler.DiscoveryFinished(); };
            return discovery;
        }

        static bool IsRunning(IDiscoveryHandler discovery)
        {
            lock (gate) return running == discovery;
        }

        static bool End(IDiscoveryHandler discovery)
        {
            lock (gate)
            {
                if (running != discovery) return false;
                running = null;
                return true;
            }
        }
    }
}
