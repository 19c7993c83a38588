/*
 * Carries work orders as WorkOrderBase entries, the same element type the hauling response uses,
 * together with the serverResponse status. Reading and writing go through
 * AlviTra.Converter.Settings.
 */
using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class WorkordersCuttingGetResponse
    {
        /// <summary>
        /// Null when the key is absent, so a missing list and an empty one differ.
        /// </summary>
        [JsonProperty("WorkordersCuttingGetOKResponse")]
        public WorkOrderBase[] WorkordersCuttingGetOKResponse { get; set; }

        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static WorkordersCuttingGetResponse FromJson(string json) => JsonConvert.DeserializeObject<WorkordersCuttingGetResponse>(json, AlviTra.Converter.Settings);
    }

    public static class WorkordersCuttingGetResponseExtentions
    {
        public static string ToJson(this WorkordersCuttingGetResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
