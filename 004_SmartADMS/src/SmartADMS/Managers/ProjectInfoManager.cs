using System;
using System.Collections.Generic;

namespace com.alvitra.SmartADMS.Managers
{
	/// <summary>
	///  ProjectInfoManager Helper Class.
	/// </summary>
	static public class ProjectInfoManager
	{
		
		static ProjectInfoManager()
		{
		}
	        
		/// <summary>
		/// Gets a ProjectInfo.
		/// </summary>
		/// <param name="id">The ID of the ProjectInfo to get.</param>
		/// <returns>The specified ProjectInfo entity.</returns>
		static public ProjectInfo GetProjectInfo(int id)
		{
			return com.alvitra.SmartADMS.DAL.SqliteRepository.GetProjectInfo(id);
		}
		
		/// <summary>
		/// Gets a IList with all the existing ProjectInfo.
		/// </summary>
		/// <returns>A IList of ProjectInfo.</returns>
		static public IList<ProjectInfo> GetProjectInfos()
		{
			// Copies the repository result into a new list, so changes the caller makes to the
			// list stay in the caller's copy.
			return new List<ProjectInfo>(com.alvitra.SmartADMS.DAL.SqliteRepository.GetProjectInfos());
		}
	
			
		
		/// <summary>
		/// Saves the specified ProjectInfo and fills it with the newly assigned Id.
		/// </summary>
		/// <param name="item">The ProjectInfo to Save.</param>
		/// <returns>The Id of the saved ProjectInfo.</returns>
		static public int SaveProjectInfo (ProjectInfo item) 
		{
			// For an existing item the repository's return value is passed on. For a new item,
			// item.ID is read after saving, which relies on the save writing the new key into the
			// item.
			if (item.ID != 0)
				return com.alvitra.SmartADMS.DAL.SqliteRepository.SaveProjectInfo(item);
			else
			{
				com.alvitra.SmartADMS.DAL.SqliteRepository.SaveProjectInfo(item);
				return item.ID;
			}
		}
	
		   
		/// <summary>
		/// Saves a IList of ProjectInfo.
		/// </summary>
		/// <param name="items">The IList of ProjectInfo to Save.</param>
		static public int SaveProjectInfos(List<ProjectInfo> items) 
		{
			// Any exception is swallowed. 1 means every item was saved, 0 means the save threw,
			// and the exception itself is not passed on.
			try
			{
				com.alvitra.SmartADMS.DAL.SqliteRepository.SaveProjectInfos(items);
				return 1;
			}
			catch (Exception)  
			{
				return 0;
			}
		}
	
		
		/// <summary>
		/// Deletes a ProjectInfo.
		/// </summary>
		/// <param name="id">The ID of the ProjectInfo to Delete.</param>
		static public int DeleteProjectInfo (int id) 
		{
			return com.alvitra.SmartADMS.DAL.SqliteRepository.DeleteProjectInfo(id);
		}
		
		/// <summary>
		/// Deletes All ProjectInfo.
		/// </summary>
		static public void DeleteAllProjectInfo ()
		{
			com.alvitra.SmartADMS.DAL.SqliteRepository.DeleteAllProjectInfo();
		}
			
	}
}
