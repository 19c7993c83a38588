/*
 * Models a reply that carries only the serverResponse object. FromJson and ToJson share
 * AlviTra.Converter.Settings, and a null serverResponse is left out when written.
 */
using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class DevicesTreePutResponse
    {
        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static DevicesTreePutResponse FromJson(string json) => JsonConvert.DeserializeObject<DevicesTreePutResponse>(json, AlviTra.Converter.Settings);
    }

    public static class DevicesTreePutResponseExtentions
    {
        public static string ToJson(this DevicesTreePutResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
