/*
 * A material with a key, a name and a unit of measure. On serialization,
 * DefaultValueHandling.Ignore leaves out a key of 0 and any null strings.
 */
using Newtonsoft.Json;

namespace AlviTra
{
    public class Material
    {
        [JsonProperty("MaterialKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int MaterialKey { get; set; }

        [JsonProperty("MaterialName", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string MaterialName { get; set; }

        [JsonProperty("UnitOfMeasure", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string UnitOfMeasure { get; set; }
    }
}
