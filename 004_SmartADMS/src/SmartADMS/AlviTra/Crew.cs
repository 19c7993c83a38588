/*
 * Identifies a crew by key, ID and name and links it to a contractor through ContractorKey.
 * DefaultValueHandling.Ignore drops zero keys and null strings from the serialized output.
 */
using Newtonsoft.Json;

namespace AlviTra
{
    public class Crew
    {
        [JsonProperty("ContractorKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int ContractorKey { get; set; }

        [JsonProperty("CrewKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int CrewKey { get; set; }

        [JsonProperty("CrewID", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string CrewID { get; set; }

        [JsonProperty("CrewName", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string CrewName { get; set; }
    }
}
