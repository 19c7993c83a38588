/*
 * Holds an array of Truck entries along with the serverResponse status; FromJson and ToJson both
 * apply AlviTra.Converter.Settings.
 */
using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class TrucksGetResponse
    {
        /// <summary>
        /// Stays null, not empty, when the JSON lacks this key.
        /// </summary>
        [JsonProperty("TrucksGetOKResponse")]
        public Truck[] TrucksGetOKResponse { get; set; }

        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static TrucksGetResponse FromJson(string json) => JsonConvert.DeserializeObject<TrucksGetResponse>(json, AlviTra.Converter.Settings);
    }

    public static class TrucksGetResponseExtentions
    {
        public static string ToJson(this TrucksGetResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
