/*
 * Carries a list of Equipment entries alongside the serverResponse status, converted both ways
 * through the shared AlviTra.Converter.Settings.
 */
using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class FieldtimeEquipmentGetResponse
    {
        /// <summary>
        /// When the JSON lacks this key the array stays null rather than empty, so a missing list
        /// and an empty one differ.
        /// </summary>
        [JsonProperty("FieldtimeEquipmentGetOKResponse")]
        public Equipment[] FieldtimeEquipmentGetOKResponse { get; set; }

        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static FieldtimeEquipmentGetResponse FromJson(string json) => JsonConvert.DeserializeObject<FieldtimeEquipmentGetResponse>(json, AlviTra.Converter.Settings);
    }

    public static class FieldtimeEquipmentGetResponseExtentions
    {
        public static string ToJson(this FieldtimeEquipmentGetResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
