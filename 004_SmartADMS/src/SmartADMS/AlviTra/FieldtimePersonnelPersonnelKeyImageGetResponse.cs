/*
 * Wraps one person's image, as an Image object holding string data, next to the serverResponse
 * status. Both directions of conversion go through AlviTra.Converter.Settings.
 */
using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class FieldtimePersonnelPersonnelKeyImageGetResponse
    {
        /// <summary>
        /// Unlike serverResponse, this property has no DefaultValueHandling, so a null Image is
        /// handled however Converter.Settings says.
        /// </summary>
        [JsonProperty("FieldtimePersonnelPersonnelKeyImageGetOKResponse")]
        public Image FieldtimePersonnelPersonnelKeyImageGetOKResponse { get; set; }

        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static FieldtimePersonnelPersonnelKeyImageGetResponse FromJson(string json) => JsonConvert.DeserializeObject<FieldtimePersonnelPersonnelKeyImageGetResponse>(json, AlviTra.Converter.Settings);
    }

    public static class FieldtimePersonnelPersonnelKeyImageGetResponseExtentions
    {
        public static string ToJson(this FieldtimePersonnelPersonnelKeyImageGetResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
