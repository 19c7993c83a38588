/*
 * Pairs a contractor key with its name; a key of 0 or a null name is left out when serialized.
 */
using Newtonsoft.Json;

namespace AlviTra
{
    public class Contractor
    {
        [JsonProperty("ContractorKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int ContractorKey { get; set; }

        [JsonProperty("ContractorName", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ContractorName { get; set; }
    }
}
