/*
 * FieldEventPhoto is a SQLite-mapped photo taken in the field. It holds the field ID, decimal
 * latitude, longitude, accuracy and compass direction, the image and its thumbnail, and the EXIF
 * orientation and size. Two flags, Synced and InLimbo, record where the photo stands.
 */
namespace com.alvitra.SmartADMS
{
    public class FieldEventPhoto : IBusinessEntity
    {
        public FieldEventPhoto()
        {
            FieldID = "";
            Latitude = 0;
            Longitude = 0;
            Accuracy = 0;
            CompassDirection = 0;
            // Zero-length arrays instead of null, so image code can check Length before any data
            // is attached.
            ImageData = new byte[0];
            // A new photo starts with Synced false and InLimbo true, and both flags are plain
            // settable properties.
            Synced = false;
            InLimbo = true;
            ExifOrientation = 0;
            ImageWidth = 0;
            ImageHeight = 0;
            ImageThumbnailData = new byte[0];
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public string FieldID { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public decimal Accuracy { get; set; }
        public decimal CompassDirection { get; set; }
        public byte[] ImageData { get; set; }
        public bool Synced { get; set; }
        public bool InLimbo { get; set; }
        public int ExifOrientation { get; set; }
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
        public byte[] ImageThumbnailData { get; set; }
    }
}
