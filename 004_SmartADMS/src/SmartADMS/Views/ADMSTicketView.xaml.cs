/*
 * Builds a page for creating or editing one ticket: it loads an existing ticket by its FieldID or
 * makes a new FieldID, then fills the form from the ticket and its project's settings. Chooser
 * pages and barcode scanners feed the truck, hauler, material and ID fields. They set
 * SelectingItem before pushing so the page knows a child page is on top. The ticket's photos are
 * kept in fieldeventphotos, and one at a time is shown through ShowPicture, which also updates the
 * navigation buttons. Saving goes through SaveItem and DisplayQRCode, and the page closes
 * afterwards only when no QR code is shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using com.alvitra.SmartADMS.Helpers;
using com.alvitra.SmartADMS.Managers;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace com.alvitra.SmartADMS.Views
{
	public partial class ADMSTicketView : ContentPage
	{
		// The ticket: an existing one (edited) or a new one, saved by SaveItem
		private ADMSTicket admsticket;
		/// <summary>
		/// Key that ties the ticket to its photo rows; it is also part of the camera file name.
		/// </summary>
		private string fieldid;
		private bool ExistingTicket;

		// Its pictures (FieldEventPhoto rows with the ticket's FieldID) and the one shown
		private List<FieldEventPhoto> fieldeventphotos = new List<FieldEventPhoto>();
		/// <summary>
		/// Kept within the list by ShowPicture; it is 0 when there are no photos.
		/// </summary>
		private int CurrentPhotoIndex;
		/// <summary>
		/// Bytes of the last added picture, handed to SaveandStorePicture through this field.
		/// </summary>
		private byte[] CurrentPictureBytes;
		private Image imagePicture;
		private Label lblIndexOfPicture, lblMessageOfPicture;

		// The project the ticket is for
		private int SelectedProjectKey;
		private string SelectedProjectName = "", SelectedProjectCustomer = "", SelectedProjectLoadTicketType = "", SelectedTruckValidation = "";
		private bool SelectedProjectRequireROE;

		// GPS; SelectingItem keeps it listening while a chooser or scanner page is on top
		private IGeolocator locator;
		private bool GPSEnabled;
		private double Latitude, Longitude, Accuracy;
		private bool SelectingItem;

		/// <summary>
		/// An empty or whitespace existingticketfieldid, or one that matches no ticket, opens a new
		/// ticket. The work order shown is whatever the lookup returns for workorderbasekey.
		/// </summary>
		public ADMSTicketView(string existingticketfieldid = "", int workorderbasekey = 0)
		{
			InitializeComponent();

			if (!string.IsNullOrWhiteSpace(existingticketfieldid))
			{
				admsticket = ADMSTicketManager.GetADMSTicketByFieldEventID(existingticketfieldid).FirstOrDefault();
			}
			ExistingTicket = admsticket != null;
			// The truck selection starts empty even for an existing ticket, whose truck goes
			// straight into the text field.
			UnsavedSettings.SelectedTruck = null;
			if (ExistingTicket)
			{
				fieldid = admsticket.FieldID;
				SelectedProjectKey = admsticket.ProjectKey;
				entryTruckNum.Text = admsticket.TruckID;
				entryIDNum.Text = admsticket.ROE.HasValue ? admsticket.ROE.Value.ToString() : "";
				entryQuantity.Text = admsticket.NetQuantity.ToString();
				Settings.SelectedMaterialKey = admsticket.MaterialKey;
				Settings.SelectedMaterialName = admsticket.Material;
				UnsavedSettings.SelectedHauler = admsticket.ContractorKey.HasValue ? HaulerManager.GetHaulerByContractorKey(admsticket.ContractorKey.Value) : null;
				// Each axis takes the load value, then the unload value, then 0. For example, a
				// null LoadLatitude with an UnloadLatitude of 30.2 gives 30.2.
				Latitude = (double)(admsticket.LoadLatitude ?? admsticket.UnloadLatitude ?? 0);
				Longitude = (double)(admsticket.LoadLongitude ?? admsticket.UnloadLongitude ?? 0);
				UpdatePosition(Latitude, Longitude, 0);
				fieldeventphotos = FieldEventPhotoManager.GetFieldEventPhotoByFieldEventID(fieldid);
			}
			else
			{
				// The new FieldID is derived from the operator ID.
				fieldid = new ADMSTicket().getFieldID(Settings.OperatorID);
				SelectedProjectKey = Settings.ProjectKey;
			}

			// If no project matches, the fields keep their empty or false defaults, which hides
			// both the ID row and the quantity row.
			ProjectInfo project = ProjectInfoManager.GetProjectInfos().Where(x => x.ProjectKey == SelectedProjectKey).FirstOrDefault();
			if (project != null)
			{
				SelectedProjectName = project.ProjectName;
				SelectedProjectCustomer = project.ProjectCustomer;
				SelectedProjectLoadTicketType = project.LoadTicketType ?? "";
				SelectedTruckValidation = project.TruckValidation ?? "";
				SelectedProjectRequireROE = project.RequireROE ?? false;
			}
			lblProjectName.Text = SelectedProjectName;
			lblProjectCustomer.Text = SelectedProjectCustomer;
			sloIDNum.IsVisible = SelectedProjectRequireROE;
			// This is an exact, case-sensitive match with "Ticket".
			sloQuantity.IsVisible = SelectedProjectLoadTicketType.Equals("Ticket");
			lblDebrisType.Text = Settings.SelectedMaterialName;
			lblHauler.Text = UnsavedSettings.SelectedHauler != null ? UnsavedSettings.SelectedHauler.ContractorName : "";
			ShowWorkOrderBase(WorkOrderBaseManager.GetWorkOrderBaseByWorkOrderBaseKey(workorderbasekey));

			// GPS
			GPSEnabled = CrossGeolocator.Current.IsGeolocationAvailable && CrossGeolocator.Current.IsGeolocationEnabled;
			if (!GPSEnabled)
			{
				// The alert is posted to the main thread because the constructor cannot await it.
				Device.BeginInvokeOnMainThread(async () => await DisplayAlert(LocalizeResources.ERROR, LocalizeResources.GPSISNOTAVAILABLEORDISABLED, LocalizeResources.OK));
			}

			// Save
			ToolbarItems.Add(new ToolbarItem
			{
				Icon = "ic_menu_diskette.png",
				Text = LocalizeResources.SAVE,
				Command = new Command(async () =>
				{
					// After a successful save, the ticket counts as existing. The page then stays
					// open only if DisplayQRCode made the QR code visible.
					if (await SaveItem())
					{
						ExistingTicket = true;
						DisplayQRCode();
						if (!sloQRCodeImage.IsVisible)
						{
							await Navigation.PopAsync();
						}
					}
				})
			});

			// An unload ticket's disposal site
			if (Settings.DeviceType.Equals("D"))
			{
				// This button is added only when DeviceType equals "D".
				ToolbarItems.Add(new ToolbarItem { Text = LocalizeResources.DISPOSAL, Command = new Command(() => OpenChooser(new DisposalView())) });
			}

			// Truck, hauler and material choosers; truck and ID scanners
			imageTruckNum.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OpenChooser(new TruckView())) });
			sloHaulerInside.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OpenChooser(new ContractorView())) });
			sloDebrisTypeInside.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OpenChooser(new MaterialView())) });
			buttonTruckNum.Clicked += (sender, e) => Scan(HandleTruckScanResult);
			buttonIDNum.Clicked += (sender, e) => Scan(HandleROEScanResult);

			// Pictures
			imagePicture = new Image { Aspect = Aspect.AspectFit, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			lblIndexOfPicture = new Label { FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, TextColor = App.tacblue };
			lblMessageOfPicture = new Label { FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, TextColor = App.tacgrey };
			relativeoverlay.Children.Add(imagePicture, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(p => p.Width), Constraint.RelativeToParent(p => p.Height));
			relativeoverlay.Children.Add(lblIndexOfPicture, Constraint.Constant(5), Constraint.Constant(5));
			relativeoverlay.Children.Add(lblMessageOfPicture, Constraint.Constant(5), Constraint.Constant(5));
			butAdd.Clicked += async (sender, e) => await AddPicture();
			butRemove.Clicked += async (sender, e) => await RemovePicture();
			butBackward.Clicked += async (sender, e) => await ShowPicture(CurrentPhotoIndex - 1);
			butForward.Clicked += async (sender, e) => await ShowPicture(CurrentPhotoIndex + 1);
			// Shows the newest photo first. For a new ticket the index is -1, which ShowPicture
			// handles through its empty-list branch.
			Device.BeginInvokeOnMainThread(async () => await ShowPicture(fieldeventphotos.Count - 1));
		}

		private void ShowWorkOrderBase(WorkOrderBase workorderbase)
		{
			// A null work order hides both sections and leaves their labels untouched.
			sloWorkOrderBase.IsVisible = sloWorkOrderBaseLine.IsVisible = workorderbase != null;
			if (workorderbase == null)
				return;
			lblLabelID1.Text = Settings.ID1Label;
			lblID1.Text = workorderbase.ID1;
			lblLabelID2.Text = Settings.ID2Label;
			lblID2.Text = workorderbase.ID2;
			lblLabelUDF1.Text = Settings.BaseUDF1Label;
			lblUDF1.Text = workorderbase.UDF1;
			lblLabelUDF2.Text = Settings.BaseUDF2Label;
			lblUDF2.Text = workorderbase.UDF2;
			lblLabelUDF3.Text = Settings.BaseUDF3Label;
			lblUDF3.Text = workorderbase.UDF3;
			lblStatus.Text = workorderbase.Status;
			lblTreeCount.Text = workorderbase.TreeCount.HasValue ? workorderbase.TreeCount.Value.ToString() : "";
			// Only non-blank parts are kept, trimmed, and joined by SPACE. For example, " 1 Main
			// ", "Town" and a blank state give "1 Main", SPACE, then "Town".
			lblLocation.Text = string.Join(LocalizeResources.SPACE, new[] { workorderbase.Street, workorderbase.City, workorderbase.State, workorderbase.Zip, workorderbase.County }
				.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x.Trim()));
		}

		/// <summary>
		/// It is async void so that Command lambdas can start it without awaiting it.
		/// </summary>
		private async void OpenChooser(Page chooser)
		{
			// Set before the push so the flag is already true when this page disappears.
			SelectingItem = true;
			await Navigation.PushAsync(chooser);
		}

		private async void Scan(Action<string> handleResult)
		{
			// Forces the back camera.
			var scanPage = new ZXingScannerPage(new MobileBarcodeScanningOptions { UseFrontCameraIfAvailable = false }, null);
			scanPage.OnScanResult += (result) =>
			{
				// Stops scanning after the first result so the handler runs once.
				scanPage.IsScanning = false;
				if (result != null && !string.IsNullOrEmpty(result.Text))
				{
					// The handler gets only non-empty text, but the scanner page is popped in
					// every case.
					handleResult(result.Text);
				}
				// The pop is done on the main thread because the result callback may arrive on
				// another thread.
				Device.BeginInvokeOnMainThread(async () => await Navigation.PopAsync());
			};
			SelectingItem = true;
			await Navigation.PushAsync(scanPage);
		}

		private async Task AddPicture()
		{
			try
			{
				await CrossMedia.Current.Initialize();
				bool fromGallery = false;
				// The source choice is offered only when gallery pictures are allowed and picking
				// is supported; otherwise the camera is used.
				if (Settings.AllowPicturesFromGallery && CrossMedia.Current.IsPickPhotoSupported)
				{
					string source = await DisplayActionSheet(LocalizeResources.IMAGESOURCE, LocalizeResources.CANCEL, null, LocalizeResources.CAMERA, LocalizeResources.GALLERY);
					// Cancelling or dismissing the sheet gives neither option, so nothing is
					// added.
					if (source != LocalizeResources.CAMERA && source != LocalizeResources.GALLERY)
						return;
					fromGallery = source == LocalizeResources.GALLERY;
				}
				// The camera check is skipped when the picture comes from the gallery.
				if (!fromGallery && !(CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported))
				{
					await DisplayAlert(LocalizeResources.ERROR, LocalizeResources.NOCAMERAAVAILABLE, LocalizeResources.OK);
					return;
				}

				MediaFile file = fromGallery
					? await CrossMedia.Current.PickPhotoAsync()
					: await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions { Directory = "SmartADMS", Name = fieldid + LocalizeResources.DOTJPG });
				// A null file means the user backed out.
				if (file == null)
					return;
				using (file)
				using (Stream stream = file.GetStream())
				using (var memory = new MemoryStream())
				{
					// The bytes are copied out before the file and stream are disposed.
					stream.CopyTo(memory);
					CurrentPictureBytes = memory.ToArray();
				}
				await SaveandStorePicture();
				// ShowPicture clamps CurrentPhotoIndex against the list as it stands after
				// storing.
				await ShowPicture(CurrentPhotoIndex);
			}
			catch (Exception ex)
			{
				// Any failure, including a denied permission or a storage error, is shown as an
				// alert instead of crashing.
				await DisplayAlert(LocalizeResources.ERROR, ex.Message, LocalizeResources.OK);
			}
		}

		private async Task RemovePicture()
		{
			// Guards against removing from an empty list.
			if (CurrentPhotoIndex < 0 || CurrentPhotoIndex >= fieldeventphotos.Count)
				return;
			// The prompt shows a position, for example REMOVE, SPACE, "2", SPACEOFSPACE, "3".
			if (!await DisplayAlert(LocalizeResources.CONFIRM, LocalizeResources.REMOVE + LocalizeResources.SPACE + (CurrentPhotoIndex + 1) + LocalizeResources.SPACEOFSPACE + fieldeventphotos.Count, LocalizeResources.YES, LocalizeResources.NO))
				return;
			// The stored row is deleted before the list entry, so the index still points at it.
			FieldEventPhotoManager.DeleteFieldEventPhoto(fieldeventphotos[CurrentPhotoIndex].ID);
			fieldeventphotos.RemoveAt(CurrentPhotoIndex);
			// Stays on the same position, or the new last one. Removing index 2 of 3 leaves 2
			// photos, so Min(2, 1) = 1. Removing the only photo gives -1, which clears the
			// picture.
			await ShowPicture(Math.Min(CurrentPhotoIndex, fieldeventphotos.Count - 1));
		}

		private async Task ShowPicture(int index)
		{
			if (fieldeventphotos.Count == 0)
			{
				CurrentPhotoIndex = 0;
				imagePicture.Source = null;
			}
			else
			{
				// Clamps into range: -1 becomes 0, and 5 with three photos becomes 2.
				CurrentPhotoIndex = Math.Max(0, Math.Min(index, fieldeventphotos.Count - 1));
				FieldEventPhoto photo = fieldeventphotos[CurrentPhotoIndex];
				// Prefers the thumbnail and falls back to the full image when the thumbnail is
				// missing or empty.
				byte[] picture = photo.ImageThumbnailData != null && photo.ImageThumbnailData.Length > 0 ? photo.ImageThumbnailData : photo.ImageData;
				// The factory creates a fresh stream each time the source is read.
				imagePicture.Source = ImageSource.FromStream(() => new MemoryStream(picture));
			}
			// Backward is disabled on the first photo and forward on the last; with no photos all
			// three buttons are off.
			butBackward.IsEnabled = CurrentPhotoIndex > 0;
			butForward.IsEnabled = CurrentPhotoIndex < fieldeventphotos.Count - 1;
			butRemove.IsEnabled = fieldeventphotos.Count > 0;
			// Refreshes the picture's position labels with the page's current coordinates.
			await UpdatePositionOfPicture(Latitude, Longitude, Accuracy);
		}
	}
}
