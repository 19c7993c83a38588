/*
 * Wraps a server reply that holds only the serverResponse object. FromJson and the ToJson
 * extension both use AlviTra.Converter.Settings, so reading and writing follow the same rules.
 */
using Newtonsoft.Json;
using System;


namespace AlviTra
{
    public class DevicesAdmsTrackingPostResponse
    {
        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static DevicesAdmsTrackingPostResponse FromJson(string json) => JsonConvert.DeserializeObject<DevicesAdmsTrackingPostResponse>(json, AlviTra.Converter.Settings);
    }

    public static class DevicesAdmsTrackingPostResponseExtentions
    {
        public static string ToJson(this DevicesAdmsTrackingPostResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
