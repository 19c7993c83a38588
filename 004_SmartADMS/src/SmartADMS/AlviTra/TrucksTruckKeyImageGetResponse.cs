/*
 * Models a reply whose image comes back as a plain string rather than an Image object, plus the
 * serverResponse status. Conversion in both directions uses AlviTra.Converter.Settings.
 */
using Newtonsoft.Json;
using System;


namespace AlviTra
{
    public class TrucksTruckKeyImageGetResponse
    {
        /// <summary>
        /// With no DefaultValueHandling, whether a null string here is written depends on
        /// Converter.Settings.
        /// </summary>
        [JsonProperty("TrucksTruckKeyImageGetOKResponse")]
        public string TrucksTruckKeyImageGetOKResponse { get; set; }

        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static TrucksTruckKeyImageGetResponse FromJson(string json) => JsonConvert.DeserializeObject<TrucksTruckKeyImageGetResponse>(json, AlviTra.Converter.Settings);
    }

    public static class TrucksTruckKeyImageGetResponseExtentions
    {
        public static string ToJson(this TrucksTruckKeyImageGetResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
