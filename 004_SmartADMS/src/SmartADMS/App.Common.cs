/*
 * Builds printable load tickets and keeps field tracking data for the shared App class.
 * GetESCBytes and the two GetQRCodeString overloads take a ticket's load or unload date and
 * position, add a GetHash check value, and turn the result into printer command bytes or a
 * comma-separated payload; PrintTicket sends a ticket to the printer type chosen in settings. The
 * tracking methods check coordinates, upload at once when connected, save the record locally with
 * a Synced flag, and then call the matching UploadUnsyced method to retry every record not yet
 * synced. Checked-in personnel and equipment are stored as JSON id lists in settings and rebuilt
 * into model objects when read. The other helpers format coordinates as degrees, minutes and
 * seconds, store printer connection settings, and map EXIF orientation to a rotation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Xamarin.Forms;
using Models = com.alvitra.SmartADMS;

namespace com.alvitra.SmartADMS
{
    public partial class App : Application
    {
        /// <summary>
        /// Returns the header, the ticket lines and the QR symbol as one byte array for the
        /// printer. The body text is the same for every printer type. Header formatting and the QR
        /// commands come only from the two command-byte branches, so the default type (the
        /// parameter's default value) gets plain text lines only.
        /// </summary>
        public static byte[] GetESCBytes(Models.ADMSTicket ticket, PrinterType.PrinterTypes printertype = PrinterType.PrinterTypes.Zebra)
        {
            string newline = "\r\n";
            // Keeps DateTime's default value when the chosen date field is empty.
            DateTime date = new DateTime();
            string hdr1 = @"Northwind Hauling" + newline;
            string hdr2 = @"AMMS LOAD " + ticket.LoadTicketType.ToUpper() + newline;
            decimal lat = 0;
            decimal lon = 0;

            // Load values are used only when the load date, latitude and longitude are all
            // present. If even one load value is missing, all three values come from the unload
            // fields instead.
            bool LOAD = false;
            if (ticket.LoadDateTime != null)
            {
                if (ticket.LoadLatitude != null)
                {
                    if (ticket.LoadLongitude != null)
                    {
                        LOAD = true;
                    }
                }
            }
            if (LOAD)
            {
                if (ticket.LoadDateTime != null && ticket.LoadDateTime.HasValue) { date = ticket.LoadDateTime.Value.ToLocalTime(); }
                if (ticket.LoadLatitude != null && ticket.LoadLatitude.HasValue) { lat = ticket.LoadLatitude.Value; }
                if (ticket.LoadLongitude != null && ticket.LoadLongitude.HasValue) { lon = ticket.LoadLongitude.Value; }
            }
            else
            {
                // Each unload value is copied on its own. A ticket with neither complete load data
                // nor unload data prints the default date and zero coordinates.
                if (ticket.UnloadDateTime != null && ticket.UnloadDateTime.HasValue) { date = ticket.UnloadDateTime.Value.ToLocalTime(); }
                if (ticket.UnloadLatitude != null && ticket.UnloadLatitude.HasValue) { lat = ticket.UnloadLatitude.Value; }
                if (ticket.UnloadLongitude != null && ticket.UnloadLongitude.HasValue) { lon = ticket.UnloadLongitude.Value; }
            }

            // Pieces are collected separately and joined at the end, because the total length is
            // known only after the optional lines and the QR payload are added.
            List<byte[]> bytes = new List<byte[]>();

            switch (printertype)
            {
                // The header lines are framed by the emphasis, centering and two-tone commands
                // noted inline. Alignment and emphasis are switched back off before the body, so
                // the field lines print left-aligned and plain.
                case PrinterType.PrinterTypes.Star_Micronics:
                    {
                        bytes.Add(new byte[] { 0x1B, 0x45 }); //ON EMPHASIS
                        bytes.Add(new byte[] { 0x1b, 0x1d, 0x61, 1 }); //text position 0 - left, 1 - center, else right
                        bytes.Add(new byte[] { 0x06, 0x09, 0x1B, 0x69, 0x01, 0x01 });//2-tone start Black Letters 
                        bytes.Add(Encoding.UTF8.GetBytes(hdr1));
                        bytes.Add(new byte[] { 0x1B, 0x69, 0x00, 0x00 }); //2-tone end
                        bytes.Add(Encoding.UTF8.GetBytes(hdr2));

                        bytes.Add(new byte[] { 0x1b, 0x1d, 0x61, 0 }); //text position 0 - left, 1 - center, else right
                        bytes.Add(new byte[] { 0x1B, 0x46 });//OFF EMPHASIS
                    }
                    break;
                // Same framing with this printer's own command set. It starts with a reset and
                // ends with a font reset, so the body starts from default text settings.
                case PrinterType.PrinterTypes.Rongta:
                    {
                        bytes.Add(new byte[] { 0x1b, 0x40 });//RESET
                        bytes.Add(new byte[] { 0x1b, 0x45, 0x01 });//ON EMPHASIS
                        bytes.Add(new byte[] { 0x1b, 0x61, 0x31 }); //text position 0 - left, 1 - center, else right
                        bytes.Add(new byte[] { 0x1b, 0x21, 0x30 }); //2-tone start Black Letters
                        bytes.Add(Encoding.UTF8.GetBytes(hdr1));
                        bytes.Add(new byte[] { 0x1b, 0x21, 0x20 });//2-tone end Black Letters
                        bytes.Add(Encoding.UTF8.GetBytes(hdr2));
                        bytes.Add(new byte[] { 0x1b, 0x61, 0x30 }); //text position 0 - left, 1 - center, else right
                        bytes.Add(new byte[] { 0x1b, 0x45, 0x00 });//OFF EMPHASIS
                        bytes.Add(new byte[] { 0x1b, 0x21, 0x00 }); //FONT RESET
                    }
                    break;
                // The default type adds no header commands, so its output starts directly with the
                // Date line.
                case PrinterType.PrinterTypes.Zebra:
                    break;
            }
            // Each label is padded to eight characters so the values line up in one column.
            bytes.Add(Encoding.UTF8.GetBytes("Date    "));
            // A date already converted when it was selected has Local kind, so this second
            // ToLocalTime leaves it unchanged. The format gives the month and day without leading
            // zeros and a 12-hour time with AM or PM.
            bytes.Add(Encoding.UTF8.GetBytes(date.ToLocalTime().ToString("M/d/yyyy hh:mm tt") + newline));
            bytes.Add(Encoding.UTF8.GetBytes("Fld Tkt "));
            bytes.Add(Encoding.UTF8.GetBytes(ticket.FieldID + newline));
            bytes.Add(Encoding.UTF8.GetBytes("Lat     "));
            bytes.Add(Encoding.UTF8.GetBytes(string.Format(GPSdec, lat) + newline));
            bytes.Add(Encoding.UTF8.GetBytes("Lon     "));
            bytes.Add(Encoding.UTF8.GetBytes(string.Format(GPSdec, lon) + newline));
            bytes.Add(Encoding.UTF8.GetBytes("Trk     "));
            bytes.Add(Encoding.UTF8.GetBytes(ticket.TruckID + newline));
            bytes.Add(Encoding.UTF8.GetBytes("Mat     "));
            bytes.Add(Encoding.UTF8.GetBytes(ticket.Material + newline));
            bytes.Add(Encoding.UTF8.GetBytes("Job     "));
            bytes.Add(Encoding.UTF8.GetBytes(ticket.ProjectName + newline));
            // Three trailing lines are optional. ROE prints when it has a value, REF only for a
            // positive WorkOrderBaseKey, and Qty only for a quantity above zero, so a ticket with
            // none of them ends after the Job line.
            if (ticket.ROE != null)
            {
                bytes.Add(Encoding.UTF8.GetBytes("ROE     "));
                bytes.Add(Encoding.UTF8.GetBytes(ticket.ROE.ToString() + newline));
            }
            if (ticket.WorkOrderBaseKey > 0)
            {
                bytes.Add(Encoding.UTF8.GetBytes("REF     "));
                bytes.Add(Encoding.UTF8.GetBytes(ticket.WorkOrderBaseKey.ToString() + newline));
            }
            if (ticket.NetQuantity > new decimal(0))
            {
                bytes.Add(Encoding.UTF8.GetBytes("Qty     "));
                bytes.Add(Encoding.UTF8.GetBytes(ticket.NetQuantity.ToString() + newline));
            }

            /////////////////CREATE QR CODES
            CorrectionLevelOption correctionlevel = CorrectionLevelOption.Low;
            // Model, correction level and cell size are fixed locals. The switches below turn them
            // into each printer's command bytes, so changing one of these values changes the
            // symbol in both branches.
            Model model = Model.Model1;
            byte Qcellsize = 0x08;
            // The payload is the same string GetQRCodeString returns for this ticket, so the
            // printed symbol holds exactly that text.
            byte[] data = Encoding.UTF8.GetBytes(GetQRCodeString(ticket));
            switch (printertype)
            {
                case PrinterType.PrinterTypes.Star_Micronics:
                    {
                        //QRCode Model
                        byte[] b1 = { 0x1b, 0x1d, 0x79, 0x53, 0x30, 0 };
                        // Index 5 of this command holds the model as a raw number, 1 or 2.
                        switch (model)
                        {
                            case Model.Model1: b1[5] = 1; break;
                            case Model.Model2: b1[5] = 2; break;
                        }
                        bytes.Add(b1);

                        //QRCode Correction Level
                        byte[] b2 = { 0x1b, 0x1d, 0x79, 0x53, 0x31, 0 };
                        // The four correction levels become 0 to 3 at index 5.
                        switch (correctionlevel)
                        {
                            case CorrectionLevelOption.Low: b2[5] = 0; break;
                            case CorrectionLevelOption.Middle: b2[5] = 1; break;
                            case CorrectionLevelOption.Q: b2[5] = 2; break;
                            case CorrectionLevelOption.High: b2[5] = 3; break;
                        }
                        bytes.Add(b2);

                        //QRCode cell size from 2 to 8
                        bytes.Add(new byte[] { 0x1b, 0x1d, 0x79, 0x53, 0x32, Qcellsize });

                        //store data in symbol storage area
                        bytes.Add(new byte[] { 0x1b, 0x1d, 0x79, 0x44, 0x31, 0x00, (byte)(data.Length % 256), (byte)(data.Length / 256) });
                        // The store command just before this carries the payload length as a low
                        // byte then a high byte; a 300-byte payload gives 44 and 1. The data must
                        // follow that header directly, and the print command then prints what was
                        // stored.
                        bytes.Add(data);
                        //print barcode data stored in symbol storage area
                        bytes.Add(new byte[] { 0x1b, 0x1d, 0x79, 0x50 });
                        bytes.Add(new byte[] { 0x1b, 0x64, 0x02 });
                        bytes.Add(new byte[] { 0x07 });

                    }
                    break;
                case PrinterType.PrinterTypes.Rongta:
                    {
                        bytes.Add(new byte[] { 0x1b });
                        bytes.Add(new byte[] { 0x1b, 0x40 });
                        //QRCode cell size from 2 to 8
                        bytes.Add(new byte[] { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x43, Qcellsize });
                        //QRCode Model
                        byte[] b1 = { 0x1D, 0x28, 0x6B, 0x04, 0x00, 0x31, 0x41, 0x31, 0x00 };
                        // This branch writes the model and correction level as ASCII digit bytes
                        // at index 7 (0x31 or 0x32, and 0x30 to 0x33) rather than as raw numbers.
                        switch (model)
                        {
                            case Model.Model1: b1[7] = 0x31; break;
                            case Model.Model2: b1[7] = 0x32; break;
                        }
                        bytes.Add(b1);
                        //QRCode Correction Level
                        byte[] b2 = { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x45, 0x30 };
                        switch (correctionlevel)
                        {
                            case CorrectionLevelOption.Low: b2[7] = 0x30; break;
                            case CorrectionLevelOption.Middle: b2[7] = 0x31; break;
                            case CorrectionLevelOption.Q: b2[7] = 0x32; break;
                            case CorrectionLevelOption.High: b2[7] = 0x33; break;
                        }
                        bytes.Add(b2);
                        //store data in symbol storage area
                        bytes.Add(new byte[] { 0x1D, 0x28, 0x6B, (byte)((data.Length % 256) + 3), (byte)(data.Length / 256), 0x31, 0x50, 0x30 });
                        // The header before this data gives the length plus 3 as a low byte then a
                        // high byte; a 300-byte payload gives 47 and 1.
                        bytes.Add(data);
                        //print barcode data stored in symbol storage area
                        bytes.Add(new byte[] { 0x1b, 0x61, 0x01 });
                        bytes.Add(new byte[] { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x52, 0x30 });//PRINT QR Code             
                        bytes.Add(new byte[] { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x51, 0x30 });//PRINT QR Code

                        bytes.Add(new byte[] { 0x1b, 0x64, 0x02 });
                    }
                    break;
                // As with the header, the default type adds no QR commands, so its output ends
                // with the last text line.
                case PrinterType.PrinterTypes.Zebra:
                    break;
            }
            /////////////////END CREATE QR CODES

            //CONCATENATE THE BYTE ARRAYS
            int size = 0;
            // The first loop adds up the lengths so the result is sized exactly. The second loop
            // copies each piece at a running offset, so list order is the byte order sent to the
            // printer.
            for (int index = 0; index < bytes.Count; index++) { size = size + bytes[index].Length; }
            int start = 0;
            byte[] combined = new byte[size];
            for (int index = 0; index < bytes.Count; index++)
            {
                System.Array.Copy(bytes[index], 0, combined, start, bytes[index].Length);
                start = start + bytes[index].Length;
            }

            return combined;

        }

        /// <summary>
        /// Records one device position as a DeviceTracking row. Returns true once the row is
        /// stored, and false when the position is rejected, the call is throttled or an exception
        /// is caught. When connected, the row is uploaded at once; either way it is saved locally,
        /// with Synced showing whether the server accepted it, and then every unsynced row is
        /// retried.
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> SaveDeviceTracking(string trackingtype, double latitude, double longitude, int? treecrewkey = null)
        {
            try
            {
                // Rejects zero in either coordinate and any value beyond ±180 in either. A point
                // exactly on the equator or the prime meridian is therefore not recorded.
                if (latitude == 0 || latitude > 180 || latitude < -180 || longitude == 0 || longitude > 180 || longitude < -180)
                {
                    return false;
                }

                // The timestamp is stored in UTC, with the local offset kept separately in
                // UTCOffset.
                DateTime now = DateTime.Now.ToUniversalTime();

                // For "T" records, a call within one minute after CrewStatusDateTime is refused.
                // With that setting at 10:00:30 UTC, a call at 10:01:00 meets a limit of 10:01:30
                // and returns false, while a call at 10:01:31 goes through.
                if (trackingtype.Equals("T"))
                {
                    DateTime lasttime = Helpers.Settings.CrewStatusDateTime.ToUniversalTime().AddMinutes(1.0);
                    
                    if (lasttime.Ticks > now.Ticks)
                    {
                        return false;
                    }
                }

                Models.DeviceTracking devicetracking = new Models.DeviceTracking();
                devicetracking.Latitude = (decimal)latitude;
                devicetracking.Longitude = (decimal)longitude;
                devicetracking.TrackingType = trackingtype;
                devicetracking.TrackingTimestamp = now;
                // TimeSpan.Hours keeps only the whole-hour part of the offset, so +5:30 is stored
                // as 5 and -9:30 as -9.
                devicetracking.UTCOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).Hours;
                devicetracking.TreeCrewKey = treecrewkey;
                devicetracking.Synced = false;

                // When offline, the upload is skipped and Synced stays false, so the row is picked
                // up by a later retry.
                if (CrossConnectivity.Current.IsConnected)
                {
                    // Tenant and operator credentials from settings go with each record. A
                    // response without Success only leaves Synced false.
                    Models.ServiceResponse response = await Managers.PortalManager.UploadADMSDeviceTracking(Helpers.Settings.TenantID, Helpers.Settings.TenantPIN, Helpers.Settings.OperatorID, Helpers.Settings.OperatorPIN, devicetracking);

                    if (response.Success)
                    {
                        devicetracking.Synced = true;
                    }
                }

                // The row is saved before the retry below, so a failed upload is part of the
                // unsynced list that the retry reads.
                Managers.DeviceTrackingManager.SaveDeviceTracking(devicetracking);

                // The retry's error text is discarded. Exceptions inside the retry are caught
                // there and do not change this method's result.
                await UploadUnsycedDeviceTracking();

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Same flow as SaveDeviceTracking, for FieldTime rows: check the position, upload when
        /// connected, save locally with the Synced result, then retry all unsynced field times. The
        /// caller's time is stored as given, with no UTC conversion and no one-minute throttle;
        /// hours may be null.
        /// </summary>
        public static async Task<bool> SaveItemTracking(int? personnelid, string equipmentid, string timetype, int projectkey, int? crewkey, double latitude, double longitude, DateTime time, decimal? hours = null)
        {
            try
            {
                if (latitude == 0 || latitude > 180 || latitude < -180 || longitude == 0 || longitude > 180 || longitude < -180)
                {
                    return false;
                }

                Models.FieldTime fieldtime = new Models.FieldTime();
                fieldtime.Latitude = (decimal)latitude;
                fieldtime.Longitude = (decimal)longitude;
                fieldtime.TimeType = timetype;
                fieldtime.TimeStamp = time;
                // Only the whole-hour part of the local offset is kept, as in device tracking.
                fieldtime.UTCOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).Hours;
                fieldtime.CrewKey = crewkey;
                fieldtime.PersonnelID = personnelid;
                fieldtime.EquipmentID = equipmentid;
                fieldtime.ProjectKey = projectkey;
                fieldtime.Hours = hours;
                fieldtime.Synced = false;

                if (CrossConnectivity.Current.IsConnected)
                {
                    Models.ServiceResponse response = await Managers.PortalManager.UploadFieldTime(Helpers.Settings.TenantID, Helpers.Settings.TenantPIN, Helpers.Settings.OperatorID, Helpers.Settings.OperatorPIN, fieldtime);

                    if (response.Success)
                    {
                        fieldtime.Synced = true;
                    }
                }

                Managers.FieldTimeManager.SaveFieldTime(fieldtime);

                await UploadUnsycedFieldTime();

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }

        }
        /// <summary>
        /// Rebuilds the crew from the JSON array of personnel ids in settings, in stored order. An
        /// id with no local record, or with a PersonnelKey that is not positive, still gives an
        /// entry: a placeholder with that id and the UNKNOWN name. So the result has one entry per
        /// stored id, duplicates included. An empty or whitespace setting gives an empty list.
        /// </summary>
        public static List<Models.Personnel> GetCheckedInPersonnnel()
        {
            List<Models.Personnel> crew = new List<Models.Personnel>();
            if (string.IsNullOrWhiteSpace(Helpers.Settings.CheckedInPersonnel))
            {
                return crew;
            }

            List<int> personnelids = Newtonsoft.Json.JsonConvert.DeserializeObject<List<int>>(Helpers.Settings.CheckedInPersonnel);
            foreach (int personnelid in personnelids)
            {
                Models.Personnel person = Managers.PersonnelManager.GetPersonnelByPersonnelID(personnelid);
                if (person != null && person.PersonnelKey > 0) { crew.Add(person); } else { crew.Add(new Models.Personnel() { PersonnelID = personnelid, Name = LocalizeResources.UNKNOWN }); }
            }

            return crew;
        }
        /// <summary>
        /// Stores only the PersonnelID values, as a JSON array such as [12,40]. People without an
        /// id are dropped and are missing from the next GetCheckedInPersonnnel. An empty id list is
        /// stored as an empty string, which the reader treats as no one checked in.
        /// </summary>
        public static void SaveCheckedInPersonnnel(List<Models.Personnel> personnel)
        {
            List<int> ids = new List<int>();
            foreach (Models.Personnel person in personnel)
            {
                if (person.PersonnelID != null)
                {
                    ids.Add(person.PersonnelID.Value);
                }
            }
            if (ids.Count > 0)
            {
                Helpers.Settings.CheckedInPersonnel = Newtonsoft.Json.JsonConvert.SerializeObject(ids);
            }
            else
            {
                Helpers.Settings.CheckedInPersonnel = "";
            }
        }
        /// <summary>
        /// Equipment counterpart of the personnel reader. An id with no local record, or with a
        /// non-positive EquipmentKey, gives an Equipment with only EquipmentID set.
        /// </summary>
        public static List<Models.Equipment> GetCheckedInEquipment()
        {
            List<Models.Equipment> vehicles = new List<Models.Equipment>();
            if (string.IsNullOrWhiteSpace(Helpers.Settings.CheckedInEquipment))
            {
                return vehicles;
            }

            List<string> equipmentids = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(Helpers.Settings.CheckedInEquipment);
            foreach (string equipmentid in equipmentids)
            {
                Models.Equipment equipment = Managers.EquipmentManager.GetEquipmentByEquipmentID(equipmentid);
                if (equipment != null && equipment.EquipmentKey > 0) { vehicles.Add(equipment); } else { vehicles.Add(new Models.Equipment() { EquipmentID = equipmentid }); }
            }

            return vehicles;
        }
        /// <summary>
        /// Unlike the personnel version, every EquipmentID is written, including null ones, which
        /// serialize as JSON null entries.
        /// </summary>
        public static void SaveCheckedInEquipment(List<Models.Equipment> equipment)
        {
            List<string> ids = new List<string>();
            foreach (Models.Equipment vehicle in equipment)
            {
                ids.Add(vehicle.EquipmentID);
            }
            if (ids.Count > 0)
            {
                Helpers.Settings.CheckedInEquipment = Newtonsoft.Json.JsonConvert.SerializeObject(ids);
            }
            else
            {
                Helpers.Settings.CheckedInEquipment = "";
            }
        }

        /// <summary>
        /// When connected, uploads every stored FieldTime with Synced false. Returns an empty
        /// string when all succeed or the device is offline. Each success is marked and saved at
        /// once, so rows uploaded before a later failure stay synced. A failed response adds its
        /// return code and message and the loop goes on; an exception ends the loop and adds its
        /// HResult and message.
        /// </summary>
        public static async Task<string> UploadUnsycedFieldTime()
        {
            string retval = "";
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    // ToList takes a snapshot before the loop, so saving rows inside the loop does
                    // not change the list being walked.
                    List<Models.FieldTime> fieldtimes = Managers.FieldTimeManager.GetFieldTimes().Where(x => x.Synced == false).ToList();
                    foreach (Models.FieldTime fieldtime in fieldtimes)
                    {
                        Models.ServiceResponse response = await Managers.PortalManager.UploadFieldTime(Helpers.Settings.TenantID, Helpers.Settings.TenantPIN, Helpers.Settings.OperatorID, Helpers.Settings.OperatorPIN, fieldtime);

                        if (response.Success)
                        {
                            fieldtime.Synced = true;
                            Managers.FieldTimeManager.SaveFieldTime(fieldtime);
                        }
                        else
                        {
                            retval = retval + "Return Code: " + response.ReturnCode + Environment.NewLine + "Message" + response.Message + Environment.NewLine + Environment.NewLine;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                retval = retval + "HResult: " + ex.HResult + Environment.NewLine + "Message" + ex.Message + Environment.NewLine + Environment.NewLine;
            }
            return retval;
        }
        /// <summary>
        /// Same retry loop for DeviceTracking rows; SaveDeviceTracking calls it after every stored
        /// position.
        /// </summary>
        public static async Task<string> UploadUnsycedDeviceTracking()
        {
            string retval = "";
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    List<Models.DeviceTracking> devicetrackings = Managers.DeviceTrackingManager.GetDeviceTrackings().Where(x => x.Synced == false).ToList();
                    foreach (Models.DeviceTracking devicetrack in devicetrackings)
                    {
                        Models.ServiceResponse response = await Managers.PortalManager.UploadADMSDeviceTracking(Helpers.Settings.TenantID, Helpers.Settings.TenantPIN, Helpers.Settings.OperatorID, Helpers.Settings.OperatorPIN, devicetrack);

                        if (response.Success)
                        {
                            devicetrack.Synced = true;
                            Managers.DeviceTrackingManager.SaveDeviceTracking(devicetrack);
                        }
                        else
                        {
                            retval = retval + "Return Code: " + response.ReturnCode + Environment.NewLine + "Message" + response.Message + Environment.NewLine + Environment.NewLine;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                retval = retval + "HResult: " + ex.HResult + Environment.NewLine + "Message" + ex.Message + Environment.NewLine + Environment.NewLine;
            }
            return retval;
        }
        
        /// <summary>
        /// Stores the chosen printer's address, name and connection type, the last as an int.
        /// Returns false if writing a setting throws.
        /// </summary>
        public static bool SaveBluetoothDeviceSettings(Managers.Printer device)
        {
            try
            {
                Helpers.Settings.PrinterAddress = device.Address;
                Helpers.Settings.PrinterName = device.Name;
                Helpers.Settings.PrinterTypeOfConnection = (int)device.TypeOfConnection;
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Reads the printer settings back into a new Printer. Stored ints 0 to 3 map to Bluetooth,
        /// USB, Network and BluetoothLE, and must match the enum values that
        /// SaveBluetoothDeviceSettings casts to int. Any other number leaves TypeOfConnection at
        /// the new object's default, and exceptions are swallowed, so a partly filled device can be
        /// returned.
        /// </summary>
        public static Managers.Printer ReadBluetoothDeviceSettings()
        {
            Managers.Printer device = new Managers.Printer();
            try
            {
                device.Address = Helpers.Settings.PrinterAddress;
                device.Name = Helpers.Settings.PrinterName;
                switch (Helpers.Settings.PrinterTypeOfConnection)
                {
                    case 0: device.TypeOfConnection = Managers.Printer.ConnectionType.Bluetooth; break;
                    case 1: device.TypeOfConnection = Managers.Printer.ConnectionType.USB; break;
                    case 2: device.TypeOfConnection = Managers.Printer.ConnectionType.Network; break;
                    case 3: device.TypeOfConnection = Managers.Printer.ConnectionType.BluetoothLE; break;
                }

            }
            catch (Exception ex)
            {

            }
            return device;
        }

        /// <summary>
        /// Prints through the given device, with the printer type read from settings rather than
        /// passed in. Returns an empty string on success, or the localized printing error followed
        /// by the response or exception message. Every type is sent the GetCPCLString text; the two
        /// command-byte types also receive the ticket, while the default type gets null in its
        /// place.
        /// </summary>
        public static string PrintTicket(Models.ADMSTicket ticket, Managers.Printer device)
        {
            string retval = "";
            try
            {
                Models.ServiceResponse response = new Models.ServiceResponse();
                switch (Helpers.Settings.PrinterType)
                {
                    case PrinterType.PrinterTypes.Zebra:
                        response = device.Print(GetCPCLString(ticket), null, PrinterType.PrinterTypes.Zebra);
                        break;
                    case PrinterType.PrinterTypes.Star_Micronics:
                        response = device.Print(GetCPCLString(ticket), ticket, PrinterType.PrinterTypes.Star_Micronics);
                        break;
                    case PrinterType.PrinterTypes.Rongta:
                        response = device.Print(GetCPCLString(ticket), ticket, PrinterType.PrinterTypes.Rongta);
                        break;
                }
                if (!response.Success)
                {
                    retval = retval + LocalizeResources.ERRORPRINTING + response.Message + Environment.NewLine;
                }
            }
            catch (Exception ex)
            {
                retval = retval + LocalizeResources.ERRORPRINTING + ex.Message + Environment.NewLine;
            }
            return retval;
        }

        /// <summary>
        /// Opens the platform print dialog for the ticket when GetDeviceInfo reports type UT, UD or
        /// UP. Any other device type does nothing and gets an empty string. Exceptions come back as
        /// the localized printing error text.
        /// </summary>
        public static string PrintTicket(Page page, Models.ADMSTicket ticket)
        {
            string retval = "";
            try
            {
                var info = GetDeviceInfo();
                IUwpPrint printer = DependencyService.Get<IUwpPrint>();
                if (info.DeviceType.Equals("UT") || info.DeviceType.Equals("UD"))
                {
                    printer.ShowPrintDialog(ticket);
                }
                else if (info.DeviceType.Equals("UP"))
                {
                    printer.ShowPrintDialog(ticket);
                }
            }
            catch (Exception ex)
            {
                retval = retval + LocalizeResources.ERRORPRINTING + ex.Message + Environment.NewLine;
            }
            return retval;

        }
        /// <summary>
        /// Builds the comma-separated payload laid out in the trailing comment. Date and position
        /// come from the load fields when all three are set, otherwise from the unload fields, and
        /// the L or U flag records which set was used. The date is converted to local time and
        /// written with seconds.
        /// </summary>
        public static string GetQRCodeString(Models.ADMSTicket ticket)
        {
            DateTime date = new DateTime();
            decimal lat = 0;
            decimal lon = 0;

            bool LOAD = false;
            if (ticket.LoadDateTime != null)
            {
                if (ticket.LoadLatitude != null)
                {
                    if (ticket.LoadLongitude != null)
                    {
                        LOAD = true;
                    }
                }
            }
            if (LOAD)
            {
                if (ticket.LoadDateTime != null && ticket.LoadDateTime.HasValue) { date = ticket.LoadDateTime.Value.ToLocalTime(); }
                if (ticket.LoadLatitude != null && ticket.LoadLatitude.HasValue) { lat = ticket.LoadLatitude.Value; }
                if (ticket.LoadLongitude != null && ticket.LoadLongitude.HasValue) { lon = ticket.LoadLongitude.Value; }
            }
            else
            {
                if (ticket.UnloadDateTime != null && ticket.UnloadDateTime.HasValue) { date = ticket.UnloadDateTime.Value.ToLocalTime(); }
                if (ticket.UnloadLatitude != null && ticket.UnloadLatitude.HasValue) { lat = ticket.UnloadLatitude.Value; }
                if (ticket.UnloadLongitude != null && ticket.UnloadLongitude.HasValue) { lon = ticket.UnloadLongitude.Value; }
            }

            // ContractorKey is left blank when null. Latitude and longitude are always formatted,
            // so missing coordinates appear as a formatted zero.
            string qrcode = "AMMS1," + ticket.Tenant + "," + ticket.LoadedBy + "," + ticket.FieldID + "," + date.ToString("M/d/yyyy hh:mm:ss tt") + "," + ticket.ProjectKey + "," + ticket.TruckID + "," + ((!ticket.ContractorKey.HasValue) ? "" : ticket.ContractorKey.ToString()) + "," + ticket.MaterialKey + "," + string.Format(GPSdec, lat) + "," + string.Format(GPSdec, lon) + ",";
            // This field holds WorkOrderBaseKey when it is positive, and ROE only otherwise. A
            // ticket with both shows just the work order key.
            if (ticket.WorkOrderBaseKey > 0)
            {
                qrcode = qrcode + ticket.WorkOrderBaseKey.ToString() + ",";
            }
            else
            {
                qrcode = qrcode + ((!ticket.ROE.HasValue) ? "" : ticket.ROE.ToString()) + ",";
            }
            qrcode = qrcode + string.Format(nodec, ticket.NetQuantity) + ",";
            qrcode = qrcode + ((LOAD) ? "L" : "U") + ",";
            // The GetHash value of FieldID ends the string. Zero or a negative code appears here
            // when the id fails GetHash's checks.
            qrcode = qrcode + GetHash(ticket.FieldID);

            //AMMS1,tenant,loadedby,fieldid,datetime,projectkey,trucknum,contractorid,materialid,lat,lon,roeORrefkey,netquantity,L,hash

            return qrcode;
        }
        /// <summary>
        /// Hauler ticket version of the same layout. TicketDate is written as stored, with no local
        /// conversion. A missing latitude, longitude or ROEorWorkOrderKey leaves its field empty,
        /// and the flag is always L.
        /// </summary>
        public static string GetQRCodeString(Models.HaulerTicket ticket)
        {
            DateTime date = (ticket.TicketDate.HasValue ? ticket.TicketDate.Value : new DateTime());

            string qrcode = "AMMS1," + ticket.Tenant + "," + ticket.Operator + "," + ticket.FieldID + "," + date.ToString("M/d/yyyy hh:mm:ss tt") + "," + ticket.ProjectKey + "," + ticket.TruckNum + "," + ((!ticket.ContractorKey.HasValue) ? "" : ticket.ContractorKey.ToString()) + "," + ticket.MaterialKey + "," + ((!ticket.Latitude.HasValue) ? "" : string.Format(GPSdec, ticket.Latitude.Value)) + "," + ((!ticket.Longitude.HasValue) ? "" : string.Format(GPSdec, ticket.Longitude.Value)) + "," + ((!ticket.ROEorWorkOrderKey.HasValue) ? "" : ticket.ROEorWorkOrderKey.ToString()) + "," + string.Format(nodec, ticket.NetQuantity) + ",L," + GetHash(ticket.FieldID);

            //AMMS1,tenant,loadedby,fieldid,datetime,projectkey,trucknum,contractorid,materialid,lat,lon,roeORrefkey,netquantity,L,hash

            return qrcode;
        }
        /// <summary>
        /// Derives a check value below 1000000 from a field ticket id. The id needs at least 17
        /// characters, a dash, a first piece of at least 4 characters and a second piece of at
        /// least 12. These checks fail with 0, -1, -2 and -3 in that order, a non-numeric tail
        /// returns 0, and any exception, such as a null id, returns -99.
        /// </summary>
        public static int GetHash(string fieldid)
        {
            try
            {
                if (fieldid.Length < 17)
                {
                    return 0;
                }

                string[] pieces = fieldid.Split('-');

                if (pieces.Length < 2)
                {
                    return -1;
                }

                if (pieces[0].Length < 4)
                {
                    return -2;
                }

                if (pieces[1].Length < 12)
                {
                    return -3;
                }

                long mod = 1000000;
                long middle12 = 0;
                long last6 = 0;

                // Despite its name, middle12 holds the six characters just before the last six.
                // They are taken from the end of the whole string, not from the second piece.
                if (!long.TryParse(fieldid.Substring(fieldid.Length - 12, 6), out middle12))
                {
                    return 0;
                }

                if (!long.TryParse(fieldid.Substring(fieldid.Length - 6), out last6))
                {
                    return 0;
                }

                // The first four bytes of the UTF-8 id are the character codes multiplied below.
                byte[] chars = Encoding.UTF8.GetBytes(fieldid);

                long c1 = chars[0];
                long c2 = chars[1];
                long c3 = chars[2];
                long c4 = chars[3];

                // Example: "ABCD-123456789012" gives 65×66+123456 = 127746 and 67×68+789012 =
                // 793568. Their product, 101375137728, modulo 1000000 is 137728. Multiplying as
                // long keeps the product from overflowing before the modulo brings it into int
                // range.
                long p1p3 = (c1 * c2) + middle12;
                long p2p4 = (c3 * c4) + last6;
                int hash = (int)((p1p3 * p2p4) % mod);


                return hash;
            }
            catch (Exception ex)
            {
                return -99;
            }
        }
        /// <summary>
        /// Formats a coordinate as degrees, minutes and seconds using the class's format strings,
        /// adding N or S for latitude and E or W for longitude. The parts come from the absolute
        /// value, and the sign only picks the letter. Zero returns zero parts with N or E.
        /// </summary>
        public static string GetGPSFormat(double num, bool islat)
        {
            if (num == 0)
            {
                return string.Format(degreesformat, 0) + string.Format(minutesformat, 0) + string.Format(secondstwodecformat, 0) + (islat ? " N" : " E");
            }

            string retval = "";

            // Example: -12.5 gives 12 degrees and a remainder of 0.5×60 = 30 minutes with 0
            // seconds, then S for latitude or W for longitude.
            int degrees = Math.Abs((int)Math.Truncate(num));
            double remainder = 0;

            if (degrees > 0)
            {
                remainder = (Math.Abs(num) - degrees) * 60;
            }
            else
            {
                remainder = Math.Abs(num) * 60;
            }

            // Truncation leaves the fraction for the seconds: 0.7525° gives 45.15 minutes, which
            // becomes 45 minutes and 9 seconds, give or take floating-point error.
            int minutes = (int)Math.Truncate(remainder);
            double seconds = 0;

            if (minutes > 0)
            {
                seconds = (remainder - minutes) * 60;
            }
            else
            {
                seconds = remainder * 60;
            }

            retval = retval + string.Format(degreesformat, degrees);
            retval = retval + string.Format(minutesformat, minutes);
            retval = retval + string.Format(secondstwodecformat, seconds);
            if (islat)
            {
                if (num < 0)
                {
                    retval = retval + " S";
                }
                else
                {
                    retval = retval + " N";
                }
            }
            else
            {
                if (num < 0)
                {
                    retval = retval + " W";
                }
                else
                {
                    retval = retval + " E";
                }
            }

            return retval;
        }
        /// <summary>
        /// Returns the rotation in degrees for EXIF orientations 1, 3, 6 and 8, on Android only.
        /// Every other platform and every other code returns 0.
        /// </summary>
        public static int GetRotationForImageExif(int exiforientation)
        {
            int rotation = 0;
            if (Device.RuntimePlatform.Equals("Android"))
            {
                switch (exiforientation)
                {
                    case 1:
                        rotation = 0;
                        break;
                    case 3:
                        rotation = 180;
                        break;
                    case 6:
                        rotation = 90;
                        break;
                    case 8:
                        rotation = 270;
                        break;
                }
            }

            return rotation;
        }

        /// <summary>
        /// These lifecycle overrides are empty, so starting, sleeping and resuming run none of the
        /// upload retries above.
        /// </summary>
        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
