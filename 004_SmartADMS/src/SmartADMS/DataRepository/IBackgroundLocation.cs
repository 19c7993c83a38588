/*
 * Contract for starting and stopping background location logging; both calls return an awaitable
 * bool.
 */
using System.Threading.Tasks;

namespace com.alvitra.SmartADMS
{
    public interface IBackgroundLocation
    {

        Task<bool> StartLogging(int? minTime, int? minDistance, int? accuracy = null);


        Task<bool> StopLogging();
    }
}
