/*
 * Shows the trucks kept in local storage as a list and lets the user pick one or refresh them from
 * the portal. A refresh downloads the truck list and, when the setting asks for images, fetches
 * each truck's image. It builds a thumbnail from that image, records the original size and then
 * replaces the whole local store. After the sync finishes, and each time the page appears,
 * UpdatePage reloads the list from storage. OnSelectTemplate builds each row, shrinking large
 * images to fit. Tapping a row stores that truck as the selection and leaves the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using com.alvitra.SmartADMS.Helpers;
using com.alvitra.SmartADMS.Managers;
using Plugin.QuameRia.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace com.alvitra.SmartADMS.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TruckView : ContentPage
    {
        /// <summary>
        /// Holds the trucks last read from TruckManager; UpdatePage swaps in a new list and binds
        /// it as the list's items source.
        /// </summary>
        private List<Truck> trucks = new List<Truck>();

        public TruckView()
        {
            InitializeComponent();

            listMainList.ItemTapped += OnItemSelected;
            listMainList.SeparatorVisibility = SeparatorVisibility.None;
            listMainList.SeparatorColor = App.tacblue;
            // Each row's layout comes from OnSelectTemplate through this selector object.
            listMainList.ItemTemplate = new DataTemplateSelector { Selector = OnSelectTemplate }.Template;

            // Settings.DownloadTruckImages is read at each tap, so a change to the setting applies
            // to the next refresh.
            toolbaritemRefresh.Command = new Command(async () =>
            {
                await SyncTrucks(Settings.DownloadTruckImages);
            });
        }

        private async Task SyncTrucks(bool withimages)
        {
            // Collects every failure as text; whether it ends up blank decides between the error
            // dialog and the success alert.
            var errormessage = "";
            // The loading dialog is disposed when this block ends, so it is gone before either
            // result dialog is shown.
            using (IProgressDialog dlg = UserDialogs.Instance.Loading(""))
            {
                try
                {
                    dlg.Title = LocalizeResources.DOWNLOADINGTRUCKS;
                    var result = await PortalManager.GetAllTrucks(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN);
                    // When the list request fails, the stored trucks are left as they were and
                    // only the error text grows.
                    if (result.Response.Success)
                    {
                        if (withimages)
                        {
                            // A truck is added whether or not its image request succeeded, so an
                            // image failure never drops a truck from the saved set.
                            List<Truck> truckstosave = new List<Truck>();
                            foreach (var truck in result.Trucks)
                            {
                                var imgresult = await PortalManager.GetTruckImage(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN, truck.TruckKey);
                                if (imgresult.Response.Success)
                                {
                                    truck.ImageFound = imgresult.ImageFound;
                                    DeviceInfo deviceinfo = App.GetDeviceInfo();
                                    byte[] imagebytes;
                                    if(imgresult.ImageFound)
                                    {
                                        imagebytes = imgresult.ImageData;
                                    }
                                    else
                                    {
                                        // When the portal has no image, the placeholder asset is
                                        // used, so every answered truck still gets image bytes and
                                        // a thumbnail.
                                        imagebytes = await DependencyService.Get<IMobileImageUtils>().ContentImageToBinary("ic_launcher_noimage.png");
                                    }
                                    // Thumbnail width is the screen width and height half of it; a
                                    // 1080-wide screen asks for 1080×540.
                                    byte[] thumbnaildata = await DependencyService.Get<IMobileImageUtils>().ResizeImage(imagebytes, deviceinfo.ScreenWidth, (deviceinfo.ScreenWidth / 2), 70);
                                    truck.ImageThumbnailData = thumbnaildata;
                                    // The size is read from the full image bytes, not from the
                                    // thumbnail.
                                    ImageSize size = await DependencyService.Get<IMobileImageUtils>().GetImageSize(imagebytes);
                                    truck.ImageWidth = size.Width;
                                    truck.ImageHeight = size.Height;
                                    truck.ImageData = imagebytes;
                                    truckstosave.Add(truck);
                                }
                                else
                                {
                                    errormessage += LocalizeResources.ERROR + LocalizeResources.SPACE + LocalizeResources.TRUCKIDCOLON + truck.TruckID + LocalizeResources.SPACE + LocalizeResources.TRUCKKEYCOLON + truck.TruckKey + Environment.NewLine +
                                              LocalizeResources.RETURNCODECOLON + imgresult.Response.ReturnCode + Environment.NewLine +
                                              LocalizeResources.MESSAGE + imgresult.Response.Message + Environment.NewLine;
                                    truckstosave.Add(truck);
                                }
                            }
                            // The store is cleared and refilled only after every image request has
                            // returned; an exception inside the loop skips straight to the catch,
                            // so nothing is deleted.
                            TruckManager.DeleteAllTruck();
                            TruckManager.SaveTrucks(truckstosave);
                        }
                        else
                        {
                            TruckManager.DeleteAllTruck();
                            TruckManager.SaveTrucks(result.Trucks);
                        }
                    }
                    else
                    {
                        errormessage += LocalizeResources.ERROR + Environment.NewLine +
                                        LocalizeResources.RETURNCODECOLON + result.Response.ReturnCode + Environment.NewLine +
                                        LocalizeResources.MESSAGE + result.Response.Message + Environment.NewLine;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are turned into text and shown through the same error dialog as
                    // portal failures.
                    errormessage += LocalizeResources.ERROR + ex.Message;
                }
            }

            // Text that is only whitespace counts as no error.
            if (!string.IsNullOrWhiteSpace(errormessage))
            {
                await App.ShowMyDialog(this, LocalizeResources.ERROR, errormessage);
            }
            else
            {
                // The success alert is posted to the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await this.DisplayAlert(LocalizeResources.SUCCESS, LocalizeResources.TRUCKDATASYNCSUCCESS, LocalizeResources.OK);
                });
            }
            // Runs after success and after failure, so the list always reflects what is now
            // stored.
            UpdatePage();
        }

        /// <summary>
        /// Builds a template per item because the lambda captures dataOb; objects that are not a
        /// Truck get an empty label cell.
        /// </summary>
        private DataTemplate OnSelectTemplate(object dataOb)
        {
            if (dataOb is Truck)
            {
                try
                {
                    return new DataTemplate(() =>
                    {
                        var truck = (Truck)dataOb;
                        // Two auto-height rows; the first two columns size to their content and
                        // the third takes the remaining width.
                        var mainGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand, RowSpacing = 0, Padding = new Thickness(0, 0, 0, 0) };
                        mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                        mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                        mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        var image = new Image { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, Source = ImageSource.FromFile("ic_launcher_noimage.png"), BackgroundColor = Color.Transparent, Aspect = Aspect.AspectFit };
                        int rotationangle = 0;
                        DeviceInfo device = App.GetDeviceInfo();
                        // A third of the smaller screen side minus 10; a 1080×1920 screen gives
                        // 1080/3 − 10 = 350.
                        var maximagesize = device.ScreenWidth > device.ScreenHeight ? device.ScreenHeight / 3 - 10 : device.ScreenWidth / 3 - 10;
                        image.WidthRequest = maximagesize;

                        // With no image data, or an empty array, the placeholder file stays and
                        // the rotation stays 0.
                        if (truck.ImageData != null)
                        {
                            if (truck.ImageData.Length > 0)
                            {
                                // On UWP the stored thumbnail is shown as is, with no resizing
                                // here.
                                if (Device.RuntimePlatform.Equals("UWP"))
                                {
                                    image.Source = ImageSource.FromStream(() => { return new System.IO.MemoryStream(truck.ImageThumbnailData); });
                                    rotationangle = App.GetRotationForImageExif(truck.ExifOrientation);
                                }
                                else
                                {
                                    var mobileImageUtils = DependencyService.Get<IMobileImageUtils>();
                                    if (mobileImageUtils != null)
                                    {
                                        // Blocks until the size is known, because this factory
                                        // lambda is not async.
                                        var imgsize = mobileImageUtils.GetImageSize(truck.ImageData).Result;
                                        byte[] newimagebytes;
                                        // Shrinks only when both sides exceed the limit; with a
                                        // limit of 350, an 800×300 image is kept unchanged.
                                        if (imgsize.Width > maximagesize && imgsize.Height > maximagesize)
                                        {
                                            newimagebytes = mobileImageUtils.ResizeImage(truck.ImageData, maximagesize, maximagesize, 70).Result;
                                        }
                                        else
                                        {
                                            newimagebytes = truck.ImageData;
                                        }
                                        // The factory opens a new stream each time the source is
                                        // read, so the bytes can be read again.
                                        image.Source = ImageSource.FromStream(() => { return new System.IO.MemoryStream(newimagebytes); });
                                        // The stored EXIF orientation is turned into a rotation
                                        // angle by the App helper.
                                        rotationangle = App.GetRotationForImageExif(truck.ExifOrientation);
                                    }
                                }
                            }
                        }
                        image.Rotation = rotationangle;

                        var txttruckid = new Label { Text = "TRUCK ID " };
                        txttruckid.Style = (Style)(Application.Current.Resources["label_description_Style"]);

                        var lbltruckid = new Label();
                        lbltruckid.Style = (Style)(Application.Current.Resources["label_normal_Style"]);
                        // Bound to the cell's binding context, so the text comes from the tapped
                        // item's TruckID.
                        lbltruckid.SetBinding(Label.TextProperty, "TruckID");
                        var boxview_separator = new BoxView { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.End, Color = App.tacblue, BackgroundColor = App.tacblue, HeightRequest = 1 };

                        mainGrid.Children.Add(image, 0, 0);
                        mainGrid.Children.Add(txttruckid, 1, 0);
                        mainGrid.Children.Add(lbltruckid, 2, 0);
                        // Spans columns 0 up to 3 in row 1, drawing a one-unit line under the
                        // whole row.
                        mainGrid.Children.Add(boxview_separator, 0, 3, 1, 2);

                        var viewcell = new ViewCell { View = mainGrid };
                        return viewcell;
                    });
                }
                catch (Exception ex)
                {

                }
            }

            // Also reached when building the Truck template throws, since the empty catch falls
            // through to here.
            return new DataTemplate(() =>
            {
                var label = new Label();
                var viewcell = new ViewCell { View = label };
                return viewcell;
            });
        }

        /// <summary>
        /// Reloads from storage; if reading throws, the previous list stays bound.
        /// </summary>
        private void UpdatePage()
        {
            try
            {
                trucks = TruckManager.GetTrucks().ToList();
                listMainList.ItemsSource = trucks;
            }
            catch (Exception ex)
            {
            }
        }

        public void OnItemSelected(object sender, ItemTappedEventArgs args)
        {
            // A null item ends the handler with nothing stored.
            var truck = (Truck)args.Item;
            if (truck == null)
                return;

            // The selection is stored in UnsavedSettings before this page is popped off the
            // navigation stack.
            UnsavedSettings.SelectedTruck = truck;
            Navigation.PopAsync();
            // PopAsync is not awaited, so this clears the row highlight right after the pop
            // starts.
            listMainList.SelectedItem = null;
        }

        protected override void OnAppearing()
        {
            try
            {
                // Reloading here picks up trucks saved while the page was hidden.
                UpdatePage();
                base.OnAppearing();
            }
            catch (Exception ex)
            {
            }
        }

        protected override void OnDisappearing()
        {
            try
            {
                // Only defers to the base page; exceptions from it are caught and dropped.
                base.OnDisappearing();
            }
            catch (Exception ex)
            {
            }
        }
    }
}
