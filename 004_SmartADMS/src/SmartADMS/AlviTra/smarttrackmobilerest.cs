using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

//  SmartTrack Connect Opco Rest API client: one call per operation the app uses. Each sends its request to the
//  parameters' URL (under RestURL) with the Credentials as HTTP Basic, the body as JSON, and reads the
//  { "<Op>OKResponse": ..., "serverResponse": ... } envelope with the response class.
namespace AlviTra
{
    public static class smarttrackmobilerest
    {
        /// <summary>Post /admstickets</summary>
        public static async Task<AdmsticketsPostResponse> AdmsticketsPostAsync(AdmsticketsPostParameters parameters)
        {
            string json = await SendAsync(HttpMethod.Post, parameters.GetUrlWithQueryString(), parameters.Credentials, parameters.ticket);
            return AdmsticketsPostResponse.FromJson(json);
        }

        /// <summary>Post /admstickets/{fieldID}/images</summary>
        public static async Task<AdmsticketsFieldIDImagesPostResponse> AdmsticketsFieldIDImagesPostAsync(AdmsticketsFieldIDImagesPostParameters parameters)
        {
            string json = await SendAsync(HttpMethod.Post, parameters.GetUrlWithQueryString(), parameters.Credentials, parameters.images);
            return AdmsticketsFieldIDImagesPostResponse.FromJson(json);
        }

        /// <summary>Get /contractors</summary>
        public static async Task<ContractorsGetResponse> ContractorsGetAsync(ContractorsGetParameters parameters)
        {
            string json = await SendAsync(HttpMethod.Get, parameters.GetUrlWithQueryString(), parameters.Credentials, null);
            return ContractorsGetResponse.FromJson(json);
        }

        /// <summary>Get /devices/adms</summary>
        public static async Task<DevicesAdmsGetResponse> DevicesAdmsGetAsync(DevicesAdmsGetParameters parameters)
        {
            string json = await SendAsync(HttpMethod.Get, parameters.GetUrlWithQueryString(), parameters.Credentials, null);
            return DevicesAdmsGetResponse.FromJson(json);
        }

        /// <summary>Put /devices/adms</summary>
        public static async Task<DevicesAdmsPutResponse> DevicesAdmsPutAsync(DevicesAdmsPutParameters parameters)
        {
            string json = await SendAsync(HttpMethod.Put, parameters.GetUrlWithQueryString(), parameters.Credentials, parameters.hardwareInfo);
            return DevicesAdmsPutResponse.FromJson(json);
        }

        /// <summary>Post /devices/adms/tracking</summary>
        public static async Task<DevicesAdmsTrackingPostResponse> DevicesAdmsTrackingPostAsync(DevicesAdmsTrackingPostParameters parameters)
        {
            string json = await SendAsync(HttpMethod.Post, parameters.GetUrlWithQueryString(), parameters.Credentials, parameters.tracking);
            return DevicesAdmsTrackingPostResponse.FromJson(json);
        }

        /// <summary>Post /devices/tree/tracking</summary>
        public static async Task<DevicesTreeTrackingPostResponse> DevicesTreeTrackingPostAsync(DevicesTreeTrackingPostParameters parameters)
        {
            string json = await SendAsync(HttpMethod.Post, parameters.GetUrlWithQueryString(), parameters.Credentials, parameters.tracking);
            return DevicesTreeTrackingPostResponse.FromJson(json);
        }

        /// <summary>Post /fieldtime</summary>
        public static async Task<FieldtimePostResponse> FieldtimePostAsync(FieldtimePostParameters parameters)
        {
            string json = await SendAsync(HttpMethod.Post, parameters.GetUrlWithQueryString(), parameters.Credentials, parameters.fieldTime);
            return FieldtimePostResponse.FromJson(json);
        }

        /// <summary>Get /fieldtime/personnel</summary>
        public static async Task<FieldtimePersonnelGetResponse> FieldtimePersonnelGetAsync(FieldtimePersonnelGetParameters parameters)
        {
            string json = await SendAsync(HttpMethod.Get, parameters.GetUrlWithQueryString(), parameters.Credentials, null);
            return FieldtimePersonnelGetResponse.FromJson(json);
        }

        /// <summary>Get /fieldtime/personnel/{personnelKey}/image</summary>
        public static async Task<FieldtimePersonnelPersonnelKeyImageGetResponse> FieldtimePersonnelPersonnelKeyImageGetAsync(FieldtimePersonnelPersonnelKeyImageGetParameters parameters)
        {
            string json = await SendAsync(HttpMethod.Get, parameters.GetUrlWithQueryString(), parameters.Credentials, null);
            return FieldtimePersonnelPersonnelKeyImageGetResponse.FromJson(json);
        }

        /// <summary>Get /fieldtime/equipment</summary>
        public static async Task<FieldtimeEquipmentGetResponse> FieldtimeEquipmentGetAsync(FieldtimeEquipmentGetParameters parameters)
        {
            string json = await SendAsync(HttpMethod.Get, parameters.GetUrlWithQueryString(), parameters.Credentials, null);
            return FieldtimeEquipmentGetResponse.FromJson(json);
        }

        /// <summary>Get /fieldtime/equipment/{equipmentKey}/image</summary>
        public static async Task<FieldtimeEquipmentEquipmentKeyImageGetResponse> FieldtimeEquipmentEquipmentKeyImageGetAsync(FieldtimeEquipmentEquipmentKeyImageGetParameters parameters)
        {
            string json = await SendAsync(HttpMethod.Get, parameters.GetUrlWithQueryString(), parameters.Credentials, null);
            return FieldtimeEquipmentEquipmentKeyImageGetResponse.FromJson(json);
        }

        /// <summary>Get /trucks</summary>
        public static async Task<TrucksGetResponse> TrucksGetAsync(TrucksGetParameters parameters)
        {
            string json = await SendAsync(HttpMethod.Get, parameters.GetUrlWithQueryString(), parameters.Credentials, null);
            return TrucksGetResponse.FromJson(json);
        }

        /// <summary>Get /trucks/{truckKey}/image</summary>
        public static async Task<TrucksTruckKeyImageGetResponse> TrucksTruckKeyImageGetAsync(TrucksTruckKeyImageGetParameters parameters)
        {
            string json = await SendAsync(HttpMethod.Get, parameters.GetUrlWithQueryString(), parameters.Credentials, null);
            return TrucksTruckKeyImageGetResponse.FromJson(json);
        }

        /// <summary>Get /workorders/hauling</summary>
        public static async Task<WorkordersHaulingGetResponse> WorkordersHaulingGetAsync(WorkordersHaulingGetParameters parameters)
        {
            string json = await SendAsync(HttpMethod.Get, parameters.GetUrlWithQueryString(), parameters.Credentials, null);
            return WorkordersHaulingGetResponse.FromJson(json);
        }

        /// <summary>Post /workorders/{workOrderBaseKey}/image</summary>
        public static async Task<WorkordersWorkOrderBaseKeyImagePostResponse> WorkordersWorkOrderBaseKeyImagePostAsync(WorkordersWorkOrderBaseKeyImagePostParameters parameters)
        {
            string json = await SendAsync(HttpMethod.Post, parameters.GetUrlWithQueryString(), parameters.Credentials, parameters.images);
            return WorkordersWorkOrderBaseKeyImagePostResponse.FromJson(json);
        }

        /// <summary>Put /workorders/{workOrderBaseKey}/status</summary>
        public static async Task<WorkordersWorkOrderBaseKeyStatusPutResponse> WorkordersWorkOrderBaseKeyStatusPutAsync(WorkordersWorkOrderBaseKeyStatusPutParameters parameters)
        {
            string json = await SendAsync(HttpMethod.Put, parameters.GetUrlWithQueryString(), parameters.Credentials, parameters.workOrderStatus);
            return WorkordersWorkOrderBaseKeyStatusPutResponse.FromJson(json);
        }

        #region HelperMethods
        static readonly HttpClient client = new HttpClient();

        //  Sends one request and returns the response envelope as JSON. An answer without an envelope (an HTTP error
        //  page, an empty body) becomes an envelope whose serverResponse carries the HTTP status.
        static async Task<string> SendAsync(HttpMethod method, string url, string credentials, object body)
        {
            using (var request = new HttpRequestMessage(method, url))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials ?? "")));
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                if (body != null)
                {
                    request.Content = new StringContent(JsonConvert.SerializeObject(body, Converter.Settings), Encoding.UTF8, "application/json");
                }
                using (var response = await client.SendAsync(request))
                {
                    string json = await response.Content.ReadAsStringAsync();
                    if (HasEnvelope(json))
                    {
                        return json;
                    }
                    var serverResponse = new ServerResponse
                    {
                        Success = false,
                        ReturnCode = (int)response.StatusCode,
                        Message = String.IsNullOrWhiteSpace(json) ? response.ReasonPhrase : response.ReasonPhrase + ": " + json.Trim()
                    };
                    return new JObject(new JProperty("serverResponse", JObject.FromObject(serverResponse))).ToString(Formatting.None);
                }
            }
        }

        static bool HasEnvelope(string json)
        {
            try
            {
                return JToken.Parse(json) is JObject envelope && envelope["serverResponse"] is JObject;
            }
            catch (JsonReaderException)
            {
                return false;
            }
        }
        #endregion
    }
}
