using System;

namespace com.alvitra.SmartADMS
{
    public class WorkOrderDetail : IBusinessEntity
    {
        public WorkOrderDetail()
        {
            WorkOrderBaseKey = 0;
            DetailKey = 0;
            Height = null;
            TreeID = "";
            Species = "";
            SizeQty = null;
            DBHGroup = "";
            Note = "";
            InspectionStatus = "";
            UDF1 = "";
            UDF2 = "";
            UDF3 = "";
            Latitude = null;
            Longitude = null;
            CutDate = null;
            Synced = false;
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public int WorkOrderBaseKey { get; set; }
        public int DetailKey { get; set; }
        public decimal? Height { get; set; }
        public string TreeID { get; set; }
        public string Species { get; set; }
        public decimal? SizeQty { get; set; }
        public string DBHGroup { get; set; }
        public string Note { get; set; }
        public string InspectionStatus { get; set; }
        public string UDF1 { get; set; }
        public string UDF2 { get; set; }
        public string UDF3 { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public DateTime? CutDate { get; set; }
        public bool Synced { get; set; }
    }
}
