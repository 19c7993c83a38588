/*
 * Describes a device's setup as JSON: the projects, materials and disposal sites it can choose
 * from, several flags, its type and role, and the labels shown for the ID and base UDF fields.
 * Every member uses DefaultValueHandling.Ignore, so null arrays and strings and false flags are
 * left out when the object is serialized.
 */
using Newtonsoft.Json;

namespace AlviTra
{
    public class ADMSDevice
    {
        [JsonProperty("Projects", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Project[] Projects { get; set; }

        [JsonProperty("Materials", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Material[] Materials { get; set; }

        [JsonProperty("Disposals", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Disposal[] Disposals { get; set; }

        /// <summary>
        /// This is a plain bool with Ignore, so false is never written. A reader sees no key
        /// instead of false, and deserializing that output leaves the flag false.
        /// </summary>
        [JsonProperty("CreateWorkOrders", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool CreateWorkOrders { get; set; }

        [JsonProperty("DeviceType", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string DeviceType { get; set; }

        [JsonProperty("DeviceRole", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string DeviceRole { get; set; }

        [JsonProperty("ID1Label", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ID1Label { get; set; }

        [JsonProperty("ID2Label", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ID2Label { get; set; }

        [JsonProperty("BaseUDF1Label", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string BaseUDF1Label { get; set; }

        [JsonProperty("BaseUDF2Label", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string BaseUDF2Label { get; set; }

        [JsonProperty("BaseUDF3Label", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string BaseUDF3Label { get; set; }

        /// <summary>
        /// TrackDevice and DisableTicketing work the same way: true is written and false is
        /// dropped.
        /// </summary>
        [JsonProperty("TrackDevice", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool TrackDevice { get; set; }

        [JsonProperty("DisableTicketing", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool DisableTicketing { get; set; }
    }
}
