using System;
using System.Collections.Generic;

namespace com.alvitra.SmartADMS.Managers
{
	/// <summary>
	///  TruckManager Helper Class.
	/// </summary>
	static public class TruckManager
	{
		
		static TruckManager()
		{
		}
	        
		/// <summary>
		/// Gets a Truck.
		/// </summary>
		/// <param name="id">The ID of the Truck to get.</param>
		/// <returns>The specified Truck entity.</returns>
		static public Truck GetTruck(int id)
		{
			return com.alvitra.SmartADMS.DAL.SqliteRepository.GetTruck(id);
		}
		
		/// <summary>
		/// Gets a IList with all the existing Truck.
		/// </summary>
		/// <returns>A IList of Truck.</returns>
		static public IList<Truck> GetTrucks()
		{
			// Copies the repository result into a new list, so changes the caller makes to the
			// list stay in the caller's copy.
			return new List<Truck>(com.alvitra.SmartADMS.DAL.SqliteRepository.GetTrucks());
		}
	
			
		
		/// <summary>
		/// Saves the specified Truck and fills it with the newly assigned Id.
		/// </summary>
		/// <param name="item">The Truck to Save.</param>
		/// <returns>The Id of the saved Truck.</returns>
		static public int SaveTruck (Truck item) 
		{
			// For an existing truck the repository's return value is passed on. For a new one,
			// item.ID is read after saving, which relies on the save filling it in.
			if (item.ID != 0)
				return com.alvitra.SmartADMS.DAL.SqliteRepository.SaveTruck(item);
			else
			{
				com.alvitra.SmartADMS.DAL.SqliteRepository.SaveTruck(item);
				return item.ID;
			}
		}
	
		   
		/// <summary>
		/// Saves a IList of Truck.
		/// </summary>
		/// <param name="items">The IList of Truck to Save.</param>
		static public int SaveTrucks(List<Truck> items) 
		{
			// Any exception is swallowed. 1 means success and 0 means failure, with no error
			// detail returned.
			try
			{
				com.alvitra.SmartADMS.DAL.SqliteRepository.SaveTrucks(items);
				return 1;
			}
			catch (Exception)  
			{
				return 0;
			}
		}
	
		
		/// <summary>
		/// Deletes a Truck.
		/// </summary>
		/// <param name="id">The ID of the Truck to Delete.</param>
		static public int DeleteTruck (int id) 
		{
			return com.alvitra.SmartADMS.DAL.SqliteRepository.DeleteTruck(id);
		}
		
		/// <summary>
		/// Deletes All Truck.
		/// </summary>
		static public void DeleteAllTruck ()
		{
			com.alvitra.SmartADMS.DAL.SqliteRepository.DeleteAllTruck();
		}
			
	}
}
