/*
 * FieldTime is a SQLite-mapped time entry. It holds a timestamp, a type code, coordinates,
 * optional crew, hours and personnel values, an equipment ID, a project key and a UTC offset.
 * Synced starts false for a new entry.
 */
using System;

namespace com.alvitra.SmartADMS
{
    public class FieldTime : IBusinessEntity
    {
        public FieldTime()
        {
            TimeStamp = new DateTime();
            // TimeType starts as "P". Any other code must be set by the caller.
            TimeType = "P";
            Latitude = 0;
            Longitude = 0;
            // CrewKey, Hours and PersonnelID are nullable and start null, so an entry can leave
            // them unset, unlike ProjectKey and UTCOffset, which start at zero.
            CrewKey = null;
            Hours = null;
            PersonnelID = null;
            EquipmentID = "";
            ProjectKey = 0;
            UTCOffset = 0;
            Synced = false;
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public DateTime TimeStamp { get; set; }
        public string TimeType { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public int? CrewKey { get; set; }
        public decimal? Hours { get; set; }
        public int? PersonnelID { get; set; }
        public string EquipmentID { get; set; }
        public int ProjectKey { get; set; }
        public int UTCOffset { get; set; }
        public bool Synced { get; set; }
    }
}
