using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using com.alvitra.SmartADMS.Helpers;
using com.alvitra.SmartADMS.Managers;
using com.alvitra.SmartADMS.util;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.QuameRia.Abstractions;
using Xamarin.Forms;

namespace com.alvitra.SmartADMS.Views
{
    /// <summary>
    /// A work order's status, comment and photos. Save keeps the status and comment on the work order with
    /// Synced=false and the photos added here as FieldEventPhoto rows with the work order's FieldID; the next sync
    /// uploads them. Photos stay "in limbo" until saved: going back discards them.
    /// </summary>
    public partial class WorkOrderBaseStatusView : ContentPage
    {
        private WorkOrderBase workorderbase;
        private IGeolocator locator;
        private double Latitude, Longitude, Accuracy;

        private List<FieldEventPhoto> fieldeventphotos = new List<FieldEventPhoto>();
        private int CurrentPhotoIndex;
        private Image imagePicture;
        private Label lblIndexOfPicture;
        private bool EditingComment;

        public WorkOrderBaseStatusView(int workOrderBaseKey)
        {
            InitializeComponent();

            workorderbase = WorkOrderBaseManager.GetWorkOrderBaseByWorkOrderBaseKey(workOrderBaseKey) ?? new WorkOrderBase { WorkOrderBaseKey = workOrderBaseKey };
            if (string.IsNullOrWhiteSpace(workorderbase.FieldID))
            {
                workorderbase.FieldID = new ADMSTicket().getFieldID(Settings.OperatorID);
            }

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
            lblLocation.Text = string.Join(" ", new[] { workorderbase.Street, workorderbase.City, workorderbase.State, workorderbase.Zip, workorderbase.County }
                .Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x.Trim()));

            foreach (string status in Enum.GetNames(typeof(App.WorkOrderStatus)))
            {
                pickerStatus.Items.Add(status);
            }
            pickerStatus.SelectedIndex = pickerStatus.Items.IndexOf(pickerStatus.Items.FirstOrDefault(x => x.Equals((workorderbase.Status ?? "").Trim(), StringComparison.OrdinalIgnoreCase)));
            entryComment.Text = workorderbase.Comment;
            entryComment.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    EditingComment = true;
                    Settings.MyComment = entryComment.Text ?? "";
                    await Navigation.PushAsync(new MyCommentView { TitleText = "COMMENT".Translate(), EditorText = entryComment.Text ?? "" });
                })
            });

            ToolbarItems.Add(new ToolbarItem { Icon = "ic_menu_diskette.png", Text = "SAVE".Translate(), Command = new Command(async () => await Save()) });
            imgRefreshGPS.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(async () => await RefreshPosition()) });

            imagePicture = new Image { Aspect = Aspect.AspectFit, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            lblIndexOfPicture = new Label { FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, TextColor = App.tacblue };
            relativeoverlay.Children.Add(imagePicture, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(p => p.Width), Constraint.RelativeToParent(p => p.Height));
            relativeoverlay.Children.Add(lblIndexOfPicture, Constraint.Constant(5), Constraint.Constant(5));
            butAdd.Clicked += async (sender, e) => await AddPicture();
            butRemove.Clicked += async (sender, e) => await RemovePicture();
            butBackward.Clicked += (sender, e) => ShowPicture(CurrentPhotoIndex - 1);
            butForward.Clicked += (sender, e) => ShowPicture(CurrentPhotoIndex + 1);
            fieldeventphotos = FieldEventPhotoManager.GetFieldEventPhotoByFieldEventID(workorderbase.FieldID);
            ShowPicture(fieldeventphotos.Count - 1);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (EditingComment)
            {
                EditingComment = false;
                entryComment.Text = Settings.MyComment;
            }
            try
            {
                if (locator == null)
                {
                    locator = CrossGeolocator.Current;
                    locator.DesiredAccuracy = 1;
                }
                locator.PositionChanged -= OnPositionChanged;
                locator.PositionChanged += OnPositionChanged;
                if (locator.IsGeolocationAvailable && locator.IsGeolocationEnabled && !locator.IsListening)
                {
                    await locator.StartListeningAsync(TimeSpan.FromSeconds(2), 0, false, null);
                }
            }
            catch (Exception)
            {
            }
        }

        void OnPositionChanged(object sender, PositionEventArgs e)
        {
            if (e.Position == null)
                return;
            Latitude = e.Position.Latitude;
            Longitude = e.Position.Longitude;
            Accuracy = e.Position.Accuracy;
            Device.BeginInvokeOnMainThread(() =>
            {
                lblGPSLatitude.Text = String.Format(App.GPSdec, Latitude);
                lblGPSLongitude.Text = String.Format(App.GPSdec, Longitude);
            });
        }

        private async Task RefreshPosition()
        {
            try
            {
                Position position = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10));
                if (position != null)
                {
                    OnPositionChanged(this, new PositionEventArgs(position));
                }
            }
            catch (Exception)
            {
                await DisplayAlert("ERROR".Translate(), "UNABLETOGETGPSPOSITION".Translate(), "OK".Translate());
            }
        }

        private async Task Save()
        {
            if (pickerStatus.SelectedIndex >= 0)
            {
                workorderbase.Status = pickerStatus.Items[pickerStatus.SelectedIndex];
            }
            workorderbase.Comment = entryComment.Text ?? "";
            workorderbase.Synced = false;
            WorkOrderBaseManager.SaveWorkOrderBase(workorderbase);

            foreach (FieldEventPhoto photo in fieldeventphotos.Where(x => x.InLimbo))
            {
                photo.InLimbo = false;
                FieldEventPhotoManager.SaveFieldEventPhoto(photo);
            }
            await Navigation.PopAsync();
        }

        private async Task AddPicture()
        {
            try
            {
                await CrossMedia.Current.Initialize();
                bool fromGallery = false;
                if (Settings.AllowPicturesFromGallery && CrossMedia.Current.IsPickPhotoSupported)
                {
                    string source = await DisplayActionSheet("IMAGESOURCE".Translate(), "CANCEL".Translate(), null, "CAMERA".Translate(), "GALLERY".Translate());
                    if (source != "CAMERA".Translate() && source != "GALLERY".Translate())
                        return;
                    fromGallery = source == "GALLERY".Translate();
                }
                if (!fromGallery && !(CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported))
                {
                    await DisplayAlert("ERROR".Translate(), "NOCAMERAAVAILABLE".Translate(), "OK".Translate());
                    return;
                }

                MediaFile file = fromGallery
                    ? await CrossMedia.Current.PickPhotoAsync()
                    : await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions { Directory = "SmartADMS", Name = workorderbase.FieldID + "DOTJPG".Translate() });
                if (file == null)
                    return;
                byte[] picture;
                using (file)
                using (Stream stream = file.GetStream())
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    picture = memory.ToArray();
                }

                // the photos are filed under the work order's FieldID: the stored work order keeps it
                if (workorderbase.ID != 0)
                {
                    WorkOrderBaseManager.SaveWorkOrderBase(workorderbase);
                }

                IMobileImageUtils imageutils = DependencyService.Get<IMobileImageUtils>();
                FieldEventPhoto photo = new FieldEventPhoto();
                photo.FieldID = workorderbase.FieldID;
                photo.Latitude = (decimal)Latitude;
                photo.Longitude = (decimal)Longitude;
                photo.Accuracy = (decimal)Accuracy;
                photo.Synced = false;
                photo.InLimbo = true;
                photo.ImageData = await imageutils.ResizeImage(picture, 800, 800, 70, false);
                DeviceInfo info = App.GetDeviceInfo();
                int thumbnailsize = info.ScreenWidth > info.ScreenHeight ? info.ScreenHeight / 3 - 10 : info.ScreenWidth / 3 - 10;
                photo.ImageThumbnailData = await imageutils.ResizeImage(photo.ImageData, thumbnailsize, thumbnailsize, 70, false);
                ImageSize size = await imageutils.GetImageSize(photo.ImageData);
                photo.ImageWidth = size.Width;
                photo.ImageHeight = size.Height;
                FieldEventPhotoManager.SaveFieldEventPhoto(photo);
                fieldeventphotos.Add(photo);
                ShowPicture(fieldeventphotos.Count - 1);
            }
            catch (Exception ex)
            {
                await DisplayAlert("ERROR".Translate(), ex.Message, "OK".Translate());
            }
        }

        private async Task RemovePicture()
        {
            if (CurrentPhotoIndex < 0 || CurrentPhotoIndex >= fieldeventphotos.Count)
                return;
            if (!await DisplayAlert("CONFIRM".Translate(), "REMOVE".Translate() + " " + (CurrentPhotoIndex + 1) + "SPACEOFSPACE".Translate() + fieldeventphotos.Count, "YES".Translate(), "NO".Translate()))
                return;
            FieldEventPhotoManager.DeleteFieldEventPhoto(fieldeventphotos[CurrentPhotoIndex].ID);
            fieldeventphotos.RemoveAt(CurrentPhotoIndex);
            ShowPicture(Math.Min(CurrentPhotoIndex, fieldeventphotos.Count - 1));
        }

        private void ShowPicture(int index)
        {
            if (fieldeventphotos.Count == 0)
            {
                CurrentPhotoIndex = 0;
                imagePicture.Source = null;
                lblIndexOfPicture.Text = "ADDAPICTURE".Translate();
            }
            else
            {
                CurrentPhotoIndex = Math.Max(0, Math.Min(index, fieldeventphotos.Count - 1));
                FieldEventPhoto photo = fieldeventphotos[CurrentPhotoIndex];
                byte[] picture = photo.ImageThumbnailData != null && photo.ImageThumbnailData.Length > 0 ? photo.ImageThumbnailData : photo.ImageData;
                imagePicture.Source = ImageSource.FromStream(() => new MemoryStream(picture));
                lblIndexOfPicture.Text = (CurrentPhotoIndex + 1) + "SPACEOFSPACE".Translate() + fieldeventphotos.Count;
            }
            butBackward.IsEnabled = CurrentPhotoIndex > 0;
            butForward.IsEnabled = CurrentPhotoIndex < fieldeventphotos.Count - 1;
            butRemove.IsEnabled = fieldeventphotos.Count > 0;
        }
    }
}
