/*
 * Personnel is a SQLite-mapped person row. It holds a name, a PersonnelKey, a nullable
 * PersonnelID, and a photo with its thumbnail, EXIF orientation and size. PersonnelImageResponse
 * carries one image with a found flag and a status. PersonnelResponse carries a list of Personnel
 * rows with a status. Each constructor fills its members so they start non-null.
 */
using System.Collections.Generic;

namespace com.alvitra.SmartADMS
{
    public class Personnel : IBusinessEntity
    {
        public Personnel()
        {
            Name = "";
            PersonnelKey = 0;
            // PersonnelID may be null while PersonnelKey is an int that starts at 0, so the two
            // fields are not interchangeable.
            PersonnelID = null;
            // Image buffers start as empty arrays rather than null. ImageFound stays false until
            // an image is assigned.
            ImageData = new byte[0];
            ImageFound = false;
            ExifOrientation = 0;
            ImageWidth = 0;
            ImageHeight = 0;
            ImageThumbnailData = new byte[0];
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public string Name { get; set; }
        public int PersonnelKey { get; set; }
        public int? PersonnelID { get; set; }


        public byte[] ImageData { get; set; }
        public bool ImageFound { get; set; }
        public int ExifOrientation { get; set; }
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
        public byte[] ImageThumbnailData { get; set; }
    }
    /// <summary>
    /// An empty byte array and a false ImageFound together describe "no image", and Response holds
    /// the call status.
    /// </summary>
    public class PersonnelImageResponse
    {
        public PersonnelImageResponse()
        {
            this.ImageData = new byte[0];
            this.ImageFound = false;
            this.Response = new ServiceResponse();
        }
        public byte[] ImageData { get; set; }
        public bool ImageFound { get; set; }
        public ServiceResponse Response { get; set; }
    }
    /// <summary>
    /// The list starts empty, so a result with no people still enumerates safely.
    /// </summary>
    public class PersonnelResponse
    {
        public PersonnelResponse()
        {
            this.Personnel = new List<Personnel>();
            this.Response = new ServiceResponse();
        }
        public List<Personnel> Personnel { get; set; }
        public ServiceResponse Response { get; set; }
    }
}
