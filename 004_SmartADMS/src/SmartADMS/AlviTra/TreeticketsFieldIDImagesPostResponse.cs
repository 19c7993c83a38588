/*
 * Models a reply that holds only the serverResponse object. FromJson parses it and the ToJson
 * extension writes it, both using AlviTra.Converter.Settings.
 */
using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class TreeticketsFieldIDImagesPostResponse
    {
        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static TreeticketsFieldIDImagesPostResponse FromJson(string json) => JsonConvert.DeserializeObject<TreeticketsFieldIDImagesPostResponse>(json, AlviTra.Converter.Settings);
    }

    public static class TreeticketsFieldIDImagesPostResponseExtentions
    {
        public static string ToJson(this TreeticketsFieldIDImagesPostResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
