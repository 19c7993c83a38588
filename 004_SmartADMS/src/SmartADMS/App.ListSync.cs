/*
 * Pushes locally stored records to the portal and refreshes local reference tables from it. Each
 * routine shows a loading dialog whose title follows the current step, and returns an accumulated
 * localized error text that stays empty when nothing failed. SyncTickets uploads unsynced device
 * tracking, work order status, work order photos, tickets and ticket photos, in that order. It
 * downloads work orders only when nothing is left pending, and purges old local data only on an
 * error-free run. SyncTrucks, SyncHaulers and SyncPersonnel replace their local lists with the
 * portal's, and trucks and personnel can also fetch images and build thumbnails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using com.alvitra.SmartADMS.Helpers;
using com.alvitra.SmartADMS.Managers;
using Plugin.Connectivity;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace com.alvitra.SmartADMS
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class App : Application
  {
    /// <summary>
    /// Returns the concatenated error text for every failed upload or download; every portal call
    /// sends the tenant and operator credentials held in Settings.
    /// </summary>
    public static async Task<string> SyncTickets()
    {
      string errormessage = "";
      int errorcount = 0;
      // The using block disposes the dialog when the method ends, so it closes on both the normal
      // and the exception path.
      using (IProgressDialog dlg = UserDialogs.Instance.Loading(""))
      {
        // One try covers all steps, so an exception stops the remaining steps and counts as a
        // single error. Items already saved as synced keep that state.
        try
        {
          dlg.Title = LocalizeResources.UPLOADINGDEVICETRACKING;
          // Only unsynced tracking rows are sent. A failed upload leaves the row unsynced, so it
          // is retried on the next run.
          List<DeviceTracking> devicetrackings = DeviceTrackingManager.GetDeviceTrackings().Where(x => !x.Synced).ToList();
          foreach (DeviceTracking devicetracking in devicetrackings)
          {
            ServiceResponse r = await PortalManager.UploadADMSDeviceTracking(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN, devicetracking);
            if (r.Success)
            {
              devicetracking.Synced = true;
              DeviceTrackingManager.SaveDeviceTracking(devicetracking);
            }
            else
            {
              errorcount++;
              // Each failure adds three lines: the item description, the portal return code and
              // the portal message.
              errormessage += LocalizeResources.ERRORUPLOADDEVICETRACKING + App.GetObjectString(devicetracking) + Environment.NewLine + LocalizeResources.RETURNCODECOLON + r.ReturnCode + Environment.NewLine + LocalizeResources.MESSAGECOLON + r.Message + Environment.NewLine;
            }
          }

          dlg.Title = LocalizeResources.UPLOADINGWORKORDERS;
          // Only the key, status and comment of each changed work order are sent, not the full
          // record.
          List<WorkOrderBase> workorderbases = WorkOrderBaseManager.GetWorkOrderBases().Where(x => !x.Synced).ToList();
          foreach (WorkOrderBase workorderbase in workorderbases)
          {
            ServiceResponse r = await PortalManager.UpdateWorkOrderStatus(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN, workorderbase.WorkOrderBaseKey, workorderbase.Status, workorderbase.Comment);
            if (r.Success)
            {
              workorderbase.Synced = true;
              WorkOrderBaseManager.SaveWorkOrderBase(workorderbase);
            }
            else
            {
              errorcount++;
              errormessage += LocalizeResources.ERRORUPLOADWORKORDER + workorderbase.ToString() + Environment.NewLine + LocalizeResources.RETURNCODECOLON + r.ReturnCode + Environment.NewLine + LocalizeResources.MESSAGECOLON + r.Message + Environment.NewLine;
            }
          }

          // Photos are tied to a work order by FieldID. A photo whose FieldID matches no local
          // work order with a positive key is skipped without counting as an error. It stays
          // unsynced, and the ticket-photo pass below can still send it if a synced ticket shares
          // that FieldID.
          List<int> fepids = FieldEventPhotoManager.GetListOfUnsyncedFieldEventPhotoIDs();
          foreach (int id in fepids)
          {
            FieldEventPhoto fep = FieldEventPhotoManager.GetFieldEventPhoto(id);
            int workorderbasekey = 0;
            // Only the first work order with the photo's FieldID is used. For example, if that
            // work order has key 0, workorderbasekey stays 0 and the photo is skipped.
            WorkOrderBase wob = WorkOrderBaseManager.GetWorkOrderBases().Where(x => x.FieldID.Equals(fep.FieldID)).FirstOrDefault();
            if (wob != null && wob.WorkOrderBaseKey > 0)
            {
              workorderbasekey = wob.WorkOrderBaseKey;
            }
            string filename = "";
            if (workorderbasekey > 0)
            {
              ServiceResponse r = await PortalManager.UploadWorkOrderImage(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN, workorderbasekey, filename, fep.ImageData);
              if (r.Success)
              {
                // The photo is marked synced only after a successful upload, so a failed image is
                // sent again next time.
                fep.Synced = true;
                FieldEventPhotoManager.SaveFieldEventPhoto(fep);
              }
              else
              {
                errorcount++;
                errormessage += LocalizeResources.ERRORUPLOADWORKORDER + fep.ToString() + Environment.NewLine + LocalizeResources.RETURNCODECOLON + r.ReturnCode + Environment.NewLine + LocalizeResources.MESSAGECOLON + r.Message + Environment.NewLine;
              }
            }
          }

          dlg.Title = LocalizeResources.UPLOADINGTICKETS;
          // Only tickets whose LoadTicketType is exactly "Ticket" are uploaded; other types, such
          // as "Receipt", stay local.
          List<ADMSTicket> tickets = ADMSTicketManager.GetADMSTickets().Where(x => !x.Synced && x.LoadTicketType.Equals("Ticket")).ToList();
          foreach (ADMSTicket ticket in tickets)
          {
            TicketResponse r = await PortalManager.UploadADMSTicketV2(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN, ticket);
            if (r.Response.Success)
            {
              // The ticket number assigned by the portal is stored before the ticket is saved as
              // synced.
              ticket.TicketNumber = r.TicketNumber;
              ticket.Synced = true;
              ADMSTicketManager.SaveADMSTicket(ticket);
            }
            else
            {
              errorcount++;
              errormessage += LocalizeResources.ERRORUPLOADTICKET + ticket.FieldID + Environment.NewLine + LocalizeResources.RETURNCODECOLON + r.Response.ReturnCode + Environment.NewLine + LocalizeResources.MESSAGECOLON + r.Response.Message + Environment.NewLine;
            }
          }

          // Re-queries after the upload loop, so the photo pass covers tickets synced just now as
          // well as those synced on earlier runs.
          List<ADMSTicket> synedtickets = ADMSTicketManager.GetADMSTickets().Where(x => x.Synced && x.LoadTicketType.Equals("Ticket")).ToList();
          foreach (ADMSTicket ticket in synedtickets)
          {
            // Looks up photos by the ticket's FieldID, so a photo skipped by the work-order pass
            // above can be sent here.
            List<int> fepids2 = FieldEventPhotoManager.GetListOfUnsyncedFieldEventPhotoIDsByFieldEventID(ticket.FieldID);
            foreach (int id in fepids2)
            {
              FieldEventPhoto fep = FieldEventPhotoManager.GetFieldEventPhoto(id);
              if (ticket.Synced)
              {
                ServiceResponse r = await PortalManager.UploadADMSTicketImage(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN, ticket.FieldID, fep.ImageData);
                if (r.Success)
                {
                  fep.Synced = true;

                  FieldEventPhotoManager.SaveFieldEventPhoto(fep);
                }
                else
                {
                  errorcount++;
                  errormessage += LocalizeResources.ERRORUPLOADIMAGE + fep.FieldID + Environment.NewLine + LocalizeResources.RETURNCODECOLON + r.ReturnCode + Environment.NewLine + LocalizeResources.MESSAGECOLON + r.Message + Environment.NewLine;
                }
              }
            }
          }

          // Counts what is still unsynced after all uploads. A single leftover photo, such as one
          // with no keyed work order and no synced ticket, is enough to block the work order
          // download below.
          int numworkorders = WorkOrderBaseManager.GetWorkOrderBases().Where(x => !x.Synced).Count();
          int numphotos = FieldEventPhotoManager.GetFieldEventPhotos().Where(x => !x.Synced).Count();

          // The download replaces the local work order table, so it runs only when no error
          // occurred and no local work order or photo is still waiting to be sent.
          if (errorcount == 0 && numworkorders <= 0 && numphotos <= 0)
          {
            dlg.Title = LocalizeResources.GETTINGWORKORDERS;

            HaulingWorkOrderResponse r = await PortalManager.GetHaulingWorkOrders(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN);
            if (r.Response.Success)
            {
              // Merges local state into the downloaded list. A work order still on the server gets
              // its local FieldID copied onto the server copy, so its photos stay linked. A local
              // work order missing from the server is kept only while unsynced photos still
              // reference its FieldID.
              foreach (WorkOrderBase wob in WorkOrderBaseManager.GetWorkOrderBases())
              {
                WorkOrderBase wo = r.WorkOrderBases.Where(x => x.WorkOrderBaseKey == wob.WorkOrderBaseKey).FirstOrDefault();
                if (wo != null && wo.WorkOrderBaseKey > 0)
                {
                  // Writes through the list index into r.WorkOrderBases, so the FieldID change is
                  // part of the list saved below.
                  int index = r.WorkOrderBases.IndexOf(wo);
                  r.WorkOrderBases[index].FieldID = wob.FieldID;
                }
                else
                {
                  int numphotos2 = (FieldEventPhotoManager.GetFieldEventPhotos().Where(x => x.FieldID.Equals(wob.FieldID) && !x.Synced)).Count();
                  if (numphotos2 > 0)
                  {
                    r.WorkOrderBases.Add(wob);
                  }
                }
              }

              // The table is cleared first and then refilled with the merged list; reversing the
              // two calls would leave it empty.
              WorkOrderBaseManager.DeleteAllWorkOrderBase();
              WorkOrderBaseManager.SaveWorkOrderBases(r.WorkOrderBases);
            }
            else
            {
              errorcount++;
              errormessage += LocalizeResources.ERRORDOWNLOADINGWORKORDERS + Environment.NewLine + LocalizeResources.RETURNCODECOLON + r.Response.ReturnCode + Environment.NewLine + LocalizeResources.MESSAGECOLON + r.Response.Message + Environment.NewLine;
            }
          }

          // Purging runs only when the whole run was error-free, so no local record is deleted
          // while its upload might still be failing.
          if (errorcount == 0)
          {
            // A ticket is old if it has no unload time and was loaded before the cutoff, whatever
            // its type or sync state. It is also old if it has no load time, was unloaded before
            // the cutoff, and is a receipt or a synced ticket. The cutoff is local midnight seven
            // days before today, so on day 10 it is day 3 at 00:00. A null time never compares as
            // earlier.
            List<ADMSTicket> oldtickets = ADMSTicketManager.GetADMSTickets().Where(x => (x.UnloadDateTime == null && x.LoadDateTime < DateTime.Today.AddDays(-7)) || (x.LoadDateTime == null && x.UnloadDateTime < DateTime.Today.AddDays(-7) && (x.LoadTicketType.Equals("Receipt") || (x.LoadTicketType.Equals("Ticket") && x.Synced == true)))).ToList();
            foreach (ADMSTicket ticket in oldtickets)
            {
              int currentnumphotos = FieldEventPhotoManager.GetListOfUnsyncedFieldEventPhotoIDsByFieldEventID(ticket.FieldID).Count();
              // A ticket that still has unsynced photos is kept, so those photos keep a ticket to
              // upload against.
              if (currentnumphotos <= 0)
              {
                ADMSTicketManager.DeleteADMSTicket(ticket.ID);
              }
            }

            // Runs after the ticket purge, so synced photos whose ticket was just deleted can be
            // removed in the same run. A synced photo is deleted only when no work order and no
            // ticket still uses its FieldID.
            List<int> syncedfepids = FieldEventPhotoManager.GetListOfSyncedFieldEventPhotoIDs();
            foreach (int syncedfepid in syncedfepids)
            {
              FieldEventPhoto currentfep = FieldEventPhotoManager.GetFieldEventPhoto(syncedfepid);
              int currentnumworkorders = WorkOrderBaseManager.GetWorkOrderBases().Where(x => x.FieldID.Equals(currentfep.FieldID)).Count();
              int currentnumtickets = ADMSTicketManager.GetADMSTickets().Where(x => x.FieldID.Equals(currentfep.FieldID)).Count();
              if (currentnumworkorders <= 0 && currentnumtickets <= 0)
              {
                FieldEventPhotoManager.DeleteFieldEventPhoto(syncedfepid);
              }
            }

            // Deletes only tracking rows that were already uploaded and are older than the same
            // seven-day cutoff.
            List<DeviceTracking> oldtrackings = DeviceTrackingManager.GetDeviceTrackings().Where(x => x.TrackingTimestamp < DateTime.Today.AddDays(-7) && x.Synced == true).ToList();
            foreach (DeviceTracking trackings in oldtrackings)
            {
              DeviceTrackingManager.DeleteDeviceTracking(trackings.ID);
            }

          }
        }
        catch (Exception ex)
        {
          errorcount++;
          // The exception's HResult stands in for a portal return code in the message.
          errormessage += LocalizeResources.ERROR + Environment.NewLine + LocalizeResources.RETURNCODECOLON + LocalizeResources.SPACE + ex.HResult + Environment.NewLine + LocalizeResources.MESSAGECOLON + LocalizeResources.SPACE + ex.Message + Environment.NewLine;
        }
      }

      // An empty string means every step succeeded.
      return errormessage;
    }

    /// <summary>
    /// Downloads all trucks and replaces the local truck table, then optionally adds each truck's
    /// image.
    /// </summary>
    public static async Task<string> SyncTrucks()
    {
      string errormessage = "";
      using (IProgressDialog dlg = UserDialogs.Instance.Loading(""))
      {
        try
        {
          dlg.Title = LocalizeResources.DOWNLOADINGTRUCKS;
          TrucksResponse r = await PortalManager.GetAllTrucks(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN);
          if (r.Response.Success)
          {
            // Existing trucks are deleted only after a successful response, so a failed download
            // leaves the old list in place.
            TruckManager.DeleteAllTruck();
            TruckManager.SaveTrucks(r.Trucks);

            if (Settings.DownloadTruckImages)
            {
              // Iterates the trucks read back from storage, and each one is saved again after its
              // image fields are filled in.
              foreach (Truck item in TruckManager.GetTrucks())
              {
                TruckImageResponse ir = await PortalManager.GetTruckImage(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN, item.TruckKey);
                if (ir.Response.Success)
                {
                  item.ImageFound = ir.ImageFound;

                  Plugin.QuameRia.Abstractions.DeviceInfo di = App.GetDeviceInfo();
                  // When the portal reports no image, a bundled placeholder image is used, so
                  // every truck gets image data and a thumbnail.
                  byte[] img = ir.ImageFound ? ir.ImageData : await DependencyService.Get<IMobileImageUtils>().ContentImageToBinary("ic_launcher_noimage.png");
                  // The thumbnail size comes from the device screen: the width and half of it,
                  // using integer division. For example, 1080 gives 1080 and 540.
                  byte[] imgThumb = await DependencyService.Get<IMobileImageUtils>().ResizeImage(img, di.ScreenWidth, di.ScreenWidth / 2, 70, false);
                  item.ImageThumbnailData = imgThumb;

                  // The dimensions stored are those of the full image, not of the thumbnail.
                  ImageSize imgSize = await DependencyService.Get<IMobileImageUtils>().GetImageSize(img);
                  item.ImageWidth = imgSize.Width;
                  item.ImageHeight = imgSize.Height;
                  item.ImageData = img;

                  TruckManager.SaveTruck(item);
                }
                else
                {
                  // An image failure is recorded, but the loop goes on and the truck keeps the row
                  // saved above without image data.
                  errormessage += LocalizeResources.ERROR + LocalizeResources.SPACE + LocalizeResources.TRUCKIDCOLON + item.TruckID + LocalizeResources.SPACE + LocalizeResources.TRUCKKEYCOLON + item.TruckKey + Environment.NewLine + LocalizeResources.RETURNCODECOLON + ir.Response.ReturnCode + Environment.NewLine + LocalizeResources.MESSAGE + ir.Response.Message + Environment.NewLine;
                }
              }
            }
            else
            {
              TruckManager.SaveTrucks(r.Trucks);
            }
          }
          else
          {
            errormessage += LocalizeResources.ERROR + Environment.NewLine + LocalizeResources.RETURNCODECOLON + r.Response.ReturnCode + Environment.NewLine + LocalizeResources.MESSAGE + r.Response.Message + Environment.NewLine;
          }
        }
        catch (Exception ex)
        {
          // Exceptions add only the error label and the exception message, with no return code or
          // trailing newline.
          errormessage += LocalizeResources.ERROR + ex.Message;
        }
      }

      return errormessage;
    }

    /// <summary>
    /// Replaces the local hauler table with the contractors returned by the portal; this routine
    /// has no image step.
    /// </summary>
    public static async Task<string> SyncHaulers()
    {
      string errormessage = "";
      using (IProgressDialog dlg = UserDialogs.Instance.Loading(""))
      {
        try
        {
          dlg.Title = LocalizeResources.UPDATINGHAULERS;
          ContractorsResponse r = await PortalManager.GetAllHaulers(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN);
          if (r.Response.Success)
          {
            // Clearing happens only after a successful response, so on failure the stored haulers
            // stay unchanged.
            HaulerManager.DeleteAllHaulers();
            HaulerManager.SaveHaulers(r.Contractors);
          }
          else
          {
            // On failure the result is just the portal's message, assigned rather than appended,
            // with no return code.
            errormessage = r.Response.Message;
          }
        }
        catch (Exception ex)
        {
          errormessage += LocalizeResources.ERROR + ex.Message;
        }
      }

      return errormessage;
    }

    /// <summary>
    /// Downloads personnel and replaces the local table, then optionally adds images the same way
    /// SyncTrucks does for trucks.
    /// </summary>
    public static async Task<string> SyncPersonnel()
    {
      string errormessage = "";
      using (IProgressDialog dlg = UserDialogs.Instance.Loading(""))
      {
        try
        {
          dlg.Title = LocalizeResources.DOWNLOADINGPERSONNEL;
          PersonnelResponse r = await PortalManager.GetPersonnel(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN);
          if (r.Response.Success)
          {
            // The old personnel rows are removed only once the portal has answered successfully.
            PersonnelManager.DeleteAllPersonnel();
            PersonnelManager.SavePersonnels(r.Personnel);

            if (Settings.DownloadPersonnelImages)
            {
              foreach (Personnel item in PersonnelManager.GetPersonnels())
              {
                PersonnelImageResponse ir = await PortalManager.GetPersonnelImage(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN, item.PersonnelKey);
                if (ir.Response.Success)
                {
                  item.ImageFound = ir.ImageFound;

                  Plugin.QuameRia.Abstractions.DeviceInfo di = App.GetDeviceInfo();
                  // The fallback placeholder here is a personnel image, so people and trucks
                  // without a portal image are shown differently.
                  byte[] img = ir.ImageFound ? ir.ImageData : await DependencyService.Get<IMobileImageUtils>().ContentImageToBinary("ic_launcher_personnel.png");
                  byte[] imgThumb = await DependencyService.Get<IMobileImageUtils>().ResizeImage(img, di.ScreenWidth, di.ScreenWidth / 2, 70, false);
                  item.ImageThumbnailData = imgThumb;

                  ImageSize imgSize = await DependencyService.Get<IMobileImageUtils>().GetImageSize(img);
                  item.ImageWidth = imgSize.Width;
                  item.ImageHeight = imgSize.Height;
                  item.ImageData = img;

                  PersonnelManager.SavePersonnel(item);
                }
                else
                {
                  // The record is identified by PersonnelID and PersonnelKey; processing continues
                  // with the next person.
                  errormessage += LocalizeResources.ERROR + LocalizeResources.SPACE + LocalizeResources.IDCOLON + item.PersonnelID + LocalizeResources.SPACE + LocalizeResources.KEYCOLON + item.PersonnelKey + Environment.NewLine + LocalizeResources.RETURNCODECOLON + ir.Response.ReturnCode + Environment.NewLine + LocalizeResources.MESSAGE + ir.Response.Message + Environment.NewLine;
                }
              }
            }
            else
            {
              PersonnelManager.SavePersonnels(r.Personnel);
            }
          }
          else
          {
            errormessage += LocalizeResources.ERROR + Environment.NewLine + LocalizeResources.RETURNCODECOLON + r.Response.ReturnCode + Environment.NewLine + LocalizeResources.MESSAGE + r.Response.Message + Environment.NewLine;
          }
        }
        catch (Exception ex)
        {
          errormessage += LocalizeResources.ERROR + ex.Message;
        }
      }

      return errormessage;
    }
  }
}
