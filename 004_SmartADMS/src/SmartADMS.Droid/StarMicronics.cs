using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using com.alvitra.SmartADMS.Droid;
using com.alvitra.SmartADMS.Managers;
using Com.Starmicronics.Stario;

[assembly: Xamarin.Forms.Dependency(typeof(StarMicronics))]
namespace com.alvitra.SmartADMS.Droid
{
    /// <summary>Star Micronics printers through the StarIO SDK (001): search on Bluetooth, network and USB; print a
    /// ticket as App.GetESCBytes builds it for Star, in a checked block, and say when the printer is not ready.</summary>
    public class StarMicronics : IStarMicronics
    {
        static readonly string[] interfaces = { "BT:", "TCP:", "USB:" };

        public Task<List<Printer>> GetDevices()
        {
            return Task.Run(() =>
            {
                var printers = new List<Printer>();
                foreach (string target in interfaces)
                {
                    IList<PortInfo> ports;
                    try
                    {
                        ports = StarIOPort.SearchPrinter(target);
                    }
                    catch (StarIOPortException)
                    {
                        continue;
                    }
                    foreach (PortInfo port in ports)
                        printers.Add(new Printer
                        {
                            Name = string.IsNullOrEmpty(port.ModelName) ? port.PortName : port.ModelName,
                            Address = port.PortName,
                            TypeOfConnection = target == "BT:" ? Printer.ConnectionType.Bluetooth : target == "TCP:" ? Printer.ConnectionType.Network : Printer.ConnectionType.USB
                        });
                }
                return printers;
            });
        }

        /// <summary>Prints the ticket on the printer with this port name (or Bluetooth address); a failure is said in an
        /// alert. The printing is done when the call returns (the app does not await it).</summary>
        public Task Print(ADMSTicket ticket, string address)
        {
            try
            {
                byte[] data = App.GetESCBytes(ticket, PrinterType.PrinterTypes.Star_Micronics);
                StarIOPort port = null;
                try
                {
                    port = StarIOPort.GetPort(PortName(address), "", 10000);
                    StarPrinterStatus status = port.BeginCheckedBlock();
                    if (status.Offline)
                        throw new InvalidOperationException("The printer is not ready: " + Reason(status));
                    port.WritePort(data, 0, data.Length);
                    status = port.EndCheckedBlock();
                    if (status.Offline)
                        throw new InvalidOperationException("The ticket was not printed: " + Reason(status));
                }
                finally
                {
                    if (port != null)
                        StarIOPort.ReleasePort(port);
                }
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return UserDialogs.Instance.AlertAsync(e.Message, "Star Micronics", "OK");
            }
        }

        /// <summary>A bare Bluetooth address (as the paired-devices list gives it) becomes "BT:address".</summary>
        static string PortName(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
                throw new ArgumentException("No printer is chosen");
            return interfaces.Any(i => address.StartsWith(i, StringComparison.OrdinalIgnoreCase)) ? address : "BT:" + address;
        }

        static string Reason(StarPrinterStatus status)
        {
            if (status.CoverOpen) return "the cover is open";
            if (status.ReceiptPaperEmpty) return "the paper is out";
            if (status.CutterError || status.MechError || status.UnrecoverableError) return "it reports an error";
            return "it is off line";
        }
    }
}
