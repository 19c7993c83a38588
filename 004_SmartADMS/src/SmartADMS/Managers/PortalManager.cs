using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;

using AppEntities = com.alvitra.SmartADMS;

namespace com.alvitra.SmartADMS.Managers
{
    public static class PortalManager
    {
        public static async Task<ServiceResponse> UploadFieldTime(string tenantID,
                                                                    string tenantPIN,
                                                                    string operatorID,
                                                                    string operatorPIN,
                                                                    FieldTime fieldtime)
        {
            try
            {
                AlviTra.FieldTime info = new AlviTra.FieldTime();

                info.Latitude = fieldtime.Latitude;
                info.Longitude = fieldtime.Longitude;
                info.TimeStamp = fieldtime.TimeStamp;
                info.TimeType = fieldtime.TimeType;
                info.CrewKey = fieldtime.CrewKey;
                info.Hours = fieldtime.Hours;
                info.PersonnelID = fieldtime.PersonnelID;
                info.EquipmentID = fieldtime.EquipmentID;
                info.ProjectKey = fieldtime.ProjectKey;
                info.UTCOffset = fieldtime.UTCOffset;

                AlviTra.FieldtimePostResponse alvitraResponse;
                var cred = String.Concat(tenantID,
                                         "@",
                                         operatorID,
                                         ":",
                                         tenantPIN,
                                         "@",
                                         operatorPIN);
                var parameters = new AlviTra.FieldtimePostParameters { RestURL = Helpers.Settings.RestURL };
                parameters.Credentials = cred;
                parameters.fieldTime = info;

                alvitraResponse = await AlviTra.smarttrackmobilerest.FieldtimePostAsync(parameters);

                return new ServiceResponse(alvitraResponse.ServerResponse.Success,
                                           alvitraResponse.ServerResponse.ReturnCode,
                                           alvitraResponse.ServerResponse.Message);
            }
            catch(Exception e)
            {
                return new ServiceResponse(false, e.HResult, e.Message);
            }
        }

        public static async Task<PersonnelResponse> GetPersonnel(string tenantID,
                                                                    string tenantPIN,
                                                                    string operatorID,
                                                                    string operatorPIN)
        {
            try
            {
                AlviTra.FieldtimePersonnelGetResponse alvitraResponse;
                var cred = String.Concat(tenantID,
                                         "@",
                                         operatorID,
                                         ":",
                                         tenantPIN,
                                         "@",
                                         operatorPIN);
                var parameters = new AlviTra.FieldtimePersonnelGetParameters { RestURL = Helpers.Settings.RestURL };
                parameters.Credentials = cred;

                alvitraResponse = await AlviTra.smarttrackmobilerest.FieldtimePersonnelGetAsync(parameters);

                var response = new PersonnelResponse();
                response.Personnel = Convert_Array(alvitraResponse.FieldtimePersonnelGetOKResponse);
                response.Response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
                                                        alvitraResponse.ServerResponse.ReturnCode,
                                                        alvitraResponse.ServerResponse.Message);
                return response;
            }
            catch(Exception e)
            {
                var response = new PersonnelResponse();
                response.Response = new ServiceResponse(false, e.HResult, e.Message);
                return response;
            }
        }

        public static async Task<PersonnelImageResponse> GetPersonnelImage(string tenantID,
                                                                            string tenantPIN,
                                                                            string operatorID,
                                                                            string operatorPIN,
                                                                            int PersonnelKey)
        {
            try
            {
                AlviTra.FieldtimePersonnelPersonnelKeyImageGetResponse alvitraResponse;
                var cred = String.Concat(tenantID,
                                         "@",
                                         operatorID,
                                         ":",
                                         tenantPIN,
                                         "@",
                                         operatorPIN);
                var parameters = new AlviTra.FieldtimePersonnelPersonnelKeyImageGetParameters { RestURL = Helpers.Settings.RestURL };
                parameters.Credentials = cred;
                parameters.personnelKey = PersonnelKey;

                alvitraResponse = await AlviTra.smarttrackmobilerest.FieldtimePersonnelPersonnelKeyImageGetAsync(parameters);
                var response = new PersonnelImageResponse();
                if (alvitraResponse.FieldtimePersonnelPersonnelKeyImageGetOKResponse != null)
                {
                    response.ImageData = String.IsNullOrWhiteSpace(alvitraResponse.FieldtimePersonnelPersonnelKeyImageGetOKResponse.ImageData) ? new byte[0]{} : Convert.FromBase64String(alvitraResponse.FieldtimePersonnelPersonnelKeyImageGetOKResponse.ImageData);
                    response.ImageFound = String.IsNullOrWhiteSpace(alvitraResponse.FieldtimePersonnelPersonnelKeyImageGetOKResponse.ImageData) ? false : true;
                }
                else
                {
                    response.ImageData = new byte[0]{};
                    response.ImageFound = false;
                }
                if (alvitraResponse.ServerResponse.ReturnCode == -8)
                {
                    response.Response = new ServiceResponse(true, 0, string.Empty);
                }
                else
                {
                    response.Response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
                                                            alvitraResponse.ServerResponse.ReturnCode,
                                                            alvitraResponse.ServerResponse.Message);
                }
                return response;
            }
            catch(Exception e)
            {
                var response = new PersonnelImageResponse();
                response.Response = new ServiceResponse(false, e.HResult, e.Message);
                return response;
            }
        }

        public static async Task<EquipmentResponse> GetEquipment(string tenantID,
                                                                    string tenantPIN,
                                                                    string operatorID,
                                                                    string operatorPIN)
        {
            try
            {
                AlviTra.FieldtimeEquipmentGetResponse alvitraResponse;
                var cred = String.Concat(tenantID,
                                         "@",
                                         operatorID,
                                         ":",
                                         tenantPIN,
                                         "@",
                                         operatorPIN);
                var parameters = new AlviTra.FieldtimeEquipmentGetParameters { RestURL = Helpers.Settings.RestURL };
                parameters.Credentials = cred;

                alvitraResponse = await AlviTra.smarttrackmobilerest.FieldtimeEquipmentGetAsync(parameters);

                var response = new EquipmentResponse();
                response.Equipment = Convert_Array(alvitraResponse.FieldtimeEquipmentGetOKResponse);
                response.Response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
                                                        alvitraResponse.ServerResponse.ReturnCode,
                                                        alvitraResponse.ServerResponse.Message);
                return response;
            }
            catch(Exception e)
            {
                var response = new EquipmentResponse();
                response.Response = new ServiceResponse(false, e.HResult, e.Message);
                return response;
            }
        }

        public static async Task<EquipmentImageResponse> GetEquipmentImage(string tenantID,
                                                                            string tenantPIN,
                                                                            string operatorID,
                                                                            string operatorPIN,
                                                                            int EquipmentKey)
        {
            try
            {
                AlviTra.FieldtimeEquipmentEquipmentKeyImageGetResponse alvitraResponse;
                var cred = String.Concat(tenantID,
                                         "@",
                                         operatorID,
                                         ":",
                                         tenantPIN,
                                         "@",
                                         operatorPIN);
                var parameters = new AlviTra.FieldtimeEquipmentEquipmentKeyImageGetParameters { RestURL = Helpers.Settings.RestURL };
                parameters.Credentials = cred;
                parameters.equipmentKey = EquipmentKey;

                alvitraResponse = await AlviTra.smarttrackmobilerest.FieldtimeEquipmentEquipmentKeyImageGetAsync(parameters);
                var response = new EquipmentImageResponse();
                if (alvitraResponse.FieldtimeEquipmentEquipmentKeyImageGetOKResponse != null)
                {
                    response.ImageData = String.IsNullOrWhiteSpace(alvitraResponse.FieldtimeEquipmentEquipmentKeyImageGetOKResponse.ImageData) ? new byte[0]{} : Convert.FromBase64String(alvitraResponse.FieldtimeEquipmentEquipmentKeyImageGetOKResponse.ImageData);
                    response.ImageFound = String.IsNullOrWhiteSpace(alvitraResponse.FieldtimeEquipmentEquipmentKeyImageGetOKResponse.ImageData) ? false : true;
                }
                else
                {
                    response.ImageData = new byte[0]{};
                    response.ImageFound = false;
                }
                if (alvitraResponse.ServerResponse.ReturnCode == -8)
                {
                    response.Response = new ServiceResponse(true, 0, string.Empty);
                }
                else
                {
                    response.Response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
                                                            alvitraResponse.ServerResponse.ReturnCode,
                                                            alvitraResponse.ServerResponse.Message);
                }
                return response;
            }
            catch(Exception e)
            {
                var response = new EquipmentImageResponse();
                response.Response = new ServiceResponse(false, e.HResult, e.Message);
                return response;
            }
        }

        public static async Task<ServiceResponse> UploadDevice(string customerID,
                                                               string customerPIN,
                                                               string deviceID,
                                                               string devicePIN,
                                                               DeviceInfoDTO device)
        {
            try
            {
                AlviTra.HardwareInfo info = new AlviTra.HardwareInfo();
                info.HardwareType = device.DeviceGroup.Length > 15 ? device.DeviceGroup.Substring(0, 15) : device.DeviceGroup;
                info.AppVersion = device.AppVersion.Length > 10 ? device.AppVersion.Substring(0, 10) : device.AppVersion;
                info.HardwareID = device.DeviceID.Length > 50 ? device.DeviceID.Substring(0, 50) : device.DeviceID;
                info.OSVersion = device.OSVersion.Length > 15 ? device.OSVersion.Substring(0, 15) : device.OSVersion;
                info.Configuration = device.Configuration;

                var parameters = new AlviTra.DevicesAdmsPutParameters { RestURL = Helpers.Settings.RestURL };
                parameters.Credentials = String.Concat(customerID,
                                                       "@",
                                                       deviceID,
                                                       ":",
                                                       customerPIN,
                                                       "@",
                                                       devicePIN);
                parameters.hardwareInfo = info;

                AlviTra.DevicesAdmsPutResponse alvitraResponse = await AlviTra.smarttrackmobilerest.DevicesAdmsPutAsync(parameters);

                return new ServiceResponse(alvitraResponse.ServerResponse.Success,
                                           alvitraResponse.ServerResponse.ReturnCode,
                                           alvitraResponse.ServerResponse.Message);
            }
            catch(Exception e)
            {
                return new ServiceResponse(false, e.HResult, e.Message);
            }
        }

        public static async Task<ADMSDeviceInfo> GetADMSDeviceInfo(string tenantID,
                                                                    string tenantPIN,
                                                                    string operatorID,
                                                                    string operatorPIN)
        {
            try
            {
                AlviTra.DevicesAdmsGetResponse alvitraResponse;
                var cred = String.Concat(tenantID,
                                            "@",
                                            operatorID,
                                            ":",
                                            tenantPIN,
                                            "@",
                                            operatorPIN);
                var parameters = new AlviTra.DevicesAdmsGetParameters { RestURL = Helpers.Settings.RestURL };
                parameters.Credentials = cred;

                alvitraResponse = await AlviTra.smarttrackmobilerest.DevicesAdmsGetAsync(parameters);

                var response = new ADMSDeviceInfo();
                response.Projects = Convert_Array(alvitraResponse.DevicesAdmsGetOKResponse.Projects);
                response.Materials = Convert_Array(alvitraResponse.DevicesAdmsGetOKResponse.Materials);
                response.Disposals = Convert_Array(alvitraResponse.DevicesAdmsGetOKResponse.Disposals);

                response.DeviceType = alvitraResponse.DevicesAdmsGetOKResponse.DeviceType;
                response.CreateWorkOrders = alvitraResponse.DevicesAdmsGetOKResponse.CreateWorkOrders;
                response.DeviceRole = alvitraResponse.DevicesAdmsGetOKResponse.DeviceRole;
                response.ID1Label = alvitraResponse.DevicesAdmsGetOKResponse.ID1Label;
                response.ID2Label = alvitraResponse.DevicesAdmsGetOKResponse.ID2Label;
                response.BaseUDF1Label = alvitraResponse.DevicesAdmsGetOKResponse.BaseUDF1Label;
                response.BaseUDF2Label = alvitraResponse.DevicesAdmsGetOKResponse.BaseUDF2Label;
                response.BaseUDF3Label = alvitraResponse.DevicesAdmsGetOKResponse.BaseUDF3Label;
                response.TrackDevice = alvitraResponse.DevicesAdmsGetOKResponse.TrackDevice;
                response.DisableTicketing = alvitraResponse.DevicesAdmsGetOKResponse.DisableTicketing;


                response.Response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
                                                        alvitraResponse.ServerResponse.ReturnCode,
                                                        alvitraResponse.ServerResponse.Message);
                return response;
            }
            catch(Exception e)
            {
                var response = new ADMSDeviceInfo();
                response.Response = new ServiceResponse(false, e.HResult, e.Message);
                return response;
            }
        }

        public static async Task<TicketResponse> UploadADMSTicketV2(string tenantID, string tenantPIN, string operatorID, string operatorPIN, AppEntities.ADMSTicket ticketFromField)
        {
            try
            {
                AlviTra.ADMSTicket info = new AlviTra.ADMSTicket();
                info.DisposalLocationKey = ticketFromField.DisposalLocationKey;
                info.FieldID = ticketFromField.FieldID;
                info.LoadDateTime = ticketFromField.LoadDateTime;
                info.LoadedBy = ticketFromField.LoadedBy;
                info.LoadLatitude = ticketFromField.LoadLatitude;
                info.LoadLongitude = ticketFromField.LoadLongitude;
                info.MaterialKey = ticketFromField.MaterialKey;
                info.NetQuantity = ticketFromField.NetQuantity;
                info.PercentFull = ticketFromField.PercentFull;
                info.ProjectKey = ticketFromField.ProjectKey;
                info.ROE = ticketFromField.ROE;
                info.TruckID = ticketFromField.TruckID;
                info.UnloadDateTime = ticketFromField.UnloadDateTime;
                info.UnloadLatitude = ticketFromField.UnloadLatitude;
                info.UnloadLongitude = ticketFromField.UnloadLongitude;
                info.ContractorKey = ticketFromField.ContractorKey;
                info.GrossWeight = ticketFromField.GrossWeight;
                info.TareWeight = ticketFromField.TareWeight;
                info.UTCOffset = ticketFromField.UTCOffset;
                info.WorkOrderBaseKey = ticketFromField.WorkOrderBaseKey;
                Byte[] b = ticketFromField.PdfData;
                if (b != null && b.Length == 0)
                {
                    b = null;
                }
                else if (b != null && b.Length != 0)
                {
                    info.PDFData = Convert.ToBase64String(b);
                }
                else
                {
                    info.PDFData = null;
                }

                AlviTra.AdmsticketsPostResponse alvitraResponse;
                var cred = String.Concat(tenantID,
                                         "@",
                                         operatorID,
                                         ":",
                                         tenantPIN,
                                         "@",
                                         operatorPIN);
                var parameters = new AlviTra.AdmsticketsPostParameters { RestURL = Helpers.Settings.RestURL };
                parameters.Credentials = cred;
                parameters.ticket = info;

                alvitraResponse = await AlviTra.smarttrackmobilerest.AdmsticketsPostAsync(parameters);

                var response = new TicketResponse();
                response.TicketNumber = alvitraResponse.AdmsticketsPostOKResponse;
                response.Response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
                                                        alvitraResponse.ServerResponse.ReturnCode,
                                                        alvitraResponse.ServerResponse.Message);
                return response;
            }
            catch(Exception e)
            {
                var response = new TicketResponse();
                response.Response = new ServiceResponse(false, e.HResult, e.Message);
                return response;
            }
        }

        public static async Task<ServiceResponse> UpdateWorkOrderStatus(string tenantID,
                                                                        string tenantPIN,
                                                                        string operatorID,
                                                                        string operatorPIN,
                                                                        int workOrderBaseKey,
                                                                        string status,
                                                                        string comment)
        {
            try
            {
                AlviTra.WorkordersWorkOrderBaseKeyStatusPutResponse alvitraResponse;
                var cred = String.Concat(tenantID,
                                            "@",
                                            operatorID,
                                            ":",
                                            tenantPIN,
                                            "@",
                                            operatorPIN);

                var parameters = new AlviTra.WorkordersWorkOrderBaseKeyStatusPutParameters { RestURL = Helpers.Settings.RestURL };
                parameters.Credentials = cred;
                parameters.workOrderBaseKey = workOrderBaseKey;
                parameters.workOrderStatus = new AlviTra.WorkOrderStatus{
                    Status = status,
                    Comment = comment
                };

                alvitraResponse = await AlviTra.smarttrackmobilerest.WorkordersWorkOrderBaseKeyStatusPutAsync(parameters);

                return new ServiceResponse(alvitraResponse.ServerResponse.Success,
                                            alvitraResponse.ServerResponse.ReturnCode,
                                            alvitraResponse.ServerResponse.Message);
            }
            catch(Exception e)
            {
                return new ServiceResponse(false, e.HResult, e.Message);
            }
        }

        public static async Task<HaulingWorkOrderResponse> GetHaulingWorkOrders(string tenantID,
                                                                                string tenantPIN,
                                                                                string operatorID,
                                                                                string operatorPIN)
        {
            try
            {
				AlviTra.WorkordersHaulingGetResponse alvitraResponse;
				var cred = String.Concat(tenantID,
                                         "@",
                                         operatorID,
                                         ":",
                                         tenantPIN,
                                         "@",
                                         operatorPIN);
                var parameters = new AlviTra.WorkordersHaulingGetParameters { RestURL = Helpers.Settings.RestURL };
                parameters.Credentials = cred;

				alvitraResponse = await AlviTra.smarttrackmobilerest.WorkordersHaulingGetAsync(parameters);

				var response = new HaulingWorkOrderResponse();
                response.WorkOrderBases = Convert_Array(alvitraResponse.WorkordersHaulingGetOKResponse);
                response.WorkOrderDetails = Convert_Array(response.WorkOrderBases);
				response.Response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
														alvitraResponse.ServerResponse.ReturnCode,
														alvitraResponse.ServerResponse.Message);
				return response;
            }
            catch(Exception e)
            {
				var response = new HaulingWorkOrderResponse();
				response.Response = new ServiceResponse(false, e.HResult, e.Message);
				return response;
            }
        }

        public static async Task<ServiceResponse> UploadADMSTicketImage(string tenantID,
                                                                        string tenantPIN,
                                                                        string operatorID,
                                                                        string operatorPIN,
                                                                        string fieldid,
                                                                        byte[] image)
        {
            try
            {
                String imgsent = Convert.ToBase64String(image);
                AlviTra.AdmsticketsFieldIDImagesPostResponse alvitraResponse;
                var cred = String.Concat(tenantID,
                                         "@",
                                         operatorID,
                                         ":",
                                         tenantPIN,
                                         "@",
                                         operatorPIN);
                var parameters = new AlviTra.AdmsticketsFieldIDImagesPostParameters { RestURL = Helpers.Settings.RestURL };
                parameters.Credentials = cred;
                parameters.fieldID = fieldid;
                parameters.images = (image != null && image.Length >= 0) ? new AlviTra.Image[]{new AlviTra.Image{ImageData = Convert.ToBase64String(image)}} : new AlviTra.Image[0]{};

                alvitraResponse = await AlviTra.smarttrackmobilerest.AdmsticketsFieldIDImagesPostAsync(parameters);

                var response = new ServiceResponse();
                response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
                                            alvitraResponse.ServerResponse.ReturnCode,
                                            alvitraResponse.ServerResponse.Message);
                return response;
            }
            catch(Exception e)
            {
                return new ServiceResponse(false, e.HResult, e.Message);
            }
        }

        public static async Task<ServiceResponse> UploadADMSTicketImages(string tenantID,
                                                                        string tenantPIN,
                                                                        string operatorID,
                                                                        string operatorPIN,
                                                                        string fieldid,
                                                                        List<String> images)
        {
            try
            {
                var list = new List<AlviTra.Image>();
                foreach(var img in images)
                {
                    list.Add(new AlviTra.Image{ImageData=img});
                }
				AlviTra.AdmsticketsFieldIDImagesPostResponse alvitraResponse;
				var cred = String.Concat(tenantID,
                                         "@",
                                         operatorID,
                                         ":",
                                         tenantPIN,
                                         "@",
                                         operatorPIN);
				var parameters = new AlviTra.AdmsticketsFieldIDImagesPostParameters { RestURL = Helpers.Settings.RestURL };
				parameters.Credentials = cred;
				parameters.fieldID = fieldid;
                parameters.images = list.ToArray();

				alvitraResponse = await AlviTra.smarttrackmobilerest.AdmsticketsFieldIDImagesPostAsync(parameters);

				var response = new ServiceResponse();
				response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
											alvitraResponse.ServerResponse.ReturnCode,
											alvitraResponse.ServerResponse.Message);
				return response;
            }
            catch(Exception e)
            {
				return new ServiceResponse(false, e.HResult, e.Message);
            }
        }

		public static async Task<ServiceResponse> UploadWorkOrderImage(string tenantID,
                                                                        string tenantPIN,
                                                                        string operatorID,
                                                                        string operatorPIN,
                                                                        int workOrderBaseKey,
                                                                        string treeID,
                                                                        byte[] image)
		{
			try
			{
				AlviTra.WorkordersWorkOrderBaseKeyImagePostResponse alvitraResponse;
				var cred = String.Concat(tenantID,
                                         "@",
                                         operatorID,
                                         ":",
                                         tenantPIN,
                                         "@",
                                         operatorPIN);
				var parameters = new AlviTra.WorkordersWorkOrderBaseKeyImagePostParameters { RestURL = Helpers.Settings.RestURL };
				parameters.Credentials = cred;
                parameters.images = (image != null && image.Length >= 0) ? new AlviTra.Image[]{new AlviTra.Image{ImageData = Convert.ToBase64String(image)}} : new AlviTra.Image[0]{};
				parameters.workOrderBaseKey = workOrderBaseKey;
                parameters.treeID = treeID;

				alvitraResponse = await AlviTra.smarttrackmobilerest.WorkordersWorkOrderBaseKeyImagePostAsync(parameters);

				var response = new ServiceResponse();
				response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
											alvitraResponse.ServerResponse.ReturnCode,
											alvitraResponse.ServerResponse.Message);
				return response;
			}
			catch(Exception e)
			{
				return new ServiceResponse(false, e.HResult, e.Message);
			}
		}

		public static async Task<ServiceResponse> UploadWorkOrderImages(string tenantID,
                                                                        string tenantPIN,
                                                                        string operatorID,
                                                                        string operatorPIN,
                                                                        int workOrderBaseKey,
                                                                        string treeID,
                                                                        List<String> images)
		{
			try
			{
				var list = new List<AlviTra.Image>();
                foreach(var img in images)
                {
                    list.Add(new AlviTra.Image{ImageData=img});
                }
				AlviTra.WorkordersWorkOrderBaseKeyImagePostResponse alvitraResponse;
				var cred = String.Concat(tenantID,
                                         "@",
                                         operatorID,
                                         ":",
                                         tenantPIN,
                                         "@",
                                         operatorPIN);
				var parameters = new AlviTra.WorkordersWorkOrderBaseKeyImagePostParameters { RestURL = Helpers.Settings.RestURL };
				parameters.Credentials = cred;
                parameters.images = list.ToArray();
				parameters.workOrderBaseKey = workOrderBaseKey;
                parameters.treeID = treeID;

				alvitraResponse = await AlviTra.smarttrackmobilerest.WorkordersWorkOrderBaseKeyImagePostAsync(parameters);

				var response = new ServiceResponse();
				response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
											alvitraResponse.ServerResponse.ReturnCode,
											alvitraResponse.ServerResponse.Message);
				return response;
			}
			catch(Exception e)
			{
				return new ServiceResponse(false, e.HResult, e.Message);
			}
		}

        public static async Task<TrucksResponse> GetAllTrucks(string tenantID,
                                                              string tenantPIN,
                                                              string operatorID,
                                                              string operatorPIN)
        {
            try
            {
				AlviTra.TrucksGetResponse alvitraResponse;
                var cred = String.Concat(tenantID,
                                         "@",
                                         operatorID,
                                         ":",
                                         tenantPIN,
                                         "@",
                                         operatorPIN);
                var parameters = new AlviTra.TrucksGetParameters { RestURL = Helpers.Settings.RestURL };
                parameters.Credentials = cred;

                alvitraResponse = await AlviTra.smarttrackmobilerest.TrucksGetAsync(parameters);

                var response = new TrucksResponse();
                response.Trucks = Convert_Array(alvitraResponse.TrucksGetOKResponse);
				response.Response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
														alvitraResponse.ServerResponse.ReturnCode,
														alvitraResponse.ServerResponse.Message);
				return response;
            }
            catch(Exception e)
            {
				var response = new TrucksResponse();
				response.Response = new ServiceResponse(false, e.HResult, e.Message);
				return response;
            }
        }

        public static async Task<ContractorsResponse> GetAllHaulers(string tenantID,
                                                              string tenantPIN,
                                                              string operatorID,
                                                              string operatorPIN)
        {
            try
            {
                AlviTra.ContractorsGetResponse alvitraResponse;
                var cred = String.Concat(tenantID,
                                         "@",
                                         operatorID,
                                         ":",
                                         tenantPIN,
                                         "@",
                                         operatorPIN);
                var parameters = new AlviTra.ContractorsGetParameters { RestURL = Helpers.Settings.RestURL };
                parameters.Credentials = cred;

                alvitraResponse = await AlviTra.smarttrackmobilerest.ContractorsGetAsync(parameters);

                var response = new ContractorsResponse();
                response.Contractors = Convert_Array(alvitraResponse.ContractorsGetOKResponse);
				response.Response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
														alvitraResponse.ServerResponse.ReturnCode,
														alvitraResponse.ServerResponse.Message);
				return response;
            }
            catch(Exception e)
            {
				var response = new ContractorsResponse();
				response.Response = new ServiceResponse(false, e.HResult, e.Message);
				return response;
            }
        }

        public static async Task<TruckImageResponse> GetTruckImage(string tenantID,
                                                                    string tenantPIN,
                                                                    string operatorID,
                                                                    string operatorPIN,
                                                                    int truckkey)
        {
            try
            {
                AlviTra.TrucksTruckKeyImageGetResponse alvitraResponse;
                var cred = String.Concat(tenantID,
                                         "@",
                                         operatorID,
                                         ":",
                                         tenantPIN,
                                         "@",
                                         operatorPIN);
                var parameters = new AlviTra.TrucksTruckKeyImageGetParameters { RestURL = Helpers.Settings.RestURL };
                parameters.Credentials = cred;
                parameters.truckKey = truckkey;

                alvitraResponse = await AlviTra.smarttrackmobilerest.TrucksTruckKeyImageGetAsync(parameters);
                var response = new TruckImageResponse();
                response.ImageData = String.IsNullOrWhiteSpace(alvitraResponse.TrucksTruckKeyImageGetOKResponse) ? new byte[0]{} : Convert.FromBase64String(alvitraResponse.TrucksTruckKeyImageGetOKResponse);
                response.ImageFound = String.IsNullOrWhiteSpace(alvitraResponse.TrucksTruckKeyImageGetOKResponse) ? false : true;
                if (alvitraResponse.ServerResponse.ReturnCode == -8)
                {
                    response.Response = new ServiceResponse(true, 0, string.Empty);
                }
                else
                {
                    response.Response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
                                                            alvitraResponse.ServerResponse.ReturnCode,
                                                            alvitraResponse.ServerResponse.Message);
                }
                return response;
            }
            catch(Exception e)
            {
                var response = new TruckImageResponse();
                response.Response = new ServiceResponse(false, e.HResult, e.Message);
                return response;
            }
        }

        public static async Task<ServiceResponse> UploadADMSDeviceTracking(string tenantID,
                                                                           string tenantPIN,
                                                                           string operatorID,
                                                                           string operatorPIN,
                                                                           DeviceTracking tracking)
        {
            try
            {
                AlviTra.DeviceTracking info = new AlviTra.DeviceTracking();
                info.Latitude = tracking.Latitude;
                info.Longitude = tracking.Longitude;
                info.TrackingTimestamp = tracking.TrackingTimestamp;
                info.TrackingType = tracking.TrackingType;
                info.TreeCrewKey = tracking.TreeCrewKey;
                info.UTCOffset = tracking.UTCOffset;
                

                AlviTra.DevicesAdmsTrackingPostResponse alvitraResponse;
                var cred = String.Concat(tenantID,
                                         "@",
                                         operatorID,
                                         ":",
                                         tenantPIN,
                                         "@",
                                         operatorPIN);
                var parameters = new AlviTra.DevicesAdmsTrackingPostParameters { RestURL = Helpers.Settings.RestURL };
                parameters.Credentials = cred;
                parameters.tracking = info;

                alvitraResponse = await AlviTra.smarttrackmobilerest.DevicesAdmsTrackingPostAsync(parameters);

                return new ServiceResponse(alvitraResponse.ServerResponse.Success,
                                           alvitraResponse.ServerResponse.ReturnCode,
                                           alvitraResponse.ServerResponse.Message);
            }
            catch(Exception e)
            {
                return new ServiceResponse(false, e.HResult, e.Message);
            }
        }

        public static async Task<ServiceResponse> UploadTreeDeviceTracking(string tenantID,
                                                                           string tenantPIN,
                                                                           string operatorID,
                                                                           string operatorPIN,
                                                                           DeviceTracking tracking)
        {
            try
            {
                AlviTra.DeviceTracking info = new AlviTra.DeviceTracking();
                info.Latitude = tracking.Latitude;
                info.Longitude = tracking.Longitude;
                info.TrackingTimestamp = tracking.TrackingTimestamp;
                info.TrackingType = tracking.TrackingType;
                info.TreeCrewKey = tracking.TreeCrewKey;
                info.UTCOffset = tracking.UTCOffset;
                

				AlviTra.DevicesTreeTrackingPostResponse alvitraResponse;
				var cred = String.Concat(tenantID,
                                         "@",
                                         operatorID,
                                         ":",
                                         tenantPIN,
                                         "@",
                                         operatorPIN);
				var parameters = new AlviTra.DevicesTreeTrackingPostParameters { RestURL = Helpers.Settings.RestURL };
				parameters.Credentials = cred;
                parameters.tracking = info;

				alvitraResponse = await AlviTra.smarttrackmobilerest.DevicesTreeTrackingPostAsync(parameters);

				return new ServiceResponse(alvitraResponse.ServerResponse.Success,
										   alvitraResponse.ServerResponse.ReturnCode,
										   alvitraResponse.ServerResponse.Message);
            }
            catch(Exception e)
            {
				return new ServiceResponse(false, e.HResult, e.Message);
            }
        }

        /// <summary>
        /// PORTAL CONVERTERS
        /// </summary>

        public static List<ProjectInfo> Convert_Array(AlviTra.Project[] someClass)
        {
            if (someClass == null)
            {
                return new List<ProjectInfo>();
            }
            List<ProjectInfo> obj= new List<ProjectInfo>();
            for (int i = 0; i < someClass.Length; i++)
            {
                ProjectInfo o = new ProjectInfo();
                o.ProjectKey = someClass[i].ProjectKey;
                o.ProjectName = someClass[i].ProjectName;
                o.ProjectCustomer = someClass[i].CustomerName;
                o.LoadTicketType = someClass[i].LoadTicketType;
                o.TruckValidation = someClass[i].TruckValidation;
                o.RequireROE = someClass[i].RequireROE == null ? false : someClass[i].RequireROE;
                o.RequireWorkOrder = someClass[i].RequireWorkOrder == null ? false : someClass[i].RequireWorkOrder;
                o.SuppressQuantity = someClass[i].SuppressQuantity;
                obj.Add(o);
            }
            return obj;
        }

        public static List<MaterialInfo> Convert_Array(AlviTra.Material[] someClass)
        {
            if (someClass == null)
            {
                return new List<MaterialInfo>();
            }
            List<MaterialInfo> obj = new List<MaterialInfo>();
            for (int i = 0; i < someClass.Length; i++)
            {
                MaterialInfo o = new MaterialInfo();
                o.MaterialKey = someClass[i].MaterialKey;
                o.MaterialName = someClass[i].MaterialName;
                o.UnitOfMeasure = someClass[i].UnitOfMeasure;
                obj.Add(o);

            }
            return obj;
        }

        public static List<DisposalInfo> Convert_Array(AlviTra.Disposal[] someClass)
        {
            if (someClass == null)
            {
                return new List<DisposalInfo>();
            }
            List<DisposalInfo> obj= new List<DisposalInfo>();
            for (int i = 0; i < someClass.Length; i++)
            {
                DisposalInfo o = new DisposalInfo();
                o.DisposalKey = someClass[i].LocationKey;
                o.DisposalName = someClass[i].LocationName;
                obj.Add(o);
            }
            return obj;
        }

        public static List<Truck> Convert_Array(AlviTra.Truck[] someClass)
        {
            if (someClass == null)
            {
                return new List<Truck>();
            }
            List<Truck> obj = new List<Truck>();
            for (int i = 0; i < someClass.Length; i++)
            {
                Truck o = new Truck();
                o.AutoIDNum = someClass[i].AutoIDNum;
                o.ContractorKey = someClass[i].ContractorKey;
                o.ContractorName = someClass[i].ContractorName;
                o.CYCapacity = someClass[i].CYCapacity;
                o.LicenseNum = someClass[i].LicenseNum;
                o.LoadLimit = someClass[i].LoadLimit;
                o.MagstripeID = someClass[i].MagstripeID;
                o.TareWeight = someClass[i].TareWeight;
                o.TruckID = someClass[i].TruckID;
                o.TruckKey = someClass[i].TruckKey;
                o.WeightCapacity = someClass[i].WeightCapacity;
                obj.Add(o);

            }
            return obj;
        }

        public static List<Contractor> Convert_Array(AlviTra.Contractor[] someClass)
        {
            if (someClass == null)
            {
                return new List<Contractor>();
            }
            List<Contractor> obj = new List<Contractor>();
            for (int i = 0; i < someClass.Length; i++)
            {
                Contractor o = new Contractor();
                o.ContractorKey = someClass[i].ContractorKey;
                o.ContractorName = someClass[i].ContractorName;
                obj.Add(o);

            }
            return obj;
        }

		public static List<WorkOrderBase> Convert_Array(AlviTra.WorkOrderBase[] someClass)
        {
			if (someClass == null)
			{
				return new List<WorkOrderBase>();
			}
			List<WorkOrderBase> obj = new List<WorkOrderBase>();
			for (int i = 0; i < someClass.Length; i++)
			{
				WorkOrderBase o = new WorkOrderBase();
                o.WorkOrderBaseKey = someClass[ i ].WorkOrderBaseKey;
    			o.ID1 = someClass[ i ].ID1;
				o.ID2 = someClass[ i ].ID2;
				o.UDF1 = someClass[ i ].UDF1;
				o.UDF2 = someClass[ i ].UDF2;
				o.UDF3 = someClass[ i ].UDF3;
				o.Street = someClass[ i ].Street;
				o.City = someClass[ i ].City;
				o.State = someClass[ i ].State;
				o.Zip = someClass[ i ].Zip;
				o.County = someClass[ i ].County;
				o.Latitude = someClass[ i ].Latitude;
				o.Longitude = someClass[ i ].Longitude;
				o.Comment = someClass[ i ].Comment;
				o.Status = someClass[ i ].Status;
				o.ContractorKey = someClass[ i ].ContractorKey;
				o.ContractorName = someClass[ i ].ContractorName;
				o.OwnerName = someClass[ i ].OwnerName;
				o.OwnerPhone = someClass[ i ].OwnerPhone;
                o.TreeCount = someClass[i].TreeCount;
				o.Details = Convert_Array(someClass[i].Details);
                o.Synced = true;

				obj.Add(o);
			}
			return obj;
        }

		public static List<WorkOrderDetail> Convert_Array(List<WorkOrderBase> someClass)
        {
			if (someClass == null)
			{
				return new List<WorkOrderDetail>();
			}
			List<WorkOrderDetail> obj = new List<WorkOrderDetail>();
			foreach(WorkOrderBase w in someClass)
			{
				foreach (WorkOrderDetail d in w.Details)
				{
					WorkOrderDetail o = new WorkOrderDetail();
					o.WorkOrderBaseKey = d.WorkOrderBaseKey;
					o.DetailKey = d.DetailKey;
					o.Height = d.Height;
					o.TreeID = d.TreeID;
					o.Species = d.Species;
					o.SizeQty = d.SizeQty;
					o.DBHGroup = d.DBHGroup;
					o.Note = d.Note;
					o.InspectionStatus = d.InspectionStatus;
					o.UDF1 = d.UDF1;
					o.UDF2 = d.UDF2;
					o.UDF3 = d.UDF3;
					o.Latitude = d.Latitude;
					o.Longitude = d.Longitude;
					o.CutDate = d.CutDate;
					o.Synced = true;

					obj.Add(o);
				}
			}
			return obj;
        }

		public static List<WorkOrderDetail> Convert_Array(AlviTra.WorkOrderDetail[] someClass)
        {
			if (someClass == null)
			{
				return new List<WorkOrderDetail>();
			}
			List<WorkOrderDetail> obj = new List<WorkOrderDetail>();
			for (int i = 0; i < someClass.Length; i++)
			{
				WorkOrderDetail o = new WorkOrderDetail();
                o.WorkOrderBaseKey = someClass[i].WorkOrderBaseKey;
				o.DetailKey = someClass[i].DetailKey;
				o.Height = someClass[i].Height;
				o.TreeID = someClass[i].TreeID;
				o.Species = someClass[i].Species;
				o.SizeQty = someClass[i].SizeQty;
				o.DBHGroup = someClass[i].DBHGroup;
				o.Note = someClass[i].Note;
				o.InspectionStatus = someClass[i].InspectionStatus;
				o.UDF1 = someClass[i].UDF1;
				o.UDF2 = someClass[i].UDF2;
				o.UDF3 = someClass[i].UDF3;
				o.Latitude = someClass[i].Latitude;
				o.Longitude = someClass[i].Longitude;
				o.CutDate = someClass[i].CutDate;
                o.Synced = true;

				obj.Add(o);
			}
			return obj;
        }

        public static List<Personnel> Convert_Array(AlviTra.Personnel[] someClass)
        {
            if (someClass == null)
            {
                return new List<Personnel>();
            }
            List<Personnel> obj= new List<Personnel>();
            for (int i = 0; i < someClass.Length; i++)
            {
                Personnel o = new Personnel();
                o.Name = someClass[i].Name;
                o.PersonnelID = someClass[i].PersonnelID;
                o.PersonnelKey = someClass[i].PersonnelKey;
                o.ImageData = String.IsNullOrWhiteSpace(someClass[i].ImageData) ? new byte[0]{} : Convert.FromBase64String(someClass[i].ImageData);
                obj.Add(o);
            }
            return obj;
        }

        public static List<Equipment> Convert_Array(AlviTra.Equipment[] someClass)
        {
            if (someClass == null)
            {
                return new List<Equipment>();
            }
            List<Equipment> obj = new List<Equipment>();
            for (int i = 0; i < someClass.Length; i++)
            {
                Equipment o = new Equipment();
                o.EquipmentID = someClass[i].EquipmentID;
                o.EquipmentKey = someClass[i].EquipmentKey;
                o.ImageData = String.IsNullOrWhiteSpace(someClass[i].ImageData) ? new byte[0]{} : Convert.FromBase64String(someClass[i].ImageData);
                obj.Add(o);
            }
            return obj;
        }
    }
}
