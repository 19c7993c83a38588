/*
 * Contract for showing a print dialog for a ticket and reading back an error message.
 */
using System.Threading.Tasks;

namespace com.alvitra.SmartADMS
{
    public interface IUwpPrint
    {
        Task ShowPrintDialog(ADMSTicket ticket);
         string GetErrorMessage();
        


    }
}
