/*
 * Gives the rest of the app one static entry point for ADMS ticket records, forwarding each call
 * to SqliteRepository with the same arguments and returning its result, plus a text formatter for
 * a single ticket. The int returned by the delete and set methods is passed through as the
 * repository gives it; nothing here checks it. Several list methods copy the repository's result
 * into a new List, so adding to or removing from the returned list does not affect the
 * repository's sequence.
 */
using System;
using System.Collections.Generic;
using com.alvitra.SmartADMS.DAL;
using System.Linq;

namespace com.alvitra.SmartADMS.Managers
{
    public static class ADMSTicketManager
    {
        static ADMSTicketManager()
        {
        }

        public static ADMSTicket GetADMSTicket(int id)
        {
            return SqliteRepository.GetADMSTicket(id);
        }

        public static IList<ADMSTicket> GetADMSTickets()
        {
            // Enumerates the repository's result once and copies it into a fresh list.
            return new List<ADMSTicket>(SqliteRepository.GetADMSTickets());
        }

        public static int SaveADMSTicket(ADMSTicket item)
        {
            return SqliteRepository.SaveADMSTicket(item);
        }

        public static int CountADMSTicket()
        {
            return SqliteRepository.CountADMSTicket();
        }

        public static int DeleteADMSTicket(int id)
        {
            return SqliteRepository.DeleteADMSTicket(id);
        }

        public static void DeleteAllADMSTickets()
        {
            SqliteRepository.DeleteAllADMSTickets();
        }

        public static void SaveADMSTickets(List<ADMSTicket> items)
        {
            SqliteRepository.SaveADMSTickets(items);
        }

        public static int DeleteADMSTicketByADMSTicketNumber(int ADMSTicketNumber)
        {
            return SqliteRepository.DeleteADMSTicketByADMSTicketNumber(ADMSTicketNumber);
        }

        public static int DeleteADMSTicketByDays(int days)
        {
            return SqliteRepository.DeleteADMSTicketByDays(days);
        }

        public static ADMSTicket GetADMSTicketByADMSTicketNumber(int ADMSTicketNumber)
        {
            return SqliteRepository.GetADMSTicketByADMSTicketNumber(ADMSTicketNumber);
        }

        public static int GetADMSTicketLoadsToday()
        {
            return SqliteRepository.GetADMSTicketLoadsToday();
        }

        /// <summary>
        /// Copied into a new list, so callers can remove tickets from it while working through them
        /// without affecting the repository's sequence.
        /// </summary>
        public static List<ADMSTicket> GetUnsyncedADMSTickets()
        {
            return new List<ADMSTicket>(SqliteRepository.GetUnsyncedADMSTickets());
        }

        public static int SetSyncedADMSTicket(int id, bool sync)
        {
            return SqliteRepository.SetSyncedADMSTicket(id, sync);
        }

        public static int SetVoidADMSTicket(int id, bool _void)
        {
            return SqliteRepository.SetVoidADMSTicket(id, _void);
        }

        public static int SetTicketNumberADMSTicket(int id, int TicketNumber)
        {
            return SqliteRepository.SetTicketNumberADMSTicket(id, TicketNumber);
        }

        public static List<ADMSTicket> GetADMSTicketByFieldEventID(string FieldEventid)
        {
            // ToList runs the repository's query once, here, and returns the materialized list.
            return SqliteRepository.GetADMSTicketByFieldEventID(FieldEventid).ToList();
        }

        public static int DeleteADMSTicketByFieldEventID(string FieldEventid)
        {
            return SqliteRepository.DeleteADMSTicketByFieldEventID(FieldEventid);
        }

        public static List<ADMSTicket> GetUnSyncedADMSTicketByFieldEventID(string FieldEventid)
        {
            return SqliteRepository.GetUnSyncedADMSTicketByFieldEventID(FieldEventid).ToList();
        }

        /// <summary>
        /// Builds a multi-line summary with one "Label: value" line per field, each ending in
        /// Environment.NewLine, including the last. Nullable fields print as empty text after their
        /// label, and null strings concatenate as empty. The ticket argument itself must not be
        /// null, since every line reads a member of it.
        /// </summary>
        public static string ADMSTicketToString(ADMSTicket lt)
        {
            string sRetVal = "";

            sRetVal += "Tenant: " + lt.Tenant + Environment.NewLine;
            sRetVal += "FieldID: " + lt.FieldID + Environment.NewLine;
            // The line labelled HaulKey carries ProjectKey, so the label differs from the property
            // it prints.
            sRetVal += "HaulKey: " + lt.ProjectKey.ToString() + Environment.NewLine;
            sRetVal += "ProjectName: " + lt.ProjectName + Environment.NewLine;
            sRetVal += "ProjectCustomer: " + lt.ProjectCustomer + Environment.NewLine;
            sRetVal += "MaterialKey: " + lt.MaterialKey.ToString() + Environment.NewLine;
            sRetVal += "Material: " + lt.Material + Environment.NewLine;
            sRetVal += "TruckID: " + lt.TruckID + Environment.NewLine;
            sRetVal += "ROENumber: " + ((lt.ROE == null) ? "" : lt.ROE.ToString()) + Environment.NewLine;
            // ToLocalTime converts to the device's local time. A value whose Kind is Unspecified
            // is treated as UTC, and one already Local is left unchanged. The result is formatted
            // with the current culture.
            sRetVal += "LoadDateTime: " + ((lt.LoadDateTime == null) ? "" : ((DateTime)lt.LoadDateTime).ToLocalTime().ToString()) + Environment.NewLine;
            // Formatted with the current culture, so the decimal separator can be a comma on some
            // devices; the same applies to Longitude.
            sRetVal += "Latitude: " + ((lt.LoadLatitude == null) ? "" : ((double)lt.LoadLatitude).ToString()) + Environment.NewLine;
            sRetVal += "Longitude: " + ((lt.LoadLongitude == null) ? "" : ((double)lt.LoadLongitude).ToString()) + Environment.NewLine;
            sRetVal += "UTCOffset: " + ((lt.UTCOffset == null) ? "" : lt.UTCOffset.ToString()) + Environment.NewLine;
            sRetVal += "Synced: " + lt.Synced.ToString() + Environment.NewLine;

            return sRetVal;
        }
    }
}
