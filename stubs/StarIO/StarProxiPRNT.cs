// Stands in for com.starmicronics.stario.StarProxiPRNTManager and its callback interface (StarIO SDK, Java side):
// a scan reports each Star Bluetooth printer of devices.json with its signal strength, then the closest one.
// ProxiPRNTCallbackLog is a Java-side implementation of the callback, as Java code in an app would supply one.
using System.Collections.Generic;
using System.Linq;
using Java.Interop.JavaSide;

namespace StarIO
{
    [JavaClass("com/starmicronics/stario/StarProxiPRNTManagerCallback")]
    internal interface StarProxiPRNTManagerCallback
    {
    }

    [JavaClass("com/starmicronics/stario/StarProxiPRNTManager")]
    internal sealed class StarProxiPRNTManager
    {
        const string OnPortDiscovered = "onPortDiscovered.(Ljava/lang/String;Lcom/starmicronics/stario/StarProxiPRNTManagerCallback$StarDeviceType;Ljava/lang/String;I)V";
        readonly object callback;
        bool scanning;

        [JavaMember("<init>.(Landroid/content/Context;Lcom/starmicronics/stario/StarProxiPRNTManagerCallback;)V")]
        public StarProxiPRNTManager(object context, object callback)
        {
            this.callback = callback;
        }

        [JavaMember("startScan.()V")]
        public void StartScan()
        {
            if (scanning)
                throw new StarIOPortException("Already scanning.");
            scanning = true;
            var inRange = Printer.All.Where(p => p.Interface == "BT:").ToList();
            foreach (var p in inRange)
            {
                var type = p.Portable ? ProxiPRNTDeviceType.StarDeviceTypePortablePrinter : ProxiPRNTDeviceType.StarDeviceTypeDesktopPrinter;
                JavaVM.Call(callback, OnPortDiscovered, p.PortName, type, p.MacAddress, p.Rssi);
            }
            var closest = inRange.OrderByDescending(p => p.Rssi).FirstOrDefault();
            if (closest != null)
                JavaVM.Call(callback, "onClosestPrinterFound.(Ljava/lang/String;)V", closest.PortName);
        }

        [JavaMember("stopScan.()V")]
        public void StopScan() => scanning = false;
    }

    [JavaClass("smartadms/stand/ProxiPRNTCallbackLog")]
    internal sealed class ProxiPRNTCallbackLog : StarProxiPRNTManagerCallback
    {
        readonly List<string> lines = new List<string>();

        [JavaMember("<init>.()V")]
        public ProxiPRNTCallbackLog() { }

        [JavaMember("onPortDiscovered.(Ljava/lang/String;Lcom/starmicronics/stario/StarProxiPRNTManagerCallback$StarDeviceType;Ljava/lang/String;I)V")]
        public void PortDiscovered(string portName, ProxiPRNTDeviceType type, string macAddress, int rssi) =>
            lines.Add("onPortDiscovered " + portName + " " + type?.EnumName + " " + macAddress + " " + rssi);

        [JavaMember("onClosestPrinterFound.(Ljava/lang/String;)V")]
        public void ClosestPrinterFound(string portName) => lines.Add("onClosestPrinterFound " + portName);

        [JavaMember("onClosestCashDrawerFound.(Ljava/lang/String;)V")]
        public void ClosestCashDrawerFound(string portName) => lines.Add("onClosestCashDrawerFound " + portName);

        [JavaMember("onStateUpdated.(Ljava/lang/String;Ljava/lang/String;)V")]
        public void StateUpdated(string portName, string state) => lines.Add("onStateUpdated " + portName + " " + state);

        [JavaMember("toString.()Ljava/lang/String;")]
        public override string ToString() => string.Join("\n", lines);
    }
}
