/*
 * Describes the hardware a client runs on: type, ID, application and OS versions, and a
 * configuration string. All five are strings marked DefaultValueHandling.Ignore, so any left null
 * is omitted when serialized.
 */
using Newtonsoft.Json;

namespace AlviTra
{
    public class HardwareInfo
    {
        [JsonProperty("HardwareType", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string HardwareType { get; set; }

        [JsonProperty("HardwareID", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string HardwareID { get; set; }

        [JsonProperty("AppVersion", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string AppVersion { get; set; }

        [JsonProperty("OSVersion", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string OSVersion { get; set; }

        [JsonProperty("Configuration", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Configuration { get; set; }
    }
}
