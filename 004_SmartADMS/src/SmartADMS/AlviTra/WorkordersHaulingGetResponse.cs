/*
 * Holds work orders as an array of WorkOrderBase, the type the cutting response also uses,
 * alongside the serverResponse status. FromJson and ToJson use AlviTra.Converter.Settings.
 */
using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class WorkordersHaulingGetResponse
    {
        /// <summary>
        /// This key has no DefaultValueHandling, so whether a null array is written depends on
        /// Converter.Settings. An absent key leaves it null.
        /// </summary>
        [JsonProperty("WorkordersHaulingGetOKResponse")]
        public WorkOrderBase[] WorkordersHaulingGetOKResponse { get; set; }

        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static WorkordersHaulingGetResponse FromJson(string json) => JsonConvert.DeserializeObject<WorkordersHaulingGetResponse>(json, AlviTra.Converter.Settings);
    }

    public static class WorkordersHaulingGetResponseExtentions
    {
        public static string ToJson(this WorkordersHaulingGetResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
