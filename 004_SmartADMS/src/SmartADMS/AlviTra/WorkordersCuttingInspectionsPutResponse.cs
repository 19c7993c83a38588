/*
 * Models a reply that holds only the serverResponse object under the lowercase JSON key. FromJson
 * and the ToJson extension share AlviTra.Converter.Settings, so both directions match.
 */
using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class WorkordersCuttingInspectionsPutResponse
    {
        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static WorkordersCuttingInspectionsPutResponse FromJson(string json) => JsonConvert.DeserializeObject<WorkordersCuttingInspectionsPutResponse>(json, AlviTra.Converter.Settings);
    }

    public static class WorkordersCuttingInspectionsPutResponseExtentions
    {
        public static string ToJson(this WorkordersCuttingInspectionsPutResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
