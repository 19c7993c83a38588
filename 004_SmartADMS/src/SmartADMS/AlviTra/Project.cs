/*
 * Describes a project: its key, project and customer names, requirement flags, load ticket type,
 * truck validation setting and whether quantity is suppressed.
 */
using Newtonsoft.Json;

namespace AlviTra
{
    public class Project
    {
        [JsonProperty("ProjectKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int ProjectKey { get; set; }

        [JsonProperty("ProjectName", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ProjectName { get; set; }

        [JsonProperty("CustomerName", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string CustomerName { get; set; }

        /// <summary>
        /// RequireROE and RequireWorkOrder are nullable, so false is written and only null is
        /// omitted, which gives three states. SuppressQuantity is a plain bool and is omitted when
        /// false.
        /// </summary>
        [JsonProperty("RequireROE", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? RequireROE { get; set; }

        [JsonProperty("RequireWorkOrder", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? RequireWorkOrder { get; set; }

        [JsonProperty("LoadTicketType", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string LoadTicketType { get; set; }

        [JsonProperty("TruckValidation", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string TruckValidation { get; set; }

        [JsonProperty("SuppressQuantity", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool SuppressQuantity { get; set; }
    }
}
