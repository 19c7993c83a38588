/*
 * Contract for listing available devices as Printer objects and printing an ADMSTicket to one of
 * them by address.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using com.alvitra.SmartADMS.Managers;

namespace com.alvitra.SmartADMS
{
    public interface IStarMicronics
    {
        Task<List<Printer>> GetDevices();
        Task Print(ADMSTicket ticket, string address);
       

    }
}
