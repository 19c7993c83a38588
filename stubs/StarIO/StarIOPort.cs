// Stands in for com.starmicronics.stario.StarIOPort and StarIOPortException (StarIO SDK, Java side): searching
// the printers of devices.json, opening a port to one, writing to it, reading its replies and its status.
using System;
using System.Collections.Generic;
using System.Linq;
using Java.Interop.JavaSide;

namespace StarIO
{
    [JavaClass("com/starmicronics/stario/StarIOPortException")]
    internal sealed class StarIOPortException : JavaException
    {
        [JavaMember("<init>.(Ljava/lang/String;)V")]
        public StarIOPortException(string message) : base(message) { }
    }

    [JavaClass("com/starmicronics/stario/StarIOPort")]
    internal abstract class StarIOPort
    {
        static readonly string[] interfaces = { "BT:", "TCP:", "USB:" };

        /// <summary>The printers on one interface ("BT:", "TCP:", "USB:"; "BT:" also finds Bluetooth LE ones).</summary>
        [JavaMember("searchPrinter.(Ljava/lang/String;)Ljava/util/ArrayList;")]
        public static JavaArrayList SearchPrinter(string target)
        {
            string t = (target ?? "").ToUpperInvariant();
            if (!interfaces.Contains(t))
                throw new StarIOPortException("Invalid argument.");
            var found = new JavaArrayList();
            foreach (var p in Printer.All.Where(p => p.Interface == t))
                found.Add(new PortInfo(p.PortName, p.MacAddress, p.ModelName, p.USBSerialNumber));
            return found;
        }

        [JavaMember("getPort.(Ljava/lang/String;Ljava/lang/String;I)Lcom/starmicronics/stario/StarIOPort;")]
        public static StarIOPort GetPort(string portName, string portSettings, int timeoutMillis)
        {
            if (timeoutMillis < 0)
                throw new StarIOPortException("Invalid argument.");
            var printer = Printer.Find(portName) ?? throw new StarIOPortException("Failed to open port");
            return new PrinterPort(printer);
        }

        [JavaMember("releasePort.(Lcom/starmicronics/stario/StarIOPort;)V")]
        public static void ReleasePort(StarIOPort port)
        {
            port?.Close();
        }

        protected abstract void Close();

        [JavaMember("writePort.([BII)V")] public abstract void WritePort(byte[] data, int offset, int size);
        [JavaMember("readPort.([BII)I")] public abstract int ReadPort(byte[] data, int offset, int size);
        [JavaMember("beginCheckedBlock.()Lcom/starmicronics/stario/StarPrinterStatus;")] public abstract StarPrinterStatus BeginCheckedBlock();
        [JavaMember("endCheckedBlock.()Lcom/starmicronics/stario/StarPrinterStatus;")] public abstract StarPrinterStatus EndCheckedBlock();
        [JavaMember("retreiveStatus.()Lcom/starmicronics/stario/StarPrinterStatus;")] public abstract StarPrinterStatus RetreiveStatus();
    }

    /// <summary>An open port to one printer.</summary>
    [JavaClass("com/starmicronics/stario/PrinterPort")]
    internal sealed class PrinterPort : StarIOPort
    {
        readonly Printer printer;
        bool open = true;
        bool inBlock;

        public PrinterPort(Printer printer)
        {
            this.printer = printer;
        }

        protected override void Close() => open = false;

        void CheckOpen()
        {
            if (!open)
                throw new StarIOPortException("The port is closed.");
        }

        public override void WritePort(byte[] data, int offset, int size)
        {
            CheckOpen();
            if (data == null || offset < 0 || size < 0 || offset + size > data.Length)
                throw new StarIOPortException("Invalid argument.");
            printer.Receive(data, offset, size);
        }

        public override int ReadPort(byte[] data, int offset, int size)
        {
            CheckOpen();
            if (data == null || offset < 0 || size < 0 || offset + size > data.Length)
                throw new StarIOPortException("Invalid argument.");
            return printer.Reply(data, offset, size);
        }

        public override StarPrinterStatus BeginCheckedBlock()
        {
            CheckOpen();
            inBlock = true;
            return printer.Status();
        }

        /// <summary>Ends the block: the printer counts it (ETB) unless it is off line, and its status says which.</summary>
        public override StarPrinterStatus EndCheckedBlock()
        {
            CheckOpen();
            if (!inBlock)
                throw new StarIOPortException("beginCheckedBlock has not been called.");
            inBlock = false;
            printer.CountBlock();
            return printer.Status();
        }

        public override StarPrinterStatus RetreiveStatus()
        {
            CheckOpen();
            return printer.Status();
        }
    }
}
