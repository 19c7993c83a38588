/*
 * Shows one hauler ticket loaded by id: its field, truck, load time and coordinates, a
 * delivered/pending toggle that saves the ticket as soon as it changes, and a QR code made from
 * the ticket and sized to the screen.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using ZXing;
using Plugin.QuameRia.Abstractions;
using SQLite;


namespace com.alvitra.SmartADMS.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HaulTicketView : ContentPage
    {
		/// <summary>
		/// Replaced in the constructor by the loaded ticket; the change handler captures this
		/// field, so saves write that ticket.
		/// </summary>
		private HaulerTicket haulticket = new HaulerTicket();
		private SegmentControl segmentcontrol = new SegmentControl();

		public HaulTicketView (int haulticketid)
		{
			InitializeComponent ();

			Title = LocalizeResources.HAULTICKET;

            haulticket = Managers.HaulerTicketManager.GetHaulerTicket(haulticketid);

            lblFieldID.Text = haulticket.FieldID;
            lblTruckID.Text = haulticket.TruckNum;
            lblLoadDate.Text = String.Format("{0:MM/dd/yy hh:mm tt}", haulticket.TicketDate);
			// Pads to two integer digits and rounds to five decimals, e.g. 5.123456 becomes
			// "05.12346".
			lblLatitude.Text = String.Format("{0:00.00000}", haulticket.Latitude);
			lblLongitude.Text = String.Format("{0:00.00000}", haulticket.Longitude);


			segmentcontrol.TintColor = App.tacwhite;
			segmentcontrol.SelectedColor = App.tacblue;
			segmentcontrol.BorderColor = App.tacgrey;
			segmentcontrol.SegmentBorderColor = App.tacgrey;

			segmentcontrol.AddSegment(LocalizeResources.DELIVERED);
			segmentcontrol.AddSegment(LocalizeResources.PENDING);

			// Index 0 is delivered and 1 is pending, in the order the segments were added; the
			// handler is attached only afterwards, so this initial selection never reaches it.
			if (haulticket.Delivered)
			{
				segmentcontrol.SelectedSegment = 0;
			}
			else
			{
				segmentcontrol.SelectedSegment = 1;
			}

			segmentcontrol.SelectedSegmentChanged += (object sender, Int32 segmentIndex) =>
			{
				if (segmentIndex == 0)
				{
					haulticket.Delivered = true;
					Managers.HaulerTicketManager.SaveHaulerTicket(haulticket);
				}
				else if (segmentIndex == 1)
				{
					haulticket.Delivered = false;
					Managers.HaulerTicketManager.SaveHaulerTicket(haulticket);
				}
			};

			sloScanned.Children.Add(segmentcontrol);

			var barcode = new ZXingBarcodeImageView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			barcode.BarcodeFormat = BarcodeFormat.QR_CODE;

			var deviceinfo = App.GetDeviceInfo();

			// Shorter screen side divided by 1.1, truncated: for 1080 by 1920, 1080 / 1.1 = 981.8,
			// giving 981.
			Int32 imagedimension = (Int32)((deviceinfo.ScreenWidth > deviceinfo.ScreenHeight ? deviceinfo.ScreenHeight : deviceinfo.ScreenWidth) / 1.1);

			barcode.BarcodeOptions.Width = imagedimension;
			barcode.BarcodeOptions.Height = imagedimension;

			barcode.BarcodeOptions.Margin = 0;

			barcode.BarcodeValue = App.GetQRCodeString(haulticket);

			barcode.Aspect = Aspect.AspectFit;

			sloImage.Children.Add(barcode);
		}
    }
}
