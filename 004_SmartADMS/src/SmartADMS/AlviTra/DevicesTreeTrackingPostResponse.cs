/*
 * Models a reply as just the serverResponse object, mapped to the lowercase JSON key. FromJson
 * parses it and ToJson writes it, both through AlviTra.Converter.Settings.
 */
using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class DevicesTreeTrackingPostResponse
    {
        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static DevicesTreeTrackingPostResponse FromJson(string json) => JsonConvert.DeserializeObject<DevicesTreeTrackingPostResponse>(json, AlviTra.Converter.Settings);
    }

    public static class DevicesTreeTrackingPostResponseExtentions
    {
        public static string ToJson(this DevicesTreeTrackingPostResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
