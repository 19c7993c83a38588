/*
 * Keeps the settings page's controls in step with the stored Settings values and handles the
 * page's lifecycle. UpdateForm copies each stored value into its entry, switch or picker and
 * decides which controls are visible; OnAppearing and ClearSettings both call it so the form shows
 * the current stored state. OnBackButtonPressed detaches the controls' event handlers before the
 * page is left, and OnDisappearing clears the UnsavedSettings flag that marks the settings as
 * displayed. ClearSettings does nothing but show an error while tickets are unsynced; otherwise it
 * deletes stored data through the managers, resets Settings to defaults and redraws the form.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;
using Plugin.Connectivity;
using Acr.UserDialogs;

using com.alvitra.SmartADMS.Helpers;
using com.alvitra.SmartADMS.Managers;

namespace com.alvitra.SmartADMS.Views
{
    public partial class SettingsView : ContentPage
    {
        #region Private Methods

        private void UpdateForm()
        {
            // Set these values first because the switch settings could effect it
            entryTenantID.Text = Settings.TenantID;
            entryTenantPIN.Text = Settings.TenantPIN;
            entryOperatorID.Text = Settings.OperatorID;
            entryOperatorPIN.Text = Settings.OperatorPIN;

            gridOptions.IsVisible = !Settings.HaulerMode;
            butDefaultBluetoothDevice.IsVisible = switchPrintTicket.IsToggled;
            sloPrinterType.IsVisible = switchPrintTicket.IsToggled;

            switchDownloadTruckImages.IsToggled = Settings.DownloadTruckImages;
            switchAllowPicturesFromGallery.IsToggled = Settings.AllowPicturesFromGallery;
            switchRealTimeTicketUpload.IsToggled = Settings.RealTimeTicketUpload;
            switchRequirePictures.IsToggled = Settings.RequirePictures;
            switchPrintTicket.IsToggled = Settings.PrintTickets;
            entryNumberOfCopies.Text = Settings.NumberOfCopies.ToString();
            // From here, the copies and prompt controls follow the print switch as just loaded
            // from Settings.PrintTickets.
            lblNumberOfCopies.IsVisible = switchPrintTicket.IsToggled;
            entryNumberOfCopies.IsVisible = switchPrintTicket.IsToggled;
            switchPromptWhenPrintingTicket.IsToggled = Settings.PromptWhenPrinting;
            lblPromptWhenPrintingTicket.IsVisible = switchPrintTicket.IsToggled;
            switchPromptWhenPrintingTicket.IsVisible = switchPrintTicket.IsToggled;
            switchLockSettings.IsToggled = Settings.LockSettings;
            switchHaulerMode.IsToggled = Settings.HaulerMode;
            // The picker index is the integer value of the AppFontSize enum, so the enum order
            // must match the order of the picker items; for example, a stored value of 2 selects
            // the third item.
            pickerAppFontSize.SelectedIndex = (int)Settings.AppFontSize;
            switchIndividualCrewTime.IsToggled = Settings.IndividualCrewTime;
            switchDownloadPersonnelImages.IsToggled = Settings.DownloadPersonnelImages;
            switchDownloadEquipmentImages.IsToggled = Settings.DownloadEquipmentImages;
            switchPreservePersonnelOnClockOut.IsToggled = Settings.PreservePersonnelOnClockOut;
            switchPreserveEquipmentOnClockOut.IsToggled = Settings.PreserveEquipmentOnClockOut;

            // The four crew-time label and switch pairs show only when IndividualCrewTime is
            // stored as true and UnsavedSettings.DebugMode is also set; if either is false, all
            // eight controls are hidden.
            lblDownloadPersonnelImages.IsVisible = Settings.IndividualCrewTime && UnsavedSettings.DebugMode;
            switchDownloadPersonnelImages.IsVisible = Settings.IndividualCrewTime && UnsavedSettings.DebugMode;
            lblDownloadEquipmentImages.IsVisible = Settings.IndividualCrewTime && UnsavedSettings.DebugMode;
            switchDownloadEquipmentImages.IsVisible = Settings.IndividualCrewTime && UnsavedSettings.DebugMode;
            lblPreservePersonnelOnClockOut.IsVisible = Settings.IndividualCrewTime && UnsavedSettings.DebugMode;
            switchPreservePersonnelOnClockOut.IsVisible = Settings.IndividualCrewTime && UnsavedSettings.DebugMode;
            lblPreserveEquipmentOnClockOut.IsVisible = Settings.IndividualCrewTime && UnsavedSettings.DebugMode;
            switchPreserveEquipmentOnClockOut.IsVisible = Settings.IndividualCrewTime && UnsavedSettings.DebugMode;

            // Runs last so it overrides what was set above: on iOS and UWP printing is switched
            // off and the print and prompt controls are hidden whatever Settings.PrintTickets
            // holds.
            if (Device.RuntimePlatform.Equals("iOS") || Device.RuntimePlatform.Equals("UWP"))
            {
                switchPrintTicket.IsToggled = false;
                lblPrintTicket.IsVisible = false;
                switchPrintTicket.IsVisible = false;
                lblPromptWhenPrintingTicket.IsVisible = false;
                switchPromptWhenPrintingTicket.IsVisible = false;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Detaches each control handler one by one. The method then returns the base result,
            // so back navigation behaves as it normally would.
            butDefaultBluetoothDevice.Clicked -= ButDefaultBluetoothDevice_Clicked;
            entryTenantID.TextChanged -= EntryTenantID_TextChanged;
            entryTenantPIN.TextChanged -= EntryTenantPIN_TextChanged;
            entryOperatorID.TextChanged -= EntryOperatorID_TextChanged;
            entryOperatorPIN.TextChanged -= EntryOperatorPIN_TextChanged;
            switchRealTimeTicketUpload.Toggled -= SwitchRealTimeTicketUpload_Toggled;
            switchRequirePictures.Toggled -= SwitchRequirePictures_Toggled;
            switchPrintTicket.Toggled -= SwitchPrintTicket_Toggled;
            entryNumberOfCopies.TextChanged -= EntryNumberOfCopies_TextChanged;
            switchPromptWhenPrintingTicket.Toggled -= SwitchPromptWhenPrintingTicket_Toggled;
            switchLockSettings.Toggled -= SwitchLockSettings_Toggled;
            switchDownloadTruckImages.Toggled -= SwitchDownloadTruckImages_Toggled;
            butClearAppData.Clicked -= ButClearAppData_Clicked;
            butSyncProjectData.Clicked -= ButSyncProjectData_Clicked;
            switchAllowPicturesFromGallery.Toggled -= SwitchAllowPicturesFromGallery_Toggled;
            switchHaulerMode.Toggled -= SwitchHaulerMode_Toggled;
            switchIndividualCrewTime.Toggled -= SwitchIndividualCrewTime_Toggled;
            switchDownloadPersonnelImages.Toggled -= SwitchDownloadPersonnelImages_Toggled;
            switchDownloadEquipmentImages.Toggled -= SwitchDownloadEquipmentImages_Toggled;
            switchPreservePersonnelOnClockOut.Toggled -= SwitchPreservePersonnelOnClockOut_Toggled;
            switchPreserveEquipmentOnClockOut.Toggled -= SwitchPreserveEquipmentOnClockOut_Toggled;
            pickerPrinterType.SelectedIndexChanged -= PickerPrinterType_SelectedIndexChanged;
            cbxPrinterType.SelectedIndexChanged -= CbxPrinterType_SelectedIndexChanged;
            pickerAppFontSize.SelectedIndex = (int)Settings.AppFontSize; // done so when returning to this page, it would not have to be left and returned to for the font size to change
            return base.OnBackButtonPressed();
        }

        protected override void OnAppearing()
        {
            try
            {
                // UpdateForm runs on every appearance, so returning to the page reloads the
                // controls from Settings. An exception at any step is swallowed and skips the
                // later steps, so a failure in UpdateForm also leaves the printer button text
                // unchanged.
                base.OnAppearing();
                UpdateForm();
                // The button text is the localized printer prefix followed by the name read from
                // the saved Bluetooth device settings.
                butDefaultBluetoothDevice.Text = LocalizeResources.PRINTERCOLON + App.ReadBluetoothDeviceSettings().Name;
            }
            catch (Exception) { }
        }

        protected override void OnDisappearing()
        {
            try
            {
                // Only this flag reset is guarded; base.OnDisappearing sits outside the try, so it
                // runs even if the reset throws.
                UnsavedSettings.SettingAreDisplayed = false;
            }
            catch (Exception) { }
            base.OnDisappearing();
        }

        private async Task ClearSettings()
        {
            // Precondition: every ticket must be synced first. If any is not, the user sees the
            // error dialog and no data or setting is touched.
            if (!App.AllTicketsSynced())
            {
                await App.ShowMyDialog(this, LocalizeResources.ERROR, LocalizeResources.CANNOTCHANGETILLSYNCED);
                return;
            }
            // Removes the stored records through ten managers before any setting is reset.
            ADMSTicketManager.DeleteAllADMSTickets();
            ProjectInfoManager.DeleteAllProjectInfo();
            MaterialInfoManager.DeleteAllMaterialInfo();
            DisposalInfoManager.DeleteAllDisposalInfo();
            TruckManager.DeleteAllTruck();
            HaulerManager.DeleteAllHaulers();
            HaulerTicketManager.DeleteAllHaulerTickets();
            FieldEventPhotoManager.DeleteAllFieldEventPhoto();
            WorkOrderBaseManager.DeleteAllWorkOrderBase();
            DeviceTrackingManager.DeleteAllDeviceTracking();

            // Resets to defaults, and not every default is empty or false: DeviceType becomes "L",
            // NumberOfCopies 1, PrinterType Zebra and PreserveEquipmentOnClockOut true.
            // CrewStatusDateTime becomes zero ticks, which is DateTime.MinValue. Values not listed
            // here, such as AppFontSize and AllowPicturesFromGallery, keep their stored values.
            Settings.TenantID = "";
            Settings.TenantPIN = "";
            Settings.OperatorID = "";
            Settings.OperatorPIN = "";
            Settings.RealTimeTicketUpload = false;
            Settings.RequirePictures = false;
            Settings.PrintTickets = false;
            Settings.DeviceType = "L";
            Settings.NumberOfCopies = 1;
            Settings.LastMaterialKey = 0;
            Settings.LastHaulerID = 0;
            Settings.CreateWorkOrders = false;
            Settings.LockSettings = false;
            Settings.DownloadTruckImages = false;
            Settings.RequireWorkOrder = false;
            Settings.DeviceRole = App.Roles.None;
            Settings.ID1Label = "";
            Settings.ID2Label = "";
            Settings.BaseUDF1Label = "";
            Settings.BaseUDF2Label = "";
            Settings.BaseUDF3Label = "";
            Settings.HaulerMode = false;
            Settings.PrinterType = PrinterType.PrinterTypes.Zebra;
            Settings.TrackDevice = false;
            Settings.CrewClockedIn = false;
            Settings.CrewStatusDateTime = new DateTime(0);
            Settings.DisableTicketing = false;
            Settings.IndividualCrewTime = false;
            Settings.DownloadPersonnelImages = false;
            Settings.DownloadEquipmentImages = false;
            Settings.PreservePersonnelOnClockOut = false;
            Settings.PreserveEquipmentOnClockOut = true;

            // Redraws the controls so they show the reset values. Any setting this method did not
            // reset is displayed as it was before.
            UpdateForm();
        }

        #endregion
    }
}
