/*
 * Synchronises the device with the portal through two static methods on the App class, using the
 * tenant and operator credentials kept in Helpers.Settings. SyncDevice downloads the device
 * profile. For a device of type "L" it replaces the local project, material and disposal tables
 * and stores the device's role, labels and flags in settings. SyncTickets first pushes unsynced
 * local records to the portal one at a time. It downloads hauling work orders only when nothing is
 * left pending, and prunes old local records only when the run had no error. Both methods return
 * the accumulated error text, which is empty on success, and keep a loading dialog open whose
 * title names the current phase.
 */
using System;
using Xamarin.Forms;
using System.Resources;
using Acr.UserDialogs;
using System.Threading.Tasks;
using System.Linq;

namespace com.alvitra.SmartADMS
{
    public partial class App : Application
    {
        /// <summary>
        /// Returns an empty string on success, otherwise the portal's return code and message or
        /// the exception text; callers test the string rather than catching exceptions.
        /// </summary>
        public static async Task<string> SyncDevice()
        {
            string errormessage = "";

            // The try/catch sits inside the using block, so the loading dialog is disposed on
            // every path, including after an exception.
            using (var dlg = UserDialogs.Instance.Loading())
            {
                try
                {
                    dlg.Title = LocalizeResources.SYNCINGDATA;

                    var response = await com.alvitra.SmartADMS.Managers.PortalManager.GetADMSDeviceInfo
                                                        (Helpers.Settings.TenantID,
                                                        Helpers.Settings.TenantPIN,
                                                        Helpers.Settings.OperatorID,
                                                        Helpers.Settings.OperatorPIN);

                    if (response.Response.Success == true)
                    {
                        // A null DeviceType makes Equals throw; the exception is caught below and
                        // reported as an error message rather than crashing the caller.
                        if (response.DeviceType.Equals("L"))
                        {
							// Both keys are cleared before the tables are replaced, so no stored
							// selection is carried over into the new material and hauler data.
							Helpers.Settings.LastMaterialKey = 0;
							Helpers.Settings.LastHaulerID = 0;

							// Each table is wiped and then refilled; if a save throws after its
							// delete, that table stays empty and the exception text is returned.
							Managers.ProjectInfoManager.DeleteAllProjectInfo();
                            Managers.ProjectInfoManager.SaveProjectInfos(response.Projects);

                            Managers.MaterialInfoManager.DeleteAllMaterialInfo();
                            Managers.MaterialInfoManager.SaveMaterialInfos(response.Materials);

                            Managers.DisposalInfoManager.DeleteAllDisposalInfo();
                            Managers.DisposalInfoManager.SaveDisposalInfos(response.Disposals);

                            Helpers.Settings.DeviceType = response.DeviceType;
                            Helpers.Settings.CreateWorkOrders = response.CreateWorkOrders;

                            // A project is chosen only when none is selected (key 0), so an
                            // existing non-zero key is kept even when it is absent from the new
                            // list; with key 0 and projects [7, 9], the key becomes 7.
                            if (Helpers.Settings.ProjectKey == 0 && response.Projects != null && response.Projects.Count > 0)
                                Helpers.Settings.ProjectKey = response.Projects[0].ProjectKey;

                            // A null or unrecognised role string reaches the default branch and is
                            // treated as Super.
                            switch (response.DeviceRole)
                            {
                                case "Super":
                                    Helpers.Settings.DeviceRole = Roles.Super;
                                    break;
                                case "Inspection":
                                    Helpers.Settings.DeviceRole = Roles.Inspection;
                                    break;
                                case "Hauling":
                                    Helpers.Settings.DeviceRole = Roles.Hauling;
                                    break;
                                case "Office":
                                    Helpers.Settings.DeviceRole = Roles.Office;
                                    break;
                                default:
                                    Helpers.Settings.DeviceRole = Roles.Super;
                                    break;
                            }

                            Helpers.Settings.ID1Label = response.ID1Label;
                            Helpers.Settings.ID2Label = response.ID2Label;
                            Helpers.Settings.BaseUDF1Label = response.BaseUDF1Label;
                            Helpers.Settings.BaseUDF2Label = response.BaseUDF2Label;
                            Helpers.Settings.BaseUDF3Label = response.BaseUDF3Label;
                            Helpers.Settings.DisableTicketing = response.DisableTicketing;
                            Helpers.Settings.TrackDevice = response.TrackDevice;
                        }
                        else
                            errormessage += LocalizeResources.INVALIDCREDNOTASSOC;
                    }
                    else
                        errormessage = response.Response.ReturnCode + Environment.NewLine + response.Response.Message;
                }
                catch (Exception ex)
                {
                    errormessage += LocalizeResources.ERROR + ex.Message;
                }
            }

            return errormessage;
        }

		/// <summary>
		/// The phase order matters: uploads run first, ticket photos follow ticket uploads so they
		/// can use freshly synced tickets, the work order download needs an error-free upload pass,
		/// and deletion comes last.
		/// </summary>
		public static async Task<string> SyncTickets(Page page)
        {
    		string errormessage = "";
			// Every failed upload or download increments errorcount; any non-zero count skips both
			// the work order download and the cleanup, so local data is kept for the next attempt.
			int errorcount = 0;


            using (var dlg = UserDialogs.Instance.Loading())
			{



                try
                {


                    // upload device tracking
                    dlg.Title = LocalizeResources.UPLOADINGDEVICETRACKING;

                    // The query is materialised with ToList before the loop because each item is
                    // changed and saved while the loop runs.
                    var tobesyncDeviceTracking = Managers.DeviceTrackingManager.GetDeviceTrackings().Where(x => !x.Synced).ToList();

                    foreach (var item in tobesyncDeviceTracking)
                    {
                        var response1 = await com.alvitra.SmartADMS.Managers.PortalManager.UploadADMSDeviceTracking
                        (Helpers.Settings.TenantID,
                                                        Helpers.Settings.TenantPIN,
                                                        Helpers.Settings.OperatorID,
                                                        Helpers.Settings.OperatorPIN,
                                                        item);

                        // Only successful items are marked Synced and saved; failed items keep
                        // Synced false and are picked up again on the next run.
                        if (response1.Success)
                        {
                            item.Synced = true;
                            Managers.DeviceTrackingManager.SaveDeviceTracking(item);
                        }
                        else
                        {
                            errorcount++;
                            errormessage += LocalizeResources.ERRORUPLOADDEVICETRACKING + GetObjectString(item) +
                                Environment.NewLine + LocalizeResources.RETURNCODECOLON + response1.ReturnCode +
                                Environment.NewLine + LocalizeResources.MESSAGECOLON + response1.Message + Environment.NewLine;
                        }
                    }

                    // upload workbaseorder
                    dlg.Title = LocalizeResources.UPLOADINGWORKORDERS;

                    var tobesyncworkorderbase = Managers.WorkOrderBaseManager.GetWorkOrderBases().Where(x => !x.Synced).ToList();

                    foreach (var item in tobesyncworkorderbase)
                    {
                        var response2 = await com.alvitra.SmartADMS.Managers.PortalManager.UpdateWorkOrderStatus
                        (Helpers.Settings.TenantID,
                                                        Helpers.Settings.TenantPIN,
                                                        Helpers.Settings.OperatorID,
                                                        Helpers.Settings.OperatorPIN,
                                                        item.WorkOrderBaseKey,
                                                        item.Status,
                                                        item.Comment);

                        if (response2.Success)
                        {
                            item.Synced = true;
                            Managers.WorkOrderBaseManager.SaveWorkOrderBase(item);
                        }
                        else
                        {
                            errorcount++;
                            errormessage += LocalizeResources.ERRORUPLOADWORKORDER + item.ToString() +
                                Environment.NewLine + LocalizeResources.RETURNCODECOLON + response2.ReturnCode +
                                Environment.NewLine + LocalizeResources.MESSAGECOLON + response2.Message + Environment.NewLine;
                        }
                    }

                    // upload fieldeventphotos
                    var listofunsyncedphotoids = Managers.FieldEventPhotoManager.GetListOfUnsyncedFieldEventPhotoIDs();
					// A photo is linked to the first work order whose FieldID matches. If there is
					// no match with a positive key, nothing is uploaded and the photo stays
					// unsynced; ticket photos are then handled by the ticket phase below. The
					// filename sent is always empty.
					foreach (var ufep in listofunsyncedphotoids)
					{
						var good2goPhoto = Managers.FieldEventPhotoManager.GetFieldEventPhoto(ufep);
						var photosWorkOrderKey = 0;
						var photosWorkOrder = Managers.WorkOrderBaseManager.GetWorkOrderBases().Where(x => x.FieldID.Equals(good2goPhoto.FieldID)).FirstOrDefault();
						if (photosWorkOrder != null && photosWorkOrder.WorkOrderBaseKey > 0)
						{
							photosWorkOrderKey = photosWorkOrder.WorkOrderBaseKey;
						}
						string filename = "";
						if (photosWorkOrderKey > 0)
						{
							var response8 = await Managers.PortalManager.UploadWorkOrderImage(
								Helpers.Settings.TenantID, Helpers.Settings.TenantPIN,
								Helpers.Settings.OperatorID, Helpers.Settings.OperatorPIN,
								photosWorkOrderKey, filename,
								good2goPhoto.ImageData);

							if (response8.Success)
							{
								good2goPhoto.Synced = true;
								Managers.FieldEventPhotoManager.SaveFieldEventPhoto(good2goPhoto);
							}
							else
							{
								errorcount++;
								errormessage += LocalizeResources.ERRORUPLOADWORKORDER + good2goPhoto.ToString() +
									Environment.NewLine + LocalizeResources.RETURNCODECOLON + response8.ReturnCode +
									Environment.NewLine + LocalizeResources.MESSAGECOLON + response8.Message + Environment.NewLine;
							}
						}
					}

					// upload tickets
					dlg.Title = LocalizeResources.UPLOADINGTICKETS;

					// Only records of type "Ticket" are uploaded; "Receipt" records never leave
					// the device and are removed only by the cleanup step.
					var tobesyncadmstickets = Managers.ADMSTicketManager.GetADMSTickets().Where(x => !x.Synced && x.LoadTicketType.Equals("Ticket")).ToList();

					foreach (var ticket in tobesyncadmstickets)
					{
						var response = await com.alvitra.SmartADMS.Managers.PortalManager.UploadADMSTicketV2(
												Helpers.Settings.TenantID, Helpers.Settings.TenantPIN,
												Helpers.Settings.OperatorID, Helpers.Settings.OperatorPIN,
						                        ticket);

						if (response.Response.Success)
						{
                            // The portal assigns the ticket number, so it is stored locally
                            // together with the Synced flag.
                            ticket.TicketNumber = response.TicketNumber;
							ticket.Synced = true;
							Managers.ADMSTicketManager.SaveADMSTicket(ticket);
						}
						else
						{
							errorcount++;
							errormessage += LocalizeResources.ERRORUPLOADTICKET + ticket.FieldID +
								Environment.NewLine + LocalizeResources.RETURNCODECOLON + response.Response.ReturnCode +
								Environment.NewLine + LocalizeResources.MESSAGECOLON + response.Response.Message + Environment.NewLine;
						}
					}

					// upload field event photos
					var syncedtickets = Managers.ADMSTicketManager.GetADMSTickets().Where(x => x.Synced && x.LoadTicketType.Equals("Ticket")).ToList();
					// Tickets are re-read after the upload phase, so tickets synced moments ago
					// are included; tickets whose upload failed are left out and their photos wait
					// for a later run.
					foreach (var ticket in syncedtickets)
					{
						var fieldEventPhotosByFieldEventID = Managers.FieldEventPhotoManager.GetListOfUnsyncedFieldEventPhotoIDsByFieldEventID(ticket.FieldID);

						foreach (var fepID in fieldEventPhotosByFieldEventID)
						{
							var fep = Managers.FieldEventPhotoManager.GetFieldEventPhoto(fepID);
							if (ticket.Synced)
							{

								var response1 = await com.alvitra.SmartADMS.Managers.PortalManager.UploadADMSTicketImage(
									Helpers.Settings.TenantID, Helpers.Settings.TenantPIN,
									Helpers.Settings.OperatorID, Helpers.Settings.OperatorPIN,
									ticket.FieldID,
									fep.ImageData);

								if (response1.Success)
								{
									fep.Synced = true;
									Managers.FieldEventPhotoManager.SaveFieldEventPhoto(fep);
								}
								else
								{
									errorcount++;
									errormessage += LocalizeResources.ERRORUPLOADIMAGE + fep.FieldID +
										 Environment.NewLine + LocalizeResources.RETURNCODECOLON + response1.ReturnCode +
										Environment.NewLine + LocalizeResources.MESSAGECOLON + response1.Message + Environment.NewLine;
								}
							}
						}
					}


					//we have to determine if we have unsynced workorders or images so we can decide what to delete later
					var noofunsyncedworkorders = Managers.WorkOrderBaseManager.GetWorkOrderBases().Where(x => !x.Synced).Count();
					// The join can count a photo once per matching ticket when several tickets
					// share a FieldID; only whether the count is zero is used.
					var noofunsyncedticketphotos = (from photos in Managers.FieldEventPhotoManager.GetFieldEventPhotos()
											   join tickets in Managers.ADMSTicketManager.GetADMSTickets()
											   on photos.FieldID equals tickets.FieldID
											   where (photos.Synced == false && tickets.LoadTicketType.Equals("Ticket"))
											   select new { tickets, photos }).ToList().Count();


                    // The download replaces the whole local work order table, so it runs only when
                    // this run had no error and no work order or ticket photo is still waiting to
                    // be uploaded.
                    if (errorcount == 0 && noofunsyncedworkorders <= 0 && noofunsyncedticketphotos <= 0)
					{
						// get workorders here
						dlg.Title = LocalizeResources.GETTINGWORKORDERS;

						var response3 = await com.alvitra.SmartADMS.Managers.PortalManager.GetHaulingWorkOrders(
							Helpers.Settings.TenantID, Helpers.Settings.TenantPIN,
							Helpers.Settings.OperatorID, Helpers.Settings.OperatorPIN);

						if (response3.Response.Success)
						{
							//we need to compare our local workorderbases with the new downloaded workorderbases
							//we don't want to change our local workorderbases that are used in tickets
							//if our local fieldid is replaced, we will lose the link to our tickets
							foreach (var wob in Managers.WorkOrderBaseManager.GetWorkOrderBases())
							{
								//we only replace fieldid if the given workorderkeys are same, the downloaded fieldid may be blank or 0
								var workorderbasefound = response3.WorkOrderBases.Where(x => x.WorkOrderBaseKey == wob.WorkOrderBaseKey).FirstOrDefault();
								// The local list is merged into the downloaded one. When the keys
								// match, the server record is kept but takes the local FieldID,
								// which preserves the link to tickets and photos: local key 42
								// with FieldID "A" and server key 42 with a blank FieldID is saved
								// with "A". Local work orders missing from the download are kept
								// only while they still have unsynced photos.
								if (workorderbasefound != null && workorderbasefound.WorkOrderBaseKey > 0)
								{
									var position = response3.WorkOrderBases.IndexOf(workorderbasefound);
									//we only replace the fieldid here
									response3.WorkOrderBases[position].FieldID = wob.FieldID;
								}
								else
								{
									//but we need to retain our old workorderbases which still have unsynced photos
									var numberofunsyncedphotos = Managers.FieldEventPhotoManager.GetFieldEventPhotos().Where(x => x.FieldID.Equals(wob.FieldID) && !x.Synced).Count();
									if (numberofunsyncedphotos > 0)
									{
										response3.WorkOrderBases.Add(wob);
									}
								}
							}

							// Deletion must follow the merge, because the merge loop reads the
							// local table that this call clears.
							Managers.WorkOrderBaseManager.DeleteAllWorkOrderBase();
							Managers.WorkOrderBaseManager.SaveWorkOrderBases(response3.WorkOrderBases);
						}
						else
						{
							// Counting this failure also prevents the cleanup below from running.
							errorcount++;
							errormessage += LocalizeResources.ERRORDOWNLOADINGWORKORDERS + Environment.NewLine + LocalizeResources.RETURNCODECOLON +
									response3.Response.ReturnCode + Environment.NewLine + LocalizeResources.MESSAGECOLON +
									response3.Response.Message + Environment.NewLine;
						}
					}



					//then delete old items
					if (errorcount == 0)
					{
						// delete old tickets
						foreach (var currentticket in Managers.ADMSTicketManager.GetADMSTickets().Where(x =>
									(x.UnloadDateTime == null &&
									 (x.LoadDateTime ?? System.DateTime.Today.AddDays(-7)).Ticks < System.DateTime.Today.AddDays(-7).Ticks) ||
									(x.LoadDateTime == null &&
									 (x.UnloadDateTime ?? System.DateTime.Today.AddDays(-7)).Ticks < System.DateTime.Today.AddDays(-7).Ticks &&
									 (x.LoadTicketType.Equals("Receipt") || (x.LoadTicketType.Equals("Ticket") && x.Synced))))
									.ToList())
						{
                            // The deletion candidates selected above are tickets with no unload
                            // time and a load time strictly before seven days ago, or tickets with
                            // no load time and an old unload time that are receipts or synced
                            // tickets. The first branch has no type or sync condition. A ticket
                            // with both times set never matches. Example: today the 10th, cutoff
                            // the 3rd; load on the 2nd with no unload makes a candidate. A
                            // candidate is deleted only when none of its photos is unsynced.
                            if (Managers.FieldEventPhotoManager.GetListOfUnsyncedFieldEventPhotoIDsByFieldEventID(currentticket.FieldID).Count() <= 0)
							{
								Managers.ADMSTicketManager.DeleteADMSTicket(currentticket.ID);
							}

						}

						// delete field event photos
						foreach (var currentfepID in Managers.FieldEventPhotoManager.GetListOfSyncedFieldEventPhotoIDs())
						{
							var currentfep = Managers.FieldEventPhotoManager.GetFieldEventPhoto(currentfepID);

							// A synced photo is deleted only when no work order and no ticket
							// share its FieldID. Photos of tickets deleted just above therefore
							// become eligible in this same pass.
							if (Managers.WorkOrderBaseManager.GetWorkOrderBases().Where(x => x.FieldID.Equals(currentfep.FieldID)).Count() <= 0
								&& Managers.ADMSTicketManager.GetADMSTickets().Where(x => x.FieldID.Equals(currentfep.FieldID)).Count() <= 0)
							{
								Managers.FieldEventPhotoManager.DeleteFieldEventPhoto(currentfepID);
							}
						}


						// delete old device tracking
						foreach (var currentdt in Managers.DeviceTrackingManager.GetDeviceTrackings().Where(x => x.TrackingTimestamp.Ticks < System.DateTime.Today.AddDays(-7).Ticks && x.Synced).ToList())
						{
							// Tracking records are removed only when they are already synced and
							// their timestamp falls before midnight seven days ago.
							Managers.DeviceTrackingManager.DeleteDeviceTracking(currentdt.ID);
						}

					}

				}
				catch (Exception ex)
				{
					// An exception ends the remaining phases at once. Records already marked
					// Synced stay saved, and the exception's HResult is reported in place of a
					// portal return code.
					errorcount++;
					errormessage += LocalizeResources.ERROR + Environment.NewLine + LocalizeResources.RETURNCODECOLON + LocalizeResources.SPACE + ex.HResult +
						Environment.NewLine + LocalizeResources.MESSAGECOLON + LocalizeResources.SPACE + ex.Message + Environment.NewLine;
				}
            }

            // The dialog is shown only when at least one error was counted; the same text is also
            // returned to the caller.
            if (errorcount > 0)
            {
                await App.ShowMyDialog(page, LocalizeResources.ERROR, errormessage);
            }
            

            return errormessage;
		}
    }
}
