using System.Collections.Generic;

namespace com.alvitra.SmartADMS
{
    public class ADMSDeviceInfo
    {
        public ADMSDeviceInfo()
        {
            this.Projects = new List<ProjectInfo>();
            this.Materials = new List<MaterialInfo>();
            this.Disposals = new List<DisposalInfo>();
            this.DeviceType = "";
            this.CreateWorkOrders = false;
            this.DeviceRole = "";
            this.ID1Label = "";
            this.ID2Label = "";
            this.BaseUDF1Label = "";
            this.BaseUDF2Label = "";
            this.BaseUDF3Label = "";
            this.TrackDevice = false;
            this.DisableTicketing = false;
            this.Response = new ServiceResponse();
        }
        public List<ProjectInfo> Projects { get; set; }
        public List<MaterialInfo> Materials { get; set; }
        public List<DisposalInfo> Disposals { get; set; }
        public string DeviceType { get; set; }
        public bool CreateWorkOrders { get; set; }
        public string DeviceRole { get; set; }
        public string ID1Label { get; set; }
        public string ID2Label { get; set; }
        public string BaseUDF1Label { get; set; }
        public string BaseUDF2Label { get; set; }
        public string BaseUDF3Label { get; set; }
        public bool TrackDevice { get; set; }
        public bool DisableTicketing { get; set; }
        public ServiceResponse Response { get; set; }
    }
}
