/*
 * Holds one ticket record as a SQLite row, with its load and unload details, and renders it as
 * labeled text. The constructor gives strings empty values, the PDF bytes an empty array and
 * optional values null, so a new ticket can be shown before any field is set. getFieldID builds an
 * identifier from an operator ID and the UTC time but does not store it, and ToTicketString reads
 * the current property values into a fixed sequence of lines.
 */
using System;

namespace com.alvitra.SmartADMS
{
    public class ADMSTicket : IBusinessEntity
    {
        public ADMSTicket()
        {
            FieldID = "";
            ProjectKey = 0;
            ProjectName = "";
            ProjectCustomer = "";
            TruckID = "";
            MaterialKey = 0;
            Material = "";
            Tenant = "";
            UTCOffset = null;
            Scanned = false;
            Synced = false;
            TicketNumber = null;
            DisposalLocationKey = null;
            LoadDateTime = null;
            LoadLatitude = null;
            LoadLongitude = null;
            LoadedBy = "";
            MaterialKey = 0;
            NetQuantity = 0;
            PercentFull = null;
            ROE = null;
            UnloadDateTime = null;
            UnloadLatitude = null;
            UnloadLongitude = null;
            LoadTicketType = "";
            PdfData = new byte[0];
            ContractorKey = null;
            GrossWeight = null;
            TareWeight = null;
            WorkOrderBaseKey = 0;
        }

        /// <summary>
        /// ID stays 0 from construction, and with AutoIncrement the SQLite library assigns the row
        /// key when the ticket is inserted.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public int? TicketNumber { get; set; }
        public string FieldID { get; set; }
        public int ProjectKey { get; set; }
        public string ProjectName { get; set; }
        public string ProjectCustomer { get; set; }
        public string TruckID { get; set; }
        public string Material { get; set; }
        public int MaterialKey { get; set; }
        public string Tenant { get; set; }
        public int? UTCOffset { get; set; }
        public bool Scanned { get; set; }
        public bool Synced { get; set; }


        #region IncomingFields

        public int? DisposalLocationKey { get; set; }
        public DateTime? LoadDateTime { get; set; }
        public decimal? LoadLatitude { get; set; }
        public decimal? LoadLongitude { get; set; }
        public string LoadedBy { get; set; }
        public decimal NetQuantity { get; set; }
        public decimal? PercentFull { get; set; }
        public int? ROE { get; set; }
        public DateTime? UnloadDateTime { get; set; }
        public decimal? UnloadLatitude { get; set; }
        public decimal? UnloadLongitude { get; set; }
        public string LoadTicketType { get; set; }
        public byte[] PdfData { set; get; }
        public int? ContractorKey { get; set; }
        public decimal? GrossWeight { get; set; }
        public decimal? TareWeight { get; set; }
        public int WorkOrderBaseKey { get; set; }

        #endregion IncomingFields


        /// <summary>
        /// Returns the trimmed operator ID, a hyphen and the current UTC time as yyMMddHHmmss, so "
        /// OP7 " gives "OP7-" followed by twelve digits to the second; two calls in the same second
        /// for the same operator give equal IDs, a null OperatorID throws on Trim, and the result
        /// is not assigned to FieldID.
        /// </summary>
        public string getFieldID(string OperatorID)
        {
            return OperatorID.Trim() + "-" + string.Format("{0:yyMMddHHmmss}", DateTime.Now.ToUniversalTime());
        }

        /// <summary>
        /// Builds one "Label: value" line per field, each ending in Environment.NewLine; ID,
        /// Scanned, WorkOrderBaseKey and PdfData are left out, and a null nullable value leaves
        /// only the label.
        /// </summary>
        public string ToTicketString()
        {
            string s = "";
            s += "FieldID: " + FieldID + Environment.NewLine;
            s += "LoadTicketType: " + LoadTicketType + Environment.NewLine;
            s += "TicketNumber: " + (TicketNumber == null ? "" : string.Format("{0:0}", TicketNumber.Value)) + Environment.NewLine;
            s += "ProjectKey: " + ProjectKey + Environment.NewLine;
            s += "ProjectName: " + ProjectName + Environment.NewLine;
            s += "ProjectCustomer: " + ProjectCustomer + Environment.NewLine;
            // ContractorKey is concatenated directly, so a null key also prints as empty.
            s += "ContractorKey: " + ContractorKey + Environment.NewLine;
            s += "TruckID: " + TruckID + Environment.NewLine;
            s += "Material: " + Material + Environment.NewLine;
            s += "MaterialKey: " + MaterialKey + Environment.NewLine;
            s += "Tenant: " + Tenant + Environment.NewLine;
            s += "UTCOffset: " + (UTCOffset == null ? "" : string.Format("{0:0}", UTCOffset.Value)) + Environment.NewLine;
            s += "DisposalLocationKey: " + (DisposalLocationKey == null ? "" : string.Format("{0:0}", DisposalLocationKey.Value)) + Environment.NewLine;
            // Times are converted with ToLocalTime, which treats an Unspecified kind as UTC, and
            // are shown on a 12-hour clock with AM/PM.
            s += "LoadDateTime: " + (LoadDateTime == null ? "" : string.Format("{0:M/d/yyyy hh:mm:ss tt}", LoadDateTime.Value.ToLocalTime())) + Environment.NewLine;
            // The 00.00000 pattern pads to at least two integer digits and five decimals: 5.1
            // becomes 05.10000 and -90.0715 becomes -90.07150.
            s += "LoadLatitude: " + (LoadLatitude == null ? "" : string.Format("{0:00.00000}", LoadLatitude.Value)) + Environment.NewLine;
            s += "LoadLongitude: " + (LoadLongitude == null ? "" : string.Format("{0:00.00000}", LoadLongitude.Value)) + Environment.NewLine;
            s += "LoadedBy: " + LoadedBy + Environment.NewLine;
            s += "NetQuantity: " + NetQuantity + Environment.NewLine;
            // Weights and PercentFull are rounded to two decimals, while NetQuantity above uses
            // the decimal's default text.
            s += "GrossWeight: " + (GrossWeight == null ? "" : string.Format("{0:0.00}", GrossWeight.Value)) + Environment.NewLine;
            s += "TareWeight: " + (TareWeight == null ? "" : string.Format("{0:0.00}", TareWeight.Value)) + Environment.NewLine;
            s += "PercentFull: " + (PercentFull == null ? "" : string.Format("{0:0.00}", PercentFull.Value)) + Environment.NewLine;
            s += "ROE: " + (ROE == null ? "" : string.Format("{0:0}", ROE.Value)) + Environment.NewLine;
            s += "UnloadDateTime: " + (UnloadDateTime == null ? "" : string.Format("{0:M/d/yyyy hh:mm:ss tt}", UnloadDateTime.Value.ToLocalTime())) + Environment.NewLine;
            s += "UnloadLatitude: " + (UnloadLatitude == null ? "" : string.Format("{0:00.00000}", UnloadLatitude.Value)) + Environment.NewLine;
            s += "UnloadLongitude: " + (UnloadLongitude == null ? "" : string.Format("{0:00.00000}", UnloadLongitude.Value)) + Environment.NewLine;
            s += "Synced: " + Synced.ToString() + Environment.NewLine;
            return s;
        }
    }
}
