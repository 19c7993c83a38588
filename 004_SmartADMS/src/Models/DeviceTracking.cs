/*
 * DeviceTracking is a SQLite-mapped location sample with a timestamp, type code, coordinates,
 * optional crew key and UTC offset. Its Synced flag starts false, which marks a new row as not yet
 * synced.
 */
using System;

namespace com.alvitra.SmartADMS
{
    public class DeviceTracking : IBusinessEntity
    {
        public DeviceTracking()
        {
            // new DateTime() is DateTime.MinValue, so a sample keeps that placeholder time until a
            // caller sets a real one.
            TrackingTimestamp = new DateTime();
            TrackingType = "T";
            Latitude = 0;
            Longitude = 0;
            // Null rather than zero, so a sample can be stored without any crew attached.
            TreeCrewKey = null;
            UTCOffset = 0;
            Synced = false;
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public DateTime TrackingTimestamp { get; set; }
        public string TrackingType { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public int? TreeCrewKey { get; set; }
        public int UTCOffset { get; set; }
        public bool Synced { get; set; }
    }
}
