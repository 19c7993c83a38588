/*
 * Holds one equipment item's image as an Image whose data is a string, plus the serverResponse
 * status. FromJson reads it and ToJson writes it, both with AlviTra.Converter.Settings.
 */
using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class FieldtimeEquipmentEquipmentKeyImageGetResponse
    {
        /// <summary>
        /// Unlike serverResponse, this key has no DefaultValueHandling, so whether a null Image is
        /// written depends on Converter.Settings alone.
        /// </summary>
        [JsonProperty("FieldtimeEquipmentEquipmentKeyImageGetOKResponse")]
        public Image FieldtimeEquipmentEquipmentKeyImageGetOKResponse { get; set; }

        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static FieldtimeEquipmentEquipmentKeyImageGetResponse FromJson(string json) => JsonConvert.DeserializeObject<FieldtimeEquipmentEquipmentKeyImageGetResponse>(json, AlviTra.Converter.Settings);
    }

    public static class FieldtimeEquipmentEquipmentKeyImageGetResponseExtentions
    {
        public static string ToJson(this FieldtimeEquipmentEquipmentKeyImageGetResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
