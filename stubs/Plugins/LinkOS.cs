// Stand-in for LinkOS.Plugin and LinkOS.Plugin.Abstractions (Zebra Link-OS SDK for Xamarin): connections
// "BT:<address>" and "TCP:<address>[:port]" append what they are sent to <data>/printers/<address>.bin and answer
// the SGD commands getvar/setvar of "device.languages" as a printer does. A printer is ready unless a flag of its
// "status" is set (e.g. "paperOut", "headOpen", "paused"): its status then names them ("head open"), and it prints
// nothing of what it is sent. Discovery reports the printers of the "zebraPrinters" section of devices.json
// ({ "name", "address", "connection": "bluetooth" | "network" | "usb", "languages", "status": { flag: true } }).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin.Abstractions
{
    public class ConnectionException : Exception
    {
        public ConnectionException(string message) : base(message) { }
    }

    public interface IConnection
    {
        bool IsConnected { get; }
        void Open();
        void Close();
        void Write(byte[] data);
        byte[] SendAndWaitForResponse(byte[] dataToSend, int initialResponseTimeout, int responseCompletionTimeout, string terminator);
    }

    public interface IPrinterStatus
    {
        bool IsReadyToPrint { get; }
        string Status { get; }
        int NumberOfFormatsInReceiveBuffer { get; }
    }

    public interface IZebraPrinter
    {
        IPrinterStatus CurrentStatus { get; }
    }

    public interface IDiscoveredPrinter
    {
        string Address { get; }
    }

    public interface IDiscoveredPrinterBluetooth : IDiscoveredPrinter
    {
        string FriendlyName { get; }
    }

    public interface IDiscoveredPrinterNetwork : IDiscoveredPrinter
    {
    }

    public interface IDiscoveredPrinterUsb : IDiscoveredPrinter
    {
        bool HasPermissionToCommunicate { get; }
        void RequestPermission(object context);
    }

    public delegate void DiscoveryErrorHandler(IDiscoveryHandler handler, string message);
    public delegate void DiscoveryFinishedHandler(IDiscoveryHandler handler);
    public delegate void FoundPrinterHandler(IDiscoveryHandler handler, IDiscoveredPrinter discoveredPrinter);

    public interface IDiscoveryHandler
    {
        event DiscoveryErrorHandler OnDiscoveryError;
        event DiscoveryFinishedHandler OnDiscoveryFinished;
        event FoundPrinterHandler OnFoundPrinter;
        void DiscoveryError(string message);
        void DiscoveryFinished();
        void FoundPrinter(IDiscoveredPrinter discoveredPrinter);
    }
}

namespace LinkOS.Plugin
{
    public sealed class ConnectionBuilder
    {
        public static ConnectionBuilder Current { get; } = new ConnectionBuilder();

        /// <summary>A connection from a Link-OS description string: "BT:&lt;address&gt;" or "TCP:&lt;address&gt;[:port]".</summary>
        public IConnection Build(string description)
        {
            if (string.IsNullOrWhiteSpace(description))
                throw new ConnectionException("Invalid connection string");
            int colon = description.IndexOf(':');
            string kind = colon > 0 ? description.Substring(0, colon).ToUpperInvariant() : "";
            string rest = colon > 0 ? description.Substring(colon + 1).Trim() : "";
            if (rest.Length == 0)
                throw new ConnectionException("Invalid connection string: " + description);
            switch (kind)
            {
                case "BT":
                    return new ZebraConnection(rest);
                case "TCP":
                    int portColon = rest.LastIndexOf(':');
                    if (portColon > 0)
                    {
                        if (!int.TryParse(rest.Substring(portColon + 1), out int port) || port <= 0 || port > 65535)
                            throw new ConnectionException("Invalid port in connection string: " + description);
                        rest = rest.Substring(0, portColon);
                    }
                    return new ZebraConnection(rest);
                default:
                    throw new ConnectionException("Unsupported connection string: " + description);
            }
        }
    }

    public sealed class ZebraPrinterFactory
    {
        public static ZebraPrinterFactory Current { get; } = new ZebraPrinterFactory();

        public IZebraPrinter GetInstance(IConnection connection)
        {
            if (!(connection is ZebraConnection zebra))
                throw new ArgumentException("Not a Link-OS connection", nameof(connection));
            if (!zebra.IsConnected)
                throw new ConnectionException("The connection is not open");
            return new ZebraPrinter(zebra);
        }
    }

    public sealed class DiscoveryHandlerFactory
    {
        public static DiscoveryHandlerFactory Current { get; } = new DiscoveryHandlerFactory();

        public IDiscoveryHandler GetInstance() => new DiscoveryHandler();
    }

    public sealed class NetworkDiscoverer
    {
        public static NetworkDiscoverer Current { get; } = new NetworkDiscoverer();

        /// <summary>Finds the network printers of devices.json, then reports the end.</summary>
        public void LocalBroadcast(IDiscoveryHandler handler, int waitForResponsesTimeout)
        {
            if (waitForResponsesTimeout < 0)
                throw new ArgumentOutOfRangeException(nameof(waitForResponsesTimeout));
            ZebraPrinters.Discover("network", handler);
        }
    }

    public sealed class BluetoothDiscoverer
    {
        public static BluetoothDiscoverer Current { get; } = new BluetoothDiscoverer();

        /// <summary>Finds the Bluetooth printers of devices.json, then reports the end.</summary>
        public void FindPrinters(object context, IDiscoveryHandler handler) => ZebraPrinters.Discover("bluetooth", handler);
    }

    public sealed class UsbDiscoverer
    {
        public static UsbDiscoverer Current { get; } = new UsbDiscoverer();

        /// <summary>Finds the USB printers of devices.json, then reports the end.</summary>
        public void FindPrinters(object context, IDiscoveryHandler handler) => ZebraPrinters.Discover("usb", handler);
    }

    internal sealed class DiscoveryHandler : IDiscoveryHandler
    {
        public event DiscoveryErrorHandler OnDiscoveryError;
        public event DiscoveryFinishedHandler OnDiscoveryFinished;
        public event FoundPrinterHandler OnFoundPrinter;

        public void DiscoveryError(string message) => OnDiscoveryError?.Invoke(this, message);

        public void DiscoveryFinished() => OnDiscoveryFinished?.Invoke(this);

        public void FoundPrinter(IDiscoveredPrinter discoveredPrinter) => OnFoundPrinter?.Invoke(this, discoveredPrinter);
    }

    internal class DiscoveredPrinter : IDiscoveredPrinter
    {
        public DiscoveredPrinter(string address) { Address = address; }
        public string Address { get; }
    }

    internal sealed class DiscoveredPrinterBluetooth : DiscoveredPrinter, IDiscoveredPrinterBluetooth
    {
        public DiscoveredPrinterBluetooth(string address, string friendlyName) : base(address) { FriendlyName = friendlyName; }
        public string FriendlyName { get; }
    }

    internal sealed class DiscoveredPrinterNetwork : DiscoveredPrinter, IDiscoveredPrinterNetwork
    {
        public DiscoveredPrinterNetwork(string address) : base(address) { }
    }

    internal sealed class DiscoveredPrinterUsb : DiscoveredPrinter, IDiscoveredPrinterUsb
    {
        public DiscoveredPrinterUsb(string address) : base(address) { }
        public bool HasPermissionToCommunicate { get; private set; }
        public void RequestPermission(object context) => HasPermissionToCommunicate = true;
    }

    /// <summary>The Zebra printers of devices.json and the settings each keeps while the program runs.</summary>
    internal static class ZebraPrinters
    {
        private const string DefaultLanguages = "hybrid_xml_zpl";
        private static readonly ConcurrentDictionary<string, string> languages = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static void Discover(string connection, IDiscoveryHandler handler)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));
            // The list is at hand, so the printers are reported at once, on the caller's thread, and then the end.
            var found = new List<IDiscoveredPrinter>();
            try
            {
                foreach (JsonElement printer in Listed())
                {
                    if (!string.Equals(Text(printer, "connection"), connection, StringComparison.OrdinalIgnoreCase))
                        continue;
                    string address = Text(printer, "address");
                    if (string.IsNullOrEmpty(address))
                        continue;
                    switch (connection)
                    {
                        case "bluetooth": found.Add(new DiscoveredPrinterBluetooth(address, Text(printer, "name") ?? address)); break;
                        case "network": found.Add(new DiscoveredPrinterNetwork(address)); break;
                        default: found.Add(new DiscoveredPrinterUsb(address)); break;
                    }
                }
            }
            catch (Exception ex) when (ex is JsonException || ex is IOException || ex is InvalidOperationException)
            {
                handler.DiscoveryError(ex.Message);
                return;
            }
            foreach (IDiscoveredPrinter printer in found)
                handler.FoundPrinter(printer);
            handler.DiscoveryFinished();
        }

        /// <summary>The printer's "device.languages", as listed in devices.json until a setvar changes it.</summary>
        public static string GetLanguages(string address) => languages.GetOrAdd(address, a =>
        {
            foreach (JsonElement printer in Listed())
                if (string.Equals(Text(printer, "address"), a, StringComparison.OrdinalIgnoreCase))
                    return Text(printer, "languages") ?? DefaultLanguages;
            return DefaultLanguages;
        });

        public static void SetLanguages(string address, string value) => languages[address] = value;

        /// <summary>What keeps the printer from printing: the set flags of its "status" in devices.json, as words.</summary>
        public static List<string> Faults(string address)
        {
            var faults = new List<string>();
            foreach (JsonElement printer in Listed())
                if (string.Equals(Text(printer, "address"), address, StringComparison.OrdinalIgnoreCase)
                    && printer.TryGetProperty("status", out JsonElement status) && status.ValueKind == JsonValueKind.Object)
                    foreach (JsonProperty flag in status.EnumerateObject())
                        if (flag.Value.ValueKind == JsonValueKind.True)
                            faults.Add(Regex.Replace(flag.Name, "[A-Z]", m => " " + m.Value.ToLowerInvariant()));
            return faults;
        }

        private static IEnumerable<JsonElement> Listed()
        {
            JsonElement list = Plugins.DataFolder.Devices("zebraPrinters");
            if (list.ValueKind != JsonValueKind.Array)
                yield break;
            foreach (JsonElement printer in list.EnumerateArray())
                if (printer.ValueKind == JsonValueKind.Object)
                    yield return printer;
        }

        private static string Text(JsonElement e, string name) =>
            e.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
    }

    internal sealed class ZebraConnection : IConnection
    {
        private static readonly string[] KnownLanguages = { "line_print", "zpl", "epl", "epl_zpl", "hybrid_xml_zpl" };
        private static readonly Regex Sgd = new Regex("! U1 (getvar|setvar) \"([^\"]*)\"(?: \"([^\"]*)\")?", RegexOptions.IgnoreCase);
        private readonly object gate = new object();

        public ZebraConnection(string address)
        {
            Address = address;
        }

        public string Address { get; }

        public bool IsConnected { get; private set; }

        public bool Ready => ZebraPrinters.Faults(Address).Count == 0;

        private string FilePath => Path.Combine(Plugins.DataFolder.Sub("printers"), Plugins.DataFolder.FileName(Address) + ".bin");

        public void Open()
        {
            lock (gate)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                IsConnected = true;
            }
        }

        public void Close()
        {
            lock (gate)
                IsConnected = false;
        }

        public void Write(byte[] data)
        {
            Receive(data);
            Xamarin.Forms.ConsoleScreen.Notify("Zebra printer " + Address + (Ready ? ": " + data.Length + " bytes written to " + FilePath : ": not ready, nothing printed"));
        }

        public byte[] SendAndWaitForResponse(byte[] dataToSend, int initialResponseTimeout, int responseCompletionTimeout, string terminator)
        {
            return Encoding.UTF8.GetBytes(Receive(dataToSend));
        }

        /// <summary>Takes what the printer is sent: keeps it in the printer's file and carries out its SGD commands; returns the answers.</summary>
        private string Receive(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            lock (gate)
            {
                if (!IsConnected)
                    throw new ConnectionException("The connection is not open");
                if (Ready)   // a printer that is not ready prints nothing (and still answers SGD commands)
                    using (var file = new FileStream(FilePath, FileMode.Append, FileAccess.Write))
                        file.Write(data, 0, data.Length);
            }

            var answer = new StringBuilder();
            foreach (Match m in Sgd.Matches(Encoding.UTF8.GetString(data)))
            {
                string name = m.Groups[2].Value.ToLowerInvariant();
                bool get = m.Groups[1].Value.Equals("getvar", StringComparison.OrdinalIgnoreCase);
                if (name != "device.languages")
                {
                    if (get)
                        answer.Append("\"?\"");
                    continue;
                }
                if (get)
                    answer.Append('"').Append(ZebraPrinters.GetLanguages(Address)).Append('"');
                else if (m.Groups[3].Success && Array.IndexOf(KnownLanguages, m.Groups[3].Value.ToLowerInvariant()) >= 0)
                    ZebraPrinters.SetLanguages(Address, m.Groups[3].Value.ToLowerInvariant());
            }
            return answer.ToString();
        }
    }

    internal sealed class ZebraPrinter : IZebraPrinter
    {
        private readonly ZebraConnection connection;

        public ZebraPrinter(ZebraConnection connection)
        {
            this.connection = connection;
        }

        public IPrinterStatus CurrentStatus
        {
            get
            {
                if (!connection.IsConnected)
                    throw new ConnectionException("The connection is not open");
                return new PrinterStatus(ZebraPrinters.Faults(connection.Address));
            }
        }

        private sealed class PrinterStatus : IPrinterStatus
        {
            private readonly List<string> faults;

            public PrinterStatus(List<string> faults)
            {
                this.faults = faults;
            }

            public bool IsReadyToPrint => faults.Count == 0;
            public string Status => faults.Count == 0 ? "Ready" : string.Join(", ", faults);
            public int NumberOfFormatsInReceiveBuffer => 0;
        }
    }
}
