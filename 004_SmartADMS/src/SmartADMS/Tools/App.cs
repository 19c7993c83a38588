/*
 * Builds and checks the local data behind the app's load tickets and equipment lists. One path
 * downloads the operator's equipment from the portal, replaces the local copy and, if the setting
 * asks for it, fetches an image for each item, shrinks it to a thumbnail and saves it back. Two
 * parallel paths turn one ticket into print output: a 2 by 3.5 inch PDF page and a CPCL label
 * command string. Both pick the load or unload time and position the same way and both embed
 * GetQRCodeString. Smaller helpers report whether unsynced rows remain, look up trucks by ID and
 * show a modal message. Credentials, copy count and the image flag come from Helpers.Settings;
 * number formats come from App.GPSdec, nodec and twodec.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using com.alvitra.SmartADMS.Managers;
using Plugin.QuameRia.Abstractions;

namespace com.alvitra.SmartADMS
{
    public partial class App : Application
    {
        /// <summary>
        /// Returns an empty string when everything succeeded, otherwise the accumulated error text.
        /// Exceptions are caught and appended rather than thrown, so callers must check the
        /// returned string, not wrap the call in try/catch.
        /// </summary>
        public static async Task<string> SyncEquipment()
        {
            // Errors are appended rather than replaced, so one bad image does not hide the others
            // or stop the loop.
            string errormessage = "";
            // The using block dismisses the loading indicator however the block exits, including
            // after a caught exception.
            using (var dlg = Acr.UserDialogs.UserDialogs.Instance.Loading(""))
            {
                try
                {
                    dlg.Title = LocalizeResources.DOWNLOADINGEQUIPMENT;
                    var resp = await PortalManager.GetEquipment(Helpers.Settings.TenantID, Helpers.Settings.TenantPIN, Helpers.Settings.OperatorID, Helpers.Settings.OperatorPIN);
                    // When the portal call fails, the local equipment is left untouched, because
                    // deletion only happens inside this branch.
                    if (resp.Response.Success)
                    {
                        // Deleting before saving makes the local store mirror the server list
                        // instead of merging into it.
                        EquipmentManager.DeleteAllEquipment();
                        EquipmentManager.SaveEquipments(resp.Equipment);

                        if (Helpers.Settings.DownloadEquipmentImages)
                        {
                            // The loop re-reads equipment from the local store rather than walking
                            // resp.Equipment, so each stored record is updated with its image
                            // fields and saved again.
                            foreach (Equipment equip in EquipmentManager.GetEquipments())
                            {
                                // Images are requested one at a time with sequential awaits, so N
                                // equipment items cost N portal round trips.
                                var img = await PortalManager.GetEquipmentImage(Helpers.Settings.TenantID, Helpers.Settings.TenantPIN, Helpers.Settings.OperatorID, Helpers.Settings.OperatorPIN, equip.EquipmentKey);
                                if (img.Response.Success)
                                {
                                    // A successful response may still report no image. In that
                                    // case the bundled launcher picture is used, so every
                                    // successfully answered item ends up with ImageData and a
                                    // thumbnail.
                                    equip.ImageFound = img.ImageFound;
                                    DeviceInfo devinfo = GetDeviceInfo();

                                    byte[] imagebytes = (img.ImageFound == true) ? img.ImageData : await Xamarin.Forms.DependencyService.Get<IMobileImageUtils>().ContentImageToBinary("ic_launcher_trucklist.png");
                                    // The thumbnail box is the full screen width by half of it;
                                    // for example, a 1080 wide screen gives 1080 by 540.
                                    byte[] data = await Xamarin.Forms.DependencyService.Get<IMobileImageUtils>().ResizeImage(imagebytes, devinfo.ScreenWidth, devinfo.ScreenWidth / 2, 70, false);
                                    equip.ImageThumbnailData = data;
                                    // The size is measured on the full image bytes, not on the
                                    // thumbnail, so ImageWidth and ImageHeight describe ImageData.
                                    var size = await Xamarin.Forms.DependencyService.Get<IMobileImageUtils>().GetImageSize(imagebytes);
                                    equip.ImageWidth = size.Width;
                                    equip.ImageHeight = size.Height;
                                    equip.ImageData = imagebytes;
                                    EquipmentManager.SaveEquipment(equip);
                                }
                                else
                                {
                                    // Includes the equipment ID and key so the message shows which
                                    // item failed; the loop then moves on to the next item.
                                    errormessage = errormessage + LocalizeResources.ERROR + LocalizeResources.SPACE + LocalizeResources.IDCOLON + equip.EquipmentID + LocalizeResources.SPACE + LocalizeResources.KEYCOLON + equip.EquipmentKey + Environment.NewLine + LocalizeResources.RETURNCODECOLON + img.Response.ReturnCode + Environment.NewLine + LocalizeResources.MESSAGE + img.Response.Message + Environment.NewLine;
                                }
                            }
                        }
                        else
                        {
                            EquipmentManager.SaveEquipments(resp.Equipment);
                        }
                    }
                    else
                    {
                        // Portal-level failure: only the return code and message are reported,
                        // since no equipment was received.
                        errormessage = errormessage + LocalizeResources.ERROR + Environment.NewLine + LocalizeResources.RETURNCODECOLON + resp.Response.ReturnCode + Environment.NewLine + LocalizeResources.MESSAGE + resp.Response.Message + Environment.NewLine;
                    }
                }
                catch (Exception exc)
                {
                    // Only the exception message is added, and it goes after any per-image errors
                    // already collected.
                    errormessage = errormessage + LocalizeResources.ERROR + exc.Message;
                }
            }
            return errormessage;
        }

        /// <summary>
        /// PDF units are points, 72 per inch, which gives the 144 by 252 page sizes below. The
        /// returned bytes are the whole saved document.
        /// </summary>
        public static byte[] CreatePDF(ADMSTicket ticket)
        {
            var doc = new Mivoza.Pdf.PdfFixedDocument();
            var page = doc.Pages.Add();
            page.Width = 144; // 2 inches
            page.Height = 252; // 3 1/2 Inches
            DrawPage(page, ticket);
            System.IO.MemoryStream pdfstream = new System.IO.MemoryStream();
            // Save must come after DrawPage, which closes the page graphics. ToArray copies the
            // full stream contents regardless of the stream position.
            doc.Save(pdfstream, doc.SecurityHandler);
            return pdfstream.ToArray();
        }
        /// <summary>
        /// Coordinates grow downward from the top-left: labels sit at x 5 and values at x 36, fixed
        /// rows run from y 45 to 115, and the QR code is anchored to the page bottom.
        /// </summary>
        private static void DrawPage(Mivoza.Pdf.PdfPage page, ADMSTicket ticket)
        {
            var font = new Mivoza.Pdf.Graphics.PdfStandardFont(Mivoza.Pdf.Graphics.PdfStandardFontFace.Helvetica, 16);
            var font2 = new Mivoza.Pdf.Graphics.PdfStandardFont(Mivoza.Pdf.Graphics.PdfStandardFontFace.Helvetica, 12);
            var font3 = new Mivoza.Pdf.Graphics.PdfStandardFont(Mivoza.Pdf.Graphics.PdfStandardFontFace.Helvetica, 8);
            var brush = new Mivoza.Pdf.Graphics.PdfBrush { Color = Mivoza.Pdf.Graphics.PdfRgbColor.Black };
            var whitebrush = new Mivoza.Pdf.Graphics.PdfBrush { Color = Mivoza.Pdf.Graphics.PdfRgbColor.White };
            // The 20-point pen drawn at y 17 covers about y 7 to 27, a black band behind the white
            // title text centred on the same y.
            var pen = new Mivoza.Pdf.Graphics.PdfPen(Mivoza.Pdf.Graphics.PdfRgbColor.Black, 20);

            // If the chosen timestamp or coordinate is missing, these defaults print instead: year
            // 1 for the date and 0 for the coordinates.
            DateTime dt = new DateTime();
            decimal lat = new decimal();
            decimal lon = new decimal();

            // Get the time, date, latitude, & longitude depending on whether is it a load or unload transaction

            bool IsLoad = false;
            // Load values are used only when all three are present. Otherwise each unload value is
            // used where it exists. For example, with a load time but no load latitude, the unload
            // time and coordinates print.
            if (ticket.LoadDateTime.HasValue && ticket.LoadLatitude.HasValue && ticket.LoadLongitude.HasValue) IsLoad = true;

            if (IsLoad)
            {
                if (ticket.LoadDateTime.HasValue) dt = (ticket.LoadDateTime.Value).ToLocalTime();
                if (ticket.LoadLatitude.HasValue) lat = ticket.LoadLatitude.Value;
                if (ticket.LoadLongitude.HasValue) lon = ticket.LoadLongitude.Value;
            }
            else
            {
                if (ticket.UnloadDateTime.HasValue) dt = (ticket.UnloadDateTime.Value).ToLocalTime();
                if (ticket.UnloadLatitude.HasValue) lat = ticket.UnloadLatitude.Value;
                if (ticket.UnloadLongitude.HasValue) lon = ticket.UnloadLongitude.Value;
            }

            // LoadTicketType must be non-null here, because ToUpper is called on it directly.
            string ticketType = "AMMS LOAD " + ticket.LoadTicketType.ToUpper();

            // Both lookups filter the full lists in memory. FirstOrDefault gives null when nothing
            // matches, which the name fallbacks further down handle.
            var projectInfo = ProjectInfoManager.GetProjectInfos().Where(p => p.ProjectKey == ticket.ProjectKey).FirstOrDefault();

            var materialInfo = MaterialInfoManager.GetMaterialInfos().Where(p => p.MaterialKey == ticket.MaterialKey).FirstOrDefault();

            //------------------- Top border line ------------------------
            page.Graphics.DrawLine(pen, 0, 17, 144, 17);

            // ------ AlviTra, large font -------
            page.Graphics.DrawString("AlviTra",
                new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = whitebrush, Font = font },
                new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Center, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Middle, X = 72, Y = 17 });

            // ------ Ticket type, one size smaller font -------
            page.Graphics.DrawString(ticketType, new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font2 },
                new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Center, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 72, Y = 30 });

            // ------ Date, smallest font -------
            page.Graphics.DrawString("Date", new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
               new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 5, Y = 45 });
            // Prints a 12-hour clock with two-digit hours and seconds plus an AM/PM marker. The
            // CPCL label below leaves out the seconds.
            page.Graphics.DrawString(String.Format("{0:M/d/yyyy hh:mm:ss tt}", dt), new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
               new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 36, Y = 45 });

            // ------ Field Ticket, smallest font -------
            page.Graphics.DrawString("Fld Tkt", new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
               new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 5, Y = 55 });
            page.Graphics.DrawString(ticket.FieldID, new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
               new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 36, Y = 55 });

            // ------ Latitude, smallest font -------
            page.Graphics.DrawString("Lat", new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
               new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 5, Y = 70 });
            page.Graphics.DrawString(String.Format(App.GPSdec, lat), new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
               new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 36, Y = 70 });

            // ------ Longitude, smallest font -------
            page.Graphics.DrawString("Lon", new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
               new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 5, Y = 80 });
            page.Graphics.DrawString(String.Format(App.GPSdec, lon), new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
               new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 36, Y = 80 });

            // ------ Truck ID, smallest font -------
            page.Graphics.DrawString("Truck", new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
               new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 5, Y = 95 });
            page.Graphics.DrawString(ticket.TruckID, new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
               new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 36, Y = 95 });

            // ------ Material, smallest font -------
            page.Graphics.DrawString("Mat", new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
               new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 5, Y = 105 });
            // Falls back to the ticket's own text when no matching material record exists or its
            // name is null.
            page.Graphics.DrawString(materialInfo?.MaterialName ?? ticket.Material, new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
               new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 36, Y = 105 });

            // ------ Job, smallest font -------
            page.Graphics.DrawString("Job", new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
               new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 5, Y = 115 });
            // Same fallback as the material row, using the project lookup and the ticket's
            // ProjectName.
            page.Graphics.DrawString(projectInfo?.ProjectName ?? ticket.ProjectName, new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
               new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 36, Y = 115 });

            // Optional rows start below the Job row at 115 and each adds 10, so with all three
            // present they land at 125, 135 and 145.
            int row = 115;

            // ------ ROE, smallest font -------
            if (ticket.ROE.HasValue)
            {
                // ROE prints only when it has a value.
                row = row + 10;
                page.Graphics.DrawString("ROE", new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
                    new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 5, Y = row });
                page.Graphics.DrawString(ticket.ROE.ToString(), new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
                   new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 36, Y = row });
            }

            // ------ Ref#, smallest font -------
            if (ticket.WorkOrderBaseKey > 0)
            {
                // Zero or negative keys leave out the REF row and do not move the rows after it.
                row = row + 10;
                page.Graphics.DrawString("REF", new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
                    new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 5, Y = row });
                page.Graphics.DrawString(ticket.WorkOrderBaseKey.ToString(), new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
                    new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 36, Y = row });
            }

            // ------ Quantity, smallest font -------
            if (ticket.NetQuantity > 0)
            {
                // Quantity uses the nodec format here, while the CPCL label uses twodec.
                row = row + 10;
                page.Graphics.DrawString("Qty", new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
                    new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 5, Y = row });
                page.Graphics.DrawString(String.Format(App.nodec, ticket.NetQuantity), new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions() { Brush = brush, Font = font3 },
                    new Mivoza.Pdf.Graphics.PdfStringLayoutOptions() { HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Left, VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Top, X = 36, Y = row });
            }

            // ------ QRCode -------------
            var barcode = new Mivoza.Pdf.Graphics.PdfQrBarcode();
            barcode.XDimension = 2;
            // The same GetQRCodeString payload is encoded by GetCPCLString, so both outputs carry
            // identical QR data.
            barcode.Data = GetQRCodeString(ticket);
            barcode.CharacterSet = Mivoza.Pdf.Graphics.PdfQrBarcodeCharacterSet.KanjiShiftJis;

            // Centred horizontally at x = 72 minus half the barcode width, with its bottom edge 5
            // points above the page bottom (y = 252 - 5 - height).
            page.Graphics.DrawBarcode(barcode, page.Width / 2 - barcode.Width / 2, page.Height - 5 - barcode.Height);

            // Finishes the page's drawing. Nothing may be drawn on this page after this call.
            page.Graphics.CompressAndClose();

        }
        /// <summary>
        /// Returns true for an empty store. Only rows whose LoadTicketType equals "Ticket" exactly
        /// (case-sensitive) can make it false.
        /// </summary>
        public static bool AllTicketsSynced()
        {
            // Tickets only not Truck Transaction since they are intentionally excluded from syncing
            if (ADMSTicketManager.GetADMSTickets().Where(x => x.Synced == false && x.LoadTicketType.Equals("Ticket")).ToList().Count > 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        public static bool AllDeviceTrackingSynced()
        {
            // Any unsynced tracking row makes this false; an empty store returns true.
            if (DeviceTrackingManager.GetDeviceTrackings().Where(x => x.Synced == false).ToList().Count > 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Matches TruckID exactly and case-sensitively, and takes the first match when IDs repeat.
        /// Any non-positive TruckKey, not only zero, produces the fresh Truck.
        /// </summary>
        public static Truck ValidateTruck(string TruckID)
        {
            var truck = TruckManager.GetTrucks().Where(x => x.TruckID == TruckID).FirstOrDefault();
            return (truck != null) ? (truck.TruckKey > 0) ? truck : new Truck() : truck; // if truck doesn't exist then return null else if found then return truck but if truckkey == 0 then return new truck for adding otherwise return truck found
        }
        /// <summary>
        /// The returned task completes once the modal page has been pushed; it does not wait for
        /// the user to close the dialog.
        /// </summary>
        public static async Task ShowMyDialog(Page page, string title, string message)
        {
            var popupview = new Views.MyDialogView();
            popupview.TitleText = title;
            popupview.MessageText = message;
            await page.Navigation.PushModalAsync(popupview, true);
        }

        public static byte[] GetCPCL(ADMSTicket ticket)
        {
            // Encodes as UTF-8, so any non-ASCII text in ticket fields becomes multi-byte
            // sequences in the printer stream.
            return Encoding.UTF8.GetBytes(GetCPCLString(ticket));
        }
        /// <summary>
        /// Builds one CPCL label. The header line gives offset 0, 200 by 200 resolution, a label
        /// height of 840 and the copy count from settings. Each later line is one command, ending
        /// with PRINT.
        /// </summary>
        public static string GetCPCLString(ADMSTicket ticket)
        {
            // Every CPCL command line is terminated with CR LF.
            string linechar = "\r\n";
            string symbology = "M";
            string charset = "6";

            DateTime dt = new DateTime();
            decimal lat = new decimal();
            decimal lon = new decimal();

            // Get the time, date, latitude, & longitude depending on whether is it a load or unload transaction

            bool IsLoad = false;
            // Same load/unload selection as DrawPage, with the same defaults when values are
            // missing.
            if (ticket.LoadDateTime.HasValue && ticket.LoadLatitude.HasValue && ticket.LoadLongitude.HasValue) IsLoad = true;

            if (IsLoad)
            {
                if (ticket.LoadDateTime.HasValue) dt = (ticket.LoadDateTime.Value).ToLocalTime();
                if (ticket.LoadLatitude.HasValue) lat = ticket.LoadLatitude.Value;
                if (ticket.LoadLongitude.HasValue) lon = ticket.LoadLongitude.Value;
            }
            else
            {
                if (ticket.UnloadDateTime.HasValue) dt = (ticket.UnloadDateTime.Value).ToLocalTime();
                if (ticket.UnloadLatitude.HasValue) lat = ticket.UnloadLatitude.Value;
                if (ticket.UnloadLongitude.HasValue) lon = ticket.UnloadLongitude.Value;
            }

            string ticketType = "AMMS LOAD " + ticket.LoadTicketType.ToUpper();

            //Portrait
            string retval = "! 0 200 200 840 " + Helpers.Settings.NumberOfCopies.ToString() + linechar;  // Portrait 

            // -------- Center Justification -----------------------
            retval = retval + "CENTER" + linechar;

            // ------ AlviTra, large font -------
            retval = retval + "T 5 2 0 40 " + "AlviTra" + linechar;

            // ------ Ticket type, one size smaller font -------
            retval = retval + "CENTER" + linechar;

            // Same font at size 0, placed at y 105 below the title.
            retval = retval + "T 5 0 0 " + 105.ToString() + " " + ticketType + linechar;

            // -------- Left Justification -----------------------
            retval = retval + "LEFT" + linechar;

            // ------ Date, smallest font -------
            retval = retval + "T 5 0 50 " + 165.ToString() + " " + "Date" + linechar;
            // Unlike the PDF, seconds are left out of the printed time.
            retval = retval + "T 5 0 145 " + 165.ToString() + " " + String.Format("{0:M/d/yyyy hh:mm tt}", dt.ToLocalTime()) + linechar;

            // ------ Field Ticket, smallest font -------
            retval = retval + "T 5 0 50 " + 195.ToString() + " " + "Fld Tkt" + linechar;
            // Labels sit at x 50 and values at x 145, with rows 30 dots apart.
            retval = retval + "T 5 0 145 " + 195.ToString() + " " + ticket.FieldID + linechar;

            retval = retval + linechar;

            // ------ Latitude, smallest font -------
            retval = retval + "T 5 0 50 " + 240.ToString() + " " + "Lat" + linechar;
            retval = retval + "T 5 0 145 " + 240.ToString() + " " + String.Format(App.GPSdec, lat) + linechar;

            // ------ Longitude, smallest font -------
            retval = retval + "T 5 0 50 " + 270.ToString() + " " + "Lon" + linechar;
            retval = retval + "T 5 0 145 " + 270.ToString() + " " + String.Format(App.GPSdec, lon) + linechar;

            retval = retval + linechar;
            // ------ Truck ID, smallest font -------
            retval = retval + "T 5 0 50 " + 315.ToString() + " " + "Truck" + linechar;
            retval = retval + "T 5 0 145 " + 315.ToString() + " " + ticket.TruckID + linechar;

            // ------ Material, smallest font -------
            retval = retval + "T 5 0 50 " + 345.ToString() + " " + "Mat" + linechar;
            // Prints the ticket's own Material and ProjectName text without the lookups DrawPage
            // performs.
            retval = retval + "T 5 0 145 " + 345.ToString() + " " + ticket.Material + linechar;

            // ------ Job, smallest font -------
            retval = retval + "T 5 0 50 " + 375.ToString() + " " + "Job" + linechar;
            retval = retval + "T 5 0 145 " + 375.ToString() + " " + ticket.ProjectName + linechar;

            // Optional rows step 30 from the Job row at 375, landing at 405, 435 and 465 when all
            // three print.
            int row = 375;

            // ------ ROE, smallest font -------
            if (ticket.ROE.HasValue)
            {
                row = row + 30;
                retval = retval + "T 5 0 50 " + row.ToString() + " " + "ROE" + linechar;
                retval = retval + "T 5 0 145 " + row.ToString() + " " + ticket.ROE.ToString() + linechar;
            }

            // ------ Order#, smallest font -------
            if (ticket.WorkOrderBaseKey > 0)
            {
                row = row + 30;
                retval = retval + "T 5 0 50 " + row.ToString() + " " + "REF" + linechar;
                retval = retval + "T 5 0 145 " + row.ToString() + " " + ticket.WorkOrderBaseKey.ToString() + linechar;
            }

            // ------ Quantity, smallest font -------
            if (ticket.NetQuantity > 0)
            {
                row = row + 30;
                retval = retval + "T 5 0 50 " + row.ToString() + " " + "Qty" + linechar;
                // Quantity uses two decimals here, against nodec in the PDF.
                retval = retval + "T 5 0 145 " + row.ToString() + " " + String.Format(App.twodec, ticket.NetQuantity) + linechar;
            }

            //--------------------Print QR code ---------------------
            retval = retval + linechar;

            // ------ QRCode -------------
            retval = retval + "B QR 50 465 " + symbology + " 2 U " + charset + linechar;
            // The QA, prefix and the payload are written on one line, closed by the line
            // terminator and the ENDQR that follow.
            retval = retval + "QA,";
            retval = retval + GetQRCodeString(ticket);
            retval = retval + linechar;
            retval = retval + "ENDQR" + linechar;

            // PRINT ends the label, so it must stay the last command.
            retval = retval + "PRINT" + linechar;

            return retval;
        }
    }
}
