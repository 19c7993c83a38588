/*
 * Wraps SqliteRepository calls for haulers, which are represented as Contractor objects, and adds
 * one lookup by contractor key that filters in memory.
 */
using System.Collections.Generic;
using com.alvitra.SmartADMS.DAL;
using System.Linq;

namespace com.alvitra.SmartADMS.Managers
{
    public static class HaulerManager
    {
        public static Contractor GetHauler(int id)
        {
            return SqliteRepository.GetHauler(id);
        }

        public static IList<Contractor> GetHaulers()
        {
            return new List<Contractor>(SqliteRepository.GetHaulers());
        }

        public static int SaveHauler(Contractor item)
        {
            return SqliteRepository.SaveHauler(item);
        }

        public static int CountHauler()
        {
            return SqliteRepository.CountHauler();
        }

        public static int DeleteHauler(int id)
        {
            return SqliteRepository.DeleteHauler(id);
        }
        public static void DeleteAllHaulers()
        {
            SqliteRepository.DeleteAllHaulers();
        }
        public static void SaveHaulers(List<Contractor> items)
        {
            SqliteRepository.SaveHaulers(items);
        }

        public static Contractor GetHaulerByContractorKey(int ContractorKey)
        {
            // Loads every hauler from the repository and scans them with LINQ, so the cost grows
            // with the number of haulers. With no match FirstOrDefault returns null, and with
            // duplicate keys the first one in the repository's order wins.
            return SqliteRepository.GetHaulers().Where(x => x.ContractorKey == ContractorKey).FirstOrDefault<Contractor>();
        }
    }
}
