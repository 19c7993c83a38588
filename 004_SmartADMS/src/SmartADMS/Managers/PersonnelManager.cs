/*
 * Static front for personnel records that forwards each read, count, save and delete to
 * SqliteRepository with arguments and results unchanged.
 */
using System.Collections.Generic;
using com.alvitra.SmartADMS.DAL;

namespace com.alvitra.SmartADMS.Managers
{
    public static class PersonnelManager
    {
        public static Personnel GetPersonnel(int id)
        {
            return SqliteRepository.GetPersonnel(id);
        }

        public static IList<Personnel> GetPersonnels()
        {
            // Returns a new List filled from the repository's sequence, so changes to the list
            // itself do not reach that sequence. The Personnel objects are the same references.
            return new List<Personnel>(SqliteRepository.GetPersonnels());
        }

        public static int SavePersonnel(Personnel item)
        {
            return SqliteRepository.SavePersonnel(item);
        }

        public static int CountPersonnel()
        {
            return SqliteRepository.CountPersonnel();
        }

        public static int DeletePersonnel(int id)
        {
            return SqliteRepository.DeletePersonnel(id);
        }
        public static void DeleteAllPersonnel()
        {
            SqliteRepository.DeleteAllPersonnel();
        }
        public static void SavePersonnels(List<Personnel> items)
        {
            SqliteRepository.SavePersonnels(items);
        }
        /// <summary>
        /// Uses a separate repository lookup keyed on PersonnelID, distinct from the id lookup in
        /// GetPersonnel.
        /// </summary>
        public static Personnel GetPersonnelByPersonnelID(int PersonnelID)
        {
            return SqliteRepository.GetPersonnelByPersonnelID(PersonnelID);
        }
    }
}
