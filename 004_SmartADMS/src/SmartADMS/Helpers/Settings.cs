/*
 * Persists the app's configuration as typed key/value pairs through the Plugin.Settings
 * cross-platform store, and can export or import most of those values as JSON. Each public static
 * property pairs a private key string with a default. Its getter asks the store for the key and
 * falls back to the default when nothing has been stored, and its setter writes straight through,
 * so there is no in-memory copy to flush or invalidate. GetJObject walks the public properties by
 * reflection and copies the scalar-typed ones into a JObject, leaving out the tenant and operator
 * credentials, and GetJson serializes that object into a ServiceResponse. SetJson goes the other
 * way, assigning each JSON member to the property of the same name and so persisting it at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using com.alvitra.SmartADMS.DAL;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.alvitra.SmartADMS.Helpers
{
    /// <summary>
    /// Holds no state of its own besides constants and defaults; every read and write goes to the
    /// platform store, so a value set through a property is what the next getter returns.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Each key string equals the name of the property that uses it. GetJObject compares
        /// property names against the four credential keys, and SetJson finds properties by JSON
        /// member name, so renaming only a property or only a key breaks that match. Changing a
        /// key's text also strands any value already stored under the old text, and the getter then
        /// returns its default.
        /// </summary>
        private const string TenantIDKey = "TenantID";
        private const string TenantPINKey = "TenantPIN";
        private const string OperatorIDKey = "OperatorID";
        private const string OperatorPINKey = "OperatorPIN";
        private const string RealTimeTicketUploadKey = "RealTimeTicketUpload";
        private const string AllowPicturesFromGalleryKey = "AllowPicturesFromGallery";
        private const string PrintTicketsKey = "PrintTickets";
        private const string IndividualCrewTimeKey = "IndividualCrewTime";

        /// <summary>
        /// ProjectKeyKey holds the text "ProjectKey" for the ProjectKey property; the doubled
        /// suffix keeps each constant's name distinct from the property it backs.
        /// </summary>
        private const string ProjectKeyKey = "ProjectKey";
        private const string SelectedDisposalKeyKey = "SelectedDisposalKey";
        private const string SelectedDisposalNameKey = "SelectedDisposalName";
        private const string SelectedMaterialKeyKey = "SelectedMaterialKey";
        private const string SelectedMaterialNameKey = "SelectedMaterialName";
        private const string MyCommentKey = "MyComment";

        /// <summary>
        /// These are stored as plain strings; whatever format callers put inside them is not parsed
        /// or checked here.
        /// </summary>
        private const string CheckedInPersonnelKey = "CheckedInPersonnel";
        private const string CheckedInEquipmentKey = "CheckedInEquipment";
        
        private const string DeviceTypeKey = "DeviceType";
        private const string WorkOrderBaseKeyKey = "WorkOrderBaseKey";
        private const string WorkOrderNumKey = "WorkOrderNum";
        private const string LastMaterialKeyKey = "LastMaterialKey";
        private const string LastHaulerIDKey = "LastHaulerID";
        private const string CreateWorkOrdersKey = "CreateWorkOrders";
        private const string HaulerModeKey = "HaulerMode";
        /// <summary>
        /// DeviceRole, like PrinterType and AppFontSize, backs an enum property whose value is
        /// stored as its int.
        /// </summary>
        private const string DeviceRoleKey = "DeviceRole";
        private const string RequireWorkOrderKey = "RequireWorkOrder";
        private const string RequirePicturesKey = "RequirePictures";

        private const string NumberOfCopiesKey = "NumberOfCopies";
        private const string PromptWhenPrintingKey = "PromptWhenPrinting";

        /// <summary>
        /// Only the flag is stored under this key; no property in this class reads it, so setters
        /// keep writing while it is true.
        /// </summary>
        private const string LockSettingsKey = "LockSettings";
        private const string ID1LabelKey = "ID1Label";
        private const string ID2LabelKey = "ID2Label";
        private const string BaseUDF1LabelKey = "BaseUDF1Label";
        private const string BaseUDF2LabelKey = "BaseUDF2Label";
        private const string BaseUDF3LabelKey = "BaseUDF3Label";

        private const string PrinterTypeKey = "PrinterType";
        private const string TrackDeviceKey = "TrackDevice";

        private const string CrewClockedInKey = "CrewClockedIn";
        private const string CrewStatusDateTimeKey = "CrewStatusDateTime";

        private const string DisableTicketingKey = "DisableTicketing";

        private const string DownloadTruckImagesKey = "DownloadTruckImages";
        private const string DownloadEquipmentImagesKey = "DownloadEquipmentImages";
        private const string DownloadPersonnelImagesKey = "DownloadPersonnelImages";
        private const string PreservePersonnelOnClockOutKey = "PreservePersonnelOnClockOut";
        private const string PreserveEquipmentOnClockOutKey = "PreserveEquipmentOnClockOut";
        private const string AppFontSizeKey = "AppFontSize";
        private const string PrinterAddressKey = "PrinterAddress";
        private const string PrinterNameKey = "PrinterName";
        private const string PrinterTypeOfConnectionKey = "PrinterTypeOfConnection";
        private const string RestURLKey = "RestURL";

        #region Settings Variable Defaults
        /// <summary>
        /// Defaults are returned by the getters whenever the store has no entry for a key. They are
        /// never written to the store themselves, so a fresh install reads these values until a
        /// setter runs.
        /// </summary>
        private static readonly string TenantIDDefault = "";
        private static readonly string TenantPINDefault = "";
        private static readonly string OperatorIDDefault = "";
        private static readonly string OperatorPINDefault = "";
        private static readonly bool RealTimeTicketUploadDefault = false;
        private static readonly bool AllowPicturesFromGalleryDefault = false;
        private static readonly bool PrintTicketsDefault = false;
        private static readonly bool IndividualCrewTimeDefault = false;
        /// <summary>
        /// A stored 0 and a missing entry read back the same, so callers cannot tell an unset
        /// ProjectKey from one set to 0; the same holds for every zero integer default below.
        /// </summary>
        private static readonly int ProjectKeyDefault = 0;
        private static readonly int SelectedDisposalKeyDefault = 0;
        private static readonly string SelectedDisposalNameDefault = "";
        private static readonly int SelectedMaterialKeyDefault = 0;
        private static readonly string SelectedMaterialNameDefault = "";
        private static readonly string MyCommentDefault = "";
        private static readonly string CheckedInPersonnelDefault = "";
        private static readonly string CheckedInEquipmentDefault = "";
        private static readonly string DeviceTypeDefault = "";
        private static readonly int WorkOrderBaseKeyDefault = 0;
        private static readonly int WorkOrderNumDefault = 0;
        private static readonly int LastMaterialKeyDefault = 0;
        private static readonly int LastHaulerIDDefault = 0;
        private static readonly bool CreateWorkOrdersDefault = false;
        private static readonly bool HaulerModeDefault = false;
        /// <summary>
        /// Cast to int when handed to the store, so App.Roles.None is what DeviceRole reads until a
        /// role is stored.
        /// </summary>
        private static readonly App.Roles DeviceRoleDefault = App.Roles.None;
        private static readonly bool RequireWorkOrderDefault = false;
        private static readonly bool RequirePicturesDefault = false;
        /// <summary>
        /// The only integer default that is not zero: one copy until NumberOfCopies is set.
        /// </summary>
        private static readonly int NumberOfCopiesDefault = 1;
        private static readonly bool PromptWhenPrintingDefault = false;

        private static readonly bool LockSettingsDefault = false;
        private static readonly string ID1LabelDefault = "";
        private static readonly string ID2LabelDefault = "";
        private static readonly string BaseUDF1LabelDefault = "";
        private static readonly string BaseUDF2LabelDefault = "";
        private static readonly string BaseUDF3LabelDefault = "";

        /// <summary>
        /// Zebra is the printer type PrinterType reports until another value is stored.
        /// </summary>
        private static readonly PrinterType.PrinterTypes PrinterTypeDefault = com.alvitra.SmartADMS.PrinterType.PrinterTypes.Zebra;
        private static readonly bool TrackDeviceDefault = false;

        private static readonly bool CrewClockedInDefault = false;
        /// <summary>
        /// Zero ticks is DateTime.MinValue, so a CrewStatusDateTime equal to it means no crew
        /// status time has been stored.
        /// </summary>
        private static readonly DateTime CrewStatusDateTimeDefault = new DateTime(0);

        private static readonly bool DisableTicketingDefault = false;

        private static readonly bool DownloadTruckImagesDefault = false;
        private static readonly bool DownloadEquipmentImagesDefault = false;
        private static readonly bool DownloadPersonnelImagesDefault = false;
        private static readonly bool PreservePersonnelOnClockOutDefault = false;
        /// <summary>
        /// The one boolean that defaults to true, while PreservePersonnelOnClockOutDefault defaults
        /// to false.
        /// </summary>
        private static readonly bool PreserveEquipmentOnClockOutDefault = true;
        private static readonly App.AppFontSize AppFontSizeDefault = App.AppFontSize.Medium;
        private static readonly string PrinterAddressDefault = "";
        private static readonly string PrinterNameDefault = "";
        private static readonly int PrinterTypeOfConnectionDefault = 0;
        /// <summary>
        /// RestURL returns this until a URL has been stored; GetJson exports the current value and
        /// SetJson can replace it.
        /// </summary>
        private static readonly string RestURLDefault = "http://fieldrest.example";
        #endregion

        #region Private Properties

        /// <summary>
        /// Resolved through CrossSettings.Current on every access rather than cached. Being
        /// private, it is not returned by the GetProperties calls in GetJObject and SetJson.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// GetJObject skips this property and the next three by name, but SetJson does not, so an
        /// imported JSON member named TenantID overwrites the stored value.
        /// </summary>
        public static string TenantID
        {
            get
            {
                // Returns the empty default when nothing has been stored under TenantIDKey.
                return AppSettings.GetValueOrDefault<string>(TenantIDKey, TenantIDDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<string>(TenantIDKey, value);
            }
        }

        /// <summary>
        /// Left out of the GetJObject export, like TenantID.
        /// </summary>
        public static string TenantPIN
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(TenantPINKey, TenantPINDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<string>(TenantPINKey, value);
            }
        }

        /// <summary>
        /// Left out of the GetJObject export, like TenantID.
        /// </summary>
        public static string OperatorID
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(OperatorIDKey, OperatorIDDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<string>(OperatorIDKey, value);
            }
        }

        /// <summary>
        /// Left out of the GetJObject export, like TenantID.
        /// </summary>
        public static string OperatorPIN
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(OperatorPINKey, OperatorPINDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<string>(OperatorPINKey, value);
            }
        }

        /// <summary>
        /// Boolean settings such as this one are in GetJObject's type list, so they appear in the
        /// export with their current value.
        /// </summary>
        public static bool RealTimeTicketUpload
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(RealTimeTicketUploadKey, RealTimeTicketUploadDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<bool>(RealTimeTicketUploadKey, value);
            }
        }

        public static bool AllowPicturesFromGallery
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(AllowPicturesFromGalleryKey, AllowPicturesFromGalleryDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<bool>(AllowPicturesFromGalleryKey, value);
            }
        }

        public static bool PrintTickets
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(PrintTicketsKey, PrintTicketsDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<bool>(PrintTicketsKey, value);
            }
        }

        public static bool IndividualCrewTime
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(IndividualCrewTimeKey, IndividualCrewTimeDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<bool>(IndividualCrewTimeKey, value);
            }
        }

        /// <summary>
        /// An int, so it is exported; reads 0 both when unset and when 0 was stored.
        /// </summary>
        public static int ProjectKey
        {
            get
            {
                return AppSettings.GetValueOrDefault<int>(ProjectKeyKey, ProjectKeyDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<int>(ProjectKeyKey, value);
            }
        }

        public static int SelectedDisposalKey
        {
            get
            {
                return AppSettings.GetValueOrDefault<int>(SelectedDisposalKeyKey, SelectedDisposalKeyDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<int>(SelectedDisposalKeyKey, value);
            }
        }

        public static string SelectedDisposalName
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(SelectedDisposalNameKey, SelectedDisposalNameDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<string>(SelectedDisposalNameKey, value);
            }
        }

        public static int SelectedMaterialKey
        {
            get
            {
                return AppSettings.GetValueOrDefault<int>(SelectedMaterialKeyKey, SelectedMaterialKeyDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<int>(SelectedMaterialKeyKey, value);
            }
        }

        public static string SelectedMaterialName
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(SelectedMaterialNameKey, SelectedMaterialNameDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<string>(SelectedMaterialNameKey, value);
            }
        }

        public static string MyComment
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(MyCommentKey, MyCommentDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<string>(MyCommentKey, value);
            }
        }

        public static string CheckedInPersonnel
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(CheckedInPersonnelKey, CheckedInPersonnelDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<string>(CheckedInPersonnelKey, value);
            }
        }

        public static string CheckedInEquipment
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(CheckedInEquipmentKey, CheckedInEquipmentDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<string>(CheckedInEquipmentKey, value);
            }
        }

        public static string DeviceType
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(DeviceTypeKey, DeviceTypeDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<string>(DeviceTypeKey, value);
            }
        }

        /// <summary>
        /// Reads 0 until set; the store keeps the int as given with no range check.
        /// </summary>
        public static int WorkOrderBaseKey
        {
            get
            {
                return AppSettings.GetValueOrDefault<int>(WorkOrderBaseKeyKey, WorkOrderBaseKeyDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<int>(WorkOrderBaseKeyKey, value);
            }
        }

        public static int WorkOrderNum
        {
            get
            {
                return AppSettings.GetValueOrDefault<int>(WorkOrderNumKey, WorkOrderNumDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<int>(WorkOrderNumKey, value);
            }
        }

        public static int LastMaterialKey
        {
            get
            {
                return AppSettings.GetValueOrDefault<int>(LastMaterialKeyKey, LastMaterialKeyDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<int>(LastMaterialKeyKey, value);
            }
        }

        public static int LastHaulerID
        {
            get
            {
                return AppSettings.GetValueOrDefault<int>(LastHaulerIDKey, LastHaulerIDDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<int>(LastHaulerIDKey, value);
            }
        }

        public static bool CreateWorkOrders
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(CreateWorkOrdersKey, CreateWorkOrdersDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<bool>(CreateWorkOrdersKey, value);
            }
        }

        public static bool HaulerMode
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(HaulerModeKey, HaulerModeDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<bool>(HaulerModeKey, value);
            }
        }

        /// <summary>
        /// The enum type is not in GetJObject's type list, so this property is not part of the
        /// export.
        /// </summary>
        public static App.Roles DeviceRole
        {
            get
            {
                // The stored int is cast back without a range check, so an int that no App.Roles
                // member defines comes back as an unnamed enum value rather than as an error.
                return (App.Roles)AppSettings.GetValueOrDefault<int>(DeviceRoleKey, (int)DeviceRoleDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<int>(DeviceRoleKey, (int)value);
            }
        }

        public static bool RequireWorkOrder
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(RequireWorkOrderKey, RequireWorkOrderDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<bool>(RequireWorkOrderKey, value);
            }
        }

        public static bool RequirePictures
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(RequirePicturesKey, RequirePicturesDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<bool>(RequirePicturesKey, value);
            }
        }

        /// <summary>
        /// No bounds are applied; zero or a negative count is stored and read back as given.
        /// </summary>
        public static int NumberOfCopies
        {
            get
            {
                return AppSettings.GetValueOrDefault<int>(NumberOfCopiesKey, NumberOfCopiesDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<int>(NumberOfCopiesKey, value);
            }
        }

        public static bool PromptWhenPrinting
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(PromptWhenPrintingKey, PromptWhenPrintingDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<bool>(PromptWhenPrintingKey, value);
            }
        }

        /// <summary>
        /// Exported by GetJObject and importable by SetJson like any other boolean.
        /// </summary>
        public static bool LockSettings
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(LockSettingsKey, LockSettingsDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<bool>(LockSettingsKey, value);
            }
        }

        public static string ID1Label
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(ID1LabelKey, ID1LabelDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<string>(ID1LabelKey, value);
            }
        }

        public static string ID2Label
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(ID2LabelKey, ID2LabelDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<string>(ID2LabelKey, value);
            }
        }

        public static string BaseUDF1Label
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(BaseUDF1LabelKey, BaseUDF1LabelDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<string>(BaseUDF1LabelKey, value);
            }
        }

        public static string BaseUDF2Label
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(BaseUDF2LabelKey, BaseUDF2LabelDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<string>(BaseUDF2LabelKey, value);
            }
        }

        public static string BaseUDF3Label
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(BaseUDF3LabelKey, BaseUDF3LabelDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<string>(BaseUDF3LabelKey, value);
            }
        }

        /// <summary>
        /// Not exported by GetJObject, because its enum type matches none of the listed types.
        /// </summary>
        public static PrinterType.PrinterTypes PrinterType
        {
            get
            {
                // As with DeviceRole, an undefined stored int is cast back into an unnamed
                // PrinterTypes value.
                return (PrinterType.PrinterTypes)AppSettings.GetValueOrDefault<int>(PrinterTypeKey, (int)PrinterTypeDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<int>(PrinterTypeKey, (int)value);
            }
        }

        public static bool TrackDevice
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(TrackDeviceKey, TrackDeviceDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<bool>(TrackDeviceKey, value);
            }
        }

        /// <summary>
        /// Stored under its own key, apart from CrewStatusDateTime, so setting both takes two
        /// separate store writes.
        /// </summary>
        public static bool CrewClockedIn
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(CrewClockedInKey, CrewClockedInDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<bool>(CrewClockedInKey, value);
            }
        }

        /// <summary>
        /// DateTime is in GetJObject's type list, so this value is exported as a date.
        /// </summary>
        public static DateTime CrewStatusDateTime
        {
            get
            {
                // Returns DateTime.MinValue until a time has been stored.
                return AppSettings.GetValueOrDefault<DateTime>(CrewStatusDateTimeKey, CrewStatusDateTimeDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<DateTime>(CrewStatusDateTimeKey, value);
            }
        }

        public static bool DisableTicketing
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(DisableTicketingKey, DisableTicketingDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<bool>(DisableTicketingKey, value);
            }
        }

        public static bool DownloadTruckImages
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(DownloadTruckImagesKey, DownloadTruckImagesDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<bool>(DownloadTruckImagesKey, value);
            }
        }

        public static bool DownloadEquipmentImages
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(DownloadEquipmentImagesKey, DownloadEquipmentImagesDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<bool>(DownloadEquipmentImagesKey, value);
            }
        }

        public static bool DownloadPersonnelImages
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(DownloadPersonnelImagesKey, DownloadPersonnelImagesDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<bool>(DownloadPersonnelImagesKey, value);
            }
        }

        public static bool PreservePersonnelOnClockOut
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(PreservePersonnelOnClockOutKey, PreservePersonnelOnClockOutDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<bool>(PreservePersonnelOnClockOutKey, value);
            }
        }

        /// <summary>
        /// Reads true on a fresh install, per its default.
        /// </summary>
        public static bool PreserveEquipmentOnClockOut
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(PreserveEquipmentOnClockOutKey, PreserveEquipmentOnClockOutDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<bool>(PreserveEquipmentOnClockOutKey, value);
            }
        }

        /// <summary>
        /// Left out of the export, because its enum type matches none of the types GetJObject
        /// accepts.
        /// </summary>
        public static App.AppFontSize AppFontSize
        {
            get
            {
                // An undefined stored int comes back as an unnamed AppFontSize value, since the
                // cast does no check.
                return (App.AppFontSize)AppSettings.GetValueOrDefault<int>(AppFontSizeKey, (int)AppFontSizeDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<int>(AppFontSizeKey, (int)value);
            }
        }

        public static string PrinterAddress
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(PrinterAddressKey, PrinterAddressDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<string>(PrinterAddressKey, value);
            }
        }

        public static string PrinterName
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(PrinterNameKey, PrinterNameDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<string>(PrinterNameKey, value);
            }
        }

        /// <summary>
        /// A plain int rather than an enum, so unlike PrinterType it is included in the export.
        /// </summary>
        public static int PrinterTypeOfConnection
        {
            get
            {
                return AppSettings.GetValueOrDefault<int>(PrinterTypeOfConnectionKey, PrinterTypeOfConnectionDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<int>(PrinterTypeOfConnectionKey, value);
            }
        }

        // The portal (REST service) every PortalManager call goes to.
        public static string RestURL
        {
            get
            {
                // A plain string, so GetJObject exports it and SetJson can change the endpoint
                // from an imported document.
                return AppSettings.GetValueOrDefault<string>(RestURLKey, RestURLDefault);
            }
            set
            {
                // set the value, which also persists it
                AppSettings.AddOrUpdateValue<string>(RestURLKey, value);
            }
        }

        #endregion

        /// <summary>
        /// Builds one member per exported property, named as the property and holding its current
        /// stored value. With all defaults, NumberOfCopies becomes "NumberOfCopies": 1 and
        /// PreserveEquipmentOnClockOut becomes true, while TenantID, TenantPIN, OperatorID and
        /// OperatorPIN are absent.
        /// </summary>
        public static JObject GetJObject()
        {
            JObject json = new JObject();

            // With no binding flags this returns only public properties, all of them static here,
            // so the private AppSettings is not included.
            PropertyInfo[] props = typeof(Settings).GetProperties();
            foreach (PropertyInfo p in props)
            {
                // The property type must equal one of the listed types exactly; enums (DeviceRole,
                // PrinterType, AppFontSize) fail every test and are skipped.
                Type t = p.PropertyType;

                bool isSimpleType = false;
                if (t == typeof(System.Boolean))
                {
                    isSimpleType = true;
                }
                if (t == typeof(System.Byte))
                {
                    isSimpleType = true;
                }
                if (t == typeof(System.SByte))
                {
                    isSimpleType = true;
                }
                if (t == typeof(System.Int16))
                {
                    isSimpleType = true;
                }
                if (t == typeof(System.Int32))
                {
                    isSimpleType = true;
                }
                if (t == typeof(System.Int64))
                {
                    isSimpleType = true;
                }
                if (t == typeof(System.Char))
                {
                    isSimpleType = true;
                }
                if (t == typeof(System.String))
                {
                    isSimpleType = true;
                }
                if (t == typeof(System.Single))
                {
                    isSimpleType = true;
                }
                if (t == typeof(System.Decimal))
                {
                    isSimpleType = true;
                }
                if (t == typeof(System.Double))
                {
                    isSimpleType = true;
                }
                if (t == typeof(System.DateTime))
                {
                    isSimpleType = true;
                }

                // Only properties that passed a type test reach the credential filter and the
                // export.
                if (isSimpleType == true)
                {
                    // Works because each key constant's text equals its property's name;
                    // string.Equals here is an ordinal, case-sensitive comparison.
                    if (p.Name.Equals(TenantIDKey) == true) continue;
                    if (p.Name.Equals(TenantPINKey) == true) continue;
                    if (p.Name.Equals(OperatorIDKey) == true) continue;
                    if (p.Name.Equals(OperatorPINKey) == true) continue;

                    string propName = p.Name;
                    // The properties are static, so the object passed as the target is ignored and
                    // the getter reads the store as usual.
                    object propValue = p.GetValue(p);

                    // Property names are unique within the class, so each Add gets a new member
                    // name.
                    json.Add(new JProperty(propName, propValue));
                }
            }

            return json;
        }

        /// <summary>
        /// Wraps the export in a ServiceResponse. On success Json carries the indented text and
        /// Message is empty. An exception from a getter or the serializer is caught and reported as
        /// Success false, with the exception's HResult as ReturnCode, its message, and empty Json,
        /// so callers check Success instead of catching.
        /// </summary>
        public static ServiceResponse GetJson()
        {
            try
            {
                JsonSerializerSettings jsonSettings = new JsonSerializerSettings
                {
                    MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
                    DateParseHandling = DateParseHandling.None,
                    Formatting = Formatting.Indented,
                    NullValueHandling = NullValueHandling.Ignore
                };

                // GetJObject runs inside the try, so a failing getter is reported in the response
                // as well.
                string strJson = JsonConvert.SerializeObject(GetJObject(), jsonSettings);

                ServiceResponse response = new ServiceResponse();
                response.Success = true;
                response.ReturnCode = (int)ServiceResponse.ReturnCodes.SUCCESS;
                response.Message = String.Empty;
                response.Json = strJson;


                return response;
            }
            catch (Exception xcp)
            {
                ServiceResponse response = new ServiceResponse();
                response.Success = false;
                response.ReturnCode = xcp.HResult;
                response.Message = xcp.Message;
                response.Json = String.Empty;

                return response;
            }

        }

        /// <summary>
        /// Applies a JSON object to the stored settings, member by member. Members with no matching
        /// public property are ignored, and matched ones are converted to the property's type and
        /// written through its setter, which persists them at once. Writes are not rolled back: if
        /// the third member fails to convert, the first two stay stored while the response reports
        /// Success false with the exception's HResult and message.
        /// </summary>
        public static ServiceResponse SetJson(string json)
        {
            try
            {
                JsonSerializerSettings jsonSettings = new JsonSerializerSettings
                {
                    MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
                    DateParseHandling = DateParseHandling.None,
                    Formatting = Formatting.Indented,
                    NullValueHandling = NullValueHandling.Ignore
                };
                
                PropertyInfo[] thisProps = typeof(Settings).GetProperties();

                // JObject.Parse throws for text that is not a JSON object, such as an array or
                // malformed text, which lands in the catch before anything is written.
                JObject jobj = JObject.Parse(json);
                // Members are applied in document order, so the position of a member that fails
                // decides which members were already saved.
                foreach (KeyValuePair<String, JToken> val in jobj)
                {
                    string propName = val.Key;
                    JToken propValue = val.Value;

                    // GetProperty matches public properties by exact, case-sensitive name, so a
                    // member named "numberofcopies" is skipped silently.
                    PropertyInfo thisProp = typeof(Settings).GetProperty(propName);
                    if(thisProp != null)
                    {
                        // Convert.ChangeType turns the token into the property's type; a member
                        // "NumberOfCopies": 2 becomes int 2 and is saved through the setter. A
                        // token that cannot be converted, such as a nested object, throws and
                        // stops the loop. The target argument is ignored for a static property.
                        thisProp.SetValue(thisProps, Convert.ChangeType(propValue, thisProp.PropertyType), null);
                    }
                }

                // Reached only when every member was either skipped or written; Json stays empty
                // because nothing is returned.
                ServiceResponse response = new ServiceResponse();
                response.Success = true;
                response.ReturnCode = (int)ServiceResponse.ReturnCodes.SUCCESS;
                response.Message = string.Empty;
                response.Json = string.Empty;

                return response;
            }
            catch (Exception xcp)
            {
                // Same failure shape as GetJson, so both calls are checked the same way.
                ServiceResponse response = new ServiceResponse();
                response.Success = false;
                response.ReturnCode = xcp.HResult;
                response.Message = xcp.Message;
                response.Json = String.Empty;

                return response;
            }



        }
    }
}
