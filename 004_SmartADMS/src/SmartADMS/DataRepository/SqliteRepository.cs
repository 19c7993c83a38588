/*
 * Static facade over SqliteDatabase: each static method forwards its arguments to exactly one
 * SqliteDatabase call and returns that call's result unchanged, and the class holds no state. For
 * each stored type it offers the same get-by-id, get-all, save one, save many, count, delete-by-id
 * and clear methods, mostly through generic SqliteDatabase calls whose type argument selects the
 * type. Type-specific lookups, such as filtering by field event ID or deleting by age in days, go
 * to dedicated SqliteDatabase methods. Nothing here validates input or catches exceptions, so null
 * arguments, missing rows and failures behave exactly as SqliteDatabase makes them.
 */
using System.Collections.Generic;

using Xamarin.Forms.PlatformConfiguration.TizenSpecific;
using Xamarin.Forms;

using SQLite;
using Plugin.QuameRia.Abstractions;
using Mivoza.Pdf.Graphics.Text;
using System.Runtime.CompilerServices;
using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;
using com.alvitra.SmartADMS.DL;

namespace com.alvitra.SmartADMS.DAL
{
    public class SqliteRepository
    {
        /// <summary>
        /// Does nothing; every member is static, so an instance carries no data and callers never
        /// need to create one.
        /// </summary>
        public SqliteRepository()
        {
        }

        /// <summary>
        /// Returns GetItem&lt;HaulerTicket&gt; for this id; the result for an id with no row
        /// depends on GetItem, since nothing is checked here.
        /// </summary>
        public static HaulerTicket GetHaulerTicket(int id)
        {
            return SqliteDatabase.GetItem<HaulerTicket>(id);
        }

        /// <summary>
        /// The sequence from GetItems is returned as is and not copied into a list here, so any
        /// deferred evaluation in SqliteDatabase carries through to the caller.
        /// </summary>
        public static IEnumerable<HaulerTicket> GetHaulerTickets()
        {
            return SqliteDatabase.GetItems<HaulerTicket>();
        }

        /// <summary>
        /// The int from SaveItem is passed back unchanged; its meaning is whatever SaveItem
        /// defines.
        /// </summary>
        public static int SaveHaulerTicket(HaulerTicket item)
        {
            return SqliteDatabase.SaveItem<HaulerTicket>(item);
        }

        /// <summary>
        /// Saves the whole list in one SaveItems call and returns nothing, so callers get no
        /// per-item result; the parameter is named item but holds the list.
        /// </summary>
        public static void SaveHaulerTickets(List<HaulerTicket> item)
        {
            SqliteDatabase.SaveItems<HaulerTicket>(item);
        }

        /// <summary>
        /// Number of HaulerTicket rows as reported by CountTable.
        /// </summary>
        public static int CountHaulerTicket()
        {
            return SqliteDatabase.CountTable<HaulerTicket>();
        }

        /// <summary>
        /// Deletes one row by id through DeleteRecord and returns its int result; an id with no
        /// matching row is handled by DeleteRecord.
        /// </summary>
        public static int DeleteHaulerTicket(int id)
        {
            return SqliteDatabase.DeleteRecord<HaulerTicket>(id);
        }

        /// <summary>
        /// Clears the whole HaulerTicket table; nothing is returned, so callers cannot tell how
        /// many rows were removed.
        /// </summary>
        public static void DeleteAllHaulerTickets()
        {
            SqliteDatabase.ClearTable<HaulerTicket>();
        }

        /// <summary>
        /// Age-based cleanup done by a dedicated SqliteDatabase method; days is passed through
        /// unchanged, so zero or negative values reach SqliteDatabase as given, and the cut-off
        /// date is worked out there.
        /// </summary>
        public static int DeleteHaulerTicketByDays(int days)
        {
            return SqliteDatabase.DeleteHaulerTicketByDays(days);
        }
        /// <summary>
        /// Returns bare int IDs rather than photo objects; the synced test lives in SqliteDatabase.
        /// </summary>
        public static IEnumerable<int> GetListOfSyncedFieldEventPhotoIDs()
        {
            return SqliteDatabase.GetListOfSyncedFieldEventPhotoIDs();
        }

        /// <summary>
        /// Unsynced counterpart of the call above, also returning bare IDs.
        /// </summary>
        public static IEnumerable<int> GetListOfUnsyncedFieldEventPhotoIDs()
        {
            return SqliteDatabase.GetListOfUnsyncedFieldEventPhotoIDs();
        }

        /// <summary>
        /// Narrows the unsynced photo IDs to one field event; the field event ID is a string while
        /// the photo IDs returned are int.
        /// </summary>
        public static IEnumerable<int> GetListOfUnsyncedFieldEventPhotoIDsByFieldEventID(string fieldeventid)
        {
            return SqliteDatabase.GetListOfUnsyncedFieldEventPhotoIDsByFieldEventID(fieldeventid);
        }
        
        /// <summary>
        /// FieldEventPhoto methods follow the same pattern as the hauler ticket methods, with
        /// FieldEventPhoto as the generic type argument.
        /// </summary>
        public static FieldEventPhoto GetFieldEventPhoto(int id)
        {
            return SqliteDatabase.GetItem<FieldEventPhoto>(id);
        }

        public static IEnumerable<FieldEventPhoto> GetFieldEventPhotos()
        {
            return SqliteDatabase.GetItems<FieldEventPhoto>();
        }

        public static int SaveFieldEventPhoto(FieldEventPhoto item)
        {
            return SqliteDatabase.SaveItem<FieldEventPhoto>(item);
        }

        /// <summary>
        /// One SaveItems call for the whole list, with no result returned.
        /// </summary>
        public static void SaveFieldEventPhotos(List<FieldEventPhoto> item)
        {
            SqliteDatabase.SaveItems<FieldEventPhoto>(item);
        }

        public static int CountFieldEventPhoto()
        {
            return SqliteDatabase.CountTable<FieldEventPhoto>();
        }

        public static int DeleteFieldEventPhoto(int id)
        {
            return SqliteDatabase.DeleteRecord<FieldEventPhoto>(id);
        }

        public static void DeleteAllFieldEventPhoto()
        {
            SqliteDatabase.ClearTable<FieldEventPhoto>();
        }

        /// <summary>
        /// Full-object counterpart of the ID lists above, filtered by field event ID inside
        /// SqliteDatabase.
        /// </summary>
        public static IEnumerable<FieldEventPhoto> GetFieldEventPhotoByFieldEventID(string fieldeventid)
        {
            return SqliteDatabase.GetFieldEventPhotoByFieldEventID(fieldeventid);
        }

        /// <summary>
        /// Applies both filters, field event and unsynced, and returns photo objects rather than
        /// IDs.
        /// </summary>
        public static IEnumerable<FieldEventPhoto> GetUnSyncedFieldEventPhotoByFieldEventID(string fieldeventid)
        {
            return SqliteDatabase.GetUnSyncedFieldEventPhotoByFieldEventID(fieldeventid);
        }

        /// <summary>
        /// Bulk delete of the photos for one field event, returning SqliteDatabase's int result.
        /// </summary>
        public static int DeleteFieldEventPhotoByFieldEventID(string fieldeventid)
        {
            return SqliteDatabase.DeleteFieldEventPhotoByFieldEventID(fieldeventid);
        }

        
        /// <summary>
        /// ProjectInfo methods are the standard get, list, save, count, delete and clear
        /// forwarders, with no type-specific queries.
        /// </summary>
        public static ProjectInfo GetProjectInfo(int id)
        {
            return SqliteDatabase.GetItem<ProjectInfo>(id);
        }

        public static IEnumerable<ProjectInfo> GetProjectInfos()
        {
            return SqliteDatabase.GetItems<ProjectInfo>();
        }

        public static int SaveProjectInfo(ProjectInfo item)
        {
            return SqliteDatabase.SaveItem<ProjectInfo>(item);
        }

        public static void SaveProjectInfos(List<ProjectInfo> item)
        {
            SqliteDatabase.SaveItems<ProjectInfo>(item);
        }

        public static int CountProjectInfo()
        {
            return SqliteDatabase.CountTable<ProjectInfo>();
        }

        public static int DeleteProjectInfo(int id)
        {
            return SqliteDatabase.DeleteRecord<ProjectInfo>(id);
        }

        public static void DeleteAllProjectInfo()
        {
            SqliteDatabase.ClearTable<ProjectInfo>();
        }

        
        /// <summary>
        /// MaterialInfo methods are the same standard forwarders, with no type-specific queries.
        /// </summary>
        public static MaterialInfo GetMaterialInfo(int id)
        {
            return SqliteDatabase.GetItem<MaterialInfo>(id);
        }

        public static IEnumerable<MaterialInfo> GetMaterialInfos()
        {
            return SqliteDatabase.GetItems<MaterialInfo>();
        }

        public static int SaveMaterialInfo(MaterialInfo item)
        {
            return SqliteDatabase.SaveItem<MaterialInfo>(item);
        }

        public static void SaveMaterialInfos(List<MaterialInfo> item)
        {
            SqliteDatabase.SaveItems<MaterialInfo>(item);
        }

        public static int CountMaterialInfo()
        {
            return SqliteDatabase.CountTable<MaterialInfo>();
        }

        public static int DeleteMaterialInfo(int id)
        {
            return SqliteDatabase.DeleteRecord<MaterialInfo>(id);
        }

        public static void DeleteAllMaterialInfo()
        {
            SqliteDatabase.ClearTable<MaterialInfo>();
        }

        
        /// <summary>
        /// DisposalInfo methods are the same standard forwarders, with no type-specific queries.
        /// </summary>
        public static DisposalInfo GetDisposalInfo(int id)
        {
            return SqliteDatabase.GetItem<DisposalInfo>(id);
        }

        public static IEnumerable<DisposalInfo> GetDisposalInfos()
        {
            return SqliteDatabase.GetItems<DisposalInfo>();
        }

        public static int SaveDisposalInfo(DisposalInfo item)
        {
            return SqliteDatabase.SaveItem<DisposalInfo>(item);
        }

        public static void SaveDisposalInfos(List<DisposalInfo> item)
        {
            SqliteDatabase.SaveItems<DisposalInfo>(item);
        }

        public static int CountDisposalInfo()
        {
            return SqliteDatabase.CountTable<DisposalInfo>();
        }

        public static int DeleteDisposalInfo(int id)
        {
            return SqliteDatabase.DeleteRecord<DisposalInfo>(id);
        }

        public static void DeleteAllDisposalInfo()
        {
            SqliteDatabase.ClearTable<DisposalInfo>();
        }

        /// <summary>
        /// For ADMSTicket, reads, bulk saves, counts and id deletes use the generic calls, but
        /// single saves and several lookups go to ticket-specific SqliteDatabase methods.
        /// </summary>
        public static ADMSTicket GetADMSTicket(int id)
        {
            return SqliteDatabase.GetItem<ADMSTicket>(id);
        }

        public static IEnumerable<ADMSTicket> GetADMSTickets()
        {
            return SqliteDatabase.GetItems<ADMSTicket>();
        }

        /// <summary>
        /// Unlike every other single-item save in this class, this calls
        /// SqliteDatabase.SaveADMSTicket instead of the generic SaveItem, so any ticket-specific
        /// save handling lives there.
        /// </summary>
        public static int SaveADMSTicket(ADMSTicket item)
        {
            return SqliteDatabase.SaveADMSTicket(item);
        }

        /// <summary>
        /// Uses the generic SaveItems, so a list of tickets does not go through SaveADMSTicket the
        /// way a single save does.
        /// </summary>
        public static void SaveADMSTickets(List<ADMSTicket> item)
        {
            SqliteDatabase.SaveItems<ADMSTicket>(item);
        }

        public static int CountADMSTicket()
        {
            return SqliteDatabase.CountTable<ADMSTicket>();
        }

        /// <summary>
        /// Deletes by row id; DeleteADMSTicketByADMSTicketNumber below deletes by ticket number
        /// instead, a separate value that SetTicketNumberADMSTicket assigns to a row id.
        /// </summary>
        public static int DeleteADMSTicket(int id)
        {
            return SqliteDatabase.DeleteRecord<ADMSTicket>(id);
        }

        public static void DeleteAllADMSTickets()
        {
            SqliteDatabase.ClearTable<ADMSTicket>();
        }

        /// <summary>
        /// Deletes by ticket number rather than by row id, returning SqliteDatabase's int result.
        /// </summary>
        public static int DeleteADMSTicketByADMSTicketNumber(int ADMSTicketNumber)
        {
            return SqliteDatabase.DeleteADMSTicketByADMSTicketNumber(ADMSTicketNumber);
        }

        /// <summary>
        /// Age-based ticket cleanup; days is passed through unchanged and the cut-off is worked out
        /// in SqliteDatabase.
        /// </summary>
        public static int DeleteADMSTicketByDays(int days)
        {
            return SqliteDatabase.DeleteADMSTicketByDays(days);
        }

        /// <summary>
        /// Looks a ticket up by ticket number rather than row id, so it goes to a dedicated
        /// SqliteDatabase method instead of GetItem.
        /// </summary>
        public static ADMSTicket GetADMSTicketByADMSTicketNumber(int ADMSTicketNumber)
        {
            return SqliteDatabase.GetADMSTicketByADMSTicketNumber(ADMSTicketNumber);
        }

        /// <summary>
        /// Returns an int computed by SqliteDatabase; what counts as today is decided there.
        /// </summary>
        public static int GetADMSTicketLoadsToday()
        {
            return SqliteDatabase.GetADMSTicketLoadsToday();
        }

        /// <summary>
        /// Unsynced tickets; SetSyncedADMSTicket below changes that flag by row id.
        /// </summary>
        public static IEnumerable<ADMSTicket> GetUnsyncedADMSTickets()
        {
            return SqliteDatabase.GetUnsyncedADMSTickets();
        }

        /// <summary>
        /// The sync value is forwarded whether true or false, so the same call can mark a ticket
        /// synced or unsynced again.
        /// </summary>
        public static int SetSyncedADMSTicket(int id, bool sync)
        {
            return SqliteDatabase.SetSyncedADMSTicket(id, sync);
        }

        /// <summary>
        /// Same shape as SetSyncedADMSTicket, for the void flag; the parameter is named _void
        /// because void is a C# keyword.
        /// </summary>
        public static int SetVoidADMSTicket(int id, bool _void)
        {
            return SqliteDatabase.SetVoidADMSTicket(id, _void);
        }

        /// <summary>
        /// Stores TicketNumber on the ticket row with this id, linking the row id to the number
        /// that the ByADMSTicketNumber methods take.
        /// </summary>
        public static int SetTicketNumberADMSTicket(int id, int TicketNumber)
        {
            return SqliteDatabase.SetTicketNumberADMSTicket(id, TicketNumber);
        }

        /// <summary>
        /// Same call as CountADMSTicket; both return CountTable&lt;ADMSTicket&gt;.
        /// </summary>
        public static int GetADMSTicketCount()
        {
            return SqliteDatabase.CountTable<ADMSTicket>();
        }

        /// <summary>
        /// All tickets for one field event, filtered inside SqliteDatabase.
        /// </summary>
        public static IEnumerable<ADMSTicket> GetADMSTicketByFieldEventID(string fieldeventid)
        {
            return SqliteDatabase.GetADMSTicketByFieldEventID(fieldeventid);
        }

        /// <summary>
        /// Applies both filters, field event and unsynced.
        /// </summary>
        public static IEnumerable<ADMSTicket> GetUnSyncedADMSTicketByFieldEventID(string fieldeventid)
        {
            return SqliteDatabase.GetUnSyncedADMSTicketByFieldEventID(fieldeventid);
        }

        /// <summary>
        /// Bulk delete of the tickets for one field event, returning SqliteDatabase's int result.
        /// </summary>
        public static int DeleteADMSTicketByFieldEventID(string fieldeventid)
        {
            return SqliteDatabase.DeleteADMSTicketByFieldEventID(fieldeventid);
        }


        /// <summary>
        /// Truck methods are the standard forwarders, with Truck as the type argument.
        /// </summary>
        public static Truck GetTruck(int id)
        {
            return SqliteDatabase.GetItem<Truck>(id);
        }

        public static IEnumerable<Truck> GetTrucks()
        {
            return SqliteDatabase.GetItems<Truck>();
        }

        public static int SaveTruck(Truck item)
        {
            return SqliteDatabase.SaveItem<Truck>(item);
        }

        public static void SaveTrucks(List<Truck> item)
        {
            SqliteDatabase.SaveItems<Truck>(item);
        }

        public static int CountTruck()
        {
            return SqliteDatabase.CountTable<Truck>();
        }

        public static int DeleteTruck(int id)
        {
            return SqliteDatabase.DeleteRecord<Truck>(id);
        }

        public static void DeleteAllTruck()
        {
            SqliteDatabase.ClearTable<Truck>();
        }


        /// <summary>
        /// The hauler methods read and write Contractor rows: the hauler name appears only on these
        /// wrappers, while the type underneath is Contractor.
        /// </summary>
        public static Contractor GetHauler(int id)
        {
            return SqliteDatabase.GetItem<Contractor>(id);
        }

        public static IEnumerable<Contractor> GetHaulers()
        {
            return SqliteDatabase.GetItems<Contractor>();
        }

        public static int SaveHauler(Contractor item)
        {
            return SqliteDatabase.SaveItem<Contractor>(item);
        }

        public static void SaveHaulers(List<Contractor> item)
        {
            SqliteDatabase.SaveItems<Contractor>(item);
        }

        public static int CountHauler()
        {
            return SqliteDatabase.CountTable<Contractor>();
        }

        public static int DeleteHauler(int id)
        {
            return SqliteDatabase.DeleteRecord<Contractor>(id);
        }

        public static void DeleteAllHaulers()
        {
            SqliteDatabase.ClearTable<Contractor>();
        }

        /// <summary>
        /// Same call as CountHauler; both return CountTable&lt;Contractor&gt;.
        /// </summary>
        public static int GetHaulerCount()
        {
            return SqliteDatabase.CountTable<Contractor>();
        }
        /// <summary>
        /// WorkOrderDetail methods are the standard forwarders, with no type-specific queries.
        /// </summary>
        public static WorkOrderDetail GetWorkOrderDetail(int id)
        {
            return SqliteDatabase.GetItem<WorkOrderDetail>(id);
        }

        public static IEnumerable<WorkOrderDetail> GetWorkOrderDetails()
        {
            return SqliteDatabase.GetItems<WorkOrderDetail>();
        }

        public static int SaveWorkOrderDetail(WorkOrderDetail item)
        {
            return SqliteDatabase.SaveItem<WorkOrderDetail>(item);
        }

        public static void SaveWorkOrderDetails(List<WorkOrderDetail> item)
        {
            SqliteDatabase.SaveItems<WorkOrderDetail>(item);
        }

        public static int CountWorkOrderDetail()
        {
            return SqliteDatabase.CountTable<WorkOrderDetail>();
        }

        public static int DeleteWorkOrderDetail(int id)
        {
            return SqliteDatabase.DeleteRecord<WorkOrderDetail>(id);
        }

        public static void DeleteAllWorkOrderDetail()
        {
            SqliteDatabase.ClearTable<WorkOrderDetail>();
        }


        
        /// <summary>
        /// Looks a work order base up by its work order base key through a dedicated SqliteDatabase
        /// method, separate from GetWorkOrderBase below, which goes through GetItem by id.
        /// </summary>
        public static WorkOrderBase GetWorkOrderBaseByWorkOrderBaseKey(int workorderbasekey)
        {
            return SqliteDatabase.GetWorkOrderBaseByWorkOrderBaseKey(workorderbasekey);
        }

        public static WorkOrderBase GetWorkOrderBase(int id)
        {
            return SqliteDatabase.GetItem<WorkOrderBase>(id);
        }

        public static IEnumerable<WorkOrderBase> GetWorkOrderBases()
        {
            return SqliteDatabase.GetItems<WorkOrderBase>();
        }

        public static int SaveWorkOrderBase(WorkOrderBase item)
        {
            return SqliteDatabase.SaveItem<WorkOrderBase>(item);
        }

        public static void SaveWorkOrderBases(List<WorkOrderBase> item)
        {
            SqliteDatabase.SaveItems<WorkOrderBase>(item);
        }

        public static int CountWorkOrderBase()
        {
            return SqliteDatabase.CountTable<WorkOrderBase>();
        }

        public static int DeleteWorkOrderBase(int id)
        {
            return SqliteDatabase.DeleteRecord<WorkOrderBase>(id);
        }

        public static void DeleteAllWorkOrderBase()
        {
            SqliteDatabase.ClearTable<WorkOrderBase>();
        }

        /// <summary>
        /// DeviceTracking methods are the standard forwarders, plus one lookup by tracking type
        /// below.
        /// </summary>
        public static DeviceTracking GetDeviceTracking(int id)
        {
            return SqliteDatabase.GetItem<DeviceTracking>(id);
        }

        public static IEnumerable<DeviceTracking> GetDeviceTrackings()
        {
            return SqliteDatabase.GetItems<DeviceTracking>();
        }

        public static int SaveDeviceTracking(DeviceTracking item)
        {
            return SqliteDatabase.SaveItem<DeviceTracking>(item);
        }

        public static void SaveDeviceTrackings(List<DeviceTracking> item)
        {
            SqliteDatabase.SaveItems<DeviceTracking>(item);
        }

        public static int CountDeviceTracking()
        {
            return SqliteDatabase.CountTable<DeviceTracking>();
        }

        public static int DeleteDeviceTracking(int id)
        {
            return SqliteDatabase.DeleteRecord<DeviceTracking>(id);
        }

        public static void DeleteAllDeviceTracking()
        {
            SqliteDatabase.ClearTable<DeviceTracking>();
        }


        /// <summary>
        /// Returns a single DeviceTracking for a tracking type string; which row counts as the last
        /// is decided in SqliteDatabase.
        /// </summary>
        public static DeviceTracking GetLastDeviceTrackingByTrackingType(string trackingtype)
        {
            return SqliteDatabase.GetLastDeviceTrackingByTrackingType(trackingtype);
        }

        /// <summary>
        /// Personnel methods are the standard forwarders, plus a lookup by PersonnelID at the end
        /// of the class.
        /// </summary>
        public static Personnel GetPersonnel(int id)
        {
            return SqliteDatabase.GetItem<Personnel>(id);
        }

        public static IEnumerable<Personnel> GetPersonnels()
        {
            return SqliteDatabase.GetItems<Personnel>();
        }

        public static int SavePersonnel(Personnel item)
        {
            return SqliteDatabase.SaveItem<Personnel>(item);
        }

        public static void SavePersonnels(List<Personnel> item)
        {
            SqliteDatabase.SaveItems<Personnel>(item);
        }

        public static int CountPersonnel()
        {
            return SqliteDatabase.CountTable<Personnel>();
        }

        public static int DeletePersonnel(int id)
        {
            return SqliteDatabase.DeleteRecord<Personnel>(id);
        }

        public static void DeleteAllPersonnel()
        {
            SqliteDatabase.ClearTable<Personnel>();
        }

                
        /// <summary>
        /// Equipment methods are the standard forwarders, plus a lookup by EquipmentID at the end
        /// of the class.
        /// </summary>
        public static Equipment GetEquipment(int id)
        {
            return SqliteDatabase.GetItem<Equipment>(id);
        }

        public static IEnumerable<Equipment> GetEquipments()
        {
            return SqliteDatabase.GetItems<Equipment>();
        }

        public static int SaveEquipment(Equipment item)
        {
            return SqliteDatabase.SaveItem<Equipment>(item);
        }

        public static void SaveEquipments(List<Equipment> item)
        {
            SqliteDatabase.SaveItems<Equipment>(item);
        }

        public static int CountEquipment()
        {
            return SqliteDatabase.CountTable<Equipment>();
        }

        public static int DeleteEquipment(int id)
        {
            return SqliteDatabase.DeleteRecord<Equipment>(id);
        }

        public static void DeleteAllEquipment()
        {
            SqliteDatabase.ClearTable<Equipment>();
        }

                
        /// <summary>
        /// FieldTime methods are the standard forwarders, plus the two last-entry lookups below.
        /// </summary>
        public static FieldTime GetFieldTime(int id)
        {
            return SqliteDatabase.GetItem<FieldTime>(id);
        }

        public static IEnumerable<FieldTime> GetFieldTimes()
        {
            return SqliteDatabase.GetItems<FieldTime>();
        }

        public static int SaveFieldTime(FieldTime item)
        {
            return SqliteDatabase.SaveItem<FieldTime>(item);
        }

        public static void SaveFieldTimes(List<FieldTime> item)
        {
            SqliteDatabase.SaveItems<FieldTime>(item);
        }

        public static int CountFieldTime()
        {
            return SqliteDatabase.CountTable<FieldTime>();
        }

        public static int DeleteFieldTime(int id)
        {
            return SqliteDatabase.DeleteRecord<FieldTime>(id);
        }

        public static void DeleteAllFieldTime()
        {
            SqliteDatabase.ClearTable<FieldTime>();
        }

        /// <summary>
        /// Latest FieldTime for a person, project, crew and time type; PersonnelID and CrewKey are
        /// nullable and passed on as given, so how a null is matched is up to SqliteDatabase, while
        /// ProjectKey is always required.
        /// </summary>
        public static FieldTime GetLastPersonnelFieldTimeByTimeType(int? PersonnelID, int ProjectKey, int? CrewKey, string TimeType)
        {
            return SqliteDatabase.GetLastPersonnelFieldTimeByTimeType(PersonnelID, ProjectKey, CrewKey, TimeType);
        }

        /// <summary>
        /// Equipment counterpart of the lookup above: EquipmentID is a string here, CrewKey stays
        /// nullable and ProjectKey is required.
        /// </summary>
        public static FieldTime GetLastEquipmentFieldTimeByTimeType(string EquipmentID, int ProjectKey, int? CrewKey, string TimeType)
        {
            return SqliteDatabase.GetLastEquipmentFieldTimeByTimeType(EquipmentID, ProjectKey, CrewKey, TimeType);
        }

        /// <summary>
        /// Takes a plain int PersonnelID, although GetLastPersonnelFieldTimeByTimeType accepts a
        /// nullable one, so a caller holding a null ID must handle it before calling.
        /// </summary>
        public static Personnel GetPersonnelByPersonnelID(int PersonnelID)
        {
            return SqliteDatabase.GetPersonnelByPersonnelID(PersonnelID);
        }
        /// <summary>
        /// Looks equipment up by its string EquipmentID, separate from GetEquipment, which takes
        /// the int row id.
        /// </summary>
        public static Equipment GetEquipmentByEquipmentID(string EquipmentID)
        {
            return SqliteDatabase.GetEquipmentByEquipmentID(EquipmentID);
        }
    }
}
