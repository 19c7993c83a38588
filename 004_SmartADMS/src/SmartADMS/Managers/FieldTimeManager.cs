/*
 * Forwards field-time record operations to SqliteRepository unchanged and adds only a copied full
 * list and two "latest entry of a time type" lookups. One lookup is keyed by personnel and one by
 * equipment, and both take a project key and an optional crew key.
 */
using System;
using System.Collections.Generic;
using com.alvitra.SmartADMS.DAL;

namespace com.alvitra.SmartADMS.Managers
{
    public static class FieldTimeManager
    {
        public static FieldTime GetFieldTime(int id)
        {
            return SqliteRepository.GetFieldTime(id);
        }

        public static IList<FieldTime> GetFieldTimes()
        {
            // A new List is built from the repository's sequence, so callers can add or remove
            // entries without affecting it.
            return new List<FieldTime>(SqliteRepository.GetFieldTimes());
        }

        public static int SaveFieldTime(FieldTime item)
        {
            return SqliteRepository.SaveFieldTime(item);
        }

        public static int CountFieldTime()
        {
            return SqliteRepository.CountFieldTime();
        }

        public static int DeleteFieldTime(int id)
        {
            return SqliteRepository.DeleteFieldTime(id);
        }
        public static void DeleteAllFieldTime()
        {
            SqliteRepository.DeleteAllFieldTime();
        }
        public static void SaveFieldTimes(List<FieldTime> items)
        {
            SqliteRepository.SaveFieldTimes(items);
        }
        /// <summary>
        /// PersonnelID and CrewKey are nullable and are passed on as given, null included. How a
        /// null is matched is decided by SqliteRepository.
        /// </summary>
        public static FieldTime GetLastPersonnelFieldTimeByTimeType(int? PersonnelID, int ProjectKey, Int32? CrewKey, String TimeType)
        {
            return SqliteRepository.GetLastPersonnelFieldTimeByTimeType(PersonnelID, ProjectKey, CrewKey, TimeType) ;
        }

        public static FieldTime GetLastEquipmentFieldTimeByTimeType(String EquipmentID, int ProjectKey, Int32? CrewKey, String TimeType)
        {
            return SqliteRepository.GetLastEquipmentFieldTimeByTimeType(EquipmentID, ProjectKey, CrewKey, TimeType);
        }
    }
}
