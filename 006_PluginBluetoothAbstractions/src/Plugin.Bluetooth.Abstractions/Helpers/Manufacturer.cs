/*
 * Holds a manufacturer id and company name, which stay -1 and "Unknown" until a caller sets them.
 */
namespace Plugin.Bluetooth.Abstractions
{
    public class Manufacturer
    {
        public Manufacturer()
        {
            MfgId = -1;
            Company = "Unknown";
        }

        public int MfgId { get; set; }
        public string Company { get; set; }
    }
}
