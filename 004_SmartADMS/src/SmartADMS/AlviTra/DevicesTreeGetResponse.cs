/*
 * Holds a TreeDevice payload together with the serverResponse status block. FromJson parses it and
 * ToJson writes it back, both through AlviTra.Converter.Settings.
 */
using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class DevicesTreeGetResponse
    {
        /// <summary>
        /// This key has no DefaultValueHandling, so whether a null payload is written depends only
        /// on Converter.Settings.
        /// </summary>
        [JsonProperty("DevicesTreeGetOKResponse")]
        public TreeDevice DevicesTreeGetOKResponse { get; set; }

        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static DevicesTreeGetResponse FromJson(string json) => JsonConvert.DeserializeObject<DevicesTreeGetResponse>(json, AlviTra.Converter.Settings);
    }

    public static class DevicesTreeGetResponseExtentions
    {
        public static string ToJson(this DevicesTreeGetResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
