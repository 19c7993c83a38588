using System;
using System.Collections.Generic;

namespace com.alvitra.SmartADMS.Managers
{
	/// <summary>
	///  WorkOrderBaseManager Helper Class.
	/// </summary>
	static public class WorkOrderBaseManager
	{
		
		static WorkOrderBaseManager()
		{
		}
	        
		/// <summary>
		/// Gets a WorkOrderBase.
		/// </summary>
		/// <param name="id">The ID of the WorkOrderBase to get.</param>
		/// <returns>The specified WorkOrderBase entity.</returns>
		static public WorkOrderBase GetWorkOrderBase(int id)
		{
			return com.alvitra.SmartADMS.DAL.SqliteRepository.GetWorkOrderBase(id);
		}
		
		/// <summary>
		/// Gets a IList with all the existing WorkOrderBase.
		/// </summary>
		/// <returns>A IList of WorkOrderBase.</returns>
		static public IList<WorkOrderBase> GetWorkOrderBases()
		{
			// Copies the repository result into a new list, so changes the caller makes to the
			// list stay in the caller's copy.
			return new List<WorkOrderBase>(com.alvitra.SmartADMS.DAL.SqliteRepository.GetWorkOrderBases());
		}
	
			
		
		/// <summary>
		/// Saves the specified WorkOrderBase and fills it with the newly assigned Id.
		/// </summary>
		/// <param name="item">The WorkOrderBase to Save.</param>
		/// <returns>The Id of the saved WorkOrderBase.</returns>
		static public int SaveWorkOrderBase (WorkOrderBase item) 
		{
			// For an existing work order the repository's return value is passed on. For a new
			// one, item.ID is read after saving, which relies on the save writing the assigned key
			// into the item.
			if (item.ID != 0)
				return com.alvitra.SmartADMS.DAL.SqliteRepository.SaveWorkOrderBase(item);
			else
			{
				com.alvitra.SmartADMS.DAL.SqliteRepository.SaveWorkOrderBase(item);
				return item.ID;
			}
		}
	
		   
		/// <summary>
		/// Saves a IList of WorkOrderBase.
		/// </summary>
		/// <param name="items">The IList of WorkOrderBase to Save.</param>
		static public int SaveWorkOrderBases(List<WorkOrderBase> items) 
		{
			// Any exception is swallowed. 1 means the whole list was saved, 0 means the save
			// threw, and the cause is not passed on.
			try
			{
				com.alvitra.SmartADMS.DAL.SqliteRepository.SaveWorkOrderBases(items);
				return 1;
			}
			catch (Exception)  
			{
				return 0;
			}
		}
	
		
		/// <summary>
		/// Deletes a WorkOrderBase.
		/// </summary>
		/// <param name="id">The ID of the WorkOrderBase to Delete.</param>
		static public int DeleteWorkOrderBase (int id) 
		{
			return com.alvitra.SmartADMS.DAL.SqliteRepository.DeleteWorkOrderBase(id);
		}
		
		/// <summary>
		/// Deletes All WorkOrderBase.
		/// </summary>
		static public void DeleteAllWorkOrderBase ()
		{
			com.alvitra.SmartADMS.DAL.SqliteRepository.DeleteAllWorkOrderBase();
		}
			
		/// <summary>
		/// Looks up by WorkOrderBaseKey, not by the row ID used by GetWorkOrderBase.
		/// </summary>
		static public WorkOrderBase GetWorkOrderBaseByWorkOrderBaseKey(int workorderbasekey)
		{
			return com.alvitra.SmartADMS.DAL.SqliteRepository.GetWorkOrderBaseByWorkOrderBaseKey(workorderbasekey);
		}

	}
}
