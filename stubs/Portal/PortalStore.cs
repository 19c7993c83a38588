// Stand-in for the company portal's records: the seed of portal-data.json (tenant, operators and their devices,
// projects, materials, disposal sites, contractors, trucks, personnel, equipment, hauling work orders) and, kept in
// memory, what the app sends (tickets and their images, trackings, field time, hardware info, work-order statuses
// and images). Records are the JSON objects of the app's AlviTra DTOs, under their [JsonProperty] names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Portal
{
    /// <summary>The serverResponse.ReturnCode values the portal answers with.</summary>
    internal static class ReturnCodes
    {
        public const int Success = 0;
        public const int InvalidCredentials = -1;
        public const int InvalidRequest = -2;
        public const int UnknownKey = -4;
        public const int NoImage = -8;
    }

    internal sealed class PortalStore
    {
        readonly JsonObject seed;
        int nextTicketNumber;
        readonly Dictionary<string, int> ticketNumbers = new Dictionary<string, int>();
        readonly Dictionary<string, JsonObject> tickets = new Dictionary<string, JsonObject>();
        readonly Dictionary<string, List<byte[]>> ticketImages = new Dictionary<string, List<byte[]>>();
        readonly List<JsonObject> trackings = new List<JsonObject>();
        readonly List<JsonObject> fieldTimes = new List<JsonObject>();
        readonly Dictionary<string, JsonObject> hardware = new Dictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<int, List<(string TreeID, byte[] Image)>> workOrderImages = new Dictionary<int, List<(string, byte[])>>();

        PortalStore(JsonObject seed)
        {
            this.seed = seed;
            nextTicketNumber = (int?)seed["NextTicketNumber"] ?? 1;
        }

        public static PortalStore Load(string path)
        {
            var seed = JsonNode.Parse(File.ReadAllText(path)) as JsonObject
                       ?? throw new InvalidDataException(path + " does not hold a JSON object");
            return new PortalStore(seed);
        }

        /// <summary>The operator of these credentials, or null when the tenant, the operator or a PIN is wrong.
        /// IDs compare without case, PINs exactly.</summary>
        public JsonObject FindOperator(string tenantID, string tenantPIN, string operatorID, string operatorPIN)
        {
            lock (this)
            {
                if (!string.Equals((string)seed["TenantID"], tenantID, StringComparison.OrdinalIgnoreCase) ||
                    !string.Equals((string)seed["TenantPIN"], tenantPIN, StringComparison.Ordinal))
                    return null;
                return Records("Operators").FirstOrDefault(o =>
                    string.Equals((string)o["OperatorID"], operatorID, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals((string)o["OperatorPIN"], operatorPIN, StringComparison.Ordinal));
            }
        }

        /// <summary>The ADMSDevice of an operator: its device's type, role, flags and labels, with the tenant's
        /// projects, materials and disposal sites.</summary>
        public JsonObject DeviceInfo(JsonObject op)
        {
            lock (this)
            {
                var device = op["Device"]?.DeepClone() as JsonObject ?? new JsonObject();
                device["Projects"] = seed["Projects"]?.DeepClone() ?? new JsonArray();
                device["Materials"] = seed["Materials"]?.DeepClone() ?? new JsonArray();
                device["Disposals"] = seed["Disposals"]?.DeepClone() ?? new JsonArray();
                return device;
            }
        }

        /// <summary>A copy of a seed list; images are left out (they have their own routes).</summary>
        public JsonArray List(string name)
        {
            lock (this)
            {
                var list = new JsonArray();
                foreach (var record in Records(name))
                {
                    var copy = (JsonObject)record.DeepClone();
                    copy.Remove("ImageData");
                    list.Add(copy);
                }
                return list;
            }
        }

        /// <summary>The base64 image of the record whose <paramref name="keyName"/> is <paramref name="key"/>:
        /// false when there is no such record, "" when it has no image.</summary>
        public bool TryGetImage(string listName, string keyName, int key, out string imageData)
        {
            lock (this)
            {
                var record = Find(listName, keyName, key);
                imageData = (string)record?["ImageData"] ?? "";
                return record != null;
            }
        }

        public bool Exists(string listName, string keyName, int key)
        {
            lock (this)
                return Find(listName, keyName, key) != null;
        }

        /// <summary>Keeps a ticket and returns its number; a ticket sent again (same FieldID) keeps its number.</summary>
        public int SaveTicket(string fieldID, JsonObject ticket)
        {
            lock (this)
            {
                if (!ticketNumbers.TryGetValue(fieldID, out int number))
                    ticketNumbers[fieldID] = number = nextTicketNumber++;
                tickets[fieldID] = ticket;
                return number;
            }
        }

        /// <summary>Adds images to a kept ticket; returns the ticket's image count, or -1 when no ticket has this FieldID.</summary>
        public int AddTicketImages(string fieldID, IEnumerable<byte[]> images)
        {
            lock (this)
            {
                if (!tickets.ContainsKey(fieldID))
                    return -1;
                if (!ticketImages.TryGetValue(fieldID, out var list))
                    ticketImages[fieldID] = list = new List<byte[]>();
                list.AddRange(images);
                return list.Count;
            }
        }

        /// <summary>Keeps a device tracking point; returns how many are kept.</summary>
        public int AddTracking(JsonObject tracking)
        {
            lock (this)
            {
                trackings.Add(tracking);
                return trackings.Count;
            }
        }

        /// <summary>Keeps a field-time entry; returns how many are kept.</summary>
        public int AddFieldTime(JsonObject fieldTime)
        {
            lock (this)
            {
                fieldTimes.Add(fieldTime);
                return fieldTimes.Count;
            }
        }

        public void SetHardware(string operatorID, JsonObject info)
        {
            lock (this)
                hardware[operatorID] = info;
        }

        /// <summary>Sets a hauling work order's status and comment; false when there is no such work order.</summary>
        public bool SetWorkOrderStatus(int workOrderBaseKey, string status, string comment)
        {
            lock (this)
            {
                var workOrder = Find("HaulingWorkOrders", "WorkOrderBaseKey", workOrderBaseKey);
                if (workOrder == null)
                    return false;
                workOrder["Status"] = status;
                workOrder["Comment"] = comment;
                return true;
            }
        }

        /// <summary>Adds images to a work order (for one tree when treeID is given); returns the work order's image
        /// count, or -1 when there is no such work order.</summary>
        public int AddWorkOrderImages(int workOrderBaseKey, string treeID, IEnumerable<byte[]> images)
        {
            lock (this)
            {
                if (Find("HaulingWorkOrders", "WorkOrderBaseKey", workOrderBaseKey) == null)
                    return -1;
                if (!workOrderImages.TryGetValue(workOrderBaseKey, out var list))
                    workOrderImages[workOrderBaseKey] = list = new List<(string, byte[])>();
                list.AddRange(images.Select(image => (treeID, image)));
                return list.Count;
            }
        }

        IEnumerable<JsonObject> Records(string listName)
        {
            return (seed[listName] as JsonArray ?? new JsonArray()).OfType<JsonObject>();
        }

        JsonObject Find(string listName, string keyName, int key)
        {
            return Records(listName).FirstOrDefault(r => r[keyName] is JsonValue v && v.TryGetValue(out int k) && k == key);
        }
    }
}
