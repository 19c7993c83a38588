/*
 * Sends a print job to a label printer and reports the outcome as a ServiceResponse rather than
 * throwing. For Zebra printers, Print builds a Link-OS connection from the connection type and
 * address, switches the printer to ZPL if needed, checks readiness, writes the data and checks
 * again, then closes the connection in a finally block. For Star Micronics and Rongta printers the
 * ticket itself goes to a platform service resolved through DependencyService.
 */
using LinkOS.Plugin;
using LinkOS.Plugin.Abstractions;
using System;
using System.Text;
using Xamarin.Forms;

namespace com.alvitra.SmartADMS.Managers
{
    public class Printer
    {
        public enum ConnectionType { Bluetooth, USB, Network, BluetoothLE }
        public Printer()
        {
            Name = "";
            Address = "";
            Port = "";
            TypeOfConnection = ConnectionType.USB;
        }

        public string Name { get; set; }
        public string Address { get; set; }
        public string Port { get; set; }
        public ConnectionType TypeOfConnection { get; set; }

        protected static Byte[] GetBytes(string str)
        {
            return System.Text.Encoding.UTF8.GetBytes(str);
        }

        /// <summary>
        /// The parameter named PrinterType hides the type of that name, which is why the enum is
        /// reached through the full namespace; data is only used by the Zebra branch and admsticket
        /// only by the others.
        /// </summary>
        public ServiceResponse Print(string data, ADMSTicket admsticket, PrinterType.PrinterTypes PrinterType = com.alvitra.SmartADMS.PrinterType.PrinterTypes.Zebra)
        {
            ServiceResponse response = new ServiceResponse();
            // Success starts true, so the non-Zebra branches and any other printer type return
            // success.
            response.Success = true;
            if (PrinterType == com.alvitra.SmartADMS.PrinterType.PrinterTypes.Zebra)
            {
                IConnection connection = null;
                try
                {
                    //Check connection
                    switch (this.TypeOfConnection)
                    {
                        // Network connections use TCP port 9100, the usual raw printing port; for
                        // types other than Network and Bluetooth, connection stays null, Open
                        // throws, and the catch returns that exception's message with Success
                        // false.
                        case ConnectionType.Network:
                            connection = ConnectionBuilder.Current.Build("TCP:" + this.Address + ":9100");
                            break;
                        case ConnectionType.Bluetooth:
                            connection = ConnectionBuilder.Current.Build("BT:" + this.Address);
                            break;
                        default:
                            break;
                    }

                    connection.Open();
                    IZebraPrinter printer = ZebraPrinterFactory.Current.GetInstance(connection);
                    // Both checks run before either result is examined, so the language may be
                    // switched to ZPL even when the printer then proves not ready; if both fail,
                    // the status message overwrites the language message.
                    ServiceResponse precheckLanguageStatus = CheckPrinterLanguage(connection);
                    ServiceResponse precheckPrinterStatus = PreCheckPrinterStatus(printer);

                    if (!precheckLanguageStatus.Success || !precheckPrinterStatus.Success)
                    {
                        if (!precheckLanguageStatus.Success)
                        {
                            response.Message = precheckLanguageStatus.Message;
                        }
                        if (!precheckPrinterStatus.Success)
                        {
                            response.Message = precheckPrinterStatus.Message;
                        }
                        response.Success = false;
                        return response;
                    }

                    // Data goes out unchanged as UTF-8 bytes, so it is expected to be ZPL text
                    // once the language check has passed.
                    connection.Write(Printer.GetBytes(data));
                    // A failed check here sets Success false even though the data has already been
                    // written.
                    ServiceResponse postPrintCheckStatus = PreCheckPrinterStatus(printer);
                    if (!postPrintCheckStatus.Success)
                    {
                        response.Message = postPrintCheckStatus.Message;
                        response.Success = false;
                    }
                }
                catch (Exception ex)
                {
                    response.Message = ex.Message;
                    response.Success = false;
                }
                finally
                {
                    // Closing only when connected covers both a null connection and one that never
                    // opened.
                    if (connection != null && connection.IsConnected)
                    {
                        connection.Close();
                    }
                }
            }
            else if (PrinterType == com.alvitra.SmartADMS.PrinterType.PrinterTypes.Star_Micronics)
            {
                Xamarin.Forms.DependencyService.Get<IStarMicronics>().Print(admsticket, this.Address);
            }
            else if (PrinterType == com.alvitra.SmartADMS.PrinterType.PrinterTypes.Rongta)
            {
                Xamarin.Forms.DependencyService.Get<IRongta>().Print(admsticket, this.Address);
            }

            return response;

        }

        /// <summary>
        /// Queries device.languages with a Zebra SGD getvar command, reopening the connection if it
        /// is closed; a reply already containing zpl returns at once, otherwise the language is set
        /// to zpl and queried again.
        /// </summary>
        protected ServiceResponse CheckPrinterLanguage(IConnection connection)
        {
            ServiceResponse response = new ServiceResponse();

            if (!connection.IsConnected)
            {
                connection.Open();
            }

            // Check to see if ZPL is supported
            byte[] replyBytes = connection.SendAndWaitForResponse(GetBytes("! U1 getvar \"device.languages\"\r\n"), 500, 100, null);
            string languageReply = System.Text.Encoding.UTF8.GetString(replyBytes, 0, replyBytes.Length);
            // A line_print reply only adds a message before falling through to the switch; a reply
            // with neither word falls through with no message.
            if (languageReply.Contains("line_print"))
            {
                response.Message = "Switching printer to ZPL Control Language.";
            }
            else if (languageReply.Contains("zpl"))
            {
                response.Success = true;
                return response;
            }

            // Change printer language to ZPL
            connection.Write(GetBytes("! U1 setvar \"device.languages\" \"zpl\"\r\n"));

            // Let's just check one more time to make sure we are using ZPL now
            replyBytes = connection.SendAndWaitForResponse(GetBytes("! U1 getvar \"device.languages\"\r\n"), 500, 100, null);
            languageReply = System.Text.Encoding.UTF8.GetString(replyBytes, 0, replyBytes.Length);
            // After a switch from line_print, a success still carries the switching message.
            if (!languageReply.Contains("zpl"))
            {
                response.Message = "Printer language not set. Not a ZPL printer.";
                response.Success = false;
                return response;
            }
            else
            {
                response.Success = true;
                return response;
            }
        }

        /// <summary>
        /// Reads CurrentStatus once and puts its Status text into the failure message.
        /// </summary>
        protected ServiceResponse PreCheckPrinterStatus(IZebraPrinter printer)
        {
            ServiceResponse response = new ServiceResponse();

            IPrinterStatus printerStatus = printer.CurrentStatus;
            if (!printerStatus.IsReadyToPrint)
            {
                response.Message = "Unable to print. Printer is " + printerStatus.Status;
                response.Success = false;
                return response;
            }
            response.Success = true;
            return response;
        }

        /// <summary>
        /// Re-reads CurrentStatus until the receive buffer holds no formats or the printer stops
        /// being ready, then fails only in the not-ready case.
        /// </summary>
        protected ServiceResponse PostPrintCheckStatus(IZebraPrinter printer)
        {
            ServiceResponse response = new ServiceResponse();

            // Loop while we print the labels
            IPrinterStatus printerStatus = printer.CurrentStatus;
            while ((printerStatus.NumberOfFormatsInReceiveBuffer > 0) && printerStatus.IsReadyToPrint)
            {
                printerStatus = printer.CurrentStatus;
            }

            if (!printerStatus.IsReadyToPrint)
            {
                response.Message = "Error durring print. Printer is " + printerStatus.Status;
                response.Success = false;
                return response;
            }
            response.Success = true;
            //Since we didn't find any issues we are good!
            return response;
        }

    }

    
}
