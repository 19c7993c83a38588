/*
 * Equipment is a SQLite-mapped row holding an equipment key and ID, plus an image, its thumbnail,
 * its EXIF orientation and its pixel size. EquipmentImageResponse carries one image with a found
 * flag and a status. EquipmentResponse carries a list of Equipment rows with a status.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace com.alvitra.SmartADMS
{
    public class Equipment : IBusinessEntity
    {
        public Equipment()
        {
            EquipmentKey = 0;
            EquipmentID = "";
            // Both image buffers start as zero-length arrays rather than null, so a Length check
            // works before any image is loaded. ImageFound stays false until an image is actually
            // set.
            ImageData = new byte[0];
            ImageFound = false;
            ExifOrientation = 0;
            ImageWidth = 0;
            ImageHeight = 0;
            ImageThumbnailData = new byte[0];
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public int EquipmentKey { get; set; }
        public string EquipmentID { get; set; }


        public byte[] ImageData { get; set; }
        public bool ImageFound { get; set; }
        public int ExifOrientation { get; set; }
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
        public byte[] ImageThumbnailData { get; set; }

    }
    /// <summary>
    /// The constructor sets an empty byte array, a false ImageFound and a fresh ServiceResponse, so
    /// a caller can read all three even when no image came back.
    /// </summary>
    public class EquipmentImageResponse
    {
        public EquipmentImageResponse()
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
    /// The list and the status both start non-null, so an empty result can be walked without a null
    /// check.
    /// </summary>
    public class EquipmentResponse
    {
        public EquipmentResponse()
        {
            this.Equipment = new List<Equipment>();
            this.Response = new ServiceResponse();
        }
        public List<Equipment> Equipment { get; set; }
        public ServiceResponse Response { get; set; }
    }
}
