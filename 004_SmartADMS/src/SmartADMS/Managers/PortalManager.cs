/*
 * Wraps a generated REST client for the SmartADMS field app. Each public async method copies
 * app-side values into an AlviTra request type and builds one credential string from two ids and
 * two PINs. It points the request at Helpers.Settings.RestURL, awaits a single
 * smarttrackmobilerest call, and maps the reply back into app types plus a ServiceResponse. None
 * of the async methods lets an exception escape: each catch turns it into a failed
 * ServiceResponse. The Convert_Array overloads at the end turn server arrays into app lists and
 * are shared by the fetch methods. The class keeps no state of its own, so the methods need no
 * particular calling order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;

using AppEntities = com.alvitra.SmartADMS;

namespace com.alvitra.SmartADMS.Managers
{
    /// <summary>
    /// Static and field-less. Every method gets its inputs from its parameters and
    /// Helpers.Settings, so nothing here has to be initialised before the first call.
    /// </summary>
    public static class PortalManager
    {
        /// <summary>
        /// Posts one field time record and returns the server's status as a ServiceResponse. An
        /// exception from the network call, or from reading a null fieldtime, comes back as a
        /// failed ServiceResponse instead of being thrown to the caller.
        /// </summary>
        public static async Task<ServiceResponse> UploadFieldTime(string tenantID,
                                                                    string tenantPIN,
                                                                    string operatorID,
                                                                    string operatorPIN,
                                                                    FieldTime fieldtime)
        {
            try
            {
                // Each value is copied by hand from the app's FieldTime into the client type, so a
                // property added to either side is not sent until it is also copied here.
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
                // Credentials take the form tenantID@operatorID:tenantPIN@operatorPIN. For
                // example, tenant "A", operator "B" and PINs "C" and "D" give "A@B:C@D". Every
                // method in this class builds the same shape inline, so a change to the format has
                // to be repeated in each of them.
                var cred = String.Concat(tenantID,
                                         "@",
                                         operatorID,
                                         ":",
                                         tenantPIN,
                                         "@",
                                         operatorPIN);
                // RestURL is read from Helpers.Settings on every call, so a changed setting takes
                // effect on the next request without anything in this class being reset.
                var parameters = new AlviTra.FieldtimePostParameters { RestURL = Helpers.Settings.RestURL };
                parameters.Credentials = cred;
                parameters.fieldTime = info;

                // Control resumes here once the generated client has finished the HTTP exchange.
                // ServerResponse is read directly below, and any exception from reading it is
                // handled by the catch, just like a transport error.
                alvitraResponse = await AlviTra.smarttrackmobilerest.FieldtimePostAsync(parameters);

                // Success, ReturnCode and Message pass through unchanged, so callers see the
                // server's own codes and text.
                return new ServiceResponse(alvitraResponse.ServerResponse.Success,
                                           alvitraResponse.ServerResponse.ReturnCode,
                                           alvitraResponse.ServerResponse.Message);
            }
            catch(Exception e)
            {
                // Catch-all branch. Success is false, the exception's HResult becomes the return
                // code and its Message becomes the text. Transport, serialization and
                // null-reference failures all arrive in the same shape, so callers have to test
                // Success rather than catch exceptions.
                return new ServiceResponse(false, e.HResult, e.Message);
            }
        }

        /// <summary>
        /// Fetches the personnel list for the tenant and operator. The list goes through the
        /// Personnel[] overload of Convert_Array, which also decodes each person's base64 image.
        /// The list and the status are both filled only on the success path.
        /// </summary>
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

                // The request carries only the credentials and the base URL. No filter or key is
                // sent, so the list covers whatever the server returns for these credentials.
                alvitraResponse = await AlviTra.smarttrackmobilerest.FieldtimePersonnelGetAsync(parameters);

                var response = new PersonnelResponse();
                // A null OK payload becomes an empty list, because Convert_Array returns an empty
                // list on null. A malformed base64 image in any entry throws FormatException,
                // which lands in the catch and discards the whole list, not just that entry.
                response.Personnel = Convert_Array(alvitraResponse.FieldtimePersonnelGetOKResponse);
                response.Response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
                                                        alvitraResponse.ServerResponse.ReturnCode,
                                                        alvitraResponse.ServerResponse.Message);
                return response;
            }
            catch(Exception e)
            {
                // Only Response is set on failure. Personnel stays as the PersonnelResponse
                // constructor leaves it, so callers should check Response.Success before using the
                // list.
                var response = new PersonnelResponse();
                response.Response = new ServiceResponse(false, e.HResult, e.Message);
                return response;
            }
        }

        /// <summary>
        /// Fetches one person's image by key. The result reports two separate things: ImageFound
        /// and ImageData say whether an image came back, while Response says whether the call
        /// counts as a success.
        /// </summary>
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

                // The reply holds both an optional OK payload object and a ServerResponse. The
                // code below reads them separately, so an image can be present or absent whatever
                // the status says.
                alvitraResponse = await AlviTra.smarttrackmobilerest.FieldtimePersonnelPersonnelKeyImageGetAsync(parameters);
                var response = new PersonnelImageResponse();
                // The OK payload here is an object that wraps ImageData. A null object and a blank
                // ImageData string therefore both end up as "no image".
                if (alvitraResponse.FieldtimePersonnelPersonnelKeyImageGetOKResponse != null)
                {
                    // Null or whitespace base64 text gives a zero-length array rather than null,
                    // so ImageData is never null on this path. Non-blank text is decoded with
                    // Convert.FromBase64String, which throws FormatException on invalid input and
                    // sends control to the catch.
                    response.ImageData = String.IsNullOrWhiteSpace(alvitraResponse.FieldtimePersonnelPersonnelKeyImageGetOKResponse.ImageData) ? new byte[0]{} : Convert.FromBase64String(alvitraResponse.FieldtimePersonnelPersonnelKeyImageGetOKResponse.ImageData);
                    // Repeats the test on the line above. "" or "  " gives false with a
                    // zero-length ImageData, and any non-blank string that decoded without error
                    // gives true.
                    response.ImageFound = String.IsNullOrWhiteSpace(alvitraResponse.FieldtimePersonnelPersonnelKeyImageGetOKResponse.ImageData) ? false : true;
                }
                else
                {
                    response.ImageData = new byte[0]{};
                    response.ImageFound = false;
                }
                // A ReturnCode of -8 is rewritten as a success with the SUCCESS code and an empty
                // message, whatever the server's own Success and Message said. Every other code
                // passes through. Combined with ImageFound, a reply with code -8 reaches callers
                // as a success, and ImageFound shows whether an image was present.
                if (alvitraResponse.ServerResponse.ReturnCode == -8)
                {
                    response.Response = new ServiceResponse(true, (int)ServiceResponse.ReturnCodes.SUCCESS, string.Empty);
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
                // A new response is built here, so ImageData and ImageFound hold the
                // PersonnelImageResponse defaults, not any values set in the try block before the
                // exception.
                var response = new PersonnelImageResponse();
                response.Response = new ServiceResponse(false, e.HResult, e.Message);
                return response;
            }
        }

        /// <summary>
        /// Same flow as GetPersonnel, for equipment. It fetches the list, converts it with the
        /// Equipment[] overload (which decodes each item's image) and attaches the server status.
        /// </summary>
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

                // Like the personnel list call, this sends only credentials and the base URL.
                alvitraResponse = await AlviTra.smarttrackmobilerest.FieldtimeEquipmentGetAsync(parameters);

                var response = new EquipmentResponse();
                // A null payload gives an empty list. An invalid base64 image in any item throws,
                // and the catch then returns a response with no list filled in.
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

        /// <summary>
        /// Mirrors GetPersonnelImage for an equipment key. It handles null and blank text the same
        /// way and applies the same -8 rewrite, so the three image methods stay consistent for
        /// callers.
        /// </summary>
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

                // The key goes into the request parameters. No check is made here that it refers
                // to equipment returned by GetEquipment.
                alvitraResponse = await AlviTra.smarttrackmobilerest.FieldtimeEquipmentEquipmentKeyImageGetAsync(parameters);
                var response = new EquipmentImageResponse();
                if (alvitraResponse.FieldtimeEquipmentEquipmentKeyImageGetOKResponse != null)
                {
                    // Blank text gives a zero-length array and ImageFound false. Other text is
                    // base64-decoded, and an invalid string throws into the catch.
                    response.ImageData = String.IsNullOrWhiteSpace(alvitraResponse.FieldtimeEquipmentEquipmentKeyImageGetOKResponse.ImageData) ? new byte[0]{} : Convert.FromBase64String(alvitraResponse.FieldtimeEquipmentEquipmentKeyImageGetOKResponse.ImageData);
                    response.ImageFound = String.IsNullOrWhiteSpace(alvitraResponse.FieldtimeEquipmentEquipmentKeyImageGetOKResponse.ImageData) ? false : true;
                }
                else
                {
                    response.ImageData = new byte[0]{};
                    response.ImageFound = false;
                }
                // The -8 rewrite also applies here. If the rule changes, keep this branch in step
                // with the personnel and truck image methods.
                if (alvitraResponse.ServerResponse.ReturnCode == -8)
                {
                    response.Response = new ServiceResponse(true, (int)ServiceResponse.ReturnCodes.SUCCESS, string.Empty);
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
                // On an exception only Response is meaningful; the image fields keep the
                // EquipmentImageResponse defaults.
                var response = new EquipmentImageResponse();
                response.Response = new ServiceResponse(false, e.HResult, e.Message);
                return response;
            }
        }

        /// <summary>
        /// Sends this device's hardware record with a PUT. It takes customer and device ids and
        /// PINs, but joins them in the same id@id:pin@pin shape the tenant and operator methods
        /// use.
        /// </summary>
        public static async Task<ServiceResponse> UploadDevice(string customerID,
                                                               string customerPIN,
                                                               string deviceID,
                                                               string devicePIN,
                                                               DeviceInfoDTO device)
        {
            try
            {
                AlviTra.HardwareInfo info = new AlviTra.HardwareInfo();
                // Text fields are cut to a fixed maximum before sending: HardwareType to 15,
                // AppVersion to 10, HardwareID to 50 and OSVersion to 15 characters. A
                // 20-character DeviceGroup goes out as its first 15 characters. A 10-character
                // AppVersion goes out whole, because the test is strictly greater than. A null
                // value in any of these four throws on Length and comes back as a failed response.
                info.HardwareType = device.DeviceGroup.Length > 15 ? device.DeviceGroup.Substring(0, 15) : device.DeviceGroup;
                info.AppVersion = device.AppVersion.Length > 10 ? device.AppVersion.Substring(0, 10) : device.AppVersion;
                info.HardwareID = device.DeviceID.Length > 50 ? device.DeviceID.Substring(0, 50) : device.DeviceID;
                info.OSVersion = device.OSVersion.Length > 15 ? device.OSVersion.Substring(0, 15) : device.OSVersion;
                // Configuration is copied without any length limit, unlike the four fields above.
                info.Configuration = device.Configuration;

                var parameters = new AlviTra.DevicesAdmsPutParameters { RestURL = Helpers.Settings.RestURL };
                // The order is customerID@deviceID:customerPIN@devicePIN, matching the
                // tenant@operator:tenantPIN@operatorPIN layout used elsewhere. For example, "A",
                // "B", "C", "D" give "A@B:C@D".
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
                // Any failure, including a null DeviceInfoDTO or a null text field, arrives here
                // as Success false with the exception's HResult.
                return new ServiceResponse(false, e.HResult, e.Message);
            }
        }

        /// <summary>
        /// Loads the device's configuration from one OK payload. That includes pick lists for
        /// projects, materials and disposal sites, device type and role, work order and ticketing
        /// switches, tracking, and the label texts for ID and UDF fields.
        /// </summary>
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

                // One call returns all configuration pieces together, so the lists and settings
                // below always come from the same server reply.
                alvitraResponse = await AlviTra.smarttrackmobilerest.DevicesAdmsGetAsync(parameters);

                var response = new ADMSDeviceInfo();
                // The OK payload object is read directly. If it is null, reading it throws, and
                // the catch returns an ADMSDeviceInfo with only Response set. A null list inside a
                // present payload still converts to an empty list.
                response.Projects = Convert_Array(alvitraResponse.DevicesAdmsGetOKResponse.Projects);
                response.Materials = Convert_Array(alvitraResponse.DevicesAdmsGetOKResponse.Materials);
                response.Disposals = Convert_Array(alvitraResponse.DevicesAdmsGetOKResponse.Disposals);

                // Scalar settings and labels are copied as they are, with no defaults applied
                // here. A value the server leaves out reaches the app as whatever the generated
                // type holds.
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
                // On failure the lists and settings stay at the ADMSDeviceInfo defaults, so
                // Response.Success should be checked before any of them are applied to the device.
                var response = new ADMSDeviceInfo();
                response.Response = new ServiceResponse(false, e.HResult, e.Message);
                return response;
            }
        }

        /// <summary>
        /// Posts one load ticket built from the field copy. It returns the ticket number from the
        /// OK payload together with the server status.
        /// </summary>
        public static async Task<TicketResponse> UploadADMSTicketV2(string tenantID, string tenantPIN, string operatorID, string operatorPIN, AppEntities.ADMSTicket ticketFromField)
        {
            try
            {
                // Each value is copied by hand. Ticket fields not listed here, apart from PdfData
                // handled below, are not sent.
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
                // A non-empty PdfData is sent as base64 text; for example, 3 bytes become a
                // 4-character string. A null PdfData sets PDFData to null.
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

                // Ticket and credentials go out in one POST. The reply carries both the assigned
                // number and the status.
                alvitraResponse = await AlviTra.smarttrackmobilerest.AdmsticketsPostAsync(parameters);

                var response = new TicketResponse();
                // The OK payload is assigned to TicketNumber directly, with no conversion or
                // check.
                response.TicketNumber = alvitraResponse.AdmsticketsPostOKResponse;
                response.Response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
                                                        alvitraResponse.ServerResponse.ReturnCode,
                                                        alvitraResponse.ServerResponse.Message);
                return response;
            }
            catch(Exception e)
            {
                // On an exception TicketNumber is left at the TicketResponse default, and only
                // Response describes the outcome.
                var response = new TicketResponse();
                response.Response = new ServiceResponse(false, e.HResult, e.Message);
                return response;
            }
        }

        /// <summary>
        /// Sends a new status and comment for the work order identified by workOrderBaseKey, using
        /// a PUT. The status text is passed on without any checks here.
        /// </summary>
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
                // Status and Comment travel together in one WorkOrderStatus body, and a null
                // comment is sent as null.
                parameters.workOrderStatus = new AlviTra.WorkOrderStatus{
                    Status = status,
                    Comment = comment
                };

                // The work order key is part of the request parameters, apart from the status
                // body.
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

        /// <summary>
        /// Downloads hauling work orders and returns them in two forms: as WorkOrderBases, each
        /// with its own Details, and as one flat WorkOrderDetails list built from those bases.
        /// </summary>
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

				// No filter is sent beyond the credentials, so the set of work orders depends on
				// what the server returns for them.
				alvitraResponse = await AlviTra.smarttrackmobilerest.WorkordersHaulingGetAsync(parameters);

				var response = new HaulingWorkOrderResponse();
                // Each base's Details are converted within this call, and the bases and their
                // details are all marked Synced.
                response.WorkOrderBases = Convert_Array(alvitraResponse.WorkordersHaulingGetOKResponse);
                // This has to come after the bases are converted, because it reads their Details.
                // For two bases with 3 and 2 details, the flat list holds 5 new WorkOrderDetail
                // copies, in base order and then detail order. They are separate objects from
                // those in each base's Details.
                response.WorkOrderDetails = Convert_Array(response.WorkOrderBases);
				response.Response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
														alvitraResponse.ServerResponse.ReturnCode,
														alvitraResponse.ServerResponse.Message);
				return response;
            }
            catch(Exception e)
            {
				// A new response with only Response set; neither list is filled in after a
				// failure.
				var response = new HaulingWorkOrderResponse();
				response.Response = new ServiceResponse(false, e.HResult, e.Message);
				return response;
            }
        }

        /// <summary>
        /// Attaches one image, given as raw bytes, to the ticket named by fieldid. The bytes are
        /// base64-encoded into a single Image entry.
        /// </summary>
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
                // The request carries a one-element Image array holding the base64 text, and
                // fieldID identifies the ticket it belongs to.
                parameters.images = (image != null && image.Length >= 0) ? new AlviTra.Image[]{new AlviTra.Image{ImageData = Convert.ToBase64String(image)}} : new AlviTra.Image[0]{};

                // The single-image and batch ticket methods call the same endpoint and differ only
                // in how the image array is built.
                alvitraResponse = await AlviTra.smarttrackmobilerest.AdmsticketsFieldIDImagesPostAsync(parameters);

                var response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
                                            alvitraResponse.ServerResponse.ReturnCode,
                                            alvitraResponse.ServerResponse.Message);
                return response;
            }
            catch(Exception e)
            {
                return new ServiceResponse(false, e.HResult, e.Message);
            }
        }

        /// <summary>
        /// Batch form that posts several images for one ticket in a single request. Each string
        /// goes into ImageData unchanged, so callers must pass text already base64-encoded,
        /// matching what UploadADMSTicketImage produces from bytes.
        /// </summary>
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
                // A null list throws here and comes back as a failed response. An empty list sends
                // an empty image array.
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

				// All images go in one POST, so the call succeeds or fails for the batch as a
				// whole, as the single ServiceResponse reports.
				alvitraResponse = await AlviTra.smarttrackmobilerest.AdmsticketsFieldIDImagesPostAsync(parameters);

				var response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
											alvitraResponse.ServerResponse.ReturnCode,
											alvitraResponse.ServerResponse.Message);
				return response;
            }
            catch(Exception e)
            {
				return new ServiceResponse(false, e.HResult, e.Message);
            }
        }

		/// <summary>
		/// Posts one image for a work order, tagged with treeID. The bytes are base64-encoded into
		/// a single Image, as in UploadADMSTicketImage.
		/// </summary>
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
                // treeID is sent alongside the key. Nothing here checks that it belongs to the
                // given work order.
                parameters.treeID = treeID;

				alvitraResponse = await AlviTra.smarttrackmobilerest.WorkordersWorkOrderBaseKeyImagePostAsync(parameters);

				var response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
											alvitraResponse.ServerResponse.ReturnCode,
											alvitraResponse.ServerResponse.Message);
				return response;
			}
			catch(Exception e)
			{
				return new ServiceResponse(false, e.HResult, e.Message);
			}
		}

		/// <summary>
		/// Batch counterpart of UploadWorkOrderImage. The strings go into ImageData unchanged, so
		/// they must already be base64 text. Every image in the call shares one workOrderBaseKey
		/// and one treeID.
		/// </summary>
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
                // A null list throws and comes back as a failed response. An empty list posts an
                // empty image array.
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

				var response = new ServiceResponse(alvitraResponse.ServerResponse.Success,
											alvitraResponse.ServerResponse.ReturnCode,
											alvitraResponse.ServerResponse.Message);
				return response;
			}
			catch(Exception e)
			{
				return new ServiceResponse(false, e.HResult, e.Message);
			}
		}

        /// <summary>
        /// Fetches the truck list and maps it with the Truck[] overload. A null payload gives an
        /// empty list.
        /// </summary>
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
				// Only Response is set; Trucks keeps the TrucksResponse default after a failure.
				var response = new TrucksResponse();
				response.Response = new ServiceResponse(false, e.HResult, e.Message);
				return response;
            }
        }

        /// <summary>
        /// Fetches the contractor list and maps each entry to key and name with the Contractor[]
        /// overload.
        /// </summary>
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

        /// <summary>
        /// Fetches one truck's image by truckkey. Here the OK payload is the base64 string itself
        /// rather than an object, so there is no separate null-object branch: null, empty or
        /// whitespace all mean no image.
        /// </summary>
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
                // A zero-length array for blank text, decoded bytes otherwise. Invalid base64
                // throws and ends in the catch, which drops both image fields.
                response.ImageData = String.IsNullOrWhiteSpace(alvitraResponse.TrucksTruckKeyImageGetOKResponse) ? new byte[0]{} : Convert.FromBase64String(alvitraResponse.TrucksTruckKeyImageGetOKResponse);
                response.ImageFound = String.IsNullOrWhiteSpace(alvitraResponse.TrucksTruckKeyImageGetOKResponse) ? false : true;
                // Same -8 rewrite as the personnel and equipment image methods.
                if (alvitraResponse.ServerResponse.ReturnCode == -8)
                {
                    response.Response = new ServiceResponse(true, (int)ServiceResponse.ReturnCodes.SUCCESS, string.Empty);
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

        /// <summary>
        /// Posts one location fix for an ADMS device. The mapping matches UploadTreeDeviceTracking
        /// and the two differ only in endpoint, so a field added to DeviceTracking has to be copied
        /// in both.
        /// </summary>
        public static async Task<ServiceResponse> UploadADMSDeviceTracking(string tenantID,
                                                                           string tenantPIN,
                                                                           string operatorID,
                                                                           string operatorPIN,
                                                                           DeviceTracking tracking)
        {
            try
            {
                // TreeCrewKey is copied on this ADMS path too, because both endpoints take the
                // same AlviTra.DeviceTracking type.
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

        /// <summary>
        /// Tree-crew counterpart of UploadADMSDeviceTracking, posting the same mapped
        /// DeviceTracking to the tree tracking endpoint.
        /// </summary>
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

				// Same credential shape and the same pass-through of Success, ReturnCode and
				// Message as the ADMS tracking call.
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

        public static List<ProjectInfo> Convert_Array(AlviTra.Project[] source)
        {
            // Every Convert_Array overload returns a new empty list for null input, so the fetch
            // methods never store a null list from a missing payload.
            if (source == null)
            {
                return new List<ProjectInfo>();
            }
            List<ProjectInfo> obj= new List<ProjectInfo>();
            for (int i = 0; i < source.Length; i++)
            {
                ProjectInfo o = new ProjectInfo();
                o.ProjectKey = source[i].ProjectKey;
                o.ProjectName = source[i].ProjectName;
                // The server's CustomerName becomes ProjectCustomer here.
                o.ProjectCustomer = source[i].CustomerName;
                o.LoadTicketType = source[i].LoadTicketType;
                o.TruckValidation = source[i].TruckValidation;
                // A null RequireROE or RequireWorkOrder is treated as false. TruckValidation and
                // SuppressQuantity are copied without any default.
                o.RequireROE = source[i].RequireROE == null ? false : source[i].RequireROE;
                o.RequireWorkOrder = source[i].RequireWorkOrder == null ? false : source[i].RequireWorkOrder;
                o.SuppressQuantity = source[i].SuppressQuantity;
                obj.Add(o);
            }
            return obj;
        }

        /// <summary>
        /// Materials map to key, name and unit of measure, and null input gives an empty list.
        /// </summary>
        public static List<MaterialInfo> Convert_Array(AlviTra.Material[] source)
        {
            if (source == null)
            {
                return new List<MaterialInfo>();
            }
            List<MaterialInfo> obj = new List<MaterialInfo>();
            for (int i = 0; i < source.Length; i++)
            {
                MaterialInfo o = new MaterialInfo();
                o.MaterialKey = source[i].MaterialKey;
                o.MaterialName = source[i].MaterialName;
                o.UnitOfMeasure = source[i].UnitOfMeasure;
                obj.Add(o);

            }
            return obj;
        }

        public static List<DisposalInfo> Convert_Array(AlviTra.Disposal[] source)
        {
            if (source == null)
            {
                return new List<DisposalInfo>();
            }
            List<DisposalInfo> obj= new List<DisposalInfo>();
            for (int i = 0; i < source.Length; i++)
            {
                DisposalInfo o = new DisposalInfo();
                // The server's LocationKey and LocationName become DisposalKey and DisposalName,
                // because the field names differ between the two types.
                o.DisposalKey = source[i].LocationKey;
                o.DisposalName = source[i].LocationName;
                obj.Add(o);
            }
            return obj;
        }

        /// <summary>
        /// Copies each truck field one to one, including identifiers, contractor, capacities, load
        /// limit and tare weight.
        /// </summary>
        public static List<Truck> Convert_Array(AlviTra.Truck[] source)
        {
            if (source == null)
            {
                return new List<Truck>();
            }
            List<Truck> obj = new List<Truck>();
            for (int i = 0; i < source.Length; i++)
            {
                Truck o = new Truck();
                o.AutoIDNum = source[i].AutoIDNum;
                o.ContractorKey = source[i].ContractorKey;
                o.ContractorName = source[i].ContractorName;
                o.CYCapacity = source[i].CYCapacity;
                o.LicenseNum = source[i].LicenseNum;
                o.LoadLimit = source[i].LoadLimit;
                o.MagstripeID = source[i].MagstripeID;
                o.TareWeight = source[i].TareWeight;
                o.TruckID = source[i].TruckID;
                o.TruckKey = source[i].TruckKey;
                o.WeightCapacity = source[i].WeightCapacity;
                obj.Add(o);

            }
            return obj;
        }

        /// <summary>
        /// Keeps only key and name for each contractor.
        /// </summary>
        public static List<Contractor> Convert_Array(AlviTra.Contractor[] source)
        {
            if (source == null)
            {
                return new List<Contractor>();
            }
            List<Contractor> obj = new List<Contractor>();
            for (int i = 0; i < source.Length; i++)
            {
                Contractor o = new Contractor();
                o.ContractorKey = source[i].ContractorKey;
                o.ContractorName = source[i].ContractorName;
                obj.Add(o);

            }
            return obj;
        }

		/// <summary>
		/// Converts work order headers. Each header's Details array goes through the
		/// WorkOrderDetail[] overload, which gives an empty list when the server sends none. Every
		/// header is marked Synced = true, so freshly downloaded records start out as synced.
		/// </summary>
		public static List<WorkOrderBase> Convert_Array(AlviTra.WorkOrderBase[] source)
        {
			if (source == null)
			{
				return new List<WorkOrderBase>();
			}
			List<WorkOrderBase> obj = new List<WorkOrderBase>();
			for (int i = 0; i < source.Length; i++)
			{
				WorkOrderBase o = new WorkOrderBase();
                o.WorkOrderBaseKey = source[ i ].WorkOrderBaseKey;
    			o.ID1 = source[ i ].ID1;
				o.ID2 = source[ i ].ID2;
				o.UDF1 = source[ i ].UDF1;
				o.UDF2 = source[ i ].UDF2;
				o.UDF3 = source[ i ].UDF3;
				o.Street = source[ i ].Street;
				o.City = source[ i ].City;
				o.State = source[ i ].State;
				o.Zip = source[ i ].Zip;
				o.County = source[ i ].County;
				o.Latitude = source[ i ].Latitude;
				o.Longitude = source[ i ].Longitude;
				o.Comment = source[ i ].Comment;
				o.Status = source[ i ].Status;
				o.ContractorKey = source[ i ].ContractorKey;
				o.ContractorName = source[ i ].ContractorName;
				o.OwnerName = source[ i ].OwnerName;
				o.OwnerPhone = source[ i ].OwnerPhone;
                o.TreeCount = source[i].TreeCount;
				o.Details = Convert_Array(source[i].Details);
                o.Synced = true;

				obj.Add(o);
			}
			return obj;
        }

		/// <summary>
		/// Flattens the Details of every base into one list of new copies. It relies on each base's
		/// Details being non-null, which holds for bases produced by the WorkOrderBase[] overload.
		/// </summary>
		public static List<WorkOrderDetail> Convert_Array(List<WorkOrderBase> source)
        {
			if (source == null)
			{
				return new List<WorkOrderDetail>();
			}
			List<WorkOrderDetail> obj = new List<WorkOrderDetail>();
			foreach(WorkOrderBase w in source)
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
					// Copies are marked Synced whatever the source detail's Synced value is.
					o.Synced = true;

					obj.Add(o);
				}
			}
			return obj;
        }

		/// <summary>
		/// Maps detail records one to one and marks each one Synced. Null input gives an empty
		/// list, which keeps the flattening overload above from meeting a null Details.
		/// </summary>
		public static List<WorkOrderDetail> Convert_Array(AlviTra.WorkOrderDetail[] source)
        {
			if (source == null)
			{
				return new List<WorkOrderDetail>();
			}
			List<WorkOrderDetail> obj = new List<WorkOrderDetail>();
			for (int i = 0; i < source.Length; i++)
			{
				WorkOrderDetail o = new WorkOrderDetail();
                o.WorkOrderBaseKey = source[i].WorkOrderBaseKey;
				o.DetailKey = source[i].DetailKey;
				o.Height = source[i].Height;
				o.TreeID = source[i].TreeID;
				o.Species = source[i].Species;
				o.SizeQty = source[i].SizeQty;
				o.DBHGroup = source[i].DBHGroup;
				o.Note = source[i].Note;
				o.InspectionStatus = source[i].InspectionStatus;
				o.UDF1 = source[i].UDF1;
				o.UDF2 = source[i].UDF2;
				o.UDF3 = source[i].UDF3;
				o.Latitude = source[i].Latitude;
				o.Longitude = source[i].Longitude;
				o.CutDate = source[i].CutDate;
                o.Synced = true;

				obj.Add(o);
			}
			return obj;
        }

        public static List<Personnel> Convert_Array(AlviTra.Personnel[] source)
        {
            if (source == null)
            {
                return new List<Personnel>();
            }
            List<Personnel> obj= new List<Personnel>();
            for (int i = 0; i < source.Length; i++)
            {
                Personnel o = new Personnel();
                o.Name = source[i].Name;
                o.PersonnelID = source[i].PersonnelID;
                o.PersonnelKey = source[i].PersonnelKey;
                // Null or whitespace image text becomes a zero-length array, and other text is
                // base64-decoded. Invalid text throws FormatException out of this method, which
                // has no catch of its own, so the calling fetch method's catch handles it.
                o.ImageData = String.IsNullOrWhiteSpace(source[i].ImageData) ? new byte[0]{} : Convert.FromBase64String(source[i].ImageData);
                obj.Add(o);
            }
            return obj;
        }

        public static List<Equipment> Convert_Array(AlviTra.Equipment[] source)
        {
            if (source == null)
            {
                return new List<Equipment>();
            }
            List<Equipment> obj = new List<Equipment>();
            for (int i = 0; i < source.Length; i++)
            {
                Equipment o = new Equipment();
                o.EquipmentID = source[i].EquipmentID;
                o.EquipmentKey = source[i].EquipmentKey;
                // Same image handling as the personnel converter: a zero-length array for blank
                // text, decoded bytes otherwise, and FormatException on invalid text.
                o.ImageData = String.IsNullOrWhiteSpace(source[i].ImageData) ? new byte[0]{} : Convert.FromBase64String(source[i].ImageData);
                obj.Add(o);
            }
            return obj;
        }
    }
}
