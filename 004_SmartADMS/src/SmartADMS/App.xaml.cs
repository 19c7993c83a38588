/*
 * Keeps app-wide state and helpers: display format strings, font sizes scaled by the user's
 * setting, one database instance, a reachability probe and navigation shortcuts. The constructor
 * loads the XAML, creates the database and sets a navigation root page, and the static helpers
 * rely on that root page. SetFonts picks four named sizes from Settings.AppFontSize and uses a
 * smaller size on tablets than on phones. It then writes the results into Current.Resources, so it
 * needs a constructed App. IsRestServerReachable times its check and records the result in
 * internetspeed. The format constants use .NET custom patterns: degreesformat prints 7 as "007°",
 * and minutesformat escapes the apostrophe so that 5 prints as "05'".
 */
using System;
using com.alvitra.SmartADMS.DL;
using com.alvitra.SmartADMS.Helpers;
using com.alvitra.SmartADMS.Views;
using Xamarin.Forms;
using System.Threading.Tasks;
using Plugin.Connectivity;
using System.Reflection;
using Plugin.QuameRia;
using Plugin.QuameRia.Abstractions;
using C1.Xamarin.Forms.Core;
using Xamarin.Forms.Xaml;

namespace com.alvitra.SmartADMS
{
    public partial class App : Application
    {
        /// <summary>
        /// The background location.
        /// </summary>
        public static IBackgroundLocation backgroundlocation;

        /// <summary>
        /// Database
        /// </summary>
        static SqliteDatabase database;

        /// <summary>
        /// The degreesformat
        /// </summary>
        public const string degreesformat = "{0:000°}";
        /// <summary>
        /// The minutesformat
        /// </summary>
        public const string minutesformat = "{0:00\\'}";
        /// <summary>
        /// The secondstwodecformat
        /// </summary>
        public const string secondstwodecformat = "{0:00.00\"}";
        /// <summary>
        /// The format
        /// </summary>
        public const string format = "{0:MMM dd}";
        /// <summary>
        /// The format day
        /// </summary>
        public const string formatDay = "{0:ddd MM/dd}";
        /// <summary>
        /// The time format
        /// </summary>
        public const string timeFormat = "{0:hh:mm tt}";
        /// <summary>
        /// The uid date format
        /// </summary>
        public const string UIDdateFormat = "{0:MMddyyhhmmss}";
        /// <summary>
        /// The datetime refresh format
        /// </summary>
        public const string datetimeRefreshFormat = "{0:MM/dd/yy hh:mm tt}";
        /// <summary>
        /// The datetime clock in out format
        /// </summary>
        public const string datetimeClockInOutFormat = "{0:MM/dd/yyyy hh:mm tt}";
        /// <summary>
        /// The datetime format
        /// </summary>
        public const string datetimeFormat = "{0:MM-dd-yy HH:mm}";
        /// <summary>
        /// The datetimesec format
        /// </summary>
        public const string datetimesecFormat = "{0:MM-dd-yy HH:mm:ss}";
        /// <summary>
        /// The date format
        /// </summary>
        public const string dateFormat = "{0:MM-dd-yyyy}";
        
        /// <summary>
        /// The nodec
        /// </summary>
        public const string nodec = "{0:0}";
        /// <summary>
        /// The twodec
        /// </summary>
        public const string twodec = "{0:0.00}";
        /// <summary>
        /// The GPSdec
        /// </summary>
        public const string GPSdec = "{0:00.00000}";

        #region FontSize

        /// <summary>
        /// Sets the fonts.
        /// </summary>
        public static void SetFonts()
        {
            //Set Font depend on settings
            switch (Settings.AppFontSize)
            {
                // Maps the user's setting onto four named sizes used below. The Micro case
                // collapses micro, small and medium onto NamedSize.Micro, so every Small-Medium
                // pair below resolves to Micro on both phones and tablets. A value matching no
                // case leaves the four fields holding whatever they held before.
                case AppFontSize.Micro:
                    micro = NamedSize.Micro;
                    small = NamedSize.Micro;
                    medium = NamedSize.Micro;
                    large = NamedSize.Small;
                    break;
                // Each step up the setting moves most of the four sizes up by one named size.
                case AppFontSize.Small:
                    micro = NamedSize.Micro;
                    small = NamedSize.Micro;
                    medium = NamedSize.Small;
                    large = NamedSize.Medium;
                    break;
                case AppFontSize.Medium:
                    micro = NamedSize.Micro;
                    small = NamedSize.Small;
                    medium = NamedSize.Medium;
                    large = NamedSize.Large;
                    break;
                // NamedSize.Large is the ceiling here, so medium and large are both Large and the
                // Medium-Large pairs give the same size on tablets and phones.
                case AppFontSize.Large:
                    micro = NamedSize.Small;
                    small = NamedSize.Medium;
                    medium = NamedSize.Large;
                    large = NamedSize.Large;
                    break;
            }

            //Large
            LargeLabel = Device.GetNamedSize(large, typeof(Label));
            // The Large values take the large size directly, with no tablet/phone split like the
            // pairs below.
            LargeButton = Device.GetNamedSize(large, typeof(Button));
            LargeEntry = Device.GetNamedSize(large, typeof(Entry));

            //Medium
            SmallMedium = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(small, typeof(Label)) : Device.GetNamedSize(medium, typeof(Label));
            // Each pair name lists the tablet size first and the phone size second, so tablets get
            // the smaller of the two. For example, with the Medium setting SmallLarge is
            // GetNamedSize(Small) on a tablet and GetNamedSize(Large) on a phone.
            SmallLarge = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(small, typeof(Label)) : Device.GetNamedSize(large, typeof(Label));
            MediumLarge = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(medium, typeof(Label)) : Device.GetNamedSize(large, typeof(Label));

            //Label
            MicroSmallLabel = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(micro, typeof(Label)) : Device.GetNamedSize(small, typeof(Label));
            // Same tablet/phone rule per control type, because Device.GetNamedSize can return a
            // different point size for each control type at the same NamedSize.
            SmallMediumLabel = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(small, typeof(Label)) : Device.GetNamedSize(medium, typeof(Label));
            SmallLargeLabel = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(small, typeof(Label)) : Device.GetNamedSize(large, typeof(Label));
            MediumLargeLabel = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(medium, typeof(Label)) : Device.GetNamedSize(large, typeof(Label));

            //Entry
            MicroSmallEntry = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(micro, typeof(Entry)) : Device.GetNamedSize(small, typeof(Entry));
            SmallMediumEntry = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(small, typeof(Entry)) : Device.GetNamedSize(medium, typeof(Entry));
            SmallLargeEntry = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(small, typeof(Entry)) : Device.GetNamedSize(large, typeof(Entry));
            MediumLargeEntry = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(medium, typeof(Entry)) : Device.GetNamedSize(large, typeof(Entry));

            //Button
            MicroSmallButton = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(micro, typeof(Button)) : Device.GetNamedSize(small, typeof(Button));
            SmallMediumButton = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(small, typeof(Button)) : Device.GetNamedSize(medium, typeof(Button));
            SmallLargeButton = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(small, typeof(Button)) : Device.GetNamedSize(large, typeof(Button));
            MediumLargeButton = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(medium, typeof(Button)) : Device.GetNamedSize(large, typeof(Button));

            //Search
            MicroSmallSearchBar = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(micro, typeof(SearchBar)) : Device.GetNamedSize(small, typeof(SearchBar));
            SmallMediumSearchBar = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(small, typeof(SearchBar)) : Device.GetNamedSize(medium, typeof(SearchBar));
            SmallLargeSearchBar = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(small, typeof(SearchBar)) : Device.GetNamedSize(large, typeof(SearchBar));
            MediumLargeSearchBar = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(medium, typeof(SearchBar)) : Device.GetNamedSize(large, typeof(SearchBar));

            //Editor
            MicroSmallEditor = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(micro, typeof(Editor)) : Device.GetNamedSize(small, typeof(Editor));
            SmallMediumEditor = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(small, typeof(Editor)) : Device.GetNamedSize(medium, typeof(Editor));
            SmallLargeEditor = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(small, typeof(Editor)) : Device.GetNamedSize(large, typeof(Editor));
            MediumLargeEditor = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(medium, typeof(Editor)) : Device.GetNamedSize(large, typeof(Editor));

            //Picker
            MicroSmallPicker = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(micro, typeof(Picker)) : Device.GetNamedSize(small, typeof(Picker));
            SmallMediumPicker = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(small, typeof(Picker)) : Device.GetNamedSize(medium, typeof(Picker));
            SmallLargePicker = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(small, typeof(Picker)) : Device.GetNamedSize(large, typeof(Picker));
            MediumLargePicker = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(medium, typeof(Picker)) : Device.GetNamedSize(large, typeof(Picker));

            //DatePicker
            MicroSmallDatePicker = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(micro, typeof(DatePicker)) : Device.GetNamedSize(small, typeof(DatePicker));
            SmallMediumDatePicker = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(small, typeof(DatePicker)) : Device.GetNamedSize(medium, typeof(DatePicker));
            SmallLargeDatePicker = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(small, typeof(DatePicker)) : Device.GetNamedSize(large, typeof(DatePicker));
            MediumLargeDatePicker = Device.Idiom == TargetIdiom.Tablet ? Device.GetNamedSize(medium, typeof(DatePicker)) : Device.GetNamedSize(large, typeof(DatePicker));

            // Stores the computed sizes under keys matching their field names, replacing any
            // earlier values. Application.Current must already be set, so SetFonts has to run
            // after an App has been constructed.
            Current.Resources["SmallMedium"] = SmallMedium;
            Current.Resources["SmallLarge"] = SmallLarge;
            Current.Resources["MediumLarge"] = MediumLarge;

            Current.Resources["MicroSmallLabel"] = MicroSmallLabel;
            Current.Resources["SmallMediumLabel"] = SmallMediumLabel;
            Current.Resources["SmallLargeLabel"] = SmallLargeLabel;
            Current.Resources["MediumLargeLabel"] = MediumLargeLabel;

            Current.Resources["MicroSmallEntry"] = MicroSmallEntry;
            Current.Resources["SmallMediumEntry"] = SmallMediumEntry;
            Current.Resources["SmallLargeEntry"] = SmallLargeEntry;
            Current.Resources["MediumLargeEntry"] = MediumLargeEntry;

            Current.Resources["MicroSmallButton"] = MicroSmallButton;
            Current.Resources["SmallMediumButton"] = SmallMediumButton;
            Current.Resources["SmallLargeButton"] = SmallLargeButton;
            Current.Resources["MediumLargeButton"] = MediumLargeButton;

            Current.Resources["MicroSmallSearchBar"] = MicroSmallSearchBar;
            Current.Resources["SmallMediumSearchBar"] = SmallMediumSearchBar;
            Current.Resources["SmallLargeSearchBar"] = SmallLargeSearchBar;
            Current.Resources["MediumLargeSearchBar"] = MediumLargeSearchBar;

            Current.Resources["MicroSmallEditor"] = MicroSmallEditor;
            Current.Resources["SmallMediumEditor"] = SmallMediumEditor;
            Current.Resources["SmallLargeEditor"] = SmallLargeEditor;
            Current.Resources["MediumLargeEditor"] = MediumLargeEditor;

            Current.Resources["MicroSmallPicker"] = MicroSmallPicker;
            Current.Resources["SmallMediumPicker"] = SmallMediumPicker;
            Current.Resources["SmallLargePicker"] = SmallLargePicker;
            Current.Resources["MediumLargePicker"] = MediumLargePicker;

            Current.Resources["MicroSmallDatePicker"] = MicroSmallDatePicker;
            Current.Resources["SmallMediumDatePicker"] = SmallMediumDatePicker;
            Current.Resources["SmallLargeDatePicker"] = SmallLargeDatePicker;
            Current.Resources["MediumLargeDatePicker"] = MediumLargeDatePicker;

        }

        #endregion



        /// <summary>
        /// Initializes a new instance of the <see cref="App"/> class.
        /// </summary>
        public App()
        {
            // Runs first so the XAML-defined resources exist before anything below or SetFonts
            // reads or writes Current.Resources.
            InitializeComponent();

            LicenseManager.Key = "YOUR_C1_LICENSE_KEY";

            // The database goes in a static field, so constructing another App replaces the
            // instance every static user sees.
            database = new SqliteDatabase();

            // The root is a NavigationPage because StartAMMSTicket and StartWorkOrderBaseStatus
            // push onto MainPage.Navigation. The bar colours come from the tacwhite and tacblue
            // members.
            MainPage = new NavigationPage(new MainView())
            {
                BarTextColor = tacwhite,
                BarBackgroundColor = tacblue
            };
        }

        /// <summary>
        /// Determines whether this instance is rest server reachable.
        /// </summary>
        /// <returns><c>true</c> if this instance is rest server reachable; otherwise, <c>false</c>.</returns>
        public static async Task<bool> IsRestServerReachable()
        {
            // Returns true only when the device reports a connection, Settings.RestURL parses as
            // an absolute URI, and that host and port answer within 5000 ms. The elapsed time of a
            // successful check is also graded into the static internetspeed.
            var result = false;

            // Timing starts before the connectivity test and URI parsing, so the measured span
            // covers all the work done before the remote check returns.
            var sw = DateTime.Now;

            if (CrossConnectivity.Current.IsConnected)
            {
                // If TryCreate fails, short-circuit evaluation skips the remote check and result
                // stays false. The port comes from the URI, so a URL with no explicit port uses
                // its scheme's default, such as 443 for https.
                result = Uri.TryCreate(Settings.RestURL, UriKind.Absolute, out Uri restUri)
                         && await CrossConnectivity.Current.IsRemoteReachable(restUri.Host, restUri.Port, 5000);
            }

            // A failed check never grades speed. It goes straight to None, however long the
            // failure took.
            if (result)
            {
                // Wall-clock difference between two DateTime.Now readings, so it is only as
                // precise as the system clock.
                var ts = DateTime.Now - sw;

                var itemTransferSpeedInMill = ts.TotalMilliseconds;

                // Inclusive upper bounds: 60 ms gives Great, 75 ms gives Good, 120 ms gives Ok,
                // and 500 ms gives Slow. The ranges leave no gap, so one branch always runs.
                if (itemTransferSpeedInMill <= 60)
                {
                    internetspeed = InternetSpeed.Great;
                }
                else if (itemTransferSpeedInMill > 60 && itemTransferSpeedInMill <= 90)
                {
                    internetspeed = InternetSpeed.Good;
                }
                else if (itemTransferSpeedInMill > 90 && itemTransferSpeedInMill <= 120)
                {
                    internetspeed = InternetSpeed.Ok;
                }
                else if (itemTransferSpeedInMill > 120)
                {
                    internetspeed = InternetSpeed.Slow;
                }
            }
            else
            {
                // Covers no connection, a URL that does not parse, and a host that did not answer.
                internetspeed = InternetSpeed.None;
            }

            return result;
        }

        /// <summary>
        /// Gets the device information.
        /// </summary>
        /// <returns>DeviceInfo.</returns>
        public static DeviceInfo GetDeviceInfo()
        {
            // The idiom enum is passed as its integer value. The plugin builds the device
            // description from it.
            return CrossQuameRia.Current.GetDeviceInfo((int)Device.Idiom);
        }


        /// <summary>
        /// Gets the device information dto.
        /// </summary>
        /// <returns>DeviceInfoDTO.</returns>
        public static DeviceInfoDTO GetDeviceInfoDTO(string config = "")
        {
            // Fetches a fresh DeviceInfo on each call instead of reusing an earlier result.
            var deviceInfo = CrossQuameRia.Current.GetDeviceInfo((int)Device.Idiom);
            // Copies each DeviceInfo field one to one into the transfer object. The config
            // argument, an empty string by default, is the only value not taken from the device.
            var dto = new DeviceInfoDTO
            {
                AppVersion = deviceInfo.AppVersion,
                DeviceID = deviceInfo.DeviceID,
                DeviceType = deviceInfo.DeviceType,
                IsFrontCameraAvailable = deviceInfo.IsFrontCameraAvailable,
                IsRearCameraAvailable = deviceInfo.IsRearCameraAvailable,
                IsSimulator = deviceInfo.IsSimulator,
                Manufacturer = deviceInfo.Manufacturer,
                Model = deviceInfo.Model,
                OSVersion = deviceInfo.OSVersion,
                ScreenHeight = deviceInfo.ScreenHeight,
                ScreenWidth = deviceInfo.ScreenWidth,
                DeviceGroup = deviceInfo.DeviceGroup,
                Configuration = config
            };
            return dto;
        }

        /// <summary>
        /// Gets the object string.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>System.String.</returns>
        public static string GetObjectString(object obj)
        {
            // Builds a text dump with one "Name SPACE value" line per property. It is built by
            // repeated string concatenation, so the cost grows with the number of properties. A
            // null obj throws at GetType before any line is built.
            var result = "";
            // GetRuntimeProperties returns public and non-public properties, including inherited
            // ones, so the dump can show more than the type's public surface.
            foreach (var prop in obj.GetType().GetRuntimeProperties())
            {
                // Any property whose getter throws is left out silently. An indexer also lands
                // here, because GetValue with a null index throws for it.
                try
                {
                    var v = prop.GetValue(obj, null);
                    // A null value prints as an empty string after the separator, so the property
                    // name still appears. Each entry ends with the platform newline.
                    result += prop.Name + LocalizeResources.SPACE + (v == null ? "" : v.ToString()) + Environment.NewLine;
                }
                catch (Exception)
                {

                    //ignore
                }
            }
            return result;
        }

        /// <summary>
        /// Starts the amms ticket.
        /// </summary>
        /// <param name="workorderbasekey">The workorderbasekey.</param>
        /// <param name="existingticketfieldid">The existingticketfieldid.</param>
        public static async Task StartAMMSTicket(int workorderbasekey, string existingticketfieldid)
        {
            // The key is stored in Settings before the push, so any code the new ticket view runs
            // can already read the current work order base key.
            Settings.WorkOrderBaseKey = workorderbasekey;
            // Pushes onto the root NavigationPage's stack. The existing ticket field id and the
            // key go to the view's constructor.
            await Application.Current.MainPage.Navigation.PushAsync(new ADMSTicketView(existingticketfieldid, workorderbasekey));
        }
        
        /// <summary>
        /// Starts the work order base status.
        /// </summary>
        /// <param name="WorkOrderBaseKey">The work order base key.</param>
        public async static Task StartWorkOrderBaseStatus(int WorkOrderBaseKey)
        {
            // Same order as StartAMMSTicket: save the key to Settings first, then push the status
            // view, which also gets the key directly.
            Settings.WorkOrderBaseKey = WorkOrderBaseKey;
            await Application.Current.MainPage.Navigation.PushAsync(new WorkOrderBaseStatusView(WorkOrderBaseKey));
        }

    }
}
