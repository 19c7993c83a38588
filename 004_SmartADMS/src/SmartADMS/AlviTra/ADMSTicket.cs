/*
 * Holds one load ticket for sending as JSON: project, material and truck, quantity, load and
 * unload times and coordinates, weights, work order, disposal site, contractor, and attached PDF
 * and image data. Nullable members can tell "not given" (null, omitted) apart from zero. The
 * non-nullable keys and NetQuantity are omitted whenever they equal their default.
 */
using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public class ADMSTicket
    {
        /// <summary>
        /// ProjectKey is a plain int, so a value of 0 is dropped from the output. A receiver cannot
        /// tell it apart from a missing key, and the same holds for MaterialKey.
        /// </summary>
        [JsonProperty("ProjectKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int ProjectKey { get; set; }

        [JsonProperty("FieldID", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string FieldID { get; set; }

        [JsonProperty("TruckID", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string TruckID { get; set; }

        [JsonProperty("MaterialKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int MaterialKey { get; set; }

        /// <summary>
        /// As a plain decimal, a NetQuantity of 0 is omitted. PercentFull is nullable, so
        /// PercentFull = 0m appears as "PercentFull": 0 and is dropped only when null.
        /// </summary>
        [JsonProperty("NetQuantity", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal NetQuantity { get; set; }

        [JsonProperty("PercentFull", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? PercentFull { get; set; }

        [JsonProperty("LoadDateTime", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime? LoadDateTime { get; set; }

        [JsonProperty("LoadLongitude", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? LoadLongitude { get; set; }

        [JsonProperty("LoadLatitude", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? LoadLatitude { get; set; }

        [JsonProperty("UnloadDateTime", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime? UnloadDateTime { get; set; }

        [JsonProperty("UnloadLongitude", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? UnloadLongitude { get; set; }

        [JsonProperty("UnloadLatitude", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? UnloadLatitude { get; set; }

        /// <summary>
        /// UTCOffset is nullable, so an offset of 0 is still written and only null omits it.
        /// </summary>
        [JsonProperty("UTCOffset", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? UTCOffset { get; set; }

        [JsonProperty("ROE", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? ROE { get; set; }

        [JsonProperty("WorkOrderBaseKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? WorkOrderBaseKey { get; set; }

        [JsonProperty("LoadedBy", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string LoadedBy { get; set; }

        [JsonProperty("DisposalLocationKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? DisposalLocationKey { get; set; }

        [JsonProperty("GrossWeight", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? GrossWeight { get; set; }

        [JsonProperty("TareWeight", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? TareWeight { get; set; }

        [JsonProperty("ContractorKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? ContractorKey { get; set; }

        /// <summary>
        /// PDFData and each Image carry their content as strings inside the same JSON document as
        /// the ticket fields.
        /// </summary>
        [JsonProperty("PDFData", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string PDFData { get; set; }

        [JsonProperty("Images", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Image[] Images { get; set; }
    }
}
