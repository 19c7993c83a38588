/*
 * Models a reply carrying only the serverResponse status block. FromJson parses the server's JSON
 * and ToJson writes it back, both through AlviTra.Converter.Settings.
 */
using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class WorkordersWorkOrderBaseKeyImagePostResponse
    {
        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static WorkordersWorkOrderBaseKeyImagePostResponse FromJson(string json) => JsonConvert.DeserializeObject<WorkordersWorkOrderBaseKeyImagePostResponse>(json, AlviTra.Converter.Settings);
    }

    public static class WorkordersWorkOrderBaseKeyImagePostResponseExtentions
    {
        public static string ToJson(this WorkordersWorkOrderBaseKeyImagePostResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
