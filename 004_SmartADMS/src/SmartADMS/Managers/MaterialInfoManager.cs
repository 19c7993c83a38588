/*
 * Forwards material-info operations to SqliteRepository with two added rules. Single saves of new
 * records return the ID the object holds afterwards, and batch saves convert exceptions into a 0
 * result.
 */
using System;
using System.Collections.Generic;
using com.alvitra.SmartADMS.DAL;

namespace com.alvitra.SmartADMS.Managers
{
    public static class MaterialInfoManager
    {
        public static MaterialInfo GetMaterialInfo(int id)
        {
            return SqliteRepository.GetMaterialInfo(id);
        }

        public static IList<MaterialInfo> GetMaterialInfos()
        {
            return new List<MaterialInfo>(SqliteRepository.GetMaterialInfos());
        }

        public static int SaveMaterialInfo(MaterialInfo item)
        {
            // For ID 0 the repository's return value is ignored and item.ID is returned after the
            // save. For any other ID the repository result is returned unchanged.
            if (item.ID == 0)
            {
                SqliteRepository.SaveMaterialInfo(item);
                return item.ID;
            }
            else
                return SqliteRepository.SaveMaterialInfo(item);
        }

        public static int SaveMaterialInfos(List<MaterialInfo> items)
        {
            // 1 reports a completed batch save and 0 reports any exception, which is caught and
            // dropped without being rethrown.
            try
            {
                SqliteRepository.SaveMaterialInfos(items);
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static int DeleteMaterialInfo(int id)
        {
            return SqliteRepository.DeleteMaterialInfo(id);
        }
        public static void DeleteAllMaterialInfo()
        {
            SqliteRepository.DeleteAllMaterialInfo();
        }
    }
}
