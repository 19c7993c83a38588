/*
 * Declares a plain data holder for device details and an interface whose single method returns a
 * filled DeviceInfo for an integer argument.
 */
namespace Plugin.QuameRia.Abstractions
{
    public class DeviceInfo
    {

        /// <summary>
        /// Every string starts empty rather than null and the flags and screen sizes start at false
        /// and zero, so callers can read unset properties without null checks.
        /// </summary>
        public DeviceInfo()
        {
            DeviceType = "";
            DeviceID = "";
            AppVersion = "";
            OSVersion = "";
            IsFrontCameraAvailable = false;
            IsRearCameraAvailable = false;
            IsSimulator = false;
            Manufacturer = "";
            Model = "";
            ScreenHeight = 0;
            ScreenWidth = 0;
            DeviceGroup = "";
        }

        public string DeviceType { get; set; }
        public string DeviceID { get; set; }
        public string AppVersion { get; set; }
        public string OSVersion { get; set; }
        public bool IsFrontCameraAvailable { get; set; }
        public bool IsRearCameraAvailable { get; set; }
        public bool IsSimulator { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public int ScreenHeight { get; set; }
        public int ScreenWidth { get; set; }
        public string DeviceGroup { get; set; }
    }
    public interface IQuameRia
    {
        /// <summary>
        /// Implementations return a DeviceInfo for the given integer argument.
        /// </summary>
        DeviceInfo GetDeviceInfo(int xfdevicetype);
    }
}
