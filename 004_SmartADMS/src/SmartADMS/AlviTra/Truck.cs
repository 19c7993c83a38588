using Newtonsoft.Json;

namespace AlviTra
{
    public class Truck
    {
        [JsonProperty("AutoIDNum", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? AutoIDNum { get; set; }

        [JsonProperty("ContractorKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int ContractorKey { get; set; }

        [JsonProperty("ContractorName", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ContractorName { get; set; }

        [JsonProperty("CYCapacity", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? CYCapacity { get; set; }

        [JsonProperty("LicenseNum", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string LicenseNum { get; set; }

        [JsonProperty("LoadLimit", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? LoadLimit { get; set; }

        [JsonProperty("MagstripeID", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? MagstripeID { get; set; }

        [JsonProperty("TareWeight", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? TareWeight { get; set; }

        [JsonProperty("TruckID", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string TruckID { get; set; }

        [JsonProperty("TruckKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int TruckKey { get; set; }

        [JsonProperty("WeightCapacity", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? WeightCapacity { get; set; }
    }
}
