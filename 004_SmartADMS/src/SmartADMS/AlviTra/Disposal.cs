/*
 * A disposal location with a key, a name and optional coordinates.
 */
using Newtonsoft.Json;

namespace AlviTra
{
    public class Disposal
    {
        [JsonProperty("LocationKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int LocationKey { get; set; }

        [JsonProperty("LocationName", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string LocationName { get; set; }

        /// <summary>
        /// Latitude and Longitude are nullable, so a coordinate of 0 is still written and only null
        /// is omitted. This differs from LocationKey, where 0 is dropped.
        /// </summary>
        [JsonProperty("Latitude", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? Latitude { get; set; }

        [JsonProperty("Longitude", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? Longitude { get; set; }
    }
}
