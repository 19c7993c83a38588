using System;
using System.Collections.Generic;

namespace com.alvitra.SmartADMS.Managers
{
	/// <summary>
	///  WorkOrderDetailManager Helper Class.
	/// </summary>
	static public class WorkOrderDetailManager
	{
		
		static WorkOrderDetailManager()
		{
		}
	        
		/// <summary>
		/// Gets a WorkOrderDetail.
		/// </summary>
		/// <param name="id">The ID of the WorkOrderDetail to get.</param>
		/// <returns>The specified WorkOrderDetail entity.</returns>
		static public WorkOrderDetail GetWorkOrderDetail(int id)
		{
			return com.alvitra.SmartADMS.DAL.SqliteRepository.GetWorkOrderDetail(id);
		}
		
		/// <summary>
		/// Gets a IList with all the existing WorkOrderDetail.
		/// </summary>
		/// <returns>A IList of WorkOrderDetail.</returns>
		static public IList<WorkOrderDetail> GetWorkOrderDetails()
		{
			// Copies the repository result into a new list, so changes the caller makes to the
			// list stay in the caller's copy.
			return new List<WorkOrderDetail>(com.alvitra.SmartADMS.DAL.SqliteRepository.GetWorkOrderDetails());
		}
	
			
		
		/// <summary>
		/// Saves the specified WorkOrderDetail and fills it with the newly assigned Id.
		/// </summary>
		/// <param name="item">The WorkOrderDetail to Save.</param>
		/// <returns>The Id of the saved WorkOrderDetail.</returns>
		static public int SaveWorkOrderDetail (WorkOrderDetail item) 
		{
			// For an existing detail the repository's return value is passed on. For a new one,
			// item.ID is read after saving, which relies on the save filling in the new key.
			if (item.ID != 0)
				return com.alvitra.SmartADMS.DAL.SqliteRepository.SaveWorkOrderDetail(item);
			else
			{
				com.alvitra.SmartADMS.DAL.SqliteRepository.SaveWorkOrderDetail(item);
				return item.ID;
			}
		}
	
		   
		/// <summary>
		/// Saves a IList of WorkOrderDetail.
		/// </summary>
		/// <param name="items">The IList of WorkOrderDetail to Save.</param>
		static public int SaveWorkOrderDetails(List<WorkOrderDetail> items) 
		{
			// Any exception is swallowed. 1 means the list was saved, 0 means the save threw, and
			// the exception detail is not passed on.
			try
			{
				com.alvitra.SmartADMS.DAL.SqliteRepository.SaveWorkOrderDetails(items);
				return 1;
			}
			catch (Exception)  
			{
				return 0;
			}
		}
	
		
		/// <summary>
		/// Deletes a WorkOrderDetail.
		/// </summary>
		/// <param name="id">The ID of the WorkOrderDetail to Delete.</param>
		static public int DeleteWorkOrderDetail (int id) 
		{
			return com.alvitra.SmartADMS.DAL.SqliteRepository.DeleteWorkOrderDetail(id);
		}
		
		/// <summary>
		/// Deletes All WorkOrderDetail.
		/// </summary>
		static public void DeleteAllWorkOrderDetail ()
		{
			com.alvitra.SmartADMS.DAL.SqliteRepository.DeleteAllWorkOrderDetail();
		}
			
	}
}
