/*
 * Forwards disposal-info reads, saves and deletes to SqliteRepository and adds two rules. Single
 * saves of new records report the record's ID, and batch saves turn exceptions into a 0/1 status.
 */
using System;
using System.Collections.Generic;
using com.alvitra.SmartADMS.DAL;

namespace com.alvitra.SmartADMS.Managers
{
    public static class DisposalInfoManager
    {
        public static DisposalInfo GetDisposalInfo(int id)
        {
            return SqliteRepository.GetDisposalInfo(id);
        }

        public static IList<DisposalInfo> GetDisposalInfos()
        {
            return new List<DisposalInfo>(SqliteRepository.GetDisposalInfos());
        }

        public static int SaveDisposalInfo(DisposalInfo item)
        {
            // An ID of 0 marks an unsaved record: the repository's return value is dropped and
            // item.ID is read after the save, so the caller gets whatever ID the object holds once
            // saving finishes. Existing records pass the repository result straight through.
            if (item.ID == 0)
            {
                SqliteRepository.SaveDisposalInfo(item);
                return item.ID;
            }
            else
                return SqliteRepository.SaveDisposalInfo(item);
        }

        public static int SaveDisposalInfos(List<DisposalInfo> items)
        {
            // Any exception from the batch save is swallowed: 1 means it completed, 0 that it
            // threw, and the exception itself never reaches the caller.
            try
            {
                SqliteRepository.SaveDisposalInfos(items);
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static int DeleteDisposalInfo(int id)
        {
            return SqliteRepository.DeleteDisposalInfo(id);
        }
        public static void DeleteAllDisposalInfo()
        {
            SqliteRepository.DeleteAllDisposalInfo();
        }
    }
}
