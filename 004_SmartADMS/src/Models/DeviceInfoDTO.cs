/*
 * DeviceInfoDTO is a SQLite-mapped record describing one device: its type and identifier, app and
 * OS versions, configuration, cameras, simulator flag, manufacturer, model, screen size and group.
 * ToDebugString turns the whole record into text through App.GetObjectString.
 */
namespace com.alvitra.SmartADMS
{
    public class DeviceInfoDTO : IBusinessEntity
    {
        /// <summary>
        /// Every string starts empty rather than null, every flag false and both screen dimensions
        /// zero, so a partly filled record can still be stored and formatted.
        /// </summary>
        public DeviceInfoDTO()
        {
            DeviceType = string.Empty;
            DeviceID = string.Empty;
            AppVersion = string.Empty;
            OSVersion = string.Empty;
            Configuration = string.Empty;
            IsFrontCameraAvailable = false;
            IsRearCameraAvailable = false;
            IsSimulator = false;
            Manufacturer = string.Empty;
            Model = string.Empty;
            ScreenHeight = 0;
            ScreenWidth = 0;
            DeviceGroup = string.Empty;

        }
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public string DeviceType { get; set; }
        public string DeviceID { get; set; }
        public string AppVersion { get; set; }
        public string OSVersion { get; set; }
        public string Configuration { get; set; }
        public bool IsFrontCameraAvailable { get; set; }
        public bool IsRearCameraAvailable { get; set; }
        public bool IsSimulator { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public int ScreenHeight { get; set; }
        public int ScreenWidth { get; set; }
        public string DeviceGroup { get; set; }


        /// <summary>
        /// Passes the whole instance to App.GetObjectString, so any property added later is
        /// formatted by that helper without changes here.
        /// </summary>
        public string ToDebugString()
        {
            return App.GetObjectString(this);
        }
    }
}
