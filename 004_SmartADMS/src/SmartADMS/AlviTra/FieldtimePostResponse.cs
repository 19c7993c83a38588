/*
 * Models a reply that holds only the serverResponse object under the lowercase key. FromJson and
 * ToJson use the same AlviTra.Converter.Settings, and a null status is omitted on output.
 */
using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class FieldtimePostResponse
    {
        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static FieldtimePostResponse FromJson(string json) => JsonConvert.DeserializeObject<FieldtimePostResponse>(json, AlviTra.Converter.Settings);
    }

    public static class FieldtimePostResponseExtentions
    {
        public static string ToJson(this FieldtimePostResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
