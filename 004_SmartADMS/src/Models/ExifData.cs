using System;
using System.Text;

namespace com.alvitra.SmartADMS
{
    public class ExifData : IBusinessEntity
    {
        public ExifData()
        {
            Latitude = 0;
            // The stored Ref strings are separate values. GetLatitudeRef and GetLongitudeRef
            // ignore them and read the coordinate's sign.
            LatitudeRef = "N";
            Longitude = 0;
            LongitudeRef = "E";
            Orientation = 0;
            // Tick zero, so GetGPSTimestamp returns "0" until a time is set.
            GPSDateTime = new DateTime(0);
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public double Latitude { get; set; }
        public string LatitudeRef { get; set; }
        public double Longitude { get; set; }
        public string LongitudeRef { get; set; }
        public double Altitude { get; set; }
        public string AltitudeRef { get; set; }
        public int Orientation { get; set; }
        public DateTime GPSDateTime { get; set; }

        public string GetGPSTimestamp()
        {
            // Ticks are 100-nanosecond units counted from DateTime.MinValue.
            return GPSDateTime.Ticks.ToString();
        }

        public string GetLatitude() => GetDMS(Latitude);

        public string GetLatitudeRef()
        {
            // Zero counts as north.
            if (Latitude < 0)
            {
                return "S";
            }

            return "N";
        }

        public string GetLongitude() => GetDMS(Longitude);

        public string GetLongitudeRef()
        {
            // Zero counts as east.
            if (Longitude < 0)
            {
                return "W";
            }

            return "E";
        }

        public string GetOrientation() => Orientation.ToString();

        /// <summary>
        /// The sign is dropped, so the hemisphere must come from the Ref getters. Example: 12.5
        /// gives "12/1,30/1,0/1000," with a trailing comma. Seconds are truncated to whole
        /// thousandths.
        /// </summary>
        public static string GetDMS(double gpscoord)
        {
            var dms = new StringBuilder(20);
            gpscoord = Math.Abs(gpscoord);

            // You multiply the decimal part of the degrees by 60 to calculate minutes.
            var degrees = (int)gpscoord;
            gpscoord *= 60;
            gpscoord -= (degrees * 60.0d);

            // You then multiply the decimal part of the minutes by 60 to calculate seconds.
            var minutes = (int)gpscoord;
            gpscoord *= 60;
            gpscoord -= (minutes * 60.0d);

            // After you determine the seconds, you multiply the decimal portion by 1,000.
            //      You use this to cancel the denominator in each value.
            var seconds = (int)(gpscoord * 1000.0d);

            dms.Length = 0;
            dms.AppendFormat("{0}/1,", degrees);
            dms.AppendFormat("{0}/1,", minutes);
            dms.AppendFormat("{0}/1000,", seconds);

            return dms.ToString();
        }
    }
}
