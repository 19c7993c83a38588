/*
 * HaulerTicket is a SQLite-mapped hauling ticket. It holds the QR code type, tenant, operator,
 * field ID, date, project, truck number, contractor, material, coordinates, ROE or work-order key,
 * net quantity, ticket type, a hash value and a Delivered flag. HaulingWorkOrderResponse returns
 * work-order base and detail lists together with a ServiceResponse status.
 */
using System;
using System.Collections.Generic;

namespace com.alvitra.SmartADMS
{
    public class HaulerTicket : IBusinessEntity
    {
        public HaulerTicket()
        {
            QRCodeType = "";
            Tenant = "";
            Operator = "";
            FieldID = "";
            // TicketDate, ContractorKey, Latitude, Longitude and ROEorWorkOrderKey are nullable
            // and start null, so each can stay unset. ProjectKey, MaterialKey and NetQuantity
            // start at zero instead.
            TicketDate = null;
            ProjectKey = 0;
            TruckNum = "";
            ContractorKey = null;
            MaterialKey = 0;
            Latitude = null;
            Longitude = null;
            ROEorWorkOrderKey = null;
            NetQuantity = 0;
            TicketType = "";
            // Hash starts at 0 and Delivered at false. Nothing in this class computes the hash.
            Hash = 0;
            Delivered = false;
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public string QRCodeType { get; set; }
        public string Tenant { get; set; }
        public string Operator { get; set; }
        public string FieldID { get; set; }
        public DateTime? TicketDate { get; set; }
        public int ProjectKey { get; set; }
        public string TruckNum { get; set; }
        public int? ContractorKey { get; set; }
        public int MaterialKey { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public int? ROEorWorkOrderKey { get; set; }
        public decimal NetQuantity { get; set; }
        public string TicketType { get; set; }
        public int Hash { get; set; }
        public bool Delivered { get; set; }
    }

    /// <summary>
    /// Both lists and the status start non-null, so a response with no work orders still gives two
    /// empty lists.
    /// </summary>
    public class HaulingWorkOrderResponse
    {
        public HaulingWorkOrderResponse()
        {
            this.WorkOrderBases = new List<WorkOrderBase>();
            this.WorkOrderDetails = new List<WorkOrderDetail>();
            this.Response = new ServiceResponse();
        }
        public List<WorkOrderBase> WorkOrderBases { get; set; }
        public List<WorkOrderDetail> WorkOrderDetails { get; set; }
        public ServiceResponse Response { get; set; }
    }
}
