/*
 * Holds image content as a string, omitted from output when null.
 */
using Newtonsoft.Json;
namespace AlviTra
{
    public class Image
    {
        [JsonProperty("ImageData", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ImageData { get; set; }
    }
}
