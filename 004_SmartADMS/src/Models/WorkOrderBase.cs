using System;
using System.Collections.Generic;

namespace com.alvitra.SmartADMS
{
    public class WorkOrderBase : IBusinessEntity
    {
        public WorkOrderBase()
        {
            WorkOrderBaseKey = 0;
            FieldID = "";
            ID1 = "";
            ID2 = "";
            UDF1 = "";
            UDF2 = "";
            UDF3 = "";
            Street = "";
            City = "";
            State = "";
            Zip = "";
            County = "";
            Latitude = null;
            Longitude = null;
            Comment = "";
            Status = "";
            ContractorKey = null;
            ContractorName = "";
            OwnerName = "";
            OwnerPhone = "";
            TreeCount = null;
            Details = new List<WorkOrderDetail>();
            Synced = false;
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public int WorkOrderBaseKey { get; set; }
        public string FieldID { get; set; }
        public string ID1 { get; set; }
        public string ID2 { get; set; }
        public string UDF1 { get; set; }
        public string UDF2 { get; set; }
        public string UDF3 { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string County { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public string Comment { get; set; }
        public string Status { get; set; }
        public int? ContractorKey { get; set; }
        public string ContractorName { get; set; }
        public string OwnerName { get; set; }
        public string OwnerPhone { get; set; }
        public int? TreeCount { get; set; }
        [SQLite.Ignore]
        public List<WorkOrderDetail> Details { get; set; }
        public bool Synced { get; set; }

        public override string ToString()
        {
            return WorkOrderBaseKey + " " + ID1 + " " + Status;
        }
    }
}
