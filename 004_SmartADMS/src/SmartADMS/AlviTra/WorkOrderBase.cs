using Newtonsoft.Json;

namespace AlviTra
{
    public class WorkOrderBase
    {
        [JsonProperty("WorkOrderBaseKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int WorkOrderBaseKey { get; set; }

        [JsonProperty("ID1", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ID1 { get; set; }

        [JsonProperty("ID2", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ID2 { get; set; }

        [JsonProperty("UDF1", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string UDF1 { get; set; }

        [JsonProperty("UDF2", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string UDF2 { get; set; }

        [JsonProperty("UDF3", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string UDF3 { get; set; }

        [JsonProperty("Street", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Street { get; set; }

        [JsonProperty("City", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string City { get; set; }

        [JsonProperty("State", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string State { get; set; }

        [JsonProperty("Zip", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Zip { get; set; }

        [JsonProperty("County", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string County { get; set; }

        [JsonProperty("Latitude", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? Latitude { get; set; }

        [JsonProperty("Longitude", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? Longitude { get; set; }

        [JsonProperty("Comment", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Comment { get; set; }

        [JsonProperty("Status", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Status { get; set; }

        [JsonProperty("ContractorKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? ContractorKey { get; set; }

        [JsonProperty("ContractorName", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ContractorName { get; set; }

        [JsonProperty("OwnerName", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string OwnerName { get; set; }

        [JsonProperty("OwnerPhone", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string OwnerPhone { get; set; }

        [JsonProperty("TreeCount", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? TreeCount { get; set; }

        [JsonProperty("Details", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public WorkOrderDetail[] Details { get; set; }
    }
}
