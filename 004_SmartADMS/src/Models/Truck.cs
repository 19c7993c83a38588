/*
 * Truck is a SQLite-mapped truck row. It holds identifiers, contractor, capacities, load limit,
 * magstripe ID, tare weight, and an image with its thumbnail, EXIF orientation and size.
 * TruckImageResponse carries one image with a found flag and a status. TrucksResponse carries a
 * list of trucks with a status. Nullable numbers let each capacity or ID be left unknown.
 */
using System;
using System.Collections.Generic;

namespace com.alvitra.SmartADMS
{
    public class Truck : IBusinessEntity
     {
        public Truck()
        {
            // AutoIDNum, CYCapacity and WeightCapacity start null, but LoadLimit, MagstripeID and
            // TareWeight start at zero, so zero and unknown are different states here.
            AutoIDNum = null;
            CYCapacity = null;
            LicenseNum = "";
            LoadLimit = 0;
            MagstripeID = 0;
            // Sets TareWeight to zero through a local decimal. The result is the same as assigning
            // 0 directly.
            decimal d; d=0;TareWeight = d;
            TruckID = "";
            // ContractorKey and ContractorName are not set here, so they start as 0 and null.
            TruckKey = 0;
            WeightCapacity = null;
            // Image buffers begin as empty arrays, not null, and ImageFound is false until a
            // picture is attached.
            ImageData = new byte[0];
            ImageFound = false;
            ExifOrientation = 0;
            ImageWidth = 0;
            ImageHeight = 0;
            ImageThumbnailData = new byte[0];
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public int? AutoIDNum { get; set; }
        public int ContractorKey { get; set; }
        public string ContractorName { get; set; }
        public decimal? CYCapacity { get; set; }
        public string LicenseNum { get; set; }
        public decimal? LoadLimit { get; set; }
        public Nullable<int> MagstripeID { get; set; }
        public decimal? TareWeight { get; set; }
        public string TruckID { get; set; }
        public int TruckKey { get; set; }
        public decimal? WeightCapacity { get; set; }
        public byte[] ImageData { get; set; }
        public bool ImageFound { get; set; }
        public int ExifOrientation { get; set; }
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
        public byte[] ImageThumbnailData { get; set; }
    }

    /// <summary>
    /// An empty ImageData with ImageFound false means no picture was returned, and Response holds
    /// the call status.
    /// </summary>
    public class TruckImageResponse
    {
        public TruckImageResponse()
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
    /// Trucks and Response both start non-null, so an empty result can be enumerated directly.
    /// </summary>
    public class TrucksResponse
    {
        public TrucksResponse()
        {
            this.Trucks = new List<Truck>();
            this.Response = new ServiceResponse();
        }
        public List<Truck> Trucks { get; set; }
        public ServiceResponse Response { get; set; }
    }
}
