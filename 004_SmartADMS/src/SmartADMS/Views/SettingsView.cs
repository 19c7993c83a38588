/*
 * Drives a settings page where each control writes its value straight into Helpers.Settings as
 * soon as it changes, so nothing waits for a separate save step. The constructor fills the
 * font-size picker and builds one of two printer-type selectors, depending on whether the app runs
 * on UWP. It then attaches a handler to each control. The four credential entries upper-case their
 * text before storing it, and reset ProjectKey to 0 when the value really changes. The sync button
 * checks the stored credentials and the network, then runs six App sync calls in a fixed order and
 * stops at the first one that reports an error.
 */
using System;
using Acr.UserDialogs;
using Plugin.Bluetooth.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace com.alvitra.SmartADMS.Views
{
    public partial class SettingsView : ContentPage
    {

        /// <summary>
        /// Used only on UWP. It holds plain display names, so
        /// PickerPrinterType_SelectedIndexChanged has to map the chosen text back to a PrinterTypes
        /// value by comparing strings.
        /// </summary>
        private Picker pickerPrinterType = new Picker
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.Center
        };

        /// <summary>
        /// Used on every platform except UWP. It binds to the PrinterType objects themselves,
        /// showing Name and using Type as the value, so the handler can read the Type without any
        /// string matching.
        /// </summary>
        private C1.Xamarin.Forms.Input.C1ComboBox cbxPrinterType = new C1.Xamarin.Forms.Input.C1ComboBox
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.Center,
            IsEditable = false
        };

        public SettingsView()
        {
            InitializeComponent();
            Helpers.UnsavedSettings.SettingAreDisplayed = true;

            // The order here matters. PickerAppFontSize_SelectedIndexChanged casts SelectedIndex
            // straight to App.AppFontSize, so index 0 becomes the first enum value, index 2 the
            // third, and so on.
            pickerAppFontSize.Items.Add(LocalizeResources.MICRO);
            pickerAppFontSize.Items.Add(LocalizeResources.SMALL);
            pickerAppFontSize.Items.Add(LocalizeResources.MEDIUM);
            pickerAppFontSize.Items.Add(LocalizeResources.LARGE);

            if (Xamarin.Forms.Device.RuntimePlatform.Equals("UWP"))
            {
                pickerPrinterType.BackgroundColor = App.tacwhite;
                pickerPrinterType.TextColor = App.tacgreydark;
                foreach (PrinterType printerType in PrinterType.GetPrinterTypes())
                {
                    pickerPrinterType.Items.Add(printerType.Name);
                }
                // The handler is attached before SelectedIndex is set. So the assignment below
                // raises it and writes the current setting back into Helpers.Settings.
                pickerPrinterType.SelectedIndexChanged += PickerPrinterType_SelectedIndexChanged;
                // The enum value is cast to an int and used as the list position. This relies on
                // GetPrinterTypes returning the types in the same order as their numeric
                // PrinterTypes values.
                pickerPrinterType.SelectedIndex = (int)Helpers.Settings.PrinterType;
                sloPrinterType.Children.Add(pickerPrinterType);
            }
            else
            {
                cbxPrinterType.DisplayMemberPath = "Name";
                cbxPrinterType.SelectedValuePath = "Type";
                cbxPrinterType.BackgroundColor = App.tacwhite;
                cbxPrinterType.DropDownBackgroundColor = App.tacwhite;
                cbxPrinterType.TextColor = App.tacgreydark;
                cbxPrinterType.TextAlignment = TextAlignment.Center;

                var printerTypes = PrinterType.GetPrinterTypes();
                cbxPrinterType.ItemsSource = printerTypes;
                cbxPrinterType.SelectedIndexChanged += CbxPrinterType_SelectedIndexChanged;
                // This branch looks the stored type up by Type instead of by position. If the
                // stored type is not in the list, FindIndex gives -1, which falls back to 0.
                // Because the handler is already attached, that fallback stores the first listed
                // type as the new setting.
                int indexSelection = printerTypes.FindIndex(x => x.Type == Helpers.Settings.PrinterType);
                cbxPrinterType.SelectedIndex = (indexSelection >= 0) ? indexSelection : 0;
                sloPrinterType.Children.Add(cbxPrinterType);
            }

            toolbaritemAbout.Command = new Command(async delegate ()
            {
                await Navigation.PushAsync(new AboutView());
            });

            butDefaultBluetoothDevice.Clicked += ButDefaultBluetoothDevice_Clicked;
            entryTenantID.TextChanged += EntryTenantID_TextChanged;
            entryTenantPIN.TextChanged += EntryTenantPIN_TextChanged;
            entryOperatorID.TextChanged += EntryOperatorID_TextChanged;
            entryOperatorPIN.TextChanged += EntryOperatorPIN_TextChanged;
            switchRealTimeTicketUpload.Toggled += SwitchRealTimeTicketUpload_Toggled;
            switchRequirePictures.Toggled += SwitchRequirePictures_Toggled;
            switchPrintTicket.Toggled += SwitchPrintTicket_Toggled;
            entryNumberOfCopies.TextChanged += EntryNumberOfCopies_TextChanged;
            switchPromptWhenPrintingTicket.Toggled += SwitchPromptWhenPrintingTicket_Toggled;
            switchLockSettings.Toggled += SwitchLockSettings_Toggled;
            switchDownloadTruckImages.Toggled += SwitchDownloadTruckImages_Toggled;
            butClearAppData.Clicked += ButClearAppData_Clicked;
            butSyncProjectData.Clicked += ButSyncProjectData_Clicked;
            switchAllowPicturesFromGallery.Toggled += SwitchAllowPicturesFromGallery_Toggled;
            switchHaulerMode.Toggled += SwitchHaulerMode_Toggled;
            switchIndividualCrewTime.Toggled += SwitchIndividualCrewTime_Toggled;
            switchDownloadPersonnelImages.Toggled += SwitchDownloadPersonnelImages_Toggled;
            switchDownloadEquipmentImages.Toggled += SwitchDownloadEquipmentImages_Toggled;
            switchPreservePersonnelOnClockOut.Toggled += SwitchPreservePersonnelOnClockOut_Toggled;
            switchPreserveEquipmentOnClockOut.Toggled += SwitchPreserveEquipmentOnClockOut_Toggled;

            pickerAppFontSize.SelectedIndexChanged += PickerAppFontSize_SelectedIndexChanged;
        }

        /// <summary>
        /// SelectedItem can be null while nothing is selected. The check skips that case, so the
        /// stored printer type stays as it was.
        /// </summary>
        void CbxPrinterType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbxPrinterType.SelectedItem != null)
            {
                Helpers.Settings.PrinterType = (cbxPrinterType.SelectedItem as PrinterType).Type;
            }
        }

        void PickerPrinterType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each item's text is compared with an enum name. For Star Micronics, spaces are
            // replaced with underscores so that "Star Micronics" matches Star_Micronics. Text that
            // matches none of the three names leaves the setting unchanged.
            if (pickerPrinterType.Items[pickerPrinterType.SelectedIndex].Equals(PrinterType.PrinterTypes.Zebra.ToString()))
            {
                Helpers.Settings.PrinterType = PrinterType.PrinterTypes.Zebra;
            }
            else if (pickerPrinterType.Items[pickerPrinterType.SelectedIndex].Replace(" ", "_").Equals(PrinterType.PrinterTypes.Star_Micronics.ToString()))
            {
                Helpers.Settings.PrinterType = PrinterType.PrinterTypes.Star_Micronics;
            }
            else if (pickerPrinterType.Items[pickerPrinterType.SelectedIndex].Equals(PrinterType.PrinterTypes.Rongta.ToString()))
            {
                Helpers.Settings.PrinterType = PrinterType.PrinterTypes.Rongta;
            }
        }

        void PickerAppFontSize_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // SelectedIndex is cast directly to the enum, so this depends on the item order set in
            // the constructor. App.SetFonts then applies the new size.
            Helpers.Settings.AppFontSize = (App.AppFontSize)pickerAppFontSize.SelectedIndex;
            App.SetFonts();
        }

        void SwitchPreserveEquipmentOnClockOut_Toggled(object sender, ToggledEventArgs e)
        {
            Helpers.Settings.PreserveEquipmentOnClockOut = switchPreserveEquipmentOnClockOut.IsToggled;
        }

        void SwitchPreservePersonnelOnClockOut_Toggled(object sender, ToggledEventArgs e)
        {
            Helpers.Settings.PreservePersonnelOnClockOut = switchPreservePersonnelOnClockOut.IsToggled;
        }

        void SwitchDownloadEquipmentImages_Toggled(object sender, ToggledEventArgs e)
        {
            Helpers.Settings.DownloadEquipmentImages = switchDownloadEquipmentImages.IsToggled;
        }

        void SwitchDownloadPersonnelImages_Toggled(object sender, ToggledEventArgs e)
        {
            Helpers.Settings.DownloadPersonnelImages = switchDownloadPersonnelImages.IsToggled;
        }

        void SwitchIndividualCrewTime_Toggled(object sender, ToggledEventArgs e)
        {
            Helpers.Settings.IndividualCrewTime = switchIndividualCrewTime.IsToggled;
            // Hauler mode, individual crew time and ticket printing are the toggles that call
            // UpdateForm after storing their value, so the page is refreshed whenever one of them
            // changes.
            UpdateForm();
        }

        void SwitchHaulerMode_Toggled(object sender, ToggledEventArgs e)
        {
            Helpers.Settings.HaulerMode = switchHaulerMode.IsToggled;
            UpdateForm();
        }

        void SwitchAllowPicturesFromGallery_Toggled(object sender, ToggledEventArgs e)
        {
            Helpers.Settings.AllowPicturesFromGallery = switchAllowPicturesFromGallery.IsToggled;
        }

        async void ButSyncProjectData_Clicked(object sender, EventArgs e)
        {
            // Validate inputs
            if (string.IsNullOrEmpty(Helpers.Settings.TenantID))
            {
                // The checks read the values already stored in Helpers.Settings, not the entry
                // text. They run in the order tenant ID, tenant PIN, operator ID, operator PIN,
                // and only the first empty value is reported.
                await App.ShowMyDialog(this, LocalizeResources.ERROR, LocalizeResources.TENANTIDCANNOTBENULL);
                return;
            }
            else if (string.IsNullOrEmpty(Helpers.Settings.TenantPIN))
            {
                await App.ShowMyDialog(this, LocalizeResources.ERROR, LocalizeResources.TENANTPINCANNOTBENULL);
                return;
            }
            else if (string.IsNullOrEmpty(Helpers.Settings.OperatorID))
            {
                await App.ShowMyDialog(this, LocalizeResources.ERROR, LocalizeResources.OPERATORIDCANNOTBENULL);
                return;
            }
            else if (string.IsNullOrEmpty(Helpers.Settings.OperatorPIN))
            {
                await App.ShowMyDialog(this, LocalizeResources.ERROR, LocalizeResources.OPERATORPINCANNOTBENULL);
                return;
            }

            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                // The offline alert is posted to the main thread and not awaited, so the method
                // returns at once.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    await DisplayAlert(LocalizeResources.ERROR, LocalizeResources.UNABLETOCONNECTOINTERNET, LocalizeResources.OK);
                });
                return;
            }

            // The message starts empty, so SyncTickets always runs. Each later call runs only
            // while every earlier one has returned blank or whitespace. For example, if SyncTrucks
            // returns text, SyncHaulers, SyncPersonnel and SyncEquipment are skipped and that text
            // is the one shown.
            string errormessage = "";

            if (string.IsNullOrWhiteSpace(errormessage))
            {
                errormessage = await App.SyncTickets();
            }
            if (string.IsNullOrWhiteSpace(errormessage))
            {
                errormessage = await App.SyncDevice();
            }

            if (string.IsNullOrWhiteSpace(errormessage))
            {
                errormessage = await App.SyncTrucks();
            }

            if (string.IsNullOrWhiteSpace(errormessage))
            {
                errormessage = await App.SyncHaulers();
            }
            
            if (string.IsNullOrWhiteSpace(errormessage))
            {
                errormessage = await App.SyncPersonnel();
            }
            
            if (string.IsNullOrWhiteSpace(errormessage))
            {
                errormessage = await App.SyncEquipment();
            }

            // Exactly one dialog is shown on the main thread: either the first error message or
            // the success alert.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                if (!string.IsNullOrWhiteSpace(errormessage))
                {
                    await App.ShowMyDialog(this, LocalizeResources.ERROR, errormessage);
                }
                else
                {
                    await DisplayAlert(LocalizeResources.SUCCESS, LocalizeResources.PROJECTSYNCSUCCESS, LocalizeResources.OK);
                }
            });
        }

        async void ButClearAppData_Clicked(object sender, EventArgs e)
        {
            // The confirmation uses Acr.UserDialogs. Settings are cleared only when the user
            // answers yes; answering no does nothing.
            bool answer = await UserDialogs.Instance.ConfirmAsync(LocalizeResources.SURECLEARCONFIG, LocalizeResources.CONFIRM, LocalizeResources.YES, LocalizeResources.NO);
            if (answer)
            {
                await ClearSettings();
            }
        }

        void SwitchDownloadTruckImages_Toggled(object sender, ToggledEventArgs e)
        {
            Helpers.Settings.DownloadTruckImages = switchDownloadTruckImages.IsToggled;
        }

        void SwitchLockSettings_Toggled(object sender, ToggledEventArgs e)
        {
            Helpers.Settings.LockSettings = switchLockSettings.IsToggled;
        }

        void SwitchPromptWhenPrintingTicket_Toggled(object sender, ToggledEventArgs e)
        {
            Helpers.Settings.PromptWhenPrinting = switchPromptWhenPrintingTicket.IsToggled;
        }

        void EntryNumberOfCopies_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TryParse overwrites the initial 1, setting it to 0 on failure, but that value is
            // only stored on success. So text that does not parse leaves NumberOfCopies unchanged,
            // while any parsed integer, including 0 or a negative number, is stored.
            int noOfCopies = 1;
            if (int.TryParse(entryNumberOfCopies.Text, out noOfCopies))
            {
                Helpers.Settings.NumberOfCopies = noOfCopies;
            }
        }

        void SwitchPrintTicket_Toggled(object sender, ToggledEventArgs e)
        {
            Helpers.Settings.PrintTickets = switchPrintTicket.IsToggled;
            UpdateForm();
        }

        void SwitchRequirePictures_Toggled(object sender, ToggledEventArgs e)
        {
            Helpers.Settings.RequirePictures = switchRequirePictures.IsToggled;
        }

        void SwitchRealTimeTicketUpload_Toggled(object sender, ToggledEventArgs e)
        {
            Helpers.Settings.RealTimeTicketUpload = switchRealTimeTicketUpload.IsToggled;
        }

        void EntryOperatorPIN_TextChanged(object sender, TextChangedEventArgs e)
        {
            // If different, RESET SYNC KEY 
            if(!entryOperatorPIN.Text.ToUpper().Equals(Helpers.Settings.OperatorPIN))
            {
                Helpers.Settings.ProjectKey = 0;
            }
            // The stored value is always upper-cased, and the comparison upper-cases the entry
            // text first. So an edit that only changes letter case keeps ProjectKey. For example,
            // stored "AB12" and typed "ab12" both become "AB12", which compare equal. Any other
            // change sets ProjectKey to 0.
            Helpers.Settings.OperatorPIN = entryOperatorPIN.Text.ToUpper();
        }

        void EntryOperatorID_TextChanged(object sender, TextChangedEventArgs e)
        {
            // If different, RESET SYNC KEY 
            if (!entryOperatorID.Text.ToUpper().Equals(Helpers.Settings.OperatorID))
            {
                Helpers.Settings.ProjectKey = 0;
            }
            // Same rule as the operator PIN: compare in upper case, reset ProjectKey to 0 on a
            // real change, then store the upper-cased text.
            Helpers.Settings.OperatorID = entryOperatorID.Text.ToUpper();
        }

        void EntryTenantPIN_TextChanged(object sender, TextChangedEventArgs e)
        {
            // If different, RESET SYNC KEY 
            if(!entryTenantPIN.Text.ToUpper().Equals(Helpers.Settings.TenantPIN))
            {
                Helpers.Settings.ProjectKey = 0;
            }
            // Same comparison and reset as the other credential fields, applied to the tenant PIN.
            Helpers.Settings.TenantPIN = entryTenantPIN.Text.ToUpper();
        }

        void EntryTenantID_TextChanged(object sender, TextChangedEventArgs e)
        {
            // If different, RESET SYNC KEY 
            if (!entryTenantID.Text.ToUpper().Equals(Helpers.Settings.TenantID))
            {
                Helpers.Settings.ProjectKey = 0;
            }
            // The tenant ID follows the same pattern, so changing any one of the four credentials
            // clears ProjectKey.
            Helpers.Settings.TenantID = entryTenantID.Text.ToUpper();
        }

        async void ButDefaultBluetoothDevice_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new BluetoothPairedDevicesView());
                // PushAsync completes once the new page is shown, not when the user leaves it. So
                // this label shows the device that was stored at the moment the paired-devices
                // page opened.
                butDefaultBluetoothDevice.Text = LocalizeResources.PRINTERCOLON + App.ReadBluetoothDeviceSettings().Name;
            }
            catch (Exception)
            {
            }
        }
    }
}
