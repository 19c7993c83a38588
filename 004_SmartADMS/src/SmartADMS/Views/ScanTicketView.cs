/*
 * Shows one ADMS ticket, looked up by the field event id given to the constructor. Its details go
 * into labels, a two-segment control shows and edits its Scanned flag, and a QR code built from
 * the ticket is drawn sized to the screen. Each change of the segment saves the ticket at once.
 */
using System;
using Xamarin.Forms;
using System.Linq;
using System.IO.Compression;
using ZXing.Net.Mobile.Forms;
using Plugin.QuameRia.Abstractions;
using Plugin.QuameRia;
using Plugin.Geolocator;
using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;
using Newtonsoft.Json;
using com.alvitra.SmartADMS.Managers;

namespace com.alvitra.SmartADMS.Views
{
    public partial class ScanTicketView : ContentPage
    {
        /// <summary>
        /// The ticket this page shows and edits; the constructor replaces this instance with the
        /// first match for the field event id.
        /// </summary>
        ADMSTicket admsticket = new ADMSTicket();
        string fieldid = "";

        SegmentControl segmentcontrol = new SegmentControl();


        public ScanTicketView(string existingfieldid)
        {
            InitializeComponent();
            Title = LocalizeResources.QRVIEW;

            // existing id
            fieldid = existingfieldid;

            // get ticket
            admsticket = ADMSTicketManager.GetADMSTicketByFieldEventID(fieldid).FirstOrDefault();

            // Loads the data
            lblFieldID.Text = admsticket.FieldID;
            lblTruckID.Text = admsticket.TruckID;
            lblMaterial.Text = admsticket.Material;
          
            // Two-digit month, day and year, then a 12-hour time with AM or PM.
            lblLoadDate.Text = String.Format("{0:MM/dd/yy hh:mm tt}",admsticket.LoadDateTime);
            // Always two decimals, so 12.5 shows as "12.50".
            lblQuantity.Text = String.Format("{0:0.00}", admsticket.NetQuantity);

          
            // Setups up the segment control
            segmentcontrol.TintColor = App.tacwhite;
            segmentcontrol.SelectedColor = App.tacblue;
            segmentcontrol.BorderColor = App.tacgrey;
            segmentcontrol.SegmentBorderColor = App.tacgrey;
            // Segment order sets the indexes used below: 0 is Scanned and 1 is Not scanned.
            segmentcontrol.AddSegment(LocalizeResources.SCANNED);
            segmentcontrol.AddSegment(LocalizeResources.NOTSCANNED);

            if (admsticket.Scanned == true)
            {
                // The selection is set before the change handler is attached, so showing the
                // stored state does not trigger a save.
                segmentcontrol.SelectedSegment = 0;
            }
            else
            {
                segmentcontrol.SelectedSegment = 1;
            }

            // Handles the segment
            segmentcontrol.SelectedSegmentChanged += (sender, segmentIndex) =>
            {
                // Index 0 sets Scanned to true and 1 sets it to false, each followed by a save;
                // any other index changes nothing.
                if (segmentIndex == 0)
                {
                    admsticket.Scanned = true;
                    ADMSTicketManager.SaveADMSTicket(admsticket);
                }

                else if (segmentIndex == 1)
                {
                    admsticket.Scanned = false;
                    ADMSTicketManager.SaveADMSTicket(admsticket);
                }

            };
            sloScanned.Children.Add(segmentcontrol);

            var barcodeimg = new ZXingBarcodeImageView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            barcodeimg.BarcodeFormat = ZXing.BarcodeFormat.QR_CODE;
            // determine the smallest edge of the screen
            var deviceInfo = App.GetDeviceInfo();
            var decidingEdge = (deviceInfo.ScreenWidth > deviceInfo.ScreenHeight) ? deviceInfo.ScreenHeight : deviceInfo.ScreenWidth;
            // The QR side is the shorter screen edge divided by 1.1 and truncated, so a 1080-wide
            // portrait screen gives (int)981.8 = 981.
            var qrEdges = (int)(decidingEdge / 1.1);

            barcodeimg.BarcodeOptions.Width = qrEdges;
            barcodeimg.BarcodeOptions.Height = qrEdges;
            // With no margin the code fills the whole computed square.
            barcodeimg.BarcodeOptions.Margin = 0;
            barcodeimg.BarcodeValue = App.GetQRCodeString(admsticket);
            barcodeimg.Aspect = Aspect.AspectFit;

            sloImage.Children.Add(barcodeimg);

        }

    }
}
