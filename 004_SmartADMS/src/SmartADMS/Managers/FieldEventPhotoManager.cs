/*
 * Puts a static front over SqliteRepository for photos tied to field events. It covers single and
 * batch saves, deletes by ID or by field event, and lookups that split photos into synced and
 * unsynced sets. Single saves of new photos report item.ID after saving, and batch saves return a
 * 0/1 status instead of throwing. Every list-returning lookup hands back a fully built List.
 */
using System;
using System.Collections.Generic;
using com.alvitra.SmartADMS.DAL;
using System.Linq;

namespace com.alvitra.SmartADMS.Managers
{
    public static class FieldEventPhotoManager
    {
        public static FieldEventPhoto GetFieldEventPhoto(int id)
        {
            return SqliteRepository.GetFieldEventPhoto(id);
        }

        public static IList<FieldEventPhoto> GetFieldEventPhotos()
        {
            return new List<FieldEventPhoto>(SqliteRepository.GetFieldEventPhotos());
        }

        public static int SaveFieldEventPhoto(FieldEventPhoto item)
        {
            // ID 0 means a new photo: the repository's return value is ignored and item.ID is read
            // after the save. Existing photos return the repository result unchanged.
            if (item.ID == 0)
            {
                SqliteRepository.SaveFieldEventPhoto(item);
                return item.ID;
            }
            else
                return SqliteRepository.SaveFieldEventPhoto(item);
        }

        public static int SaveFieldEventPhotos(List<FieldEventPhoto> items)
        {
            // Returns 1 when the batch save finishes and 0 when it throws. The exception is
            // discarded, so callers see only the flag.
            try
            {
                SqliteRepository.SaveFieldEventPhotos(items);
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static int DeleteFieldEventPhoto(int id)
        {
            return SqliteRepository.DeleteFieldEventPhoto(id);
        }
        public static void DeleteAllFieldEventPhoto()
        {
            SqliteRepository.DeleteAllFieldEventPhoto();
        }

        public static List<FieldEventPhoto> GetFieldEventPhotoByFieldEventID(String FieldEventid)
        {
            // ToList enumerates the repository result at this point, so the caller receives a List
            // rather than a deferred sequence.
            return SqliteRepository.GetFieldEventPhotoByFieldEventID(FieldEventid).ToList();
        }
        public static int DeleteFieldEventPhotoByFieldEventID(String FieldEventid)
        {
            return SqliteRepository.DeleteFieldEventPhotoByFieldEventID(FieldEventid);
        }
        public static List<FieldEventPhoto> GetUnSyncedFieldEventPhotoByFieldEventID(String FieldEventid)
        {
            return SqliteRepository.GetUnSyncedFieldEventPhotoByFieldEventID(FieldEventid).ToList();
        }
        public static List<Int32> GetListOfSyncedFieldEventPhotoIDs()
        {
            return SqliteRepository.GetListOfSyncedFieldEventPhotoIDs().ToList();
        }
        public static List<Int32> GetListOfUnsyncedFieldEventPhotoIDs()
        {
            return SqliteRepository.GetListOfUnsyncedFieldEventPhotoIDs().ToList();
        }
        /// <summary>
        /// The field event ID string goes to the repository as given, and the resulting IDs are
        /// copied into a new List.
        /// </summary>
        public static List<Int32> GetListOfUnsyncedFieldEventPhotoIDsByFieldEventID(String fieldeventid)
        {
            return SqliteRepository.GetListOfUnsyncedFieldEventPhotoIDsByFieldEventID(fieldeventid).ToList();
        }
    }
}
