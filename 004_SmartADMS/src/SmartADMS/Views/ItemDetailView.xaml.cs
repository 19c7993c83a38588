/*
 * Shows a detail page for either the personnel record or the equipment record held in
 * UnsavedSettings, chosen by a flag given to the constructor. On appearing it fills the title and
 * labels and shows a placeholder icon. If the record has no stored thumbnail and the device is
 * online with a positive key, it fetches the full image from the portal, builds a thumbnail, reads
 * the image size, saves the record and shows the image. On disappearing it swaps both selections
 * for new empty records, so a selection must be set before each showing.
 */
using com.alvitra.SmartADMS.Helpers;
using com.alvitra.SmartADMS.Managers;
using Plugin.Connectivity;
using Plugin.QuameRia.Abstractions;
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace com.alvitra.SmartADMS.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemDetailView : ContentPage
    {
        /// <summary>
        /// True shows the selected personnel, false the selected equipment; the constructor always
        /// overwrites this default.
        /// </summary>
        bool IsPersonnel = true;
        public ItemDetailView(bool _IsPersonnel)
        {
            InitializeComponent();
            IsPersonnel = _IsPersonnel;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            byte[] imagebytes;

            // Being async void, the steps after the first await finish after the page is already
            // visible, so the placeholder shows until the fetch completes.
            if (IsPersonnel)
            {
                Title = LocalizeResources.PERSONNEL;
                // A null PersonnelID shows as an empty label instead of throwing.
                lblID.Text = UnsavedSettings.SelectedPersonnel.PersonnelID == null ? "" : UnsavedSettings.SelectedPersonnel.PersonnelID.ToString();
                lblName.Text = UnsavedSettings.SelectedPersonnel.Name;
                // Placeholder stays if the device is offline, the key is not above zero, or the
                // portal reply fails or has no bytes.
                imageMain.Source = "ic_launcher_personnel.png";
                if (UnsavedSettings.SelectedPersonnel.ImageThumbnailData == null || UnsavedSettings.SelectedPersonnel.ImageThumbnailData.Length == 0)
                {
                    // Both conditions must hold; a key of zero or less never triggers a portal
                    // call.
                    if (CrossConnectivity.Current.IsConnected && UnsavedSettings.SelectedPersonnel.PersonnelKey > 0)
                    {
                        Personnel personnel = UnsavedSettings.SelectedPersonnel;
                        PersonnelImageResponse personnelimage = await PortalManager.GetPersonnelImage(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN, personnel.PersonnelKey);
                        if (personnelimage.Response.Success && personnelimage.ImageData != null && personnelimage.ImageData.Length > 0)
                        {
                            DeviceInfo deviceInfo = App.GetDeviceInfo();
                            imagebytes = personnelimage.ImageData;
                            // Target size is screen width by half of it, e.g. a 1080-wide screen
                            // gives 1080 by 540; 70 is passed unchanged.
                            byte[] imageThumbnail = await DependencyService.Get<IMobileImageUtils>().ResizeImage(imagebytes, deviceInfo.ScreenWidth, deviceInfo.ScreenWidth / 2, 70);
                            personnel.ImageThumbnailData = imageThumbnail;
                            // Width and height come from the full image, not from the thumbnail.
                            ImageSize bounds = await DependencyService.Get<IMobileImageUtils>().GetImageSize(imagebytes);
                            personnel.ImageWidth = bounds.Width;
                            personnel.ImageHeight = bounds.Height;
                            personnel.ImageData = imagebytes;
                            // Saving the thumbnail and full bytes lets the next showing take the
                            // stored-thumbnail branch with no network call.
                            PersonnelManager.SavePersonnel(personnel);
                            // This branch shows the full image, while the stored branch shows only
                            // the thumbnail; the lambda makes a fresh stream each time the source
                            // is read.
                            imageMain.Source = ImageSource.FromStream(() => { return new MemoryStream(personnel.ImageData); });
                        }
                    }
                }
                else
                {
                    imageMain.Source = ImageSource.FromStream(() => { return new MemoryStream(UnsavedSettings.SelectedPersonnel.ImageThumbnailData); });
                }
            }
            else
            {
                Title = LocalizeResources.EQUIPMENT;
                // EquipmentID is used as is, with no null check, and the name label is cleared.
                lblID.Text = UnsavedSettings.SelectedEquipment.EquipmentID;
                lblName.Text = "";
                imageMain.Source = "ic_launcher_trucklist.png";
                if (UnsavedSettings.SelectedEquipment.ImageThumbnailData == null || UnsavedSettings.SelectedEquipment.ImageThumbnailData.Length == 0)
                {
                    // Same rules as the personnel branch, using EquipmentKey and the equipment
                    // portal call.
                    if (CrossConnectivity.Current.IsConnected && UnsavedSettings.SelectedEquipment.EquipmentKey > 0)
                    {
                        Equipment equipment = UnsavedSettings.SelectedEquipment;
                        EquipmentImageResponse equipmentimage = await PortalManager.GetEquipmentImage(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN, equipment.EquipmentKey);
                        if (equipmentimage.Response.Success && equipmentimage.ImageData != null && equipmentimage.ImageData.Length > 0)
                        {
                            DeviceInfo deviceInfo = App.GetDeviceInfo();
                            imagebytes = equipmentimage.ImageData;
                            byte[] imageThumbnail = await DependencyService.Get<IMobileImageUtils>().ResizeImage(imagebytes, deviceInfo.ScreenWidth, deviceInfo.ScreenWidth / 2, 70);
                            equipment.ImageThumbnailData = imageThumbnail;
                            ImageSize bounds = await DependencyService.Get<IMobileImageUtils>().GetImageSize(imagebytes);
                            equipment.ImageWidth = bounds.Width;
                            equipment.ImageHeight = bounds.Height;
                            equipment.ImageData = imagebytes;
                            EquipmentManager.SaveEquipment(equipment);
                            imageMain.Source = ImageSource.FromStream(() => { return new MemoryStream(equipment.ImageData); });
                        }
                    }
                }
                else
                {
                    imageMain.Source = ImageSource.FromStream(() => { return new MemoryStream(UnsavedSettings.SelectedEquipment.ImageThumbnailData); });
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Both selections are reset whichever kind was shown, leaving new empty records rather
            // than null.
            UnsavedSettings.SelectedPersonnel = new Personnel();
            UnsavedSettings.SelectedEquipment = new Equipment();
        }
    }
}
