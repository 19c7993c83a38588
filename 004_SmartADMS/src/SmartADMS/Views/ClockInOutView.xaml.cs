/*
 * Runs a crew clock-in/clock-out screen that keeps a list of checked-in personnel and equipment,
 * adds entries by barcode scan, typed ID or a picker page, and records time-tracking rows stamped
 * with a GPS position. The page's clocked-in state comes from the latest stored device-tracking
 * rows, which GetCurrentDeviceTracking reads and then copies into Helpers.Settings.CrewClockedIn.
 * Adding an item while the crew is clocked in runs GetStartTime, then GetGPSPosition, then the
 * per-item clock-in, in that order; while clocked out the item is only listed. The crew button
 * flips the state, saves a device-tracking row, starts or stops background location logging and
 * clocks every listed item in or out. The two lists are persisted through App after every change
 * and reloaded from storage on each appearance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Acr.UserDialogs;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;
using Plugin.Geolocator.Abstractions;
using Plugin.Geolocator;


namespace com.alvitra.SmartADMS.Views
{
    public partial class ClockInOutView : global::Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// One scanner page is reused for every scan; it uses the rear camera, and its IsScanning
        /// flag is what ScanPage_OnScanResult checks so that it acts on only one result.
        /// </summary>
        ZXingScannerPage scanPage = new ZXingScannerPage(new MobileBarcodeScanningOptions() { UseFrontCameraIfAvailable = false }, null);
        /// <summary>
        /// The personnel and equipment collections are replaced, not cleared, on reload, so
        /// ToggleAction must run afterwards to bind the list to the new instance.
        /// </summary>
        ObservableCollection<Personnel> Personnel = new ObservableCollection<Personnel>();
        ObservableCollection<Equipment> Equipment = new ObservableCollection<Equipment>();
        /// <summary>
        /// Selects which collection, templates and actions the page works on; personnel mode is the
        /// default.
        /// </summary>
        bool IsPersonnel = true;
        /// <summary>
        /// Set just before pushing a child page, so that OnDisappearing skips refreshing
        /// devicetracking while the user is only picking, scanning or viewing an item.
        /// </summary>
        bool SelectingItem = false;
        /// <summary>
        /// Last GPS fix written by GetGPSPosition; it is reset to 0 at the start of every attempt,
        /// so after a failure both values stay 0.
        /// </summary>
        double latitude = 0;
        double longitude = 0;
        /// <summary>
        /// Start time chosen by GetStartTime, reused for each item added until TimeToUse is reset
        /// to Unknown.
        /// </summary>
        DateTime? starttime;
        App.TrackingTime TimeToUse;
        /// <summary>
        /// Latest crew clock-in or clock-out record; its timestamp is the "crew time" used as the
        /// default start or stop time for items.
        /// </summary>
        DeviceTracking devicetracking = new DeviceTracking();

        public ClockInOutView()
        {
            InitializeComponent();
            butScanId.Clicked += ButScanId_Clicked;
            butClockInOut.Clicked += ButClockInOut_Clicked;
            butAdd.Clicked += ButAdd_Clicked;
            butPersonnel.Clicked += ButPersonnel_Clicked;
            butEquipment.Clicked += ButEquipment_Clicked;
            listMain.ItemTapped += ListMain_ItemTapped;
            scanPage.OnScanResult += ScanPage_OnScanResult;

            // One ListView shows either collection, so the selector picks a cell type per item.
            listMain.ItemTemplate = new ItemTemplateSelector();

            // Besides loading the record, this call also sets Helpers.Settings.CrewClockedIn,
            // which the add paths and the button label depend on.
            devicetracking = GetCurrentDeviceTracking();

        }

        /// <summary>
        /// Runs after a crew clock-out and drops the stored lists unless settings say to keep them.
        /// It then rebuilds both collections from storage and rebinds the list.
        /// </summary>
        private void ClearIfNeeded()
        {
            if (!Helpers.Settings.PreservePersonnelOnClockOut)
                Helpers.Settings.CheckedInPersonnel = "";
            if (!Helpers.Settings.PreserveEquipmentOnClockOut)
                Helpers.Settings.CheckedInEquipment = "";

            Personnel = new ObservableCollection<Personnel>(App.GetCheckedInPersonnnel());
            Equipment = new ObservableCollection<Equipment>(App.GetCheckedInEquipment());

            ToggleAction(IsPersonnel);
        }

        #region Classes
        /// <summary>
        /// Picks Personnel_VC for Personnel items and Equipment_VC for Equipment items. Any other
        /// non-null item gets a plain empty Label cell, which is created once on first use and then
        /// cached.
        /// </summary>
        class ItemTemplateSelector : Xamarin.Forms.DataTemplateSelector
        {
            private readonly DataTemplate personnelTemplate = new DataTemplate(typeof(Personnel_VC));
            private readonly DataTemplate equipmentTemplate = new DataTemplate(typeof(Equipment_VC));
            private DataTemplate defaultTemplate;

            public ItemTemplateSelector()
            {
            }

            protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            {
                if (item == null)
                    return null;
                else if (item is Personnel)
                    return personnelTemplate;
                else if (item is Equipment)
                    return equipmentTemplate;
                else
                    return defaultTemplate ?? (defaultTemplate = new DataTemplate(() =>
                    {
                        var label = new Label();
                        var cell = new ViewCell { View = label };
                        return cell;
                    }));
            }
        }

        /// <summary>
        /// Cell for a person: a thumbnail spanning rows 0–1 of column 0, the ID in row 0 and the
        /// name in row 1 of column 1, and a separator across both columns in row 2.
        /// </summary>
        class Personnel_VC : ViewCell
        {
            public Personnel_VC()
            {
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    RowSpacing = 0,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    }
                };

                var lblPersonnelID = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)Xamarin.Forms.Application.Current.Resources["label_normal_Style"],
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                lblPersonnelID.SetBinding(Label.TextProperty, "PersonnelID");

                var lblName = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)Xamarin.Forms.Application.Current.Resources["label_normal_Style"],
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                lblName.SetBinding(Label.TextProperty, "Name");

                var imageThumbnail = new Image
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 60,
                    WidthRequest = 80,
                    Source = "ic_launcher_personnel.png"
                };
                // The binding replaces the placeholder icon set above with an image converted from
                // the item's thumbnail bytes.
                imageThumbnail.SetBinding(Image.SourceProperty, "ImageThumbnailData", BindingMode.Default, new App.PersonnelByteToImageFieldConverter());

                var lineseparator = new BoxView
                {
                    Style = (Style)Xamarin.Forms.Application.Current.Resources["boxviewStyle"]
                };

                // Grid.Children.Add takes left, right, top, bottom with exclusive ends, so (0, 1,
                // 0, 2) places the image in column 0 across rows 0 and 1.
                grid.Children.Add(imageThumbnail, 0, 1, 0, 2);
                grid.Children.Add(lblPersonnelID, 1, 2, 0, 1);
                grid.Children.Add(lblName, 1, 2, 1, 2);
                grid.Children.Add(lineseparator, 0, 2, 2, 3);

                View = grid;
            }
        }

        /// <summary>
        /// Cell for equipment: a two-row version of the personnel cell that shows only the ID next
        /// to the thumbnail, with the separator in row 1.
        /// </summary>
        class Equipment_VC : ViewCell
        {
            public Equipment_VC()
            {
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    RowSpacing = 0,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    }
                };

                var lblEquipmentID = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)Xamarin.Forms.Application.Current.Resources["label_normal_Style"],
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                lblEquipmentID.SetBinding(Label.TextProperty, "EquipmentID");

                var imageThumbnail = new Image
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 60,
                    WidthRequest = 80,
                    Source = "ic_launcher_trucklist.png"
                };
                imageThumbnail.SetBinding(Image.SourceProperty, "ImageThumbnailData", BindingMode.Default, new App.EquipmentByteToImageFieldConverter());

                var lineseparator = new BoxView
                {
                    Style = (Style)Xamarin.Forms.Application.Current.Resources["boxviewStyle"]
                };

                grid.Children.Add(imageThumbnail, 0, 1, 0, 1);
                grid.Children.Add(lblEquipmentID, 1, 2, 0, 1);
                grid.Children.Add(lineseparator, 0, 2, 1, 2);

                View = grid;
            }
        }
        #endregion

        /// <summary>
        /// Writes one "P" tracking row for a person and reports success as a bool instead of
        /// throwing. Any exception, including one from a missing last field-time record, yields
        /// false. After the write, the current in-memory list is persisted.
        /// </summary>
        async Task<bool> ClockInOutPersonnel(Personnel personnel, bool ClockIn, double latitude, double longitude, DateTime? starttime = null, DateTime? stoptime = null)
        {
            try
            {
                if (ClockIn)
                {
                    // The clock-in time is the explicit start time if given, otherwise the crew's
                    // tracking timestamp; no hour total is stored.
                    await App.SaveItemTracking(personnel.PersonnelID, null, "P", Helpers.Settings.ProjectKey, null, latitude, longitude, starttime ?? devicetracking.TrackingTimestamp, null);
                }
                else
                {
                    // For the hours total the end time falls back to the current UTC time, while
                    // the saved stop time falls back to the crew timestamp.
                    DateTime endtime = (stoptime ?? DateTime.Now.ToUniversalTime());
                    FieldTime ft = Managers.FieldTimeManager.GetLastPersonnelFieldTimeByTimeType(personnel.PersonnelID, Helpers.Settings.ProjectKey, null, "P");
                    // Hours are measured from the person's last "P" field time. For example, a
                    // start at 09:00 and an end at 17:30 give 8.5, which is stored as a decimal.
                    var total = (endtime - ft.TimeStamp).TotalHours;
                    await App.SaveItemTracking(personnel.PersonnelID, null, "P", Helpers.Settings.ProjectKey, null, latitude, longitude, stoptime ?? devicetracking.TrackingTimestamp, (decimal)total);
                }

                App.SaveCheckedInPersonnnel(Personnel.ToList());

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Equipment version of ClockInOutPersonnel: it writes "E" rows keyed by EquipmentID, uses
        /// the same start/stop fallbacks and hour calculation, and returns false on any exception.
        /// </summary>
        async Task<bool> ClockInOutEquipment(Equipment equipment, bool ClockIn, double latitude, double longitude, DateTime? starttime = null, DateTime? stoptime = null)
        {
            try
            {
                if (ClockIn)
                {
                    await App.SaveItemTracking(null, equipment.EquipmentID, "E", Helpers.Settings.ProjectKey, null, latitude, longitude, starttime ?? devicetracking.TrackingTimestamp, null);
                }
                else
                {
                    DateTime endtime = (stoptime ?? DateTime.Now.ToUniversalTime());
                    FieldTime ft = Managers.FieldTimeManager.GetLastEquipmentFieldTimeByTimeType(equipment.EquipmentID, Helpers.Settings.ProjectKey, null, "E");
                    var total = (endtime - ft.TimeStamp).TotalHours;
                    await App.SaveItemTracking(null, equipment.EquipmentID, "E", Helpers.Settings.ProjectKey, null, latitude, longitude, stoptime ?? devicetracking.TrackingTimestamp, (decimal)total);
                }

                App.SaveCheckedInEquipment(Equipment.ToList());

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Chooses the newer of the last "C" (clock-in) and last "O" (clock-out) device-tracking
        /// rows and sets CrewClockedIn to match. A clock-in counts as missing when it is null or
        /// has ID &lt;= 0.
        /// </summary>
        private DeviceTracking GetCurrentDeviceTracking()
        {
            var now = DateTime.Now.ToUniversalTime();

            var lastclockin = Managers.DeviceTrackingManager.GetLastDeviceTrackingByTrackingType("C");
            if (lastclockin == null || lastclockin.ID <= 0)
                lastclockin = new DeviceTracking { TrackingTimestamp = now };

            var lastclockout = Managers.DeviceTrackingManager.GetLastDeviceTrackingByTrackingType("O");

            // The clocked-out result is a new object that carries only the clock-out timestamp, or
            // now if there is none; its other fields keep their DeviceTracking defaults.
            var usetrack = new DeviceTracking { TrackingTimestamp = now };
            if (lastclockout != null && lastclockout.ID > 0)
                usetrack.TrackingTimestamp = lastclockout.TrackingTimestamp;

            if (lastclockin != null && lastclockin.ID > 0)
            {
                if (lastclockout != null && lastclockout.ID > 0)
                {
                    // Example: clock-in at 08:00 and clock-out at 17:00 means the clock-out is
                    // newer, so the crew is clocked out and the result carries 17:00. A clock-in
                    // at 18:00 would win instead.
                    if (lastclockin.TrackingTimestamp > lastclockout.TrackingTimestamp)
                    {
                        Helpers.Settings.CrewClockedIn = true;
                        return lastclockin;
                    }
                    else
                    {
                        Helpers.Settings.CrewClockedIn = false;
                        return usetrack;
                    }
                }
                else
                {
                    // A clock-in with no clock-out ever recorded means the crew is clocked in.
                    Helpers.Settings.CrewClockedIn = true;
                    return lastclockin;
                }
            }
            else
            {
                Helpers.Settings.CrewClockedIn = false;
                return usetrack;
            }
        }

        /// <summary>
        /// Turns a typed or scanned value into a list entry. Integers are looked up as a personnel
        /// ID or as an equipment ID string, depending on the mode. Non-integers are rejected for
        /// personnel but looked up as-is for equipment. Unknown IDs still get added as placeholder
        /// entries, and the result is always true.
        /// </summary>
        private async Task<bool> ParseValue(string value)
        {
            int intvalue = 0;
            if (int.TryParse(value, out intvalue))
            {
                if (IsPersonnel)
                {
                    var found = Managers.PersonnelManager.GetPersonnelByPersonnelID(intvalue);
                    if (found != null && found.PersonnelKey > 0)
                    {
                        await AddPersonnel(found);
                    }
                    else
                    {
                        // A person with no stored match is added anyway under the UNKNOWN name,
                        // keeping the scanned ID.
                        await AddPersonnel(new Personnel { PersonnelID = intvalue, Name = LocalizeResources.UNKNOWN });
                    }
                }
                else
                {
                    var found = Managers.EquipmentManager.GetEquipmentByEquipmentID(intvalue.ToString());
                    if (found != null && found.EquipmentKey > 0)
                    {
                        await AddEquipment(found);
                    }
                    else
                    {
                        await AddEquipment(new Equipment { EquipmentID = intvalue.ToString() });
                    }
                }
                // The entry is cleared only on handled paths; after the personnel error alert the
                // text stays so it can be corrected.
                entryIDNum.Text = "";
            }
            else
            {
                if (IsPersonnel)
                {
                    // Example: "A12" in personnel mode ends here with an alert that shows the
                    // rejected value, and nothing is added.
                    await DisplayAlert(LocalizeResources.ERROR, LocalizeResources.VALUEISNOTINTEGER + Environment.NewLine + LocalizeResources.VALUECOLON + Environment.NewLine + value, LocalizeResources.OK);
                }
                else
                {
                    var found = Managers.EquipmentManager.GetEquipmentByEquipmentID(value);
                    if (found != null && found.EquipmentKey > 0)
                    {
                        await AddEquipment(found);
                    }
                    else
                    {
                        await AddEquipment(new Equipment { EquipmentID = value });
                    }
                    entryIDNum.Text = "";
                }
            }

            return true;
        }

        /// <summary>
        /// Asks once per add or scan session whether new items start at the crew's clock-in time or
        /// at the current time, and caches both the choice and the resulting time. While TimeToUse
        /// is CrewTime or Now, it returns the cached starttime without prompting.
        /// </summary>
        private async Task<DateTime?> GetStartTime()
        {
            switch (TimeToUse)
            {
                case App.TrackingTime.Unknown:
                    {
                        string MSG = LocalizeResources.ADDCREWMEMBER;
                        if (!IsPersonnel)
                            MSG = LocalizeResources.ADDEQUIPMENT;

                        // Pressing the CREWTIME button returns true and uses the crew timestamp;
                        // pressing RIGHTNOW returns false and uses the current UTC time.
                        if (await UserDialogs.Instance.ConfirmAsync(MSG, LocalizeResources.STARTTIME, LocalizeResources.CREWTIME, LocalizeResources.RIGHTNOW))
                        {
                            starttime = devicetracking.TrackingTimestamp;
                            TimeToUse = App.TrackingTime.CrewTime;
                        }
                        else
                        {
                            starttime = DateTime.Now.ToUniversalTime();
                            TimeToUse = App.TrackingTime.Now;
                        }
                    }
                    break;
                case App.TrackingTime.CrewTime:
                    break;
                case App.TrackingTime.Now:
                    break;
            }
            return starttime;
        }

        /// <summary>
        /// Adds a person unless one with the same positive ID is already listed, in which case it
        /// returns false. While the crew is clocked in, the person is listed only after the start
        /// time, GPS and the clock-in row all succeed; otherwise the person is just listed.
        /// </summary>
        private async Task<bool> AddPersonnel(Personnel _Personnel)
        {
            if (_Personnel != null && _Personnel.PersonnelID != null && _Personnel.PersonnelID > 0)
            {
                var check = Personnel.Where((x) => x.PersonnelID == _Personnel.PersonnelID).FirstOrDefault();
                if (check != null && check.PersonnelID != null && check.PersonnelID > 0)
                {
                    return false;
                }
            }

            if (Helpers.Settings.CrewClockedIn)
            {
                // Its result is read through the starttime field in the call below.
                await GetStartTime();

                var gps = await GetGPSPosition();
                if (!gps)
                    return false;
                if (!await ClockInOutPersonnel(_Personnel, true, latitude, longitude, starttime))
                    return false;

                // The clock-in above saved the list before this add, so the list is saved again
                // here to include the new person.
                Personnel.Add(_Personnel);
                App.SaveCheckedInPersonnnel(Personnel.ToList());
            }
            else
            {
                Personnel.Add(_Personnel);
                App.SaveCheckedInPersonnnel(Personnel.ToList());
            }

            return true;
        }

        /// <summary>
        /// Equipment version of AddPersonnel. Duplicates are matched by exact, case-sensitive
        /// EquipmentID text, and the same clocked-in sequence of start time, GPS and clock-in row
        /// gates the add.
        /// </summary>
        private async Task<bool> AddEquipment(Equipment _Equipment)
        {
            if (_Equipment != null && !string.IsNullOrWhiteSpace(_Equipment.EquipmentID))
            {
                var check = Equipment.Where((x) => x.EquipmentID.Equals(_Equipment.EquipmentID)).FirstOrDefault();
                if (check != null && !string.IsNullOrWhiteSpace(_Equipment.EquipmentID))
                {
                    return false;
                }
            }

            if (Helpers.Settings.CrewClockedIn)
            {
                await GetStartTime();

                var gps = await GetGPSPosition();
                if (!gps)
                    return false;
                if (!await ClockInOutEquipment(_Equipment, true, latitude, longitude, starttime))
                    return false;

                Equipment.Add(_Equipment);
                App.SaveCheckedInEquipment(Equipment.ToList());
            }
            else
            {
                Equipment.Add(_Equipment);
                App.SaveCheckedInEquipment(Equipment.ToList());
            }

            return true;
        }

        /// <summary>
        /// Gets one GPS fix into latitude and longitude and reports success. Failures show an alert
        /// that is posted to the main thread and not awaited, so the method returns false right
        /// away.
        /// </summary>
        async Task<bool> GetGPSPosition()
        {
            latitude = 0;
            longitude = 0;

            IGeolocator locator = CrossGeolocator.Current;

            // The Geolocator plugin takes this value in meters.
            locator.DesiredAccuracy = 100;
            if (!locator.IsGeolocationAvailable || !locator.IsGeolocationEnabled)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DisplayAlert(LocalizeResources.ERROR, LocalizeResources.GPSISNOTAVAILABLEORDISABLED, LocalizeResources.OK);
                });
                return false; //Not available or enabled
            }

            Position position = null;

            using (UserDialogs.Instance.Loading(LocalizeResources.GETTINGGPSPOSITION, null, null, true, null))
                position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));

            if (position == null)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DisplayAlert(LocalizeResources.ERROR, LocalizeResources.UNABLETOGETGPSPOSITION, LocalizeResources.OK);
                });
                return false;
            }

            // A zero latitude or longitude is treated as no fix, so positions exactly on the
            // equator or prime meridian are also rejected.
            if (position.Latitude == 0 || position.Longitude == 0)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DisplayAlert(LocalizeResources.ERROR, LocalizeResources.UNABLETOGETGPSPOSITION, LocalizeResources.OK);
                });
                return false;
            }

            latitude = position.Latitude;
            longitude = position.Longitude;

            return true;
        }

        /// <summary>
        /// Restyles the two tab buttons and binds the list to the chosen collection. In personnel
        /// mode the ID entry is disabled and the Add button hidden, so typed IDs are an
        /// equipment-only path.
        /// </summary>
        private void ToggleAction(bool IsPersonnel)
        {
            if (IsPersonnel)
            {
                butPersonnel.TextColor = App.tacblack;
                butPersonnel.BackgroundColor = App.tacgreylight;
                butEquipment.TextColor = App.tacwhite;
                butEquipment.BackgroundColor = App.tacblue;
                butAdd.IsVisible = false;
                lblIDHeader.Text = LocalizeResources.ADDCREWMEMBERS;
                entryIDNum.BackgroundColor = App.tacgreylight;
                entryIDNum.IsEnabled = false;

                listMain.ItemsSource = Personnel;
            }
            else
            {
                butPersonnel.TextColor = App.tacwhite;
                butPersonnel.BackgroundColor = App.tacblue;
                butEquipment.TextColor = App.tacblack;
                butEquipment.BackgroundColor = App.tacgreylight;
                butAdd.IsVisible = true;
                lblIDHeader.Text = LocalizeResources.ADDEQUIPMENT;
                entryIDNum.BackgroundColor = App.tacwhite;
                entryIDNum.IsEnabled = true;

                listMain.ItemsSource = Equipment;
            }
        }

        private void UpdateCrewStatus()
        {
            butClockInOut.Text = Helpers.Settings.CrewClockedIn ? LocalizeResources.CLOCKOUT : LocalizeResources.CLOCKIN;
            lblTrackCrewTimeStatus.Text = Helpers.Settings.CrewClockedIn ? LocalizeResources.CLOCKEDIN : LocalizeResources.CLOCKEDOUT;
            // Shows the stored status time in local time. For example, 2:05 PM appears as
            // "03/14/2024 02:05 PM" for a date of 14 March 2024.
            lblTrackCrewTimeLastDateTime.Text = string.Format("{0:MM/dd/yyyy hh:mm tt}", Helpers.Settings.CrewStatusDateTime.ToLocalTime());

            lblTrackCrewTimeStatus.TextColor = Helpers.Settings.CrewClockedIn ? App.tacgreen : App.tacorangedark;
            lblTrackCrewTimeLastDateTime.TextColor = Helpers.Settings.CrewClockedIn ? App.tacgreen : App.tacorangedark;
        }

        /// <summary>
        /// Handles a pick stored in UnsavedSettings by a child page for the current mode, then
        /// clears both slots. It then reloads both lists from storage and refreshes the status and
        /// binding. The add has to come first because it persists the list that the reload reads
        /// back.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (IsPersonnel)
            {
                if (Helpers.UnsavedSettings.SelectedPersonnel != null && Helpers.UnsavedSettings.SelectedPersonnel.PersonnelKey > 0)
                {
                    await AddPersonnel(Helpers.UnsavedSettings.SelectedPersonnel);
                }
            }
            else
            {
                if (Helpers.UnsavedSettings.SelectedEquipment != null && Helpers.UnsavedSettings.SelectedEquipment.EquipmentKey > 0)
                {
                    await AddEquipment(Helpers.UnsavedSettings.SelectedEquipment);
                }
            }

            // Empty objects rather than null, so the key > 0 checks above fail on the next
            // appearance unless a page stores a new pick.
            Helpers.UnsavedSettings.SelectedPersonnel = new Personnel();
            Helpers.UnsavedSettings.SelectedEquipment = new Equipment();

            Personnel = new ObservableCollection<Personnel>(App.GetCheckedInPersonnnel());
            Equipment = new ObservableCollection<Equipment>(App.GetCheckedInEquipment());

            UpdateCrewStatus();
            ToggleAction(IsPersonnel);
        }

        /// <summary>
        /// Re-reads the crew state when the user leaves the page, except when leaving to pick, scan
        /// or view an item; the flag then resets for the next departure.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (!SelectingItem)
            {
                devicetracking = GetCurrentDeviceTracking();
            }

            SelectingItem = false;
        }

        /// <summary>
        /// Toggles the crew between clocked in and out after a confirmation and a GPS fix. A failed
        /// fix returns before any state changes. The state is first re-read from storage, so the
        /// toggle starts from the latest recorded rows.
        /// </summary>
        private async void ButClockInOut_Clicked(object sender, EventArgs e)
        {
            devicetracking = GetCurrentDeviceTracking();

            var MSG = "";
            if (Helpers.Settings.CrewClockedIn)
                MSG = LocalizeResources.AREYOUSUREYOUWANTTOCLOCKOUT;
            else
                MSG = LocalizeResources.AREYOUSUREYOUWANTTOCLOCKIN;

            if (await UserDialogs.Instance.ConfirmAsync(MSG, LocalizeResources.CONFIRM, LocalizeResources.YES, LocalizeResources.NO))
            {
                using (var dlg = UserDialogs.Instance.Loading(LocalizeResources.GETTINGGPSPOSITION, null, null, true, null))
                {
                    //  Get GPS Position
                    var gps = await GetGPSPosition();
                    if (!gps)
                        return;
                    if (App.backgroundlocation == null)
                        App.backgroundlocation = DependencyService.Get<IBackgroundLocation>();

                    // The flag and status time change before the device-tracking row is saved, so
                    // the branches below run for the new state.
                    Helpers.Settings.CrewClockedIn = !Helpers.Settings.CrewClockedIn;
                    Helpers.Settings.CrewStatusDateTime = DateTime.Now.ToLocalTime();

                    if (Helpers.Settings.CrewClockedIn)
                    {
                        dlg.Title = LocalizeResources.CLOCKIN;
                        await App.SaveDeviceTracking("C", latitude, longitude);

                        // Background logging interval is 900000 ms; the distance filter is 0
                        // meters, except 1000 on iOS.
                        int? milliseconds = 900000;     //  15 minutes
                        int? meters = 0;
                        if (Device.RuntimePlatform.Equals(Device.iOS))
                            meters = 1000;

                        if (App.backgroundlocation != null)
                        {
                            await App.backgroundlocation.StartLogging(milliseconds, meters);


                            // The state is re-read after saving the "C" row, so every listed item
                            // is clocked in at that new crew timestamp.
                            devicetracking = GetCurrentDeviceTracking();
                            // The per-item clock-ins run only when a background-location service
                            // was obtained.
                            foreach (var item in this.Personnel)
                            {
                                await ClockInOutPersonnel(item, true, latitude, longitude, devicetracking.TrackingTimestamp);
                            }
                            foreach (var item in this.Equipment)
                            {
                                await ClockInOutEquipment(item, true, latitude, longitude, devicetracking.TrackingTimestamp);
                            }
                        }
                    }
                    else
                    {
                        dlg.Title = LocalizeResources.CLOCKOUT;
                        // Each item's clock-out falls back to the current time for its hour total
                        // and to the refreshed crew timestamp for its stop time.
                        await App.SaveDeviceTracking("O", latitude, longitude);

                        if (App.backgroundlocation != null)
                        {
                            await App.backgroundlocation.StopLogging();

                            devicetracking = GetCurrentDeviceTracking();
                            foreach (var item in this.Personnel)
                            {
                                await ClockInOutPersonnel(item, false, latitude, longitude);
                            }
                            foreach (var item in this.Equipment)
                            {
                                await ClockInOutEquipment(item, false, latitude, longitude);
                            }
                        }

                        // Clears the lists only after every item has been clocked out, because the
                        // loops above read them.
                        ClearIfNeeded();
                    }

                    UpdateCrewStatus();
                    // Makes the next add ask again for crew time versus now.
                    TimeToUse = App.TrackingTime.Unknown;
                }
            }
        }

        private void ButPersonnel_Clicked(object sender, EventArgs e)
        {
            IsPersonnel = true;
            ToggleAction(IsPersonnel);
        }

        private void ButEquipment_Clicked(object sender, EventArgs e)
        {
            IsPersonnel = false;
            ToggleAction(IsPersonnel);
        }

        /// <summary>
        /// Builds an action sheet for the tapped row. Details stores the item and opens its detail
        /// page. The second action either clocks the item out and removes it, or just deletes it,
        /// depending on the crew state.
        /// </summary>
        private void ListMain_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var actions = new ActionSheetConfig().SetTitle(LocalizeResources.ACTIONS);
            actions.ItemIcon = "ic_launcher_cancel.png";
            if (IsPersonnel)
            {
                Personnel item = (Personnel)e.Item;
                actions.Add(LocalizeResources.DETAILS, async () =>
                {
                    SelectingItem = true;
                    // On return, OnAppearing passes this same item to AddPersonnel, where the
                    // duplicate check normally rejects it.
                    Helpers.UnsavedSettings.SelectedPersonnel = item;
                    await Navigation.PushAsync(new ItemDetailView(IsPersonnel));
                }, "ic_launcher_viewticket.png");
                if (Helpers.Settings.CrewClockedIn)
                {
                    actions.Add(LocalizeResources.CLOCKOUT, async () =>
                    {
                        var gps = await GetGPSPosition();
                        if (gps)
                        {
                            // The row is removed only after the clock-out row is written, so a GPS
                            // or save failure leaves the person listed.
                            if (!await ClockInOutPersonnel(item, false, latitude, longitude, stoptime: DateTime.Now.ToUniversalTime()))
                                return;

                            Personnel.Remove(item);
                            App.SaveCheckedInPersonnnel(Personnel.ToList());
                        }
                    }, "ic_launcher_personnel.png");
                }
                else
                {
                    // While clocked out there is no open tracking row, so the item is only removed
                    // from the list.
                    actions.Add(LocalizeResources.DELETE, () =>
                    {
                        Personnel.Remove(item);
                        App.SaveCheckedInPersonnnel(Personnel.ToList());
                    }, "ic_launcher_trash.png");
                }
            }
            else
            {
                Equipment item = (Equipment)e.Item;
                actions.Add(LocalizeResources.DETAILS, async () =>
                {
                    SelectingItem = true;
                    Helpers.UnsavedSettings.SelectedEquipment = item;
                    await Navigation.PushAsync(new ItemDetailView(IsPersonnel));
                }, "ic_launcher_viewticket.png");
                // Equipment checks the tracking type of the cached device record rather than
                // CrewClockedIn. A clocked-out result from GetCurrentDeviceTracking carries only
                // the default type.
                if ("C".Equals(devicetracking.TrackingType))
                {
                    actions.Add(LocalizeResources.CLOCKOUT, async () =>
                    {
                        var gps = await GetGPSPosition();
                        if (gps)
                        {
                            if (!await ClockInOutEquipment(item, false, latitude, longitude, stoptime: DateTime.Now.ToUniversalTime()))
                                return;

                            Equipment.Remove(item);
                            App.SaveCheckedInEquipment(Equipment.ToList());
                        }
                    }, "ic_launcher_personnel.png");
                }
                else
                {
                    actions.Add(LocalizeResources.DELETE, () =>
                    {
                        Equipment.Remove(item);
                        App.SaveCheckedInEquipment(Equipment.ToList());
                    }, "ic_launcher_trash.png");
                }
            }
            actions.SetCancel();

            UserDialogs.Instance.ActionSheet(actions);
        }

        /// <summary>
        /// An empty entry opens the picker page. Typed text goes through the same parsing as a
        /// scanned code.
        /// </summary>
        private async void ButAdd_Clicked(object sender, EventArgs e)
        {
            // Resetting here makes the first add of this session prompt for the start time again.
            TimeToUse = App.TrackingTime.Unknown;

            if (string.IsNullOrWhiteSpace(entryIDNum.Text))
            {
                SelectingItem = true;
                await Navigation.PushAsync(new ItemView(IsPersonnel));
            }
            else
            {
                await ParseValue(entryIDNum.Text);
            }
        }

        private async void ButScanId_Clicked(object sender, EventArgs e)
        {
            TimeToUse = App.TrackingTime.Unknown;

            SelectingItem = true;

            // Re-arms the shared scanner page, whose flag was cleared after the previous result.
            scanPage.IsScanning = true;
            await Navigation.PushAsync(scanPage);
        }

        /// <summary>
        /// The scanner can report several results in a row. Only the first is handled while
        /// IsScanning is true, and the flag is cleared before the awaits so later results are
        /// ignored. The page is popped even when the result is empty.
        /// </summary>
        void ScanPage_OnScanResult(ZXing.Result result)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (scanPage.IsScanning)
                {
                    scanPage.IsScanning = false;

                    if (result != null && !string.IsNullOrEmpty(result.Text))
                    {
                        await ParseValue(result.Text);
                    }

                    await Navigation.PopAsync();
                }
            });
        }
    }
}
