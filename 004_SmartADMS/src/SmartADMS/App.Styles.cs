/*
 * Shared app-wide definitions: a base class that gives every stored entity an auto-numbered SQLite
 * key, status and option enums, a fixed color palette, font sizes and one-way binding converters.
 * The static sizes are read from Device.GetNamedSize once, when the App type is first initialized,
 * and most of them pick a smaller named size on phones than on other idioms. During data binding,
 * two converters turn photo bytes into an image and fall back to a fixed file name. The other two
 * format dates and coordinates through the App format strings datetimeRefreshFormat and GPSdec.
 */
using SQLite;
using Xamarin.Forms;
using C1.Xamarin.Forms;
using C1.Xamarin.Forms.Core;
using System;
using System.IO;
using System.Globalization;

namespace com.alvitra.SmartADMS
{
    #region Business Model & Business Entity Base Classes

    /// <summary>
    /// Abstract, so only concrete entity types are stored; each one inherits the key column below.
    /// </summary>
    public abstract class BusinessEntityBase : IBusinessEntity
    {
        public BusinessEntityBase() { }

        /// <summary>
        /// Marked as an auto-increment primary key, so the SQLite library assigns the value on
        /// insert and a new object can leave it at 0 until then.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
    }

    #endregion

    #region Application Class

    public partial class App : Application
    {
        #region Application Model

        /// <summary>
        /// Model1 and Model2 carry explicit values 0 and 1, so any stored or compared number stays
        /// the same even if the members are reordered.
        /// </summary>
        public enum Model { Model1 = 0, Model2 = 1 }

        #endregion

        #region Application Constants

        public enum AppFontSize { Micro, Small, Medium, Large }
        public enum CorrectionLevelOption { Low, Middle, Q, High }
        public enum TrackingTime { Unknown, CrewTime, Now }
        public enum Roles { Super, Inspection, Hauling, None, Office }
        /// <summary>
        /// Members without explicit values are numbered from 0 in declaration order; for example
        /// Hold is 5 and Complete is 0. Any number saved from these enums depends on keeping this
        /// order.
        /// </summary>
        public enum WorkOrderStatus { Complete, Received, PreInspect, Assigned, Approved, Hold }

        #endregion

        #region PerformanceThrottling

        public enum InternetSpeed { None, Slow, Ok, Good, Great }
        /// <summary>
        /// Process-wide mutable state that starts at None; as a plain static field, any code can
        /// overwrite it and every reader sees the last value written.
        /// </summary>
        public static InternetSpeed internetspeed = InternetSpeed.None;

        /// <summary>
        /// Static and not reset here, so once set to true it stays true for the process unless some
        /// caller clears it.
        /// </summary>
        public static bool ErrorOccurred = false; //WHETHER OR NOT AN ERROR HAS OCCURRED

        #endregion

        #region Colors And Themes

        /// <summary>
        /// Parsed once at type initialization; readonly stops reassignment of these fields but not
        /// their use by any page.
        /// </summary>
        public readonly static Color tacgreylight = Color.FromHex("#E4E5E6");
        public readonly static Color tacgrey = Color.FromHex("#6A747C");
        public readonly static Color tacgreydark = Color.FromHex("#000000");

        public readonly static Color tacorangelight = Color.FromHex("#FFF0D9");
        public readonly static Color tacorange = Color.FromHex("#F8981D");
        public readonly static Color tacorangedark = Color.FromHex("#EF4135");

        public readonly static Color tacgreenlight = Color.FromHex("#EEF6E7");
        public readonly static Color tacgreen = Color.FromHex("#48A942");
        public readonly static Color tacgreendark = Color.FromHex("#387C2C");

        public readonly static Color tacwhite = Color.FromHex("#FFFFFF");

        public readonly static Color tacbluelight = Color.FromHex("#DCF1F7");
        public readonly static Color tacblue = Color.FromHex("#0080ff");
        public readonly static Color tacbluedark = Color.FromHex("#003E7E");

        public readonly static Color tacyellow = Color.FromHex("#FFFF00");
        public readonly static Color tacblack = Color.FromHex("#000000");

        #endregion

        #region Common Sizes

        /// <summary>
        /// These must stay above the size fields because static initializers run in text order;
        /// moved below, those fields would read the default NamedSize instead.
        /// </summary>
        public static NamedSize micro = NamedSize.Micro;
        public static NamedSize small = NamedSize.Small;
        public static NamedSize medium = NamedSize.Medium;
        public static NamedSize large = NamedSize.Large;

        /// <summary>
        /// These use Large on every idiom; GetNamedSize returns a platform point size for each
        /// control type, so the three values can differ.
        /// </summary>
        public static double LargeLabel = Device.GetNamedSize(large, typeof(Label));
        public static double LargeButton = Device.GetNamedSize(large, typeof(Button));
        public static double LargeEntry = Device.GetNamedSize(large, typeof(Entry));

        /// <summary>
        /// Phones get the first size, and tablets, desktops and other idioms get the second. For
        /// example, SmallMedium is the Label Small size on a phone and the Label Medium size on a
        /// tablet. All of these are fixed at startup.
        /// </summary>
        public static double SmallMedium = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(small, typeof(Label)) : Device.GetNamedSize(medium, typeof(Label));
        public static double SmallLarge = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(small, typeof(Label)) : Device.GetNamedSize(large, typeof(Label));
        public static double MediumLarge = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(medium, typeof(Label)) : Device.GetNamedSize(large, typeof(Label));

        /// <summary>
        /// Both branches ask for Micro, so MicroLabel has the same value on every idiom.
        /// </summary>
        public static double MicroLabel = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(micro, typeof(Label)) : Device.GetNamedSize(micro, typeof(Label));
        public static double MicroSmallLabel = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(micro, typeof(Label)) : Device.GetNamedSize(small, typeof(Label));
        public static double SmallMediumLabel = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(small, typeof(Label)) : Device.GetNamedSize(medium, typeof(Label));
        public static double SmallLargeLabel = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(small, typeof(Label)) : Device.GetNamedSize(large, typeof(Label));
        public static double MediumLargeLabel = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(medium, typeof(Label)) : Device.GetNamedSize(large, typeof(Label));

        /// <summary>
        /// Each control type gets its own phone/other pair because a control can report its own
        /// size for the same NamedSize.
        /// </summary>
        public static double MicroSmallEntry = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(micro, typeof(Entry)) : Device.GetNamedSize(small, typeof(Entry));
        public static double SmallMediumEntry = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(small, typeof(Entry)) : Device.GetNamedSize(medium, typeof(Entry));
        public static double SmallLargeEntry = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(small, typeof(Entry)) : Device.GetNamedSize(large, typeof(Entry));
        public static double MediumLargeEntry = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(medium, typeof(Entry)) : Device.GetNamedSize(large, typeof(Entry));

        public static double MicroSmallButton = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(micro, typeof(Button)) : Device.GetNamedSize(small, typeof(Button));
        public static double SmallMediumButton = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(small, typeof(Button)) : Device.GetNamedSize(medium, typeof(Button));
        public static double SmallLargeButton = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(small, typeof(Button)) : Device.GetNamedSize(large, typeof(Button));
        public static double MediumLargeButton = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(medium, typeof(Button)) : Device.GetNamedSize(large, typeof(Button));

        public static double MicroSmallSearchBar = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(micro, typeof(SearchBar)) : Device.GetNamedSize(small, typeof(SearchBar));
        public static double SmallMediumSearchBar = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(small, typeof(SearchBar)) : Device.GetNamedSize(medium, typeof(SearchBar));
        public static double SmallLargeSearchBar = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(small, typeof(SearchBar)) : Device.GetNamedSize(large, typeof(SearchBar));
        public static double MediumLargeSearchBar = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(medium, typeof(SearchBar)) : Device.GetNamedSize(large, typeof(SearchBar));

        public static double MicroSmallEditor = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(micro, typeof(Editor)) : Device.GetNamedSize(small, typeof(Editor));
        public static double SmallMediumEditor = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(small, typeof(Editor)) : Device.GetNamedSize(medium, typeof(Editor));
        public static double SmallLargeEditor = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(small, typeof(Editor)) : Device.GetNamedSize(large, typeof(Editor));
        public static double MediumLargeEditor = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(medium, typeof(Editor)) : Device.GetNamedSize(large, typeof(Editor));

        public static double MicroSmallPicker = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(micro, typeof(Picker)) : Device.GetNamedSize(small, typeof(Picker));
        public static double SmallMediumPicker = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(small, typeof(Picker)) : Device.GetNamedSize(medium, typeof(Picker));
        public static double SmallLargePicker = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(small, typeof(Picker)) : Device.GetNamedSize(large, typeof(Picker));
        public static double MediumLargePicker = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(medium, typeof(Picker)) : Device.GetNamedSize(large, typeof(Picker));

        public static double MicroSmallDatePicker = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(micro, typeof(DatePicker)) : Device.GetNamedSize(small, typeof(DatePicker));
        public static double SmallMediumDatePicker = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(small, typeof(DatePicker)) : Device.GetNamedSize(medium, typeof(DatePicker));
        public static double SmallLargeDatePicker = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(small, typeof(DatePicker)) : Device.GetNamedSize(large, typeof(DatePicker));
        public static double MediumLargeDatePicker = Device.Idiom == TargetIdiom.Phone ? Device.GetNamedSize(medium, typeof(DatePicker)) : Device.GetNamedSize(large, typeof(DatePicker));

        #endregion

        /// <summary>
        /// Turns a byte-array photo into an image for binding; null or empty input yields the
        /// personnel file name string instead of an ImageSource.
        /// </summary>
        public class PersonnelByteToImageFieldConverter : IValueConverter
        {
            #region IValueConverter implementation
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                ImageSource imagesource = null;
                if(value != null)
                {
                    // A non-null value must be a byte array; any other type throws
                    // InvalidCastException here.
                    byte[] imageAsBytes = (byte[]) value;
                    // The lambda captures the array and builds a new MemoryStream each time the
                    // source is opened, so the image can be loaded again; a zero-length array
                    // takes the file-name fallback.
                    if (imageAsBytes.Length != 0)
                        imagesource = ImageSource.FromStream(() => new MemoryStream(imageAsBytes));
                    else return "ic_launcher_personnel.png";
                }
                else 
                    return "ic_launcher_personnel.png";
                // Reached only from the non-empty branch, so the value returned here is never
                // null.
                return imagesource;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Supports one-way bindings only; any binding that writes back through this
                // converter throws.
                throw new NotImplementedException();
            }
            #endregion
        }

        /// <summary>
        /// Same logic as the personnel converter, differing only in the fallback file name.
        /// </summary>
        public class EquipmentByteToImageFieldConverter : IValueConverter
        {
            #region IValueConverter implementation
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                ImageSource imagesource = null;
                if (value != null)
                {
                    byte[] imageAsBytes = (byte[])value;
                    if (imageAsBytes.Length != 0)
                        imagesource = ImageSource.FromStream(() => new MemoryStream(imageAsBytes));
                    else return "ic_launcher_trucklist.png";
                }
                else
                    return "ic_launcher_trucklist.png";
                return imagesource;
            }

            /// <summary>
            /// As with the personnel converter, writing back through a binding throws.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotImplementedException();
            }
            #endregion
        }

        /// <summary>
        /// A nullable DateTime that has a value also matches the type test; null and other types
        /// pass through unchanged.
        /// </summary>
        public class DateConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                if (value is DateTime)
                {
                    var time = (DateTime)value;
                    // ToLocalTime treats Utc and Unspecified values as UTC and shifts them to
                    // local time, while Local values stay unchanged before formatting.
                    return string.Format(datetimeRefreshFormat, time.ToLocalTime());
                }
                return value;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Formats coordinates through App.GPSdec, so changing that string changes every bound
        /// coordinate display.
        /// </summary>
        public class GPSConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Only a boxed double matches; float, decimal or string coordinates pass through
                // unformatted.
                if (value is double)
                {
                    var degree = (double)value;
                    return string.Format(GPSdec, degree);
                }
                return value;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }
    }
    #endregion
}
