/*
 * Drives the app's home page: it wires tap handlers on the menu cells, refreshes which cells and
 * counts are shown, and lets the user scan hauler ticket QR codes. OnAppearing first loops through
 * runtime permissions. If credentials or projects are missing outside hauler mode, it opens
 * settings; otherwise it calls UpdatePage and then sets FormLoaded. UpdatePage switches between
 * the hauler list and the regular menu, and only on the first load does it upload device info and
 * resume background location logging. A scanned code goes through HandleTicketScanResult, which
 * turns a 15-field comma string into a saved HaulerTicket, with InterperetingResult stopping
 * overlapping parses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Timers;
using com.alvitra.SmartADMS.Managers;
using com.alvitra.SmartADMS.Helpers;
using ZXing.Net.Mobile.Forms;
using ZXing.Mobile;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Acr.UserDialogs;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Connectivity;

namespace com.alvitra.SmartADMS.Views
{
    public partial class MainView : ContentPage
    {
        /// <summary>
        /// Guard flag for HandleTicketScanResult, so a second scan result that arrives while one is
        /// being parsed is dropped instead of saving a duplicate ticket.
        /// </summary>
        private bool InterperetingResult;
		/// <summary>
		/// Stays false until OnAppearing finishes UpdatePage (or throws), so the device upload and
		/// logging restart inside UpdatePage run only on the first full load; an early return to
		/// settings leaves it false so they are retried next time.
		/// </summary>
		private bool FormLoaded;

		public MainView()
		{
			// InitializeComponent must run first because every handler below attaches to controls
			// that the XAML creates.
			InitializeComponent();
            try
            {
                // The whole setup sits in one try block, so a throw partway through leaves later
                // cells without their tap commands.
                App.SetFonts();

                // Sets the back button label that pages pushed from here show when returning to
                // this page.
                NavigationPage.SetBackButtonTitle(this, "Main");
                this.Icon = "ic_launcher_icon.png";

                ToolbarItem tbSettings = new ToolbarItem();
                tbSettings.Icon = "ic_menu_settings.png";
                tbSettings.Text = LocalizeResources.SETTINGS;
                tbSettings.Command = new Command(async () => {
                    await ShowSettings();
                });
                this.ToolbarItems.Add(tbSettings);

                // Sync cell: uploads pending items and then recalculates the counts. UpdatePage is
                // started without being awaited, so the tap command finishes before the labels are
                // redrawn.
                tableCellSync.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(async () =>
                    {
                        await App.SyncTickets(this);
                        var updating = UpdatePage();
                    })
                });
                // The new-ticket cell requires a selected project; a ProjectKey of 0 or less
                // counts as no project and only shows an error.
                tableCellADMSTicket.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(async () =>
                    {
                        if (Settings.ProjectKey > 0)
                        {
                            // The empty string and 0 are passed as the constructor arguments for a
                            // fresh ticket, as opposed to opening an existing one.
                            await this.Navigation.PushAsync(new ADMSTicketView("", 0));
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(async () => {
                                await this.DisplayAlert(LocalizeResources.ERROR, LocalizeResources.PROJECTMUSTBESELECTED, LocalizeResources.OK);
                            });
                        }
                    })
                });
                // Reprint uses the last ticket kept in UnsavedSettings. If PrintTickets is off,
                // the tap does nothing and shows no message, because UpdatePage also hides this
                // cell in that case.
                tableCellReprintTicket.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(async () =>
                    {
                        if (!string.IsNullOrWhiteSpace(UnsavedSettings.LastADMSTicket.FieldID))
                        {
                            if (Settings.PrintTickets)
                            {
                                string errormessage = "";
                                try
                                {
                                    // PrintTicket reports failure by returning a non-empty
                                    // message. A thrown exception is turned into the same kind of
                                    // message, so both paths reach one alert.
                                    errormessage = App.PrintTicket(UnsavedSettings.LastADMSTicket, App.ReadBluetoothDeviceSettings());
                                }
                                catch (Exception exc)
                                {
                                    errormessage = exc.Message;
                                }
                                if (!string.IsNullOrWhiteSpace(errormessage))
                                {
                                    Device.BeginInvokeOnMainThread(async () => {
                                        await this.DisplayAlert(LocalizeResources.ERROR, errormessage, LocalizeResources.OK);
                                    });
                                }
                            }
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(async () => {
                                await this.DisplayAlert(LocalizeResources.ERROR, LocalizeResources.NOTICKETSTOREPRINT, LocalizeResources.OK);
                            });
                        }
                    })
                });
                tableCellTicketList.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(async () =>
                    {
                        await this.Navigation.PushAsync(new TicketListView());
                    })
                });
                // The work order list has the same project rule as the new-ticket cell; the false
                // argument is passed as-is to WorkOrderBaseListView.
                tableCellWorkOrderList.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(async () =>
                    {
                        if (Settings.ProjectKey > 0)
                        {
                            await this.Navigation.PushAsync(new WorkOrderBaseListView(false));
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(async () => {
                                await this.DisplayAlert(LocalizeResources.ERROR, LocalizeResources.PROJECTMUSTBESELECTED, LocalizeResources.OK);
                            });
                        }
                    })
                });
                tableCellProject.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(async () =>
                    {
                        await this.Navigation.PushAsync(new ProjectView());
                    })
                });
                // Crew time has two modes. Individual crew time opens a separate clock page.
                // Otherwise this handler toggles one shared clocked-in flag, after a confirmation
                // and only with a valid GPS fix.
                tableTrackCrewTime.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(async () =>
                    {
                        if (Settings.IndividualCrewTime)
                        {
                            await this.Navigation.PushAsync(new ClockInOutView());
                        }
                        else
                        {
                            string areyousuremessage = "";
                            // The confirmation text follows the current state: clocked in asks
                            // about clocking out, and the reverse.
                            if (Settings.CrewClockedIn)
                            {
                                areyousuremessage = LocalizeResources.AREYOUSUREYOUWANTTOCLOCKOUT;
                            }
                            else
                            {
                                areyousuremessage = LocalizeResources.AREYOUSUREYOUWANTTOCLOCKIN;
                            }
                            if (await UserDialogs.Instance.ConfirmAsync(areyousuremessage, LocalizeResources.CONFIRM, LocalizeResources.YES, LocalizeResources.NO))
                            {
                                var locator = CrossGeolocator.Current;
                                // Asks for roughly 100-unit accuracy from the geolocator plugin
                                // before reading a position.
                                locator.DesiredAccuracy = 100.0;
                                // Stops before changing any state when location is unavailable or
                                // switched off, so the clock state never changes without a
                                // position.
                                if (!locator.IsGeolocationAvailable || !locator.IsGeolocationEnabled)
                                {
                                    Device.BeginInvokeOnMainThread(async () => {
                                        await this.DisplayAlert(LocalizeResources.ERROR, LocalizeResources.GPSISNOTAVAILABLEORDISABLED, LocalizeResources.OK);
                                    });
                                    return;
                                }
                                Position position = null;
                                // The loading dialog is disposed when the using block ends, so it
                                // closes whether or not a position comes back within the 10-second
                                // timeout.
                                using (UserDialogs.Instance.Loading(LocalizeResources.GETTINGGPSPOSITION))
                                    position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10.0), null, false);

                                double glatitude = 0.0;
                                double glongitude = 0.0;
                                if (position == null)
                                {
                                    Device.BeginInvokeOnMainThread(async () => {
                                        await this.DisplayAlert(LocalizeResources.ERROR, LocalizeResources.UNABLETOGETGPSPOSITION, LocalizeResources.OK);
                                    });
                                    return;
                                }
                                // A latitude or longitude of exactly 0.0 is treated as a failed
                                // fix and rejected like a null position.
                                if ((position.Latitude == 0.0) || (position.Longitude == 0.0))
                                {
                                    Device.BeginInvokeOnMainThread(async () => {
                                        await this.DisplayAlert(LocalizeResources.ERROR, LocalizeResources.UNABLETOGETGPSPOSITION, LocalizeResources.OK);
                                    });
                                    return;
                                }
                                else
                                {
                                    glatitude = position.Latitude;
                                    glongitude = position.Longitude;
                                }
                                // Resolves the platform's background location service the first
                                // time it is needed; it can still be null, which is why each later
                                // use is checked.
                                if (App.backgroundlocation == null)
                                {
                                    App.backgroundlocation = DependencyService.Get<IBackgroundLocation>();
                                }
                                // The flag is flipped before anything is saved, so every line
                                // below reads the new state. For example, if the crew was clocked
                                // out, CrewClockedIn becomes true and the labels turn green.
                                Settings.CrewClockedIn = !Settings.CrewClockedIn;
                                Settings.CrewStatusDateTime = DateTime.Now.ToLocalTime();
                                lblTrackCrewTimeStatus.Text = Settings.CrewClockedIn ? LocalizeResources.CLOCKEDIN : LocalizeResources.CLOCKEDOUT;
                                // The timestamp shows as month/day/year with a 12-hour time and
                                // AM/PM, in the same format UpdatePage uses.
                                lblTrackCrewTimeLastDateTime.Text = string.Format("{0:MM/dd/yyyy hh:mm tt}", Settings.CrewStatusDateTime.ToLocalTime());
                                lblTrackCrewTimeStatus.TextColor = Settings.CrewClockedIn ? App.tacgreen : App.tacorangedark;
                                lblTrackCrewTimeLastDateTime.TextColor = Settings.CrewClockedIn ? App.tacgreen : App.tacorangedark;
                                if (Settings.CrewClockedIn)
                                {
                                    // "C" marks a clock-in tracking record and "O" a clock-out
                                    // record. On clock-in, periodic background logging starts with
                                    // the same interval and distance values that UpdatePage uses
                                    // when it resumes logging on first load.
                                    await App.SaveDeviceTracking("C", glatitude, glongitude);
                                    int? locationinterval = 900000;
                                    int? mindistance = 0;
                                    // On iOS the minimum distance passed to StartLogging is 1000
                                    // instead of 0; the interval stays the same on every platform.
                                    if (Device.RuntimePlatform.Equals("iOS"))
                                    {
                                        mindistance = 1000;
                                    }
                                    if (App.backgroundlocation != null)
                                    {
                                        await App.backgroundlocation.StartLogging(locationinterval, mindistance);
                                    }
                                }
                                else
                                {
                                    // Clock-out saves its record before logging stops, using the
                                    // position taken just above.
                                    await App.SaveDeviceTracking("O", glatitude, glongitude);
                                    if (App.backgroundlocation != null)
                                    {
                                        await App.backgroundlocation.StopLogging();
                                    }
                                }
                            }
                        }
                    })
                });

                // Only the hauler-mode list raises OnItemSelected. Its item template comes from
                // OnSelectTemplate, passed in through the selector's Selector property.
                butScanNewTicket.Clicked += ButScanNewTicket_Clicked;
                listMainList.ItemTapped += OnItemSelected;
                listMainList.SeparatorVisibility = SeparatorVisibility.None;
                listMainList.SeparatorColor = App.tacblue;
                listMainList.ItemTemplate = new DataTemplateSelector() { Selector = OnSelectTemplate }.Template;
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Opens the ZXing scanner page with the rear camera and hands any non-empty decoded text
        /// to HandleTicketScanResult.
        /// </summary>
        private async void ButScanNewTicket_Clicked(object sender, EventArgs e)
        {
            try
            {
                var options = new MobileBarcodeScanningOptions
                {
                    UseFrontCameraIfAvailable = false
                };
                ZXingScannerPage scanPage = new ZXingScannerPage(options, null);
                // Scanning is turned off at once so that further frames do not raise more results.
                // The scanner page is then popped on the main thread whether or not the text was
                // usable.
                scanPage.OnScanResult += (result) => {
                    scanPage.IsScanning = false;
                    if (!(result == null))
                    {
                        if (!string.IsNullOrEmpty(result.Text))
                        {
                            HandleTicketScanResult(result.Text);
                        }
                    }
                    Device.BeginInvokeOnMainThread(async () => {
                        await this.Navigation.PopAsync();
                    });
                };
                // The result handler is attached before the page is pushed, so no early scan
                // result is missed.
                await this.Navigation.PushAsync(scanPage);
            }
            catch (Exception exc)
            {
            }
        }
        /// <summary>
        /// Loops until Location and Camera are granted or the user gives up. Storage is requested
        /// as well but never blocks the loop. Each time around, it checks each permission, shows a
        /// reason text when the platform asks for one, and then requests the permission.
        /// </summary>
        private async Task<string> CheckPermissions()
        {
            string permissionmessage = "";
            try
            {
                // "Exit" is only an internal marker that ends the loop; any other value means
                // another round is needed.
                while (!permissionmessage.Equals("Exit"))
                {
                    permissionmessage = "";
                    List<Permission> perms = new List<Permission>() { Permission.Location, Permission.Camera, Permission.Storage };
                    foreach (Permission perm in perms)
                    {
                        var status = await CrossPermissions.Current.CheckPermissionStatusAsync(perm);
                        // A permission is requested only when it is not already granted. The
                        // requested result replaces status only if the returned dictionary has an
                        // entry for that permission.
                        if (status != PermissionStatus.Granted)
                        {
                            if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(perm))
                            {
                                switch (perm)
                                {
                                    case Permission.Location:
                                        await this.DisplayAlert(perm.ToString(), LocalizeResources.PERMISSIONLOCATION, LocalizeResources.OK);
                                        break;
                                    case Permission.Camera:
                                        await this.DisplayAlert(perm.ToString(), LocalizeResources.PERMISSIONCAMERA, LocalizeResources.OK);
                                        break;
                                    case Permission.Storage:
                                        await this.DisplayAlert(perm.ToString(), LocalizeResources.PERMISSIONSTORAGE, LocalizeResources.OK);
                                        break;
                                }
                            }
                            var results = await CrossPermissions.Current.RequestPermissionsAsync(perm);
                            if (results.ContainsKey(perm))
                                status = results[perm];
                        }
                        // Storage is skipped when building the denial message, so a denied storage
                        // permission never causes a retry prompt.
                        if (perm != Permission.Storage)
                        {
                            if (status != PermissionStatus.Granted)
                            {
                                // Each denied permission adds one line. For example, if Location
                                // and Camera are both denied, the message has two lines and the
                                // user is shown the retry prompt.
                                permissionmessage += perm.ToString() + LocalizeResources.SPACE + LocalizeResources.PERMISSIONISNOTGRANTED + Environment.NewLine;
                            }
                        }
                    }
                    if (string.IsNullOrWhiteSpace(permissionmessage))
                    {
                        permissionmessage = "Exit";
                    }
                    else
                    {
                        // Yes clears the message and runs the whole check again; No sets the exit
                        // marker and then ends the app's own process.
                        if (await UserDialogs.Instance.ConfirmAsync(permissionmessage + LocalizeResources.GOTOAPPSETTINGS + Environment.NewLine + LocalizeResources.CANNOTCONTINUETRYAGAIN, LocalizeResources.PERMISSIONDENIED, LocalizeResources.YES, LocalizeResources.NO))
                        {
                            permissionmessage = "";
                        }
                        else
                        {
                            permissionmessage = "Exit";
                            System.Diagnostics.Process.GetCurrentProcess().Kill();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
            }
            return permissionmessage;
        }
        /// <summary>
        /// Refreshes page visibility and labels from Settings and the local managers. It returns
        /// false if anything throws and true otherwise. OnAppearing and the sync handler call it,
        /// and on first load it also pushes device info and restarts location logging.
        /// </summary>
        private async Task<bool> UpdatePage()
        {
            try
            {
                // Device info is uploaded only before the first completed load, only when all four
                // credentials are present, and only if the REST server answers.
                if (!FormLoaded)
                {
                    if (!string.IsNullOrWhiteSpace(Settings.TenantID) &&
                        !string.IsNullOrWhiteSpace(Settings.TenantPIN) &&
                        !string.IsNullOrWhiteSpace(Settings.OperatorID) &&
                        !string.IsNullOrWhiteSpace(Settings.OperatorPIN))
                    {
                        if (await App.IsRestServerReachable())
                        {
                            await PortalManager.UploadDevice(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN, App.GetDeviceInfoDTO(""));
                        }
                    }
                }
                // Hauler mode shows only the scanned hauler ticket list and hides the regular menu
                // layout.
                if (Settings.HaulerMode)
                {
                    // Calls the manager's day-based delete with 7 before listing, so the list is
                    // built from what remains.
                    HaulerTicketManager.DeleteHaulerTicketByDays(7);
                    sloMainHauleMode.IsVisible = true;
                    sloMainNonHauleMode.IsVisible = false;

                    // ItemsSource is cleared first so the list drops its old items before the
                    // newly built, newest-first list is assigned.
                    listMainList.ItemsSource = null;
                    listMainList.ItemsSource = HaulerTicketManager.GetHaulerTickets().OrderByDescending(x => x.TicketDate).ToList();
                }
                else
                {
                    sloMainHauleMode.IsVisible = false;
                    sloMainNonHauleMode.IsVisible = true;

                    // RequireWorkOrder is copied from the selected project's record, with a null
                    // value read as false. If the ProjectKey matches no stored project, the labels
                    // and the flag keep their previous values.
                    if (Settings.ProjectKey > 0)
                    {
                        var projectinfo = ProjectInfoManager.GetProjectInfos().Where(x => x.ProjectKey == Settings.ProjectKey).FirstOrDefault();
                        if (!(projectinfo == null))
                        {
                            lblProjectName.Text = projectinfo.ProjectName;
                            lblProjectCustomer.Text = projectinfo.ProjectCustomer;
                            if (projectinfo.RequireWorkOrder != null)
                            {
                                Settings.RequireWorkOrder = (bool)projectinfo.RequireWorkOrder;
                            }
                            else
                            {
                                Settings.RequireWorkOrder = false;
                            }
                        }
                    }
                    else
                    {
                        lblProjectName.Text = "";
                        lblProjectCustomer.Text = "";
                        Settings.RequireWorkOrder = false;
                    }

                    // Exactly one of the work order list and the new-ticket cell can be visible,
                    // chosen by RequireWorkOrder; DisableTicketing hides both.
                    if (Settings.RequireWorkOrder)
                    {
                        tableCellWorkOrderList.IsVisible = !Settings.DisableTicketing;
                        tableCellADMSTicket.IsVisible = false;
                    }
                    else
                    {
                        tableCellWorkOrderList.IsVisible = false;
                        tableCellADMSTicket.IsVisible = !Settings.DisableTicketing;
                    }

                    // Counts unsynced work for the badge: tickets of type "Ticket", work orders,
                    // photos that join to "Ticket" tickets by FieldID, and at most 1 for crew
                    // status however many tracking rows wait. For example, 2 tickets, 1 work
                    // order, 3 photos and some unsynced tracking rows give 2+1+3+1 = 7.
                    int totalcount = 0;
                    // This count includes every ticket type. It only decides whether the ticket
                    // list cell appears and is not part of totalcount.
                    var unsentcountalltickets = ADMSTicketManager.GetADMSTickets().Where(x => !x.Synced).ToList().Count;
                    var unsentcount = ADMSTicketManager.GetADMSTickets().Where(x => !x.Synced && x.LoadTicketType.Equals("Ticket")).ToList().Count;
                    var unsentcountworkorders = WorkOrderBaseManager.GetWorkOrderBases().Where(x => !x.Synced).ToList().Count;
                    var unsentcountcrewstatus = DeviceTrackingManager.GetDeviceTrackings().Where(x => !x.Synced).ToList().Count > 0 ? 1 : 0;
                    var unsentcountphotos =
                        (from photos in FieldEventPhotoManager.GetFieldEventPhotos()
                         join tickets in ADMSTicketManager.GetADMSTickets() on photos.FieldID equals tickets.FieldID
                         select new { photos, tickets }).Where(e => !e.photos.Synced && e.tickets.LoadTicketType.Equals("Ticket")).Select(e => new { e.tickets, e.photos }).ToList().Count;
                    totalcount = unsentcount + unsentcountworkorders + unsentcountphotos + unsentcountcrewstatus;
                    if (unsentcountalltickets > 0)
                    {
                        tableCellTicketList.IsVisible = true;
                    }
                    else
                    {
                        tableCellTicketList.IsVisible = false;
                    }
                    // Taken together, the three branches show the sync cell only when totalcount
                    // is above zero, whatever RealTimeTicketUpload is set to.
                    if ((Settings.RealTimeTicketUpload) && (totalcount <= 0))
                    {
                        tableCellSync.IsVisible = false;
                    }
                    else if (totalcount > 0)
                    {
                        tableCellSync.IsVisible = true;
                    }
                    else
                    {
                        tableCellSync.IsVisible = false;
                    }

                    // Reprint is offered only when a last ticket with a FieldID exists and
                    // printing is turned on, which is the same condition the reprint handler
                    // checks.
                    if ((!string.IsNullOrWhiteSpace(UnsavedSettings.LastADMSTicket.FieldID)) && (Settings.PrintTickets))
                    {
                        tableCellReprintTicket.IsVisible = true;
                    }
                    else
                    {
                        tableCellReprintTicket.IsVisible = false;
                    }


                    if (totalcount > 0)
                    {
                        // The badge shows the total between the localized parentheses, for example
                        // 7 with those brackets around it, and stays blank at zero.
                        lblSendTicketsNumber.Text = LocalizeResources.LEFTPAREN + totalcount + LocalizeResources.RIGHTPAREN;
                    }
                    else
                    {
                        lblSendTicketsNumber.Text = "";
                    }

                    lblOperatorCrewName.Text = Settings.TenantID + LocalizeResources.FORWARDSLASH + Settings.OperatorID;

                }

                // The crew time cell and its labels are updated in both modes, so the clock state
                // stays current on the hauler layout too.
                if (Settings.TrackDevice)
                {
                    tableTrackCrewTime.IsVisible = true;
                }
                else
                {
                    tableTrackCrewTime.IsVisible = false;
                }

                lblTrackCrewTimeStatus.Text = Settings.CrewClockedIn ? LocalizeResources.CLOCKEDIN : LocalizeResources.CLOCKEDOUT;
                lblTrackCrewTimeLastDateTime.Text = string.Format("{0:MM/dd/yyyy hh:mm tt}", Settings.CrewStatusDateTime.ToLocalTime());
                lblTrackCrewTimeStatus.TextColor = Settings.CrewClockedIn ? App.tacgreen : App.tacorangedark;
                lblTrackCrewTimeLastDateTime.TextColor = Settings.CrewClockedIn ? App.tacgreen : App.tacorangedark;


                // On first load, if the saved state is already clocked in, background logging is
                // restarted with the same interval and the iOS 1000 distance rule that the
                // clock-in handler uses.
                if (!FormLoaded)
                {
                    if (App.backgroundlocation == null)
                    {
                        App.backgroundlocation = DependencyService.Get<IBackgroundLocation>();
                    }
                    if (Settings.CrewClockedIn)
                    {
                        int? locationinterval = 900000;
                        int? mindistance = 0;
                        if (Device.RuntimePlatform.Equals("iOS"))
                        {
                            mindistance = 1000;
                        }
                        if (App.backgroundlocation != null)
                        {
                            await App.backgroundlocation.StartLogging(locationinterval, mindistance);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each time the page appears, permissions are checked first. Settings missing credentials
        /// or having no stored projects send a non-hauler user to settings and skip the refresh;
        /// hauler mode refreshes anyway.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                await CheckPermissions();

                var projectscount = ProjectInfoManager.GetProjectInfos().Count;
                if (string.IsNullOrEmpty(Settings.TenantID) ||
                    string.IsNullOrEmpty(Settings.TenantPIN) ||
                    string.IsNullOrEmpty(Settings.OperatorID) ||
                    string.IsNullOrEmpty(Settings.OperatorPIN) ||
                    (projectscount <= 0))
                {
                    if (!Settings.HaulerMode)
                    {
                        // SettingAreDisplayed prevents a second settings page from being pushed
                        // when this page appears again while settings are already shown.
                        if (!UnsavedSettings.SettingAreDisplayed)
                        {
                            await ShowSettings();
                        }
                        return;
                    }
                }
                await UpdatePage();
                // FormLoaded is set after the refresh and also in the catch, so first-load work is
                // not repeated after a failure.
                FormLoaded = true;
            }
            catch (Exception exc)
            {
                FormLoaded = true;
            }
        }
        /// <summary>
        /// Opens the settings page, applying the lock: when LockSettings is on, a PIN prompt comes
        /// first unless credentials are still missing. Returns an exception message, or an empty
        /// string otherwise.
        /// </summary>
        private async Task<string> ShowSettings()
        {
            string retval = "";
            try
            {
                if (Settings.LockSettings)
                {
                    // With any credential missing there is no operator PIN to check against, so
                    // settings open without a prompt and first setup can be done.
                    if (   string.IsNullOrEmpty(Settings.TenantID) ||
                           string.IsNullOrEmpty(Settings.TenantPIN) ||
                           string.IsNullOrEmpty(Settings.OperatorID) ||
                           string.IsNullOrEmpty(Settings.OperatorPIN))
                    {
                        await this.Navigation.PushAsync(new SettingsView());
                        return retval;
                    }

                    var prompt = await UserDialogs.Instance.PromptAsync(LocalizeResources.ENTERPIN, LocalizeResources.PIN, LocalizeResources.OK, LocalizeResources.CANCEL, "", InputType.Password);
                    if (prompt.Ok)
                    {
                        var pin = prompt.Value;
                        // The entered value is accepted if it equals the fixed literal in the code
                        // or the stored operator PIN; otherwise an invalid PIN alert is shown.
                        // Cancelling the prompt does nothing.
                        if (pin.Equals("MASTER_PIN_PLACEHOLDER") || pin.Equals(Settings.OperatorPIN))
                        {
                            await this.Navigation.PushAsync(new SettingsView());
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(async () => {
                                await this.DisplayAlert(LocalizeResources.ERROR, LocalizeResources.PINISINVALID, LocalizeResources.CLOSE);
                            });
                        }
                    }


                }
                else
                {
                    await this.Navigation.PushAsync(new SettingsView());
                }
            }
            catch (Exception exc)
            {
                retval = exc.Message;
            }
            return retval;
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

		/// <summary>
		/// Opens the tapped hauler ticket by its ID. The selection is cleared after returning, so
		/// the same row can be tapped again.
		/// </summary>
		public async void OnItemSelected(object sender, ItemTappedEventArgs args)
		{
            var haulerticket = (HaulerTicket)args.Item;
			if (haulerticket == null)
			{
				return;
			}
			await this.Navigation.PushAsync(new HaulTicketView(haulerticket.ID));

			listMainList.SelectedItem = null;
		}
        /// <summary>
        /// Returns the list cell for each item. A HaulerTicket gets a four-row grid: status, date
        /// and truck, latitude and longitude, then a separator line. Any other object gets an empty
        /// label cell.
        /// </summary>
        private DataTemplate OnSelectTemplate(object dataOb)
        {
            if (dataOb is HaulerTicket)
            {
                try
                {
                    // The ticket is captured from dataOb, but the date, truck and coordinate
                    // labels are filled through bindings to the cell's binding context. Only the
                    // status label reads the captured ticket directly.
                    return new DataTemplate(() =>
                    {
                        var haulerticket = (HaulerTicket)dataOb;

                        var grid = new Grid
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            RowSpacing = 0,
                            Padding = new Thickness(0, 0, 0, 0),
                        };

                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Auto) });

                        // Despite its name, this label shows the delivery status, with green for
                        // delivered and dark orange for pending.
                        var lblTicketDate = new Label
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            HorizontalTextAlignment = TextAlignment.Start,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = App.SmallMediumLabel,
                            LineBreakMode = LineBreakMode.TailTruncation,
                            TextColor = haulerticket.Delivered ? App.tacgreen : App.tacorangedark,
                            Text = haulerticket.Delivered ? "DELIVERED" : "PENDING"
                        };

                        var lblTicketDateValue = new Label
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            HorizontalTextAlignment = TextAlignment.Start,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = App.SmallMediumLabel,
                            LineBreakMode = LineBreakMode.TailTruncation,
                        };
                        // The date and both coordinates go through the App converters, while
                        // TruckNum is bound as plain text.
                        lblTicketDateValue.SetBinding(Label.TextProperty, "TicketDate", BindingMode.Default, new App.DateConverter(), null);

                        var lblTruckNumberValue = new Label {
                            HorizontalTextAlignment = TextAlignment.Start,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = App.SmallMediumLabel,
                            LineBreakMode = LineBreakMode.TailTruncation,
                        };
                        lblTruckNumberValue.SetBinding(Label.TextProperty, "TruckNum");

                        var lblLatitude = new Label
                        {
                            HorizontalTextAlignment = TextAlignment.Start,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = App.SmallMediumLabel,
                            LineBreakMode = LineBreakMode.TailTruncation,
                        };
                        lblLatitude.SetBinding(Label.TextProperty, "Latitude", BindingMode.Default, new App.GPSConverter(), null);

                        var lblLongitude = new Label
                        {
                            HorizontalTextAlignment = TextAlignment.Start,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = App.SmallMediumLabel,
                            LineBreakMode = LineBreakMode.TailTruncation,
                        };
                        lblLongitude.SetBinding(Label.TextProperty, "Longitude", BindingMode.Default, new App.GPSConverter(), null);

                        var boxview = new BoxView
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.End,
                            Color = App.tacblue,
                            BackgroundColor = App.tacblue,
                            HeightRequest = 1,
                        };


                        // The status label and the separator are placed with column span arguments
                        // so they stretch across the whole row, unlike the single-cell labels
                        // between them.
                        grid.Children.Add(lblTicketDate, 0, 5, 0, 1);

                        grid.Children.Add(new Label
                        {
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalTextAlignment = TextAlignment.Center,
                            Text = "DATE:",
                            TextColor = App.tacgrey,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = App.SmallMediumLabel,
                        }, 0, 1, 1, 2);
                        grid.Children.Add(lblTicketDateValue, 1, 1);
                        grid.Children.Add(new Label
                        {
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalTextAlignment = TextAlignment.Center,
                            Text = "TRK:",
                            TextColor = App.tacgrey,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = App.SmallMediumLabel,
                        }, 2, 1);
                        grid.Children.Add(lblTruckNumberValue, 3, 1);
                        grid.Children.Add(new Label
                        {
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalTextAlignment = TextAlignment.Center,
                            Text = "LAT:",
                            TextColor = App.tacgrey,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = App.SmallMediumLabel,
                        }, 0, 2);
                        grid.Children.Add(lblLatitude, 1, 2, 2, 3);
                        grid.Children.Add(new Label
                        {
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalTextAlignment = TextAlignment.Center,
                            Text = "LON:",
                            TextColor = App.tacgrey,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = App.SmallMediumLabel,
                        }, 2, 2);
                        grid.Children.Add(lblLongitude, 3, 2);
                        grid.Children.Add(boxview, 0, 5, 3, 4);
                        return new ViewCell { View = grid };
                    });
                }
                catch (Exception exc)
                {
                }
            }
            return new DataTemplate(() => {
                var label1 = new Label();
                return new ViewCell { View = label1 };
            });
        }
        /// <summary>
        /// Parses a scanned QR string into a HaulerTicket and saves it. The work is queued on the
        /// main thread and guarded by InterperetingResult. Every exit clears the flag, so the next
        /// scan is accepted.
        /// </summary>
        private void HandleTicketScanResult(string result)
        {
            Device.BeginInvokeOnMainThread(async () => {
                // A result that arrives while another one is being parsed is dropped, not queued.
                if (InterperetingResult)
                {
                    return;
                }
                try
                {
                    InterperetingResult = true;
                    if ((!string.IsNullOrWhiteSpace(result)))
                    {
                        // A valid code has exactly 15 comma-separated fields, so 14 commas. Any
                        // other count, including a value that itself contains a comma, is rejected
                        // as an invalid ticket.
                        string[] values = result.Split(',');
                        if ((!(values == null)) && (values.Length == 15))
                        {
                            int wint = 0;
                            decimal wdec = 0.00m;
                            DateTime wdatetime = new DateTime();
                            HaulerTicket ticket = new HaulerTicket();

                            // The fields in order are: type, tenant, operator, FieldID, date,
                            // project key, truck, contractor key, material key, latitude,
                            // longitude, work order key, net quantity, ticket type, hash. Blank
                            // text fields leave the ticket's default value.
                            if (!string.IsNullOrWhiteSpace(values[0]))
                            {
                                ticket.QRCodeType = values[0];
                            }

                            if (!string.IsNullOrWhiteSpace(values[1]))
                            {
                                ticket.Tenant = values[1];
                            }

                            if (!string.IsNullOrWhiteSpace(values[2]))
                            {
                                ticket.Operator = values[2];
                            }

                            if (!string.IsNullOrWhiteSpace(values[3]))
                            {
                                ticket.FieldID = values[3];
                            }

                            // Fields that fail to parse become null or 0 instead of throwing. For
                            // example, a date field of "abc" leaves TicketDate null, and a project
                            // key of "x" gives 0, which the check below then rejects.
                            DateTime? validticketdate = null;
                            if ((!string.IsNullOrWhiteSpace(values[4])) && (DateTime.TryParse(values[4], out wdatetime)))
                            {
                                validticketdate = wdatetime;
                            }
                            ticket.TicketDate = validticketdate;

                            int validprojectkey = 0;
                            if ((!string.IsNullOrWhiteSpace(values[5])) && (Int32.TryParse(values[5], out wint)))
                            {
                                validprojectkey = wint;
                            }
                            ticket.ProjectKey = validprojectkey;

                            if (!string.IsNullOrWhiteSpace(values[6]))
                            {
                                ticket.TruckNum = values[6];
                            }

                            int? validcontractorkey = null;
                            if ((!string.IsNullOrWhiteSpace(values[7])) && (Int32.TryParse(values[7], out wint)))
                            {
                                validcontractorkey = wint;
                            }
                            ticket.ContractorKey = validcontractorkey;

                            int validmaterialkey = 0;
                            if ((!string.IsNullOrWhiteSpace(values[8])) && (Int32.TryParse(values[8], out wint)))
                            {
                                validmaterialkey = wint;
                            }
                            ticket.MaterialKey = validmaterialkey;

                            decimal? validlatitude = null;
                            if ((!string.IsNullOrWhiteSpace(values[9])) && (decimal.TryParse(values[9], out wdec)))
                            {
                                validlatitude = wdec;
                            }
                            ticket.Latitude = validlatitude;

                            decimal? validlongitude = null;
                            if ((!string.IsNullOrWhiteSpace(values[10])) && (decimal.TryParse(values[10], out wdec)))
                            {
                                validlongitude = wdec;
                            }
                            ticket.Longitude = validlongitude;

                            int? validroeworkorderkey = null;
                            if ((!string.IsNullOrWhiteSpace(values[11])) && (Int32.TryParse(values[11], out wint)))
                            {
                                validroeworkorderkey = wint;
                            }
                            ticket.ROEorWorkOrderKey = validroeworkorderkey;

                            decimal validnetquantity = 0.0m;
                            if ((!string.IsNullOrWhiteSpace(values[12])) && (decimal.TryParse(values[12], out wdec)))
                            {
                                validnetquantity = wdec;
                            }
                            ticket.NetQuantity = validnetquantity;

                            if (!string.IsNullOrWhiteSpace(values[13]))
                            {
                                ticket.TicketType = values[13];
                            }

                            int validhash = 0;
                            if ((!string.IsNullOrWhiteSpace(values[14])) && (Int32.TryParse(values[14], out wint)))
                            {
                                validhash = wint;
                            }
                            ticket.Hash = validhash;
                            // The ticket is rejected unless the 15th field equals App.GetHash of
                            // the FieldID. It also needs a positive project key and material key
                            // and non-blank truck, tenant, operator and type. A missing date,
                            // contractor or coordinates does not cause rejection.
                            if (App.GetHash(ticket.FieldID) != validhash || 
                                (validprojectkey <= 0) ||
                                (validmaterialkey <= 0) ||
                                string.IsNullOrWhiteSpace(ticket.TruckNum) ||
                                string.IsNullOrWhiteSpace(ticket.Tenant) ||
                                string.IsNullOrWhiteSpace(ticket.Operator) ||
                                string.IsNullOrWhiteSpace(ticket.QRCodeType))
                            {
                                Device.BeginInvokeOnMainThread(async () => {
                                    await this.DisplayAlert(LocalizeResources.ERROR, LocalizeResources.INVALIDTICKET + Environment.NewLine + result, LocalizeResources.OK);
                                });

                                InterperetingResult = false;
                                return;
                            }
                            // Only a ticket that passes every check is saved. The list is not
                            // refreshed here; the new ticket appears the next time UpdatePage
                            // runs.
                            HaulerTicketManager.SaveHaulerTicket(ticket);
                            InterperetingResult = false;
                            return;
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(async () => {
                                await this.DisplayAlert(LocalizeResources.ERROR, LocalizeResources.INVALIDTICKET + Environment.NewLine + result, LocalizeResources.OK);
                            });

                            InterperetingResult = false;
                            return;
                        }
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(async () => {
                            await this.DisplayAlert(LocalizeResources.ERROR, LocalizeResources.INVALIDTICKET + Environment.NewLine + result, LocalizeResources.OK);
                        });
                    }
                }
                catch (Exception exc)
                {
                    // Any exception during parsing or saving shows the scanned-value error along
                    // with the raw text, and then falls through to the final flag reset.
                    Device.BeginInvokeOnMainThread(async () => {
                        await this.DisplayAlert(LocalizeResources.ERROR, LocalizeResources.SCANNEDVALUEINVALID + Environment.NewLine + result, LocalizeResources.OK);
                    });
                }
                InterperetingResult = false;
            });
        }
    }
}
