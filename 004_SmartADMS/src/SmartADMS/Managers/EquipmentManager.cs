/*
 * Forwards equipment reads, counts, saves and deletes to SqliteRepository without changing
 * arguments or results, so it holds no state and needs no call order.
 */
using System;
using System.Collections.Generic;
using com.alvitra.SmartADMS.DAL;

namespace com.alvitra.SmartADMS.Managers
{
    public static class EquipmentManager
    {
        public static Equipment GetEquipment(int id)
        {
            return SqliteRepository.GetEquipment(id);
        }

        public static IList<Equipment> GetEquipments()
        {
            // Copies the repository's sequence into a fresh List, so callers may edit the returned
            // list without touching the source sequence. The Equipment objects themselves are
            // shared.
            return new List<Equipment>(SqliteRepository.GetEquipments());
        }

        public static int SaveEquipment(Equipment item)
        {
            return SqliteRepository.SaveEquipment(item);
        }

        public static int CountEquipment()
        {
            return SqliteRepository.CountEquipment();
        }

        public static int DeleteEquipment(int id)
        {
            return SqliteRepository.DeleteEquipment(id);
        }
        public static void DeleteAllEquipment()
        {
            SqliteRepository.DeleteAllEquipment();
        }
        public static void SaveEquipments(List<Equipment> items)
        {
            SqliteRepository.SaveEquipments(items);
        }
        public static Equipment GetEquipmentByEquipmentID(String EquipmentID)
        {
            return SqliteRepository.GetEquipmentByEquipmentID(EquipmentID);
        }
    }
}
