/*
 * Models a reply holding just the serverResponse object, which is omitted on output when null.
 * Both FromJson and the ToJson extension use AlviTra.Converter.Settings.
 */
using Newtonsoft.Json;
using System;


namespace AlviTra
{
    public class WorkordersWorkOrderBaseKeyStatusPutResponse
    {
        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static WorkordersWorkOrderBaseKeyStatusPutResponse FromJson(string json) => JsonConvert.DeserializeObject<WorkordersWorkOrderBaseKeyStatusPutResponse>(json, AlviTra.Converter.Settings);
    }

    public static class WorkordersWorkOrderBaseKeyStatusPutResponseExtentions
    {
        public static string ToJson(this WorkordersWorkOrderBaseKeyStatusPutResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
