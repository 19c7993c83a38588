/*
 * Holds an integer result and the serverResponse status, converted in both directions through
 * AlviTra.Converter.Settings.
 */
using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class TreeticketsPostResponse
    {
        /// <summary>
        /// This int has no DefaultValueHandling. A missing key deserializes to 0, and whether a 0
        /// result is written depends on Converter.Settings.
        /// </summary>
        [JsonProperty("TreeticketsPostOKResponse")]
        public int TreeticketsPostOKResponse { get; set; }

        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static TreeticketsPostResponse FromJson(string json) => JsonConvert.DeserializeObject<TreeticketsPostResponse>(json, AlviTra.Converter.Settings);
    }

    public static class TreeticketsPostResponseExtentions
    {
        public static string ToJson(this TreeticketsPostResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
