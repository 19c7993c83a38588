using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;
using System.Linq;

//  Reference the SmartTrack Connect Opco Rest API exchange parameter and response classes.
namespace AlviTra
{
    /// <summary>Parameters for Post /admstickets method</summary>
    public class AdmsticketsPostParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }
		/// <summary>Strongly typed ADMSTicket object</summary>
		public ADMSTicket ticket { get { return _ticket; } set { _ticket = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/admstickets"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			// This call has no query parameters. The empty result means GetUrlWithQueryString
			// returns the same text as GetUrl, with no '?' added.
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			// Parsing GetUrl again keeps path and query apart. GetQueryString returns no leading
			// '?' and relies on the Query setter to put one in front of a non-empty value.
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		/// <summary>
		/// Credentials never enter any URL built here. Whoever sends the request must attach them
		/// separately, in the username:password form named above.
		/// </summary>
		private string _Credentials = "";
		/// <summary>
		/// Starts as a new ADMSTicket rather than null, so ticket can be read before it is
		/// assigned.
		/// </summary>
		private ADMSTicket _ticket = new ADMSTicket();
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Post /admstickets/{fieldID}/associations method</summary>
    public class AdmsticketsFieldIDAssociationsPostParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }
		/// <summary>Load Ticket FieldIDs</summary>
		public string[] loadFieldIDs { get { return _loadFieldIDs; } set { _loadFieldIDs = value; } }
		/// <summary>Required: Unload Ticket FieldID</summary>
		public string unloadFieldID { get { return _unloadFieldID; } set { _unloadFieldID = value; } }
		/// <summary>Required: Ticket FieldID to be associated</summary>
		public string fieldID { get { return _fieldID; } set { _fieldID = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/admstickets/" + fieldID.ToString() + "/associations"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();
			// The parameter is always appended. unloadFieldID "U7" gives "unloadFieldID=U7", and
			// the full URL ends "/associations?unloadFieldID=U7". The default "" still sends
			// "unloadFieldID=" with an empty value; a null value throws.
			sb.Append("unloadFieldID=" + unloadFieldID.ToString());
			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			// loadFieldIDs appears in neither the path nor the query built here.
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		/// <summary>
		/// Empty array rather than null, so loadFieldIDs can be enumerated without a null check
		/// until it is replaced.
		/// </summary>
		private string[] _loadFieldIDs = new string[] {} ;
		private string _unloadFieldID = "";
		private string _fieldID = "";
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Post /admstickets/{fieldID}/images method</summary>
    public class AdmsticketsFieldIDImagesPostParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }
		/// <summary>Images (Base64 Encoded)</summary>
		public Image[] images { get { return _images; } set { _images = value; } }
		/// <summary>Required: Update ADMS Ticket FieldID</summary>
		public string fieldID { get { return _fieldID; } set { _fieldID = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			// fieldID "F3" gives ".../v1/admstickets/F3/images". The images are not part of the
			// URL. A null fieldID throws from ToString.
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/admstickets/" + fieldID.ToString() + "/images"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		/// <summary>
		/// Empty array rather than null, so images can be enumerated before assignment.
		/// </summary>
		private Image[] _images = new Image[] {} ;
		private string _fieldID = "";
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Get /contractors method</summary>
    public class ContractorsGetParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/contractors"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Get /crews method</summary>
    public class CrewsGetParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/crews"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Get /devices/adms method</summary>
    public class DevicesAdmsGetParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			// Same path as DevicesAdmsPutParameters. Only the HTTP method the caller uses tells
			// the two calls apart.
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/devices/adms"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Put /devices/adms method</summary>
    public class DevicesAdmsPutParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }
		/// <summary>Hardware Information</summary>
		public HardwareInfo hardwareInfo { get { return _hardwareInfo; } set { _hardwareInfo = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			// Same path as DevicesAdmsGetParameters. The hardware information is not part of the
			// URL.
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/devices/adms"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		/// <summary>
		/// Starts as a new HardwareInfo rather than null, so hardwareInfo can be read before
		/// assignment.
		/// </summary>
		private HardwareInfo _hardwareInfo = new HardwareInfo();
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Post /devices/adms/tracking method</summary>
    public class DevicesAdmsTrackingPostParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }
		/// <summary>Array of Tracking Logs</summary>
		public DeviceTracking tracking { get { return _tracking; } set { _tracking = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			// The tracking logs are not placed in the URL; only the fixed path is built here.
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/devices/adms/tracking"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		/// <summary>
		/// Starts as a new DeviceTracking rather than null, so tracking can be read before
		/// assignment.
		/// </summary>
		private DeviceTracking _tracking = new DeviceTracking();
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Get /devices/tree method</summary>
    public class DevicesTreeGetParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			// Same path as DevicesTreePutParameters. Only the HTTP method tells the two calls
			// apart.
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/devices/tree"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Put /devices/tree method</summary>
    public class DevicesTreePutParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }
		/// <summary>Hardware Information</summary>
		public HardwareInfo hardwareInfo { get { return _hardwareInfo; } set { _hardwareInfo = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			// Same path as DevicesTreeGetParameters. hardwareInfo is not part of the URL.
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/devices/tree"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		private HardwareInfo _hardwareInfo = new HardwareInfo();
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Post /devices/tree/tracking method</summary>
    public class DevicesTreeTrackingPostParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }
		/// <summary>Array of Tracking Logs</summary>
		public DeviceTracking tracking { get { return _tracking; } set { _tracking = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/devices/tree/tracking"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		private DeviceTracking _tracking = new DeviceTracking();
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Post /fieldtime method</summary>
    public class FieldtimePostParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }
		/// <summary>Strongly typed FieldTime object</summary>
		public FieldTime fieldTime { get { return _fieldTime; } set { _fieldTime = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/fieldtime"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		/// <summary>
		/// Starts as a new FieldTime rather than null, so fieldTime can be read before assignment.
		/// </summary>
		private FieldTime _fieldTime = new FieldTime();
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Get /fieldtime/personnel method</summary>
    public class FieldtimePersonnelGetParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/fieldtime/personnel"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Get /fieldtime/personnel/{personnelKey}/image method</summary>
    public class FieldtimePersonnelPersonnelKeyImageGetParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }
		/// <summary>Required: Personnel Key</summary>
		private int _personnelKey;
		/// <summary>
		/// int defaults to 0, so an unassigned personnelKey yields ".../personnel/0/image" rather
		/// than an error.
		/// </summary>
		public int personnelKey { get { return _personnelKey; } set { _personnelKey = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			// personnelKey 42 gives ".../v1/fieldtime/personnel/42/image".
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/fieldtime/personnel/" + personnelKey.ToString() + "/image"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Get /fieldtime/equipment method</summary>
    public class FieldtimeEquipmentGetParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/fieldtime/equipment"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Get /fieldtime/equipment/{equipmentKey}/image method</summary>
    public class FieldtimeEquipmentEquipmentKeyImageGetParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }
		/// <summary>Required: Equipment Key</summary>
		private int _equipmentKey;
		/// <summary>
		/// int defaults to 0, so an unassigned equipmentKey yields ".../equipment/0/image" rather
		/// than an error.
		/// </summary>
		public int equipmentKey { get { return _equipmentKey; } set { _equipmentKey = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			// equipmentKey 7 gives ".../v1/fieldtime/equipment/7/image".
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/fieldtime/equipment/" + equipmentKey.ToString() + "/image"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Post /treetickets method</summary>
    public class TreeticketsPostParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }
		/// <summary>Strongly typed TreeTicket object</summary>
		public TreeTicket ticket { get { return _ticket; } set { _ticket = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/treetickets"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		/// <summary>
		/// Starts as a new TreeTicket rather than null, so ticket can be read before assignment.
		/// </summary>
		private TreeTicket _ticket = new TreeTicket();
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Post /treetickets/{fieldID}/images method</summary>
    public class TreeticketsFieldIDImagesPostParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }
		/// <summary>Images (Base64 Encoded)</summary>
		public Image[] images { get { return _images; } set { _images = value; } }
		/// <summary>TreeTicket fieldID</summary>
		public string fieldID { get { return _fieldID; } set { _fieldID = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			// fieldID "T5" gives ".../v1/treetickets/T5/images". A null fieldID throws from
			// ToString, and the default "" leaves two adjacent slashes.
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/treetickets/" + fieldID.ToString() + "/images"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		/// <summary>
		/// Empty array rather than null, so images can be enumerated before assignment.
		/// </summary>
		private Image[] _images = new Image[] {} ;
		private string _fieldID = "";
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Get /trucks method</summary>
    public class TrucksGetParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/trucks"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Get /trucks/{truckKey}/image method</summary>
    public class TrucksTruckKeyImageGetParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }
		/// <summary>Required: Truck Key</summary>
		private int _truckKey;
		/// <summary>
		/// int defaults to 0, so an unassigned truckKey yields ".../trucks/0/image" rather than an
		/// error.
		/// </summary>
		public int truckKey { get { return _truckKey; } set { _truckKey = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			// truckKey 3 gives ".../v1/trucks/3/image".
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/trucks/" + truckKey.ToString() + "/image"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Get /workorders/cutting method</summary>
    public class WorkordersCuttingGetParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/workorders/cutting"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Get /workorders/hauling method</summary>
    public class WorkordersHaulingGetParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/workorders/hauling"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Put /workorders/cutting/inspections method</summary>
    public class WorkordersCuttingInspectionsPutParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }
		/// <summary>Inspection Detail</summary>
		public WorkOrderDetail treeDetail { get { return _treeDetail; } set { _treeDetail = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			// The inspection detail is not placed in the URL; only the fixed path is built here.
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/workorders/cutting/inspections"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		/// <summary>
		/// Starts as a new WorkOrderDetail rather than null, so treeDetail can be read before
		/// assignment.
		/// </summary>
		private WorkOrderDetail _treeDetail = new WorkOrderDetail();
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Put /workOrders/{workOrderBaseKey}/status method</summary>
    public class WorkordersWorkOrderBaseKeyStatusPutParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }
		/// <summary>Required: Work Order Key</summary>
		private int _workOrderBaseKey;
		/// <summary>
		/// int defaults to 0, so an unassigned workOrderBaseKey yields "/v1/workorders/0/status".
		/// </summary>
		public int workOrderBaseKey { get { return _workOrderBaseKey; } set { _workOrderBaseKey = value; } }
		/// <summary>Work Order Status</summary>
		public WorkOrderStatus workOrderStatus { get { return _workOrderStatus; } set { _workOrderStatus = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			// The path segment is built in lowercase as "workorders", whatever the summary above
			// spells. workOrderBaseKey 15 gives ".../v1/workorders/15/status".
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/workorders/" + workOrderBaseKey.ToString() + "/status"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		/// <summary>
		/// Starts as a new WorkOrderStatus rather than null, so workOrderStatus can be read before
		/// assignment.
		/// </summary>
		private WorkOrderStatus _workOrderStatus = new WorkOrderStatus();
		#endregion
    }
}

namespace AlviTra
{
    /// <summary>Parameters for Post /workorders/{workOrderBaseKey}/image method</summary>
    public class WorkordersWorkOrderBaseKeyImagePostParameters {
 
        /// <summary>Get or set the SmartTrackConnect rest web service base URL.</summary>
        public string RestURL { get { return _RestURL; } set { _RestURL = value; } }
		/// <summary>Credentials for the TREEAdmin Plugin - username:password"</summary>
		public string Credentials { get { return _Credentials; } set { _Credentials = value; } }
		/// <summary>Required: Work Order Key</summary>
		private int _workOrderBaseKey;
		/// <summary>
		/// int defaults to 0, so an unassigned workOrderBaseKey yields "/v1/workorders/0/image".
		/// </summary>
		public int workOrderBaseKey { get { return _workOrderBaseKey; } set { _workOrderBaseKey = value; } }
		/// <summary>Image (Base64 Encoded)</summary>
		public Image[] images { get { return _images; } set { _images = value; } }
		/// <summary>Inspection Image (Optional)</summary>
		public string treeID { get { return _treeID; } set { _treeID = value; } }

		#region HelperMethods
		//  Get the fully calculated REST URL
		public string GetUrl() 
		{ 
			// workOrderBaseKey 15 gives ".../v1/workorders/15/image" before the query is added.
			UriBuilder ub = new UriBuilder(RestURL.Trim('/') + "/v1/workorders/" + workOrderBaseKey.ToString() + "/image"); ;
 
			return ub.Uri.ToString();
		}

		//  Use defaults for any empty fields
		public string GetQueryString() 
		{
			StringBuilder sb = new StringBuilder();
			// treeID is always appended, so the default "" still sends "treeID=" with no value.
			// treeID "T9" with key 15 gives ".../v1/workorders/15/image?treeID=T9". A null treeID
			// throws from ToString.
			sb.Append("treeID=" + treeID.ToString());
			return sb.ToString();
		}

		//  Combines URL and Query String
		public string GetUrlWithQueryString()
		{
			UriBuilder ubqs = new UriBuilder(GetUrl());
			ubqs.Query = GetQueryString();
			return ubqs.Uri.ToString();
		}

        //  Variables
        private string _RestURL = "http://fieldrest.example";
		private string _Credentials = "";
		/// <summary>
		/// Empty array rather than null, so images can be enumerated before assignment.
		/// </summary>
		private Image[] _images = new Image[] {} ;
		private string _treeID = "";
		#endregion
    }
}

namespace AlviTra {
    /// <summary>
    /// Reply to POST /admstickets: an integer result plus an optional ServerResponse. A reply
    /// without the integer key leaves it at 0, which cannot be told apart from a real 0.
    /// </summary>
    public class AdmsticketsPostResponse
    {
        ///<summary> AdmsticketsPostOKResponse</summary>
        [JsonProperty("AdmsticketsPostOKResponse")]
        public int AdmsticketsPostOKResponse { get; set; }

        ///<summary> serverResponse</summary>
        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        /// <summary>
        /// Keys missing from the JSON leave properties at their defaults, 0 or null. Malformed JSON
        /// throws from Json.NET.
        /// </summary>
        public static AdmsticketsPostResponse FromJson(string json)
        {
            // Converter.Settings is shared by every FromJson and ToJson in this file, so a change
            // to it affects all response types at once.
            return JsonConvert.DeserializeObject<AdmsticketsPostResponse>(json, AlviTra.Converter.Settings); 
        }
    }

    /// <summary>
    /// ToJson uses the same settings as FromJson, so reading and writing a response stay symmetric.
    /// </summary>
    public static class AdmsticketsPostResponseExtentions
    {
        public static string ToJson(this AdmsticketsPostResponse self)
        {
            // A null ServerResponse is left out of the output because of
            // DefaultValueHandling.Ignore. The integer result is always written, even when it is
            // 0.
            return JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
        }
    }
}

namespace AlviTra {
    /// <summary>
    /// Reply to POST /admstickets/{fieldID}/associations. Only serverResponse is mapped; the reply
    /// has no separate result field.
    /// </summary>
    public class AdmsticketsFieldIDAssociationsPostResponse
    {
        ///<summary> serverResponse</summary>
        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static AdmsticketsFieldIDAssociationsPostResponse FromJson(string json)
        {
            return JsonConvert.DeserializeObject<AdmsticketsFieldIDAssociationsPostResponse>(json, AlviTra.Converter.Settings); 
        }
    }

    public static class AdmsticketsFieldIDAssociationsPostResponseExtentions
    {
        public static string ToJson(this AdmsticketsFieldIDAssociationsPostResponse self)
        {
            // With ServerResponse null, DefaultValueHandling.Ignore omits the only member, so the
            // output is "{}".
            return JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
        }
    }
}

namespace AlviTra {
    /// <summary>
    /// Reply to POST /admstickets/{fieldID}/images. Only serverResponse is mapped.
    /// </summary>
    public class AdmsticketsFieldIDImagesPostResponse
    {
        ///<summary> serverResponse</summary>
        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static AdmsticketsFieldIDImagesPostResponse FromJson(string json)
        {
            return JsonConvert.DeserializeObject<AdmsticketsFieldIDImagesPostResponse>(json, AlviTra.Converter.Settings); 
        }
    }

    public static class AdmsticketsFieldIDImagesPostResponseExtentions
    {
        public static string ToJson(this AdmsticketsFieldIDImagesPostResponse self)
        {
            // With ServerResponse null the output is "{}", since its only member is omitted.
            return JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
        }
    }
}

namespace AlviTra {
    /// <summary>
    /// When the reply has no ContractorsGetOKResponse key the array stays null, not empty, so check
    /// it before enumerating.
    /// </summary>
    public class ContractorsGetResponse
    {
        ///<summary> ContractorsGetOKResponse</summary>
        [JsonProperty("ContractorsGetOKResponse")]
        public Contractor[] ContractorsGetOKResponse { get; set; }

        ///<summary> serverResponse</summary>
        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static ContractorsGetResponse FromJson(string json)
        {
            return JsonConvert.DeserializeObject<ContractorsGetResponse>(json, AlviTra.Converter.Settings); 
        }
    }

    public static class ContractorsGetResponseExtentions
    {
        public static string ToJson(this ContractorsGetResponse self)
        {
            return JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
        }
    }
}

namespace AlviTra {
    /// <summary>
    /// When the reply has no CrewsGetOKResponse key the array stays null, not empty, so check it
    /// before enumerating.
    /// </summary>
    public class CrewsGetResponse
    {
        ///<summary> CrewsGetOKResponse</summary>
        [JsonProperty("CrewsGetOKResponse")]
        public Crew[] CrewsGetOKResponse { get; set; }

        ///<summary> serverResponse</summary>
        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static CrewsGetResponse FromJson(string json)
        {
            return JsonConvert.DeserializeObject<CrewsGetResponse>(json, AlviTra.Converter.Settings); 
        }
    }

    public static class CrewsGetResponseExtentions
    {
        public static string ToJson(this CrewsGetResponse self)
        {
            return JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
        }
    }
}

namespace AlviTra {
    /// <summary>
    /// The result is a single ADMSDevice, not an array as in the contractor and crew replies. It
    /// stays null when the key is absent.
    /// </summary>
    public class DevicesAdmsGetResponse
    {
        ///<summary> DevicesAdmsGetOKResponse</summary>
        [JsonProperty("DevicesAdmsGetOKResponse")]
        public ADMSDevice DevicesAdmsGetOKResponse { get; set; }

        ///<summary> serverResponse</summary>
        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static DevicesAdmsGetResponse FromJson(string json)
        {
            return JsonConvert.DeserializeObject<DevicesAdmsGetResponse>(json, AlviTra.Converter.Settings); 
        }
    }

    public static class DevicesAdmsGetResponseExtentions
    {
        public static string ToJson(this DevicesAdmsGetResponse self)
        {
            return JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
        }
    }
}

namespace AlviTra {
    /// <summary>
    /// Reply to PUT /devices/adms. Only serverResponse is mapped, so a reply body without it
    /// deserializes to an object whose only property is null.
    /// </summary>
    public class DevicesAdmsPutResponse
    {
        ///<summary> serverResponse</summary>
        [JsonProperty("serverResponse", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ServerResponse ServerResponse { get; set; }

        public static DevicesAdmsPutResponse FromJson(string json)
        {
            // Uses the same shared Converter.Settings as every other response type here.
            return JsonConvert.DeserializeObject<DevicesAdmsPutResponse>(json, AlviTra.Converter.Settings); 
        }
    }
}
