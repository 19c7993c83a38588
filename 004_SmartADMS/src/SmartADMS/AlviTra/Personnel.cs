using Newtonsoft.Json;

namespace AlviTra
{
    public class Personnel
    {
        [JsonProperty("Name", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Name { get; set; }

        [JsonProperty("PersonnelID", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? PersonnelID { get; set; }

        [JsonProperty("PersonnelKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int PersonnelKey { get; set; }

        [JsonProperty("ImageData", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ImageData { get; set; }
    }
}
