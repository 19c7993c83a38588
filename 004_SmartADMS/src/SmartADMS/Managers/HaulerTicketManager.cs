/*
 * Static pass-through for hauler tickets: each method calls the SqliteRepository method of the
 * same name with the same arguments and returns its result, keeping no state between calls.
 */
using System.Collections.Generic;
using com.alvitra.SmartADMS.DAL;

namespace com.alvitra.SmartADMS.Managers
{
    public static class HaulerTicketManager
    {
        public static HaulerTicket GetHaulerTicket(int id)
        {
            return SqliteRepository.GetHaulerTicket(id);
        }

        public static IList<HaulerTicket> GetHaulerTickets()
        {
            // Copying into a new List lets callers modify the result without altering the
            // repository's sequence.
            return new List<HaulerTicket>(SqliteRepository.GetHaulerTickets());
        }

        public static int SaveHaulerTicket(HaulerTicket item)
        {
            return SqliteRepository.SaveHaulerTicket(item);
        }

        public static int CountHaulerTicket()
        {
            return SqliteRepository.CountHaulerTicket();
        }

        public static int DeleteHaulerTicket(int id)
        {
            return SqliteRepository.DeleteHaulerTicket(id);
        }
        public static void DeleteAllHaulerTickets()
        {
            SqliteRepository.DeleteAllHaulerTickets();
        }
        public static void SaveHaulerTickets(List<HaulerTicket> items)
        {
            SqliteRepository.SaveHaulerTickets(items);
        }
        /// <summary>
        /// The days value goes to the repository unchanged and its return value is passed back. No
        /// range check is done here, so zero or negative values reach the repository as given.
        /// </summary>
        public static int DeleteHaulerTicketByDays(int days)
        {
            return SqliteRepository.DeleteHaulerTicketByDays(days);
        }
    }
}
