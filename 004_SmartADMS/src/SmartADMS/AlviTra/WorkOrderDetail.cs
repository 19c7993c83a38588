using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class WorkOrderDetail
    {
        [JsonProperty("WorkOrderBaseKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int WorkOrderBaseKey { get; set; }

        [JsonProperty("DetailKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int DetailKey { get; set; }

        [JsonProperty("Height", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? Height { get; set; }

        [JsonProperty("TreeID", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string TreeID { get; set; }

        [JsonProperty("Species", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Species { get; set; }

        [JsonProperty("SizeQty", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? SizeQty { get; set; }

        [JsonProperty("DBHGroup", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string DBHGroup { get; set; }

        [JsonProperty("Note", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Note { get; set; }

        [JsonProperty("InspectionStatus", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string InspectionStatus { get; set; }

        [JsonProperty("UDF1", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string UDF1 { get; set; }

        [JsonProperty("UDF2", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string UDF2 { get; set; }

        [JsonProperty("UDF3", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string UDF3 { get; set; }

        [JsonProperty("Latitude", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? Latitude { get; set; }

        [JsonProperty("Longitude", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? Longitude { get; set; }

        [JsonProperty("CutDate", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime? CutDate { get; set; }
    }
}
