/*
 * Carries a personnel list with the serverResponse status block. FromJson reads it and ToJson
 * writes it under AlviTra.Converter.Settings.
 */
using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class FieldtimePersonnelGetResponse
    {
        /// <summary>
        /// If the JSON omits this key the array stays null; an empty JSON array yields a
        /// zero-length array instead.
        /// </summary>
        [JsonProperty("FieldtimePersonnelGetOKResponse")]
        public Personnel[] FieldtimePersonnelGetOKResponse { get; set; }

        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static FieldtimePersonnelGetResponse FromJson(string json) => JsonConvert.DeserializeObject<FieldtimePersonnelGetResponse>(json, AlviTra.Converter.Settings);
    }

    public static class FieldtimePersonnelGetResponseExtentions
    {
        public static string ToJson(this FieldtimePersonnelGetResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
