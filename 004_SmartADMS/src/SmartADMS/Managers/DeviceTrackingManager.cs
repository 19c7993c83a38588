/*
 * Passes device-tracking record operations straight to SqliteRepository with arguments and results
 * unchanged, so the class keeps no state and needs no call order. The only reshaping is in the
 * list getter, which copies the repository's sequence into a new List.
 */
using System;
using System.Collections.Generic;
using com.alvitra.SmartADMS.DAL;

namespace com.alvitra.SmartADMS.Managers
{
    public static class DeviceTrackingManager
    {
        public static DeviceTracking GetDeviceTracking(int id)
        {
            return SqliteRepository.GetDeviceTracking(id);
        }

        public static IList<DeviceTracking> GetDeviceTrackings()
        {
            // The new List is filled from the repository's sequence, so adding or removing entries
            // in the result leaves that sequence alone. The element objects are still shared.
            return new List<DeviceTracking>(SqliteRepository.GetDeviceTrackings());
        }

        public static int SaveDeviceTracking(DeviceTracking item)
        {
            return SqliteRepository.SaveDeviceTracking(item);
        }

        public static int CountDeviceTracking()
        {
            return SqliteRepository.CountDeviceTracking();
        }

        public static int DeleteDeviceTracking(int id)
        {
            return SqliteRepository.DeleteDeviceTracking(id);
        }
        public static void DeleteAllDeviceTracking()
        {
            SqliteRepository.DeleteAllDeviceTracking();
        }
        public static void SaveDeviceTrackings(List<DeviceTracking> items)
        {
            SqliteRepository.SaveDeviceTrackings(items);
        }
        public static DeviceTracking GetLastDeviceTrackingByTrackingType(String trackingtype)
        {
            return SqliteRepository.GetLastDeviceTrackingByTrackingType(trackingtype);
        }
    }
}
