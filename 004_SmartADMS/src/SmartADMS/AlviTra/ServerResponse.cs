using Newtonsoft.Json;

namespace AlviTra
{
    public class ServerResponse
    {
        [JsonProperty("Success", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool Success { get; set; }

        [JsonProperty("ReturnCode", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int ReturnCode { get; set; }

        [JsonProperty("Message", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Message { get; set; }
    }
}
