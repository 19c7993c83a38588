using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class DeviceTracking
    {
        [JsonProperty("Latitude", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal Latitude { get; set; }

        [JsonProperty("Longitude", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal Longitude { get; set; }

        [JsonProperty("TrackingTimestamp", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime TrackingTimestamp { get; set; }

        [JsonProperty("TrackingType", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string TrackingType { get; set; }

        [JsonProperty("TreeCrewKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? TreeCrewKey { get; set; }

        [JsonProperty("UTCOffset", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int UTCOffset { get; set; }
    }
}
