/*
 * Wraps one shared SQLite-net connection, obtained through the Xamarin.Forms dependency service,
 * and offers static query, save, delete and cleanup helpers for the app's entity tables. The
 * constructor must run before any static method, because it sets the static connection that they
 * all use and creates the tables. Every method takes the same static lock, so calls from different
 * threads run one at a time. Nested calls, such as GetItems inside the typed queries or SaveItem
 * inside SaveItems, re-enter that lock on the same thread, which C# allows. Generic helpers work
 * through the ID of IBusinessEntity and a table named after the type, while the typed helpers
 * build SQL for specific columns.
 */
using com.alvitra.SmartADMS;
using SQLite;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq;


namespace com.alvitra.SmartADMS.DL
{
	public class SqliteDatabase
	{
		/// <summary>
		/// One lock shared by every method; it is reentrant, so a locked method calling another
		/// locked method does not block itself.
		/// </summary>
		static object locker = new object ();
		/// <summary>
		/// Static, so it is shared by all instances; each new SqliteDatabase replaces it for every
		/// caller.
		/// </summary>
		protected static SQLiteConnection database;

		public SqliteDatabase ()
		{
			// SQLite-net's CreateTable creates each table only when it does not already exist, so
			// running this constructor again keeps existing rows.
			database = DependencyService.Get<ISQLite> ().GetConnection ();
			// create the tables
			database.CreateTable<ProjectInfo>();
			database.CreateTable<MaterialInfo>();
			database.CreateTable<DisposalInfo>();
			database.CreateTable<ADMSTicket>();
			database.CreateTable<Truck>();
			database.CreateTable<Contractor>();
			database.CreateTable<FieldEventPhoto>();
			database.CreateTable<HaulerTicket>();
			database.CreateTable<WorkOrderBase>();
			database.CreateTable<WorkOrderDetail>();
			database.CreateTable<DeviceTracking>();
			database.CreateTable<Personnel>();
			database.CreateTable<Equipment>();
			database.CreateTable<FieldTime>();
		}

		public static IEnumerable<T> GetItems<T> () where T : class, IBusinessEntity, new()
		{
			lock (locker) {
				// ToList reads every row while the lock is held, so the caller can enumerate the
				// result later without touching the connection.
				return (from i in database.Table<T> () select i).ToList ();
			}
		}
						
		//Saving against database with just basic SQLite-net pass through functions
						
		public static T GetItem<T> (int uid) where T : class, IBusinessEntity, new()
		{
			lock (locker) {
				// Returns null when no row has that ID.
				return database.Table<T>().FirstOrDefault(x => x.ID == uid);
			}                       
		}
						
		public static int SaveItem<T> (T item) where T : IBusinessEntity
		{
			lock (locker) {
				// An ID of 0 marks an item not yet stored, so it is inserted; any other ID updates
				// the existing row.
				if (item.ID != 0) {
					database.Update (item);
					return item.ID;
				} else {
					database.Insert (item);
					// SQLite-net writes a generated key back into ID after Insert when that
					// property is an auto-increment primary key, so the new key is returned here.
					return item.ID;
				}
			}
		}

		public static void SaveItems<T> (IEnumerable<T> items) where T : IBusinessEntity
		{
			lock (locker) {
				// All saves share one transaction and are written together at Commit; each
				// SaveItem call re-enters the lock already held here.
				database.BeginTransaction ();

				foreach (var item in items) {
					SaveItem (item);
				}
				database.Commit ();		
			}
		}

		public static int DeleteItem<T> (int uid) where T : IBusinessEntity, new()
		{
			lock (locker) {
				//we do a fake object and just set the ID because when used with interfaces it fails with "Cannot create an instance of an interface."
				var item = new T ();
				item.ID = uid;
				// Delete<T> matches only on the primary key, so the blank object's other fields do
				// not matter; it returns the number of rows deleted.
				return database.Delete<T> (item);
			}
		}

		public static int DeleteRecord<T> (int uid) where T : IBusinessEntity, new()
		{
			lock (locker) {
				// Targets the table named exactly after the type and returns the affected row
				// count from Execute.
				string sqlCmd = string.Format ("delete from \"{0}\" where ID={1}", typeof(T).Name, uid);
				return database.Execute (sqlCmd);
			}
		}

		public static void ClearTable<T> () where T : IBusinessEntity, new()
		{
			lock (locker) {
				string sqlCmd = string.Format ("delete from \"{0}\"", typeof(T).Name);
				database.Execute (sqlCmd);
			}
		}

		public static int CountTable<T> () where T : IBusinessEntity, new()
		{
			lock (locker) {
				string sqlCmd = string.Format ("select count (*) from \"{0}\"", typeof(T).Name);
				// count(*) gives 0 for an empty table.
				return database.CreateCommand (sqlCmd).ExecuteScalar<int> ();
			}
		}

		public static ADMSTicket GetADMSTicketByADMSTicketNumber (int ADMSTicketNumber)
		{
			lock (locker) {
				// Matches the TicketID column rather than the local ID key; FirstOrDefault gives
				// null when no ticket matches.
				string sqlCmd = "SELECT * FROM ADMSTicket WHERE TicketID=" + ADMSTicketNumber;
				return database.CreateCommand (sqlCmd).ExecuteQuery<ADMSTicket> ().FirstOrDefault ();
			}
		}

		public static WorkOrderBase GetWorkOrderBaseByWorkOrderBaseKey (int workorderbasekey)
		{
			lock (locker) {
				string sqlCmd = "SELECT * FROM WorkOrderBase WHERE WorkOrderBaseKey=" + workorderbasekey;
				return database.CreateCommand (sqlCmd).ExecuteQuery<WorkOrderBase> ().FirstOrDefault ();
			}
		}
                        
		public static int DeleteADMSTicketByADMSTicketNumber (int ADMSTicketNumber)
		{
			lock (locker) {
				string sqlCmd = "DELETE FROM ADMSTicket WHERE TicketID=" + ADMSTicketNumber;
				return database.CreateCommand (sqlCmd).ExecuteScalar<int> ();
			}
		}

		public static int DeleteADMSTicketByDays (int days)
		{
			lock (locker) {

				// The cutoff is local midnight moved back by days, then converted to UTC. For
				// example, days = 7 gives today minus 7 days, and days of 0 or less gives today
				// minus 1 day.
				DateTime dt = DateTime.Today.AddDays (days <= 0 ? -1 : days * -1).ToUniversalTime();

				// Only synced tickets are removed, and only when exactly one of LoadDateTime and
				// UnloadDateTime is set and older than the cutoff in ticks. Tickets with both or
				// neither set are kept.
				string sqlCmd = "DELETE FROM ADMSTicket WHERE Synced=1 And ((UnloadDateTime IS NULL And LoadDateTime IS NOT NULL And LoadDateTime<" + dt.Ticks + ") Or (LoadDateTime IS NULL And UnloadDateTime IS NOT NULL And UnloadDateTime<" + dt.Ticks + "))";
				return database.CreateCommand (sqlCmd).ExecuteScalar<int> ();
			}
		}

		public static int DeleteHaulerTicketByDays (int days)
		{
			lock (locker) {
				DateTime dt = DateTime.Today.AddDays (days <= 0 ? -1 : days * -1).ToUniversalTime();
				// Unlike the ticket cleanup above, this ignores sync state and also removes rows
				// with no TicketDate.
				string sqlCmd = "DELETE FROM HaulerTicket WHERE TicketDate IS NULL Or TicketDate<" + dt.Ticks;
				return database.CreateCommand (sqlCmd).ExecuteScalar<int> ();
			}
		}

		public static int GetADMSTicketLoadsToday ()
		{
			lock (locker) {
				var today = DateTime.Today.ToUniversalTime();
				// Loads all tickets and counts in memory those loaded within [today's
				// UTC-converted midnight, one day later).
				return (from se in GetItems<ADMSTicket> () where se.LoadDateTime != null && se.LoadDateTime.Value.Ticks >= today.Ticks && se.LoadDateTime.Value.Ticks < today.AddDays (1).Ticks select se).Count ();
			}
		}

		public static List<ADMSTicket> GetUnsyncedADMSTickets ()
		{
			lock (locker) {
				// Filters in memory after loading the whole table.
				return (from se in GetItems<ADMSTicket> () where se.Synced == false select se).ToList ();
			}
		}

		public static int SaveADMSTicket (ADMSTicket ticket)
		{
			lock (locker) {
				// Same insert-or-update rule as SaveItem: an ID of 0 inserts, any other ID
				// updates.
				if (ticket.ID != 0) {
					database.Update (ticket);
					return ticket.ID;
				} else {
					database.Insert (ticket);
					return ticket.ID;
				}
			}
		}

		public static int SetSyncedADMSTicket (int id, bool sync)
		{
			lock (locker) {
				// The bool is written as 1 or 0, the integer form SQLite uses for the Synced
				// column.
				string sqlCmd = "UPDATE ADMSTicket SET Synced=" + (sync == true ? 1 : 0) + " WHERE ID=" + id;
				return database.CreateCommand (sqlCmd).ExecuteScalar<int> ();
			}
		}

		public static int SetVoidADMSTicket (int id, bool _void)
		{
			lock (locker) {
				string sqlCmd = "UPDATE ADMSTicket SET Void=" + (_void == true ? 1 : 0) + " WHERE ID=" + id;
				return database.CreateCommand (sqlCmd).ExecuteScalar<int> ();
			}
		}

		public static int SetTicketNumberADMSTicket (int id, int TicketNumber)
		{
			lock (locker) {
				string sqlCmd = "UPDATE ADMSTicket SET TicketNumber=" + (TicketNumber) + " WHERE ID=" + id;
				return database.CreateCommand (sqlCmd).ExecuteScalar<int> ();
			}
		}

		public static IEnumerable<ADMSTicket> GetADMSTicketByFieldEventID (string fieldeventid)
		{
			lock (locker) {
				return (from se in GetItems<ADMSTicket> () where se.FieldID == fieldeventid select se).ToList ();
			}
		}

		public static IEnumerable<ADMSTicket> GetUnSyncedADMSTicketByFieldEventID (string fieldeventid)
		{
			lock (locker) {
				var il = (from se in GetItems<ADMSTicket> () where se.Synced == false && se.FieldID == fieldeventid select se).ToList ();

				// ToList returns an empty list rather than null when nothing matches.
				if (il == null)
					return new List<ADMSTicket> ();
				else
					return il;
			}
		}

		public static int DeleteADMSTicketByFieldEventID (string fieldeventid)
		{
			lock (locker) {
				string sqlCmd = "DELETE FROM ADMSTicket WHERE FieldID=?";
				// The ? placeholder binds fieldeventid as a parameter instead of placing it in the
				// SQL text.
				return database.CreateCommand (sqlCmd, fieldeventid).ExecuteScalar<int> ();
			}
		}

		public static IEnumerable<int> GetListOfSyncedFieldEventPhotoIDs ()
		{
			lock (locker) {
				// Only ID is read, and every other column is returned as null, so the image data
				// is not loaded. ExecuteQuery has already built its list, so the ID projection can
				// be enumerated after the lock is released.
				string sqlCmd = "SELECT ID,null as FieldID,null as Latitude,null as Longitude,null as Accuracy,null as CompassDirection,null as Synced,null as InLimbo,null as ExifOrientation,null as ImageWidth,null as ImageHeight,null as ImageData,null as ImageThumbnailData FROM FieldEventPhoto WHERE Synced=1";
				return (from x in database.CreateCommand (sqlCmd).ExecuteQuery<FieldEventPhoto> () select x.ID);
			}
		}

		public static IEnumerable<int> GetListOfUnsyncedFieldEventPhotoIDs ()
		{
			lock (locker) {
				string sqlCmd = "SELECT ID,null as FieldID,null as Latitude,null as Longitude,null as Accuracy,null as CompassDirection,null as Synced,null as InLimbo,null as ExifOrientation,null as ImageWidth,null as ImageHeight,null as ImageData,null as ImageThumbnailData FROM FieldEventPhoto WHERE Synced=0";
				return (from x in database.CreateCommand (sqlCmd).ExecuteQuery<FieldEventPhoto> () select x.ID);
			}
		}

		public static IEnumerable<int> GetListOfUnsyncedFieldEventPhotoIDsByFieldEventID (string fieldeventid)
		{
			lock (locker) {
				// Only ID is selected; the other properties of the mapped objects keep their
				// defaults.
				string sqlCmd = "SELECT ID FROM FieldEventPhoto WHERE Synced=0 And FieldID=?";
				return (from x in database.CreateCommand (sqlCmd, fieldeventid).ExecuteQuery<FieldEventPhoto> () select x.ID);
			}
		}

		public static IEnumerable<FieldEventPhoto> GetFieldEventPhotoByFieldEventID (string fieldeventid)
		{
			lock (locker) {
				return (from se in GetItems<FieldEventPhoto> () where se.FieldID == fieldeventid select se).ToList ();
			}
		}

		public static IEnumerable<FieldEventPhoto> GetUnSyncedFieldEventPhotoByFieldEventID (string fieldeventid)
		{
			lock (locker) {
				var il = (from se in GetItems<FieldEventPhoto> () where se.Synced == false && se.FieldID == fieldeventid select se).ToList ();

				if (il == null)
					return new List<FieldEventPhoto> ();
				else
					return il;
			}
		}

		public static int DeleteFieldEventPhotoByFieldEventID (string fieldeventid)
		{
			lock (locker) {
				string sqlCmd = "DELETE FROM FieldEventPhoto WHERE FieldID=?";
				return database.CreateCommand (sqlCmd, fieldeventid).ExecuteScalar<int> ();
			}
		}

		public static DeviceTracking GetLastDeviceTrackingByTrackingType (string trackingtype)
		{
			lock (locker) {
				// Orders by TrackingTimestamp, newest first, and keeps one row; the result is null
				// when no row has that type.
				string sqlCmd = "SELECT * FROM DeviceTracking WHERE TrackingType=? ORDER BY TrackingTimestamp DESC Limit 1";
				return database.CreateCommand (sqlCmd, trackingtype).ExecuteQuery<DeviceTracking> ().FirstOrDefault ();
			}
		}

		public static FieldTime GetLastPersonnelFieldTimeByTimeType (int? PersonnelID, int ProjectKey, int? CrewKey, string TimeType)
		{
			lock (locker) {
				// The crew filter is added only when CrewKey has a value. For example, 5 adds "
				// And CrewKey=5", while null matches rows of any crew.
				string tCrewKey = "";
				if (CrewKey != null)
					tCrewKey = " And CrewKey=" + CrewKey;

				string sqlCmd = "SELECT * FROM FieldTime WHERE PersonnelID=? And ProjectKey=" + ProjectKey + tCrewKey + " And TimeType=? ORDER BY TimeStamp DESC Limit 1";
				// The arguments bind to the ? placeholders in order, PersonnelID first and
				// TimeType second, while ProjectKey is written into the text. A null PersonnelID
				// compares as PersonnelID=NULL, which matches no rows in SQL.
				return database.CreateCommand (sqlCmd, PersonnelID, TimeType).ExecuteQuery<FieldTime> ().FirstOrDefault ();
			}
		}

		public static FieldTime GetLastEquipmentFieldTimeByTimeType (string EquipmentID, int ProjectKey, int? CrewKey, string TimeType)
		{
			lock (locker) {
				string tCrewKey = "";
				if (CrewKey != null)
					tCrewKey = " And CrewKey=" + CrewKey;

				string sqlCmd = "SELECT * FROM FieldTime WHERE EquipmentID=? And ProjectKey=" + ProjectKey + tCrewKey + " And TimeType=? ORDER BY TimeStamp DESC Limit 1";

				// Same construction as the personnel lookup, with EquipmentID bound to the first
				// placeholder.
				return database.CreateCommand (sqlCmd, EquipmentID, TimeType).ExecuteQuery<FieldTime> ().FirstOrDefault ();
			}
		}

		public static Personnel GetPersonnelByPersonnelID (int PersonnelID)
		{
			lock (locker) {
				// Looks up by the PersonnelID column, not the row's ID; the result is null when
				// none matches.
				string sqlCmd = "SELECT * FROM Personnel WHERE PersonnelID=" + PersonnelID;
				return database.CreateCommand (sqlCmd).ExecuteQuery<Personnel> ().FirstOrDefault ();
			}
		}

		public static Equipment GetEquipmentByEquipmentID (string EquipmentID)
		{
			lock (locker) {
				// The string EquipmentID is bound as a parameter; the first match is returned, or
				// null if there is none.
				string sqlCmd = "SELECT * FROM Equipment WHERE EquipmentID=?";
				return database.CreateCommand (sqlCmd, EquipmentID).ExecuteQuery<Equipment> ().FirstOrDefault ();
			}
		}

	}

}
