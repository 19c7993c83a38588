/*
 * Contract for printing an ADMSTicket to a printer at a given address string.
 */
using System.Threading.Tasks;

namespace com.alvitra.SmartADMS
{
    public interface IRongta
    {
       
        Task Print(ADMSTicket ticket, string address);
      
    }
}
