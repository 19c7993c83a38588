using System;
using System.IO;
using System.Linq;
using Com.Starmicronics.Stario;
using Xunit;

namespace SmartADMS.Tests.StarIO
{
    // Searching, printing and status through the StarIO binding (001) over the JNI stand-in and the printers of devices.json.
    public class StarIOPortTests
    {
        const string Portable = "BT:00:12:F3:1A:2B:3C";   // SM-L200, ready
        const string CoverOpen = "TCP:tsp654.local";      // TSP654, cover open
        const string PaperOut = "USB:SN:TSP14312345";     // TSP143IIIU, no paper

        static string PrinterFile(string portName)
        {
            string data = Environment.GetEnvironmentVariable("SMARTADMS_DATA");
            if (string.IsNullOrEmpty(data))
                data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "SmartADMS");
            string safe = string.Concat(portName.Select(c => "\\/:*?\"<>|".IndexOf(c) >= 0 ? '_' : c));
            return Path.Combine(data, "printers", safe + ".bin");
        }

        [Fact]
        public void SearchPrinterGivesThePortInfoOfEachPrinterOnThatInterface()
        {
            var bt = StarIOPort.SearchPrinter("BT:");
            Assert.Equal(new[] { "BT:00:12:F3:1A:2B:3C", "BT:00:11:62:0C:4D:5E" }, bt.Select(p => p.PortName));
            Assert.Equal("00:12:F3:1A:2B:3C", bt[0].MacAddress);
            Assert.Equal("SM-L200", bt[0].ModelName);

            var usb = Assert.Single(StarIOPort.SearchPrinter("usb:"));
            Assert.Equal(PaperOut, usb.PortName);
            Assert.Equal("TSP14312345", usb.USBSerialNumber);
            Assert.Equal("TSP654 (STR_T-001)", Assert.Single(StarIOPort.SearchPrinter("TCP:")).ModelName);
        }

        [Fact]
        public void SearchPrinterRejectsAnUnknownInterface()
        {
            var e = Assert.Throws<StarIOPortException>(() => StarIOPort.SearchPrinter("WIFI:"));
            Assert.Equal("Invalid argument.", e.Message);
        }

        [Fact]
        public void APortWritesTheBytesToThePrinterFileInsideACheckedBlock()
        {
            string file = PrinterFile(Portable);
            long before = File.Exists(file) ? new FileInfo(file).Length : 0;
            byte[] ticket = System.Text.Encoding.ASCII.GetBytes("\x1b@Ticket " + Guid.NewGuid() + "\n\x1b" + "d\x02");

            var port = StarIOPort.GetPort(Portable, "Portable;escpos", 10000);
            var begin = port.BeginCheckedBlock();
            Assert.False(begin.Offline);
            port.WritePort(ticket, 0, ticket.Length);
            var end = port.EndCheckedBlock();
            StarIOPort.ReleasePort(port);

            Assert.False(end.Offline);
            Assert.Equal((begin.EtbCounter + 1) & 0x1F, end.EtbCounter);
            byte[] written = File.ReadAllBytes(file).Skip((int)before).ToArray();
            Assert.Equal(ticket, written);
        }

        [Fact]
        public void APrinterWithItsCoverOpenOrOutOfPaperIsOfflineAndDoesNotCountTheBlock()
        {
            var port = StarIOPort.GetPort(CoverOpen, "", 10000);
            var begin = port.BeginCheckedBlock();
            Assert.True(begin.Offline);
            Assert.True(begin.CoverOpen);
            Assert.False(begin.ReceiptPaperEmpty);
            Assert.Equal(begin.EtbCounter, port.EndCheckedBlock().EtbCounter);
            StarIOPort.ReleasePort(port);

            port = StarIOPort.GetPort(PaperOut, "", 10000);
            var status = port.RetreiveStatus();
            StarIOPort.ReleasePort(port);
            Assert.True(status.Offline);
            Assert.True(status.ReceiptPaperEmpty);
            Assert.False(status.CoverOpen);
        }

        [Fact]
        public void AnAutomaticStatusRequestIsAnsweredWithTheStatusBytes()
        {
            var port = StarIOPort.GetPort(CoverOpen, "", 10000);
            port.WritePort(new byte[] { 0x1B, 0x06, 0x01 }, 0, 3);
            var reply = new byte[16];
            int n = port.ReadPort(reply, 0, reply.Length);
            var status = port.RetreiveStatus();
            StarIOPort.ReleasePort(port);

            Assert.Equal(status.RawLength, n);
            Assert.Equal(status.Raw, reply.Take(n));
            Assert.Equal(0x28, reply[1] & 0x28);              // offline and cover open bits
        }

        [Fact]
        public void PortErrorsComeBackAsStarIOPortException()
        {
            Assert.Equal("Failed to open port", Assert.Throws<StarIOPortException>(() => StarIOPort.GetPort("BT:00:00:00:00:00:01", "", 10000)).Message);

            var port = StarIOPort.GetPort(Portable, "", 10000);
            Assert.Throws<StarIOPortException>(() => port.EndCheckedBlock());
            Assert.Throws<StarIOPortException>(() => port.WritePort(new byte[4], 2, 4));
            StarIOPort.ReleasePort(port);
            Assert.Equal("The port is closed.", Assert.Throws<StarIOPortException>(() => port.WritePort(new byte[1], 0, 1)).Message);
        }
    }
}
