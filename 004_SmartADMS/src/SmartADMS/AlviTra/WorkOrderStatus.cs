using Newtonsoft.Json;

namespace AlviTra
{
    public class WorkOrderStatus
    {
        [JsonProperty("Status", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Status { get; set; }

        [JsonProperty("Comment", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Comment { get; set; }
    }
}
