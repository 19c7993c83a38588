using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class FieldTime
    {
        [JsonProperty("Latitude", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal Latitude { get; set; }

        [JsonProperty("Longitude", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal Longitude { get; set; }

        [JsonProperty("TimeStamp", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime TimeStamp { get; set; }

        [JsonProperty("TimeType", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string TimeType { get; set; }

        [JsonProperty("CrewKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? CrewKey { get; set; }

        [JsonProperty("Hours", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? Hours { get; set; }

        [JsonProperty("PersonnelID", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? PersonnelID { get; set; }

        [JsonProperty("EquipmentID", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string EquipmentID { get; set; }

        [JsonProperty("ProjectKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int ProjectKey { get; set; }

        [JsonProperty("UTCOffset", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int UTCOffset { get; set; }
    }
}
