/*
 * Runs the ticket entry page: scanned truck and ROE values fill their entries, SaveItem checks the
 * form and builds, saves, prints and uploads an ADMSTicket, and SaveandStorePicture stores resized
 * photos for the current field ID. OnAppearing starts GPS listening and restores the material,
 * truck and hauler picked elsewhere; OnDisappearing stops listening unless SelectingItem is set.
 * OnPositionChanged writes the Latitude, Longitude and Accuracy fields, which SaveItem and
 * SaveandStorePicture read later. The admsticket, fieldid and fieldeventphotos fields are shared
 * by these methods: photos must be saved under fieldid before SaveItem runs when pictures are
 * required, since it checks the fieldeventphotos count.
 */
using com.alvitra.SmartADMS.Managers;
using BluetoothDevice = com.alvitra.SmartADMS.Managers.Printer;
using ZXing;
using ZXing.Net.Mobile.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Plugin.Messaging;
using com.alvitra.SmartADMS.Helpers;
using Plugin.Geolocator.Abstractions;
using Plugin.Geolocator;
using Acr.UserDialogs;
using Plugin.QuameRia.Abstractions;
using Plugin.QuameRia;
using Plugin.Connectivity;
using C1.Xamarin.Forms.Input;

namespace com.alvitra.SmartADMS.Views
{
    public partial class ADMSTicketView : ContentPage
    {
        /// <summary>
        /// Fills the truck number entry from a scan result. The work is posted to the main thread
        /// because it writes an Entry and may show an alert. Only whole numbers are accepted, and
        /// the parsed number is written back rather than the raw text: "0042" becomes "42", while
        /// "A12" leaves the entry unchanged and shows an alert with the scanned text.
        /// </summary>
        void HandleTruckScanResult(string result)
        {

            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // The parse result is written back, so leading zeros and surrounding spaces
                    // accepted by int.TryParse are dropped from the entry.
                    int i = 0;
                    if (int.TryParse(result, out i))
                    {
                        entryTruckNum.Text = i.ToString();
                    }
                    else
                    {
                        await DisplayAlert(LocalizeResources.ERROR, LocalizeResources.SCANNEDVALUENOTINT + Environment.NewLine +
                            LocalizeResources.VALUESCANNEDCOLON + Environment.NewLine + result, LocalizeResources.OK);
                    }
                }
                catch (Exception e)
                {
                    // Any exception while setting the entry or showing the first alert ends here
                    // and shows the raw scanned text.
                    await DisplayAlert(LocalizeResources.ERROR, LocalizeResources.SCANNEDVALUEINVALID + Environment.NewLine + result,
                        LocalizeResources.OK);
                }

            });
        }

        /// <summary>
        /// Same flow as HandleTruckScanResult, but fills the ROE entry (entryIDNum): only integers
        /// are accepted, the normalized number is written, and other text shows an alert with the
        /// scanned value.
        /// </summary>
        void HandleROEScanResult(string result)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    int i = 0;
                    if (int.TryParse(result, out i))
                    {
                        entryIDNum.Text = i.ToString();
                    }
                    else
                    {
                        await DisplayAlert(LocalizeResources.ERROR, LocalizeResources.SCANNEDVALUENOTINT + Environment.NewLine +
                            LocalizeResources.VALUESCANNEDCOLON + Environment.NewLine + result, LocalizeResources.OK);
                    }
                }
                catch (Exception e)
                {
                    await DisplayAlert(LocalizeResources.ERROR, LocalizeResources.SCANNEDVALUEINVALID + Environment.NewLine + result,
                        LocalizeResources.OK);
                }

            });
        }

        /// <summary>
        /// Rebuilds the QR area from scratch on each call by clearing its children first, so
        /// repeated calls never stack several codes. A code is shown only for "Receipt" tickets,
        /// and only when tickets are not printed or the copy count is zero; in every other case the
        /// area is hidden.
        /// </summary>
        private void DisplayQRCode()
        {
            sloQRCodeImage.Children.Clear();
            // Printing counts as on only when PrintTickets is true and NumberOfCopies is above
            // zero, so PrintTickets with 0 copies still shows the on-screen code.
            if (!(Settings.PrintTickets && Settings.NumberOfCopies > 0))
            {
                // Uses the stored ticket's own type, so admsticket must already be set before this
                // is called.
                if (admsticket.LoadTicketType.Equals("Receipt"))
                {
                     sloQRCodeImage.IsVisible = true;

                    StackLayout datetimestack = new StackLayout()
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Vertical
                    };

                    // LoadDateTime is formatted as stored; SaveItem sets it in UTC, so the label
                    // shows UTC time.
                    Label lblDateTime = new Label()
                    {
                        Text = LocalizeResources.DATESPACE + string.Format("{0:MM-dd-yy HH:mm}", admsticket.LoadDateTime),
                        FontAttributes = FontAttributes.Bold,
                        FontSize = App.SmallMediumLabel,
                        TextColor = App.tacwhite,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };

                    ZXingBarcodeImageView QRCodeImageView = new ZXingBarcodeImageView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand

                    };

                    QRCodeImageView.BarcodeFormat = BarcodeFormat.QR_CODE;
                    DeviceInfo info = App.GetDeviceInfo();
                    // Uses the shorter screen side so the code fits in either orientation; e.g.
                    // 1080 by 1920 gives 1080, and 1080 / 1.1 = 981.8, cast down to a 981-pixel
                    // square.
                    double devicewidth = info.ScreenWidth > info.ScreenHeight ? info.ScreenHeight : info.ScreenWidth;
                    int qrcodesize = (int)(devicewidth / 1.1);
                    QRCodeImageView.BarcodeOptions.Width = qrcodesize;
                    QRCodeImageView.BarcodeOptions.Height = qrcodesize;
                    QRCodeImageView.BarcodeOptions.Margin = 0;
                    // The encoded text comes from App.GetQRCodeString for the whole ticket.
                    QRCodeImageView.BarcodeValue = App.GetQRCodeString(admsticket);
                    QRCodeImageView.Aspect = Aspect.AspectFit;
                    datetimestack.Children.Add(lblDateTime);
                    datetimestack.Children.Add(QRCodeImageView);

                    sloQRCodeImage.Children.Add(datetimestack);
                }
                else
                {
                    sloQRCodeImage.IsVisible = false;
                }
                
            }
            else
            {
                sloQRCodeImage.IsVisible = false;
            }
                
            
            
        }

        /// <summary>
        /// Checks the form in a fixed order, then creates or updates admsticket, attaches a PDF,
        /// saves it locally, and optionally prints and uploads it. Each failed check posts an alert
        /// and returns false before anything is stored. Print and upload errors are only shown as
        /// alerts and still return true, because the ticket is already saved by then; only an
        /// exception reaching the outer catch returns false.
        /// </summary>
        async Task<bool> SaveItem()
        {
            bool retval = true;
            

            try
            {
                if (Settings.RequirePictures)
                {
                    // A null list and an empty list both count as having no photos.
                    if (fieldeventphotos == null || fieldeventphotos.Count <= 0)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert(LocalizeResources.ERROR,
                            LocalizeResources.ONEPICREQUIRED, LocalizeResources.OK);
                        });

                        return false;
                    }
                }
                // A zero coordinate, or exactly 38 or -117, is rejected; debug mode skips this
                // check so tickets can be saved without a fix.
                if (Latitude == 0 || Longitude == 0 || Latitude == 38 || Longitude == -117)
                {
                    if (!UnsavedSettings.DebugMode)
                    {

                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert(LocalizeResources.ERROR,
                            LocalizeResources.LATLONMUSTBEVALID, LocalizeResources.OK);
                        });


                        return false;
                    }
                }


                // The project, then the material, must be chosen before any truck, ROE or quantity
                // check runs.
                if (SelectedProjectKey <= 0)
                {

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlert(LocalizeResources.ERROR,
                        LocalizeResources.PROJECTMUSTBESELECTED, LocalizeResources.OK);
                    });

                    return false;
                }

                if (Settings.SelectedMaterialKey <= 0)
                {

                    Device.BeginInvokeOnMainThread(async () =>
                    {

                        await DisplayAlert(LocalizeResources.ERROR,
                        LocalizeResources.MATERIALMUSTBESELECTED, LocalizeResources.OK);
                    });

                    return false;
                }

                // validatetrucks stays false and truck stays 0 when the project suppresses
                // quantity, so the truck entry is neither required nor looked up in that case.
                bool validatetrucks = false;
                int truck = 0;
                // Looks up the selected project in the locally held project list to read its
                // SuppressQuantity flag.
                if (!ProjectInfoManager.GetProjectInfos().Where(x => x.ProjectKey == SelectedProjectKey).FirstOrDefault().SuppressQuantity)
                {
                    if (string.IsNullOrWhiteSpace(entryTruckNum.Text))
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert(LocalizeResources.ERROR,
                            LocalizeResources.TRUCKIDMUSTBESELECTED, LocalizeResources.OK);
                        });

                        return false;
                    }


                    // A non-numeric truck ID is rejected here, so later lookups always use the
                    // parsed integer's text; "007" is looked up as "7".
                    if (!int.TryParse(entryTruckNum.Text, out truck))
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert(LocalizeResources.ERROR,
                            LocalizeResources.TRUCKIDMUSTBENUMERIC, LocalizeResources.OK);
                        });
                        return false;
                    }


                    // Loading ("L") devices check trucks only for "Ticket" projects set to "Load"
                    // or "Always"; disposal ("D") devices check for "Unload" or "Always" whatever
                    // the ticket type; any other device type never checks.
                    if (Settings.DeviceType.Equals("L"))
                    {
                        if (SelectedProjectLoadTicketType.Equals("Ticket") &&
                            (SelectedTruckValidation.Equals("Load") || SelectedTruckValidation.Equals("Always")))
                        {
                            validatetrucks = true;
                        }
                    }
                    else if (Settings.DeviceType.Equals("D"))
                    {
                        if (SelectedTruckValidation.Equals("Unload") || SelectedTruckValidation.Equals("Always"))
                        {
                            validatetrucks = true;
                        }

                    }
                }
                
                if (validatetrucks)
                {
                    // Tries the local truck store first; the portal is contacted only when no
                    // local truck has a positive key and the device is online.
                    Truck trk = App.ValidateTruck(truck.ToString());
                    if (trk == null || trk.TruckKey <= 0)
                    {
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            // Downloads the full truck list and matches on TruckID text, so the
                            // match depends on the same normalized string used locally.
                            TrucksResponse resp = await PortalManager.GetAllTrucks(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN);
                            if (resp.Response.Success)
                            {
                                trk = resp.Trucks.Where(x => x.TruckID.Equals(truck.ToString())).FirstOrDefault();

                                if (trk != null && trk.TruckKey > 0)
                                {
                                    // Fetches the truck's picture so the saved local record
                                    // carries image data, a thumbnail and its size.
                                    TruckImageResponse truckimageresponse = await PortalManager.GetTruckImage(
                                        Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN, trk.TruckKey);
                                    if (truckimageresponse.Response.Success)
                                    {
                                        trk.ImageFound = truckimageresponse.ImageFound;
                                        DeviceInfo di = App.GetDeviceInfo();

                                        byte[] imagebytes;
                                        if (truckimageresponse.ImageFound)
                                        {
                                            imagebytes = truckimageresponse.ImageData;
                                        }
                                        else
                                        {
                                            // When the portal has no image, a bundled placeholder
                                            // image is used so the thumbnail and size fields are
                                            // still filled.
                                            imagebytes = await DependencyService.Get<IMobileImageUtils>().ContentImageToBinary("ic_launcher_noimage.png");
                                        }

                                        // The thumbnail is scaled to the screen width by half the
                                        // screen width.
                                        byte[] buffer = await DependencyService.Get<IMobileImageUtils>().ResizeImage(imagebytes, di.ScreenWidth, di.ScreenWidth / 2, 70, false);
                                        trk.ImageThumbnailData = buffer;

                                        ImageSize size = await DependencyService.Get<IMobileImageUtils>().GetImageSize(imagebytes);

                                        trk.ImageWidth = size.Width;
                                        trk.ImageHeight = size.Height;
                                        trk.ImageData = imagebytes;


                                    }

                                    // The truck is saved even when the image request failed, just
                                    // without image fields, so a later lookup still finds it.
                                    TruckManager.SaveTruck(trk);

                                }

                            }
                        }

                    }

                    // Reads the local store again so a truck saved from the portal above counts as
                    // valid; if the device was offline or no match came back, this lookup decides
                    // the result.
                    trk = App.ValidateTruck(truck.ToString());
                    if (trk == null || trk.TruckKey < 0)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert(LocalizeResources.ERROR,
                            LocalizeResources.TRUCKIDISNOTVALID, LocalizeResources.OK);
                        });

                        return false;
                    }
                }

                int roe = 0;
                // When the project does not require an ROE, roe stays 0 and is stored as null
                // further down.
                if (SelectedProjectRequireROE)
                {
                    if (string.IsNullOrWhiteSpace(entryIDNum.Text))
                    {

                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert(LocalizeResources.ERROR,
                            LocalizeResources.ROEMUSTBEENTERED, LocalizeResources.OK);
                        });

                        return false;
                    }

 

                    if (!int.TryParse(entryIDNum.Text, out roe))
                    {

                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert(LocalizeResources.ERROR,
                            LocalizeResources.ROEMUSTBENUMERIC, LocalizeResources.OK);
                        });

                        return false;
                    }
                }

                decimal quantity = 0;
                // Quantity is only asked for on "Ticket" projects; for others NetQuantity is saved
                // as 0.
                if (SelectedProjectLoadTicketType.Equals("Ticket"))
                {
                    if (string.IsNullOrWhiteSpace(entryQuantity.Text))
                    {

                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert(LocalizeResources.ERROR,
                            LocalizeResources.QUANTITYMUSTBEENTERED, LocalizeResources.OK);
                        });

                        return false;
                    }


                    // decimal.TryParse uses the current culture, so the decimal separator follows
                    // the device's language settings.
                    if (!decimal.TryParse(entryQuantity.Text, out quantity))
                    {

                        Device.BeginInvokeOnMainThread(async () =>
                        {
                           
                            await DisplayAlert(LocalizeResources.ERROR,
                            LocalizeResources.QUANTITYMUSTBENUMERIC, LocalizeResources.OK);
                        });
                        return false;
                    }
                }


                // A hauler is required only when its section is shown and the truck was not
                // validated, as a validated truck stands in for the hauler choice.
                if (sloHauler.IsVisible && (!validatetrucks))
                {
                    if (UnsavedSettings.SelectedHauler == null || UnsavedSettings.SelectedHauler.ContractorKey <= 0)
                    {

                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert(LocalizeResources.ERROR,
                            LocalizeResources.HAULERMUSTBESELECTED, LocalizeResources.OK);
                        });
                        return false;
                    }
                }

                // Coordinates are taken from the fields last written by OnPositionChanged, not
                // read fresh from the GPS.
                decimal lat = Convert.ToDecimal(Latitude);
                decimal lon = Convert.ToDecimal(Longitude);

                // Only a new ticket gets its field ID, work order, location, time, tenant,
                // operator and type set; an existing ticket keeps those and only the fields from
                // NetQuantity on are overwritten.
                if (!ExistingTicket)
                {
                    admsticket = new ADMSTicket();
                    admsticket.FieldID = fieldid;

                    // The work order is attached only when one is set and the settings require it.
                    if (Settings.WorkOrderBaseKey > 0 && Settings.RequireWorkOrder)
                    {
                        admsticket.WorkOrderBaseKey = Settings.WorkOrderBaseKey;
                    }

                    // The device type decides whether the position and UTC time are stored as the
                    // load side or the unload side of the ticket; disposal devices also record the
                    // disposal site, or null when none is chosen.
                    if (Settings.DeviceType.Equals("L"))
                    {
                        admsticket.LoadLatitude = lat;
                        admsticket.LoadLongitude = lon;
                        admsticket.LoadDateTime = DateTime.Now.ToUniversalTime();
                        
                    }
                    else if (Settings.DeviceType.Equals("D"))
                    {
                        admsticket.UnloadLatitude = lat;
                        admsticket.UnloadLongitude = lon;
                        admsticket.UnloadDateTime = DateTime.Now.ToUniversalTime();
                        admsticket.DisposalLocationKey = Settings.SelectedDisposalKey > 0 ? Settings.SelectedDisposalKey : (int?)null;
                    }


                    // Only the whole hours of the local offset are kept; a +05:30 zone stores 5
                    // and a -03:30 zone stores -3.
                    admsticket.UTCOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).Hours;
                    admsticket.Tenant = Settings.TenantID;
                    admsticket.LoadedBy = Settings.OperatorID;
                    // A disposal device on a "Receipt" project stores the ticket as "Ticket"; in
                    // all other cases the project's type is stored as is.
                    admsticket.LoadTicketType = SelectedProjectLoadTicketType.Equals("Receipt") == true && Settings.DeviceType.Equals("D") ? "Ticket" : SelectedProjectLoadTicketType;
                    admsticket.Synced = false;
                }

                
                admsticket.NetQuantity = quantity;
                admsticket.ProjectKey = SelectedProjectKey;
                admsticket.ProjectName = SelectedProjectName;
                admsticket.ProjectCustomer = SelectedProjectCustomer;
                admsticket.MaterialKey = Settings.SelectedMaterialKey;
                admsticket.Material = Settings.SelectedMaterialName;
                // The hauler is written on every save, so clearing the selection clears it from an
                // existing ticket too.
                if (UnsavedSettings.SelectedHauler != null && UnsavedSettings.SelectedHauler.ContractorKey>0)
                {
                    admsticket.ContractorKey = UnsavedSettings.SelectedHauler.ContractorKey;
                }
                else
                {
                    admsticket.ContractorKey = null;
                }

                admsticket.TareWeight = null;
                admsticket.GrossWeight = null;
                // An ROE of 0 means none was entered or required, so it is stored as null.
                if (roe == 0)
                {
                    admsticket.ROE = null;
                }
                else
                {
                    admsticket.ROE = roe;
                }

                // The raw entry text is stored, not the parsed truck number.
                admsticket.TruckID = entryTruckNum.Text;
                // The last ticket is recorded before the PDF is built and the ticket saved.
                UnsavedSettings.LastADMSTicket = admsticket;

                // The PDF is created before the save so the stored record already includes it.
                admsticket.PdfData = App.CreatePDF(admsticket);

                ADMSTicketManager.SaveADMSTicket(admsticket);


                // Printing runs under a loading dialog; a message returned by App.PrintTicket or
                // an exception's message is kept and shown only after the dialog is closed.
                // Declining the prompt prints nothing and shows no error.
                if (Settings.PrintTickets)
                {
                    string errormessage = "";

                    DeviceInfo info = App.GetDeviceInfo();
                    using (UserDialogs.Instance.Loading(LocalizeResources.PRINTINGTICKET))
                    {
                        try
                        {

                            if (Settings.PromptWhenPrinting)
                            {
                                string message = LocalizeResources.SUREYOUWANTTOPRINTSPACE + Settings.NumberOfCopies.ToString() + LocalizeResources.SPACECOPIESOFTICKET;

                                bool promptresp = await UserDialogs.Instance.ConfirmAsync(message, LocalizeResources.PRINTTICKET, LocalizeResources.YES, LocalizeResources.NO);
                                if (promptresp)
                                {
                                    // The printer is read from stored Bluetooth settings each time
                                    // a ticket is printed.
                                    BluetoothDevice selecteddevice = App.ReadBluetoothDeviceSettings();
                                    

                                    errormessage = App.PrintTicket(admsticket, selecteddevice);
                                }

                            }
                            else
                            {
                                BluetoothDevice selecteddevice = App.ReadBluetoothDeviceSettings();
                                
                                errormessage = App.PrintTicket(admsticket, selecteddevice);
                            }
                        }
                        catch (Exception e1)
                        {
                            errormessage = e1.Message;
                        }

                    }

                    if (!string.IsNullOrWhiteSpace(errormessage))
                    {

                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert(LocalizeResources.ERROR,
                            errormessage, LocalizeResources.OK);
                        });
                    }

                }

                // Real-time upload applies only to "Ticket" tickets and only when online; when
                // offline nothing is sent, no message is shown, and the ticket stays unsynced.
                if (Settings.RealTimeTicketUpload && admsticket.LoadTicketType.Equals("Ticket"))
                {
                    string errormessage = "";
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        using (UserDialogs.Instance.Loading(LocalizeResources.UPLOADINGTICKETS))
                        {
                            try
                            {
                                TicketResponse resp = await PortalManager.UploadADMSTicketV2(
                                    Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN, admsticket);

                                // On success the ticket is saved as synced with its server ticket
                                // number before any photo is sent, so failed photo uploads do not
                                // undo the ticket's sync.
                                if (resp.Response.Success)
                                {
                                    //Saving ticket number to database, even if images fails to upload, the ticket number will stay
                                    admsticket.TicketNumber = resp.TicketNumber;
                                    admsticket.Synced = true;
                                    ADMSTicketManager.SaveADMSTicket(admsticket);

                                    //Only bring back fieldeventphotos for this batch
                                    List<FieldEventPhoto> unsyncedphotos = FieldEventPhotoManager.GetUnSyncedFieldEventPhotoByFieldEventID(admsticket.FieldID).ToList();
                                    // Photos are sent one at a time; each success is marked synced
                                    // and saved at once, and each failure appends its details, so
                                    // failed photos stay unsynced and the alert lists every
                                    // failure.
                                    foreach (var image in unsyncedphotos)
                                    {
                                        ServiceResponse imageresp = await PortalManager.UploadADMSTicketImage(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN, admsticket.FieldID, image.ImageData);
                                        if (imageresp.Success)
                                        {
                                            image.Synced = true;
                                            FieldEventPhotoManager.SaveFieldEventPhoto(image);
                                        }

                                        else
                                        {
                                            errormessage += LocalizeResources.ERRORUPLOADIMAGE + image.FieldID + Environment.NewLine +
                                                LocalizeResources.RETURNCODECOLON + imageresp.ReturnCode + Environment.NewLine +
                                                LocalizeResources.MESSAGECOLON + imageresp.Message
                                                + Environment.NewLine;
                                        }

                                    }


                                }

                                else
                                {
                                    // A rejected ticket stays unsynced locally and its return code
                                    // and message are shown to the user.
                                    errormessage += LocalizeResources.ERRORUPLOADTICKET + admsticket.FieldID + Environment.NewLine +
                                        LocalizeResources.RETURNCODECOLON + resp.Response.ReturnCode + Environment.NewLine +
                                        LocalizeResources.MESSAGECOLON + resp.Response.Message
                                        + Environment.NewLine;
                                }

                            }
                            catch (Exception upex)
                            {
                                // An exception replaces any messages gathered so far with its own
                                // message.
                                errormessage = upex.Message;
                            }


                        }

                    }

                    if (!string.IsNullOrWhiteSpace(errormessage))
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert(LocalizeResources.ERROR,
                            errormessage, LocalizeResources.OK);
                        });

                    }
                }
                

            }
            catch (Exception ex)
            {

                // Any exception not handled above, including from the local save or PDF creation,
                // is shown and makes the method return false.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DisplayAlert(LocalizeResources.ERROR,
                    ex.Message, LocalizeResources.OK);
                });

                retval = false;
            }

            return retval;
        }

        /// <summary>
        /// Builds a photo record for the current field ID from CurrentPictureBytes and the last
        /// known GPS fix, saves it locally, adds it to fieldeventphotos and selects it. Any
        /// exception is swallowed, so a failed resize or save adds nothing and shows nothing.
        /// </summary>
        private async Task SaveandStorePicture()
        {
            try
            {
                FieldEventPhoto fieldeventphoto = new FieldEventPhoto();
                fieldeventphoto.FieldID = fieldid;

                // The double GPS values are converted to decimal for storage.
                fieldeventphoto.Latitude = (decimal)Latitude;
                fieldeventphoto.Longitude = (decimal)Longitude;
                fieldeventphoto.Accuracy = (decimal)Accuracy;

                fieldeventphoto.Synced = false;


                byte[] tempimage = CurrentPictureBytes;
                // The stored image is the resized copy at 800 by 800; the original bytes are not
                // kept.
                tempimage = await DependencyService.Get<IMobileImageUtils>().ResizeImage(tempimage, 800, 800, 70, false);
                fieldeventphoto.ImageData = tempimage;

                DeviceInfo info = App.GetDeviceInfo();

                // Three thumbnails fit across the shorter screen side with 10 pixels to spare
                // each; e.g. a 1080 by 1920 screen gives 1080 / 3 - 10 = 350.
                int thumbnailsize = info.ScreenWidth > info.ScreenHeight ? info.ScreenHeight/3 - 10 : info.ScreenWidth/3 - 10;
                byte[] imagethumbnail = await DependencyService.Get<IMobileImageUtils>().ResizeImage(tempimage, thumbnailsize, thumbnailsize, 70, false);
                fieldeventphoto.ImageThumbnailData = imagethumbnail;

                // The recorded width and height are those of the resized image, not the original.
                ImageSize size = await DependencyService.Get<IMobileImageUtils>().GetImageSize(tempimage);

                fieldeventphoto.ImageWidth = size.Width;
                fieldeventphoto.ImageHeight = size.Height;
                FieldEventPhotoManager.SaveFieldEventPhoto(fieldeventphoto);
                // Saving happens before the add, so fieldeventphotos only holds photos already in
                // local storage.
                fieldeventphotos.Add(fieldeventphoto);
                // Selects the new photo, which is always at the end of the list.
                CurrentPhotoIndex = fieldeventphotos.Count - 1;

            }
            catch (Exception e1)
            {

            }


        }

        /// <summary>
        /// Shows the coordinates after App.GetGPSFormat, called with true for latitude and false
        /// for longitude, and formats the result to five decimals.
        /// </summary>
        private void UpdatePosition(double lat, double lon, double acc)
        {
            lblGPSLatitude.Text = string.Format("{0:00.00000}", App.GetGPSFormat(lat, true));
            lblGPSLongitude.Text = string.Format("{0:00.00000}", App.GetGPSFormat(lon, false));
        }

        /// <summary>
        /// Shows a 1-based "n of m" index for the selected photo, e.g. CurrentPhotoIndex 0 with
        /// three photos shows 1, the localized separator, then 3; with no photos it shows the
        /// add-a-picture message instead.
        /// </summary>
        private async Task UpdatePositionOfPicture(double lat, double lon, double acc)
        {
            if (fieldeventphotos.Count > 0)
            {
                lblIndexOfPicture.BackgroundColor = Color.Transparent;
                lblIndexOfPicture.Text = (CurrentPhotoIndex + 1) + LocalizeResources.SPACEOFSPACE + fieldeventphotos.Count;
                lblMessageOfPicture.Text = "";
            }
            else
            {
                lblMessageOfPicture.Text = LocalizeResources.ADDAPICTURE;
                lblIndexOfPicture.BackgroundColor = Color.Transparent;
                lblIndexOfPicture.Text = "";
            }



        }

        /// <summary>
        /// Sets up GPS when enabled, then copies the material, truck and hauler kept in settings
        /// into the form. Exceptions are swallowed so a GPS failure does not stop the page from
        /// showing.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            try
            {

                if (GPSEnabled)
                {
                    // The locator is created once and reused on later appearances.
                    if (locator == null)
                    {
                        locator = CrossGeolocator.Current;
                        locator.DesiredAccuracy = 1;
                    }
                    // Removing the handler before adding it keeps it attached once, however many
                    // times the page appears.
                    locator.PositionChanged -= OnPositionChanged;
                    locator.PositionChanged += OnPositionChanged;
                    if (!locator.IsListening)
                    {
                        // Listens with a 2-second interval and a 0 minimum distance, so updates
                        // are not filtered by how far the device moved.
                        await locator.StartListeningAsync(TimeSpan.FromSeconds(2), 0, false, null);
                    }

                }

                if (!string.IsNullOrWhiteSpace(Settings.SelectedMaterialName))
                {
                    lblDebrisType.Text = Settings.SelectedMaterialName;
                }


                // A truck chosen in a selection page replaces whatever is in the truck entry.
                if (UnsavedSettings.SelectedTruck != null && UnsavedSettings.SelectedTruck.TruckKey > 0)
                {
                    entryTruckNum.Text = UnsavedSettings.SelectedTruck.TruckID;

                }

                if (UnsavedSettings.SelectedHauler != null && UnsavedSettings.SelectedHauler.ContractorKey > 0)
                {
                    lblHauler.Text = UnsavedSettings.SelectedHauler.ContractorName;
                }
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// Stops GPS when the page goes away, except when SelectingItem is set, so listening
        /// carries on while a selection page is shown over this one. The flag is cleared on both
        /// the normal and the exception path, so it only covers a single disappearance.
        /// </summary>
        protected async override
            void OnDisappearing()
        {
            base.OnDisappearing();
            try
            {

                if (GPSEnabled && (!SelectingItem))
                {
                    if (locator != null)
                    {
                        // The handler is removed even when the locator is no longer listening.
                        locator.PositionChanged -= OnPositionChanged;
                        if (locator.IsListening)
                        {
                            await locator.StopListeningAsync();
                        }
                    }
                }
                SelectingItem = false;
            }
            catch (Exception ex)
            {
                SelectingItem = false;
            }
        }

        /// <summary>
        /// Stores each new fix in the shared Latitude, Longitude and Accuracy fields that SaveItem
        /// and SaveandStorePicture read, then updates the labels on the main thread. Fixes with no
        /// position are ignored.
        /// </summary>
        void OnPositionChanged(object sender, PositionEventArgs e)
        {
            if (locator != null)
            {
                if (e.Position != null)
                {
                    Latitude = e.Position.Latitude;
                    Longitude = e.Position.Longitude;
                    Accuracy = e.Position.Accuracy;

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        try
                        {
                            // These labels show the raw coordinates with five decimals, unlike
                            // UpdatePosition, which first passes them through App.GetGPSFormat.
                            lblGPSLatitude.Text = String.Format("{0:00.00000}", Latitude);
                            lblGPSLongitude.Text = String.Format("{0:00.00000}", Longitude);
                        }
                        catch (Exception ex)
                        {

                        }


                    });
                }
            } 

        }
    }
}
