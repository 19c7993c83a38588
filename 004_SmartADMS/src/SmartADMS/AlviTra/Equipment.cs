using Newtonsoft.Json;

namespace AlviTra
{
    public class Equipment
    {
        [JsonProperty("EquipmentID", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string EquipmentID { get; set; }

        [JsonProperty("EquipmentKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int EquipmentKey { get; set; }

        [JsonProperty("ImageData", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ImageData { get; set; }
    }
}
