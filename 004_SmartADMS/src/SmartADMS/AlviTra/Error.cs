/*
 * An error code and message; a code of 0 or a null message is not written when serialized.
 */
using Newtonsoft.Json;

namespace AlviTra
{
    public class Error
    {
        [JsonProperty("ErrorCode", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int ErrorCode { get; set; }

        [JsonProperty("ErrorMessage", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ErrorMessage { get; set; }
    }
}
