/*
 * TicketResponse returns a ticket number, starting at 0, together with a ServiceResponse status.
 */
namespace com.alvitra.SmartADMS
{
    public class TicketResponse
    {
        public TicketResponse()
        {
            this.TicketNumber = 0;
            this.Response = new ServiceResponse();
        }
        public int TicketNumber { get; set; }
        public ServiceResponse Response { get; set; }
    }
}
