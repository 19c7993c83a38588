// Left out of the build (see SmartADMS.csproj and README, "Left out of the build"): this region stood in
// SettingsView.xaml.cs, the page's layout file, and comes from another app (paving/milling project data and
// survey evidence). Nothing wires these handlers, and they name ~40 members and types that stand nowhere in
// SmartADMS (App.myData, App.URL_*, MyProject, Rootobject, SurveyEvidences, i18n, Acr.XamForms.Battery, ...).
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Plugin.Messaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;

namespace com.alvitra.SmartADMS.Views
{
    public partial class SettingsView : ContentPage
    {
        #region Maintenance Events
        // SyncProjectData
        private async void onSyncProjectDataTapped(object sender, EventArgs args)
        {
            // Check Available Memory
            long lngTotalMemory = Acr.XamForms.Battery.AvailableRam;
            int intTotalMemory = Convert.ToInt32(lngTotalMemory / 1024f);  // Convert to Kilobytes

            if (intTotalMemory < 187) // 187 KB - Guaranteed to return XML content
            {
                await DisplayAlert(i18n.ResourceManager.GetString("mainNotice"), i18n.ResourceManager.GetString("settingsNotice1") + intTotalMemory.ToString() + i18n.ResourceManager.GetString("settingsNotice1a"), i18n.ResourceManager.GetString("mainClose"));
                return;
            }
            else
            {
                bool blnSyncMaps = await DisplayAlert(i18n.ResourceManager.GetString("settingsSync"), i18n.ResourceManager.GetString("settingsNotice2"), i18n.ResourceManager.GetString("mainCancel"), i18n.ResourceManager.GetString("mainOK"));
                if (blnSyncMaps == false)
                {
                    App.blnIsSyncing = true;
                    var cancellationTokenSource = new System.Threading.CancellationTokenSource();
                    IProgressDialog progressDialog = UserDialogs.Instance.Loading(i18n.ResourceManager.GetString("settingsSyncMessage"), () => cancellationTokenSource.Cancel(), i18n.ResourceManager.GetString("mainCancel"));

                    // worker task
                    await Task.Run(async () =>
                    {
                           if (cancellationTokenSource.Token.IsCancellationRequested)
                           {
                                App.blnIsSyncing = false;

                                App.MyProject.EST_MILLING_MVH = 0;
                                App.MyProject.EST_PAVING_MVH = 0;

                                App.myData.DeleteEverything();
                                App.MyProject.DATASET_VERSION = 0;

                                App.LogEvent(Sessions.currentSession, EventType.ProjectDataSync, i18n.ResourceManager.GetString("settingsSyncCancel"));
                                await UserDialogs.Instance.AlertAsync(i18n.ResourceManager.GetString("settingsSyncCancel") + "\n" + i18n.ResourceManager.GetString("mainAbortedError"), i18n.ResourceManager.GetString("mainNotice"), i18n.ResourceManager.GetString("mainClose"));
                            }
                            else
                            {
                                // Create the URIs to ping
                                Uri uriPingProjects = new Uri(App.URL_PING_PROJECTS);
                                Uri uriPingProject = new Uri(App.URL_PING_PROJECT);
                                Uri uriBrowseProject = new Uri(App.URL_BROWSE_PROJECT);
                                Uri uriGetProjectDataSet = new Uri(App.URL_GET_PROJECT_DATA_SET);
                                Uri uriGetDisabledProjectsDataSet = new Uri(App.URL_GET_DISABLED_PROJECTS_DATA_SET);
                                await Task.Delay(2000);
                                if (cancellationTokenSource.Token.IsCancellationRequested)
                                {
                                    App.blnIsSyncing = false;

                                    App.MyProject.EST_MILLING_MVH = 0;
                                    App.MyProject.EST_PAVING_MVH = 0;

                                    App.myData.DeleteEverything();
                                    App.MyProject.DATASET_VERSION = 0;

                                    App.LogEvent(Sessions.currentSession, EventType.ProjectDataSync, i18n.ResourceManager.GetString("settingsSyncCancel"));
                                    await UserDialogs.Instance.AlertAsync(i18n.ResourceManager.GetString("settingsSyncCancel") + "\n" + i18n.ResourceManager.GetString("mainAbortedError"), i18n.ResourceManager.GetString("mainNotice"), i18n.ResourceManager.GetString("mainClose"));
                                }
                                else
                                {
                                    // Ping the host
                                    if (await App.client.PingAsync(uriPingProjects))
                                    {
                                        // Is Projects XML file null or empty?
                                        if (App.strProjects == null || App.strProjects == String.Empty)
                                        {
                                            if (String.IsNullOrEmpty(Plugin.Settings.CrossSettings.Current.GetValueOrDefault("DEFAULT_XML_FILE_CONTENTS", String.Empty)))
                                            {
                                                App.LogEvent(Sessions.currentSession, EventType.ProjectDataSync, i18n.ResourceManager.GetString("settingsSyncCancel2"));
                                                await UserDialogs.Instance.AlertAsync(i18n.ResourceManager.GetString("settingsSyncCancel2") + "\n" + i18n.ResourceManager.GetString("mainAbortedError"), i18n.ResourceManager.GetString("mainNotice"), i18n.ResourceManager.GetString("mainClose"));
                                            }
                                            else
                                            {
                                                App.strProjects = Plugin.Settings.CrossSettings.Current.GetValueOrDefault("DEFAULT_XML_FILE_CONTENTS", String.Empty);

                                                // Ping the project
                                                if (await App.client.PingAsync(uriPingProject))
                                                {
                                                    int _siteID = App.MyProject.SITEID;
                                                    int _xmlFile = App.MyProject.XML_FILE_NUM;

                                                    // Deserialize the project json
                                                    List<Projects> deserializedProjectList = JsonConvert.DeserializeObject<List<Projects>>(App.strProjects);

                                                    // Deserialize the the project that is currently selected and setup App.MyProject
                                                    App.MyProject = JsonConvert.DeserializeObject<Projects>(deserializedProjectList.FirstOrDefault(x => x.SITEID == _siteID && x.XML_FILE_NUM == _xmlFile).ToString(), new DateConverter() { DateTimeFormat = "MM/dd/yyyy" });

                                                    try
                                                    {
                                                        // Attempt to open URI
                                                        App.LogEvent(Sessions.currentSession, EventType.ProjectDataSync, i18n.ResourceManager.GetString("settingsSyncCancel1") + App.MyProject.SITEID.ToString() + " - " + App.MyProject.XML_FILE_NUM.ToString() + " - " + App.MyProject.PROJECT_ID);
                                                        Rootobject rootobject = new Rootobject();
                                                        if (await App.client.PingAsync(uriBrowseProject))
                                                        {
                                                            dynamic results = JsonConvert.DeserializeObject<dynamic>(App.client.DownloadString(uriBrowseProject), new JsonSerializerSettings { Culture = System.Globalization.CultureInfo.InvariantCulture, DateTimeZoneHandling = DateTimeZoneHandling.Local });
                                                            foreach (var result in results)
                                                            {
                                                                if (result != null)
                                                                {
                                                                    rootobject = JsonConvert.DeserializeObject<Rootobject>(result.ToString(), new JsonSerializerSettings { Culture = System.Globalization.CultureInfo.InvariantCulture, DateTimeZoneHandling = DateTimeZoneHandling.Local });
                                                                }
                                                            }
                                                        }

                                                        App.blnIsPersonnelActive = false;
                                                        App.blnIsEquipmentActive = false;
                                                        App.blnIsMaterialReceived = false;
                                                        App.blnIsMixDesignActive = false;

                                                        App.myData.DeleteEverything();
                                                        await BackgroundTasks.syncProjectData(rootobject);
                                                        if (cancellationTokenSource.Token.IsCancellationRequested)
                                                        {
                                                            App.blnIsSyncing = false;

                                                            App.MyProject.EST_MILLING_MVH = 0;
                                                            App.MyProject.EST_PAVING_MVH = 0;

                                                            App.myData.DeleteEverything();
                                                            App.MyProject.DATASET_VERSION = 0;

                                                            App.LogEvent(Sessions.currentSession, EventType.ProjectDataSync, i18n.ResourceManager.GetString("settingsSyncCancel"));
                                                            await UserDialogs.Instance.AlertAsync(i18n.ResourceManager.GetString("settingsSyncCancel") + "\n" + i18n.ResourceManager.GetString("mainAbortedError"), i18n.ResourceManager.GetString("mainNotice"), i18n.ResourceManager.GetString("mainClose"));
                                                        }
                                                        else
                                                        {
                                                            if (rootobject.ProjectDataUser.personnel == null)
                                                            {
                                                                App.blnIsPersonnelActive = false;
                                                            }
                                                            else
                                                            {
                                                                App.blnIsPersonnelActive = true;
                                                                if (rootobject.ProjectDataUser.personnel.Contains(rootobject.ProjectDataDefaults.pers_id_complete.ToString() + ":"))
                                                                {
                                                                    App.DefaultPersonnel[2] = "True";
                                                                }
                                                                else
                                                                {
                                                                    App.DefaultPersonnel[2] = "False";
                                                                }
                                                                if (rootobject.ProjectDataUser.personnel.Contains(rootobject.ProjectDataDefaults.pers_id_rain.ToString() + ":"))
                                                                {
                                                                    App.DefaultPersonnel[3] = "True";
                                                                }
                                                                else
                                                                {
                                                                    App.DefaultPersonnel[3] = "False";
                                                                }
                                                                if (rootobject.ProjectDataUser.personnel.Contains(rootobject.ProjectDataDefaults.pers_id_overtime.ToString() + ":"))
                                                                {
                                                                    App.DefaultPersonnel[4] = "True";
                                                                }
                                                                else
                                                                {
                                                                    App.DefaultPersonnel[4] = "False";
                                                                }
                                                                if (rootobject.ProjectDataUser.personnel.Contains(rootobject.ProjectDataDefaults.pers_id_weekend.ToString() + ":"))
                                                                {
                                                                    App.DefaultPersonnel[5] = "True";
                                                                }
                                                                else
                                                                {
                                                                    App.DefaultPersonnel[5] = "False";
                                                                }
                                                            }

                                                            if (rootobject.ProjectDataUser.equipment == null)
                                                            {
                                                                App.blnIsEquipmentActive = false;
                                                            }
                                                            else
                                                            {
                                                                App.blnIsEquipmentActive = true;
                                                                if (rootobject.ProjectDataUser.equipment.Contains(rootobject.ProjectDataDefaults.equip_id_formlessWet.ToString() + ":"))
                                                                {
                                                                    switch (rootobject.ProjectDataDefaults.equip_id_formlessWet.ToString())
                                                                    {
                                                                        case "7291":
                                                                            App.DefaultEquipment[9] = "1";
                                                                            break;
                                                                        case "7292":
                                                                            App.DefaultEquipment[9] = "2";
                                                                            break;
                                                                        case "7293":
                                                                            App.DefaultEquipment[9] = "3";
                                                                            break;
                                                                        case "7294":
                                                                            App.DefaultEquipment[9] = "4";
                                                                            break;
                                                                        case "7295":
                                                                            App.DefaultEquipment[9] = "5";
                                                                            break;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    App.DefaultEquipment[9] = "None";
                                                                }

                                                                // Check Numerical Machines
                                                                if (int.TryParse(rootobject.ProjectDataDefaults.machine_num_pv, out int result))
                                                                {
                                                                    App.DefaultEquipment[11] = "M" + rootobject.ProjectDataDefaults.machine_num_pv;
                                                                }
                                                                else
                                                                {
                                                                    App.DefaultEquipment[11] = rootobject.ProjectDataDefaults.machine_num_pv;
                                                                }
                                                                if (int.TryParse(rootobject.ProjectDataDefaults.machine_num_mt, out int result2))
                                                                {
                                                                    App.DefaultEquipment[12] = "M" + rootobject.ProjectDataDefaults.machine_num_mt;
                                                                }
                                                                else
                                                                {
                                                                    App.DefaultEquipment[12] = rootobject.ProjectDataDefaults.machine_num_mt;
                                                                }
                                                                if (int.TryParse(rootobject.ProjectDataDefaults.machine_num_hand, out int result3))
                                                                {
                                                                    App.DefaultEquipment[13] = "M" + rootobject.ProjectDataDefaults.machine_num_hand;
                                                                }
                                                                else
                                                                {
                                                                    App.DefaultEquipment[13] = rootobject.ProjectDataDefaults.machine_num_hand;
                                                                }
                                                            }

                                                            if (rootobject.ProjectDataUser.material_recieved == null)
                                                            {
                                                                App.blnIsMaterialReceived = false;
                                                            }
                                                            else
                                                            {
                                                                App.blnIsMaterialReceived = true;
                                                            }

                                                            if (rootobject.ProjectDataUser.mix_design_used == null && rootobject.ProjectDataUser.mix_design_tent_num <= 0 && App.MyProject.IS_PAVING == false)
                                                            {
                                                                App.blnIsMixDesignActive = false;
                                                            }
                                                            else
                                                            {
                                                                App.blnIsMixDesignActive = true;
                                                            }
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        App.LogEvent(Sessions.currentSession, EventType.ProjectDataSync, i18n.ResourceManager.GetString("settingsSyncCancel1") + App.MyProject.SITEID.ToString() + " - " + App.MyProject.XML_FILE_NUM.ToString() + " - " + App.MyProject.PROJECT_ID);
                                                        await UserDialogs.Instance.AlertAsync(i18n.ResourceManager.GetString("settingsSyncCancel1") + "\n" + i18n.ResourceManager.GetString("mainTheError") + ex.Message + "\n" + i18n.ResourceManager.GetString("mainAbortedError"), i18n.ResourceManager.GetString("mainNotice"), i18n.ResourceManager.GetString("mainClose"));
                                                        cancellationTokenSource.Cancel();
                                                    }
                                                }
                                                else
                                                {
                                                    App.LogEvent(Sessions.currentSession, EventType.ProjectDataSync, i18n.ResourceManager.GetString("settingsSyncCancel2"));
                                                    await UserDialogs.Instance.AlertAsync(i18n.ResourceManager.GetString("settingsSyncCancel2") + "\n" + i18n.ResourceManager.GetString("mainAbortedError"), i18n.ResourceManager.GetString("mainNotice"), i18n.ResourceManager.GetString("mainClose"));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (String.IsNullOrEmpty(Plugin.Settings.CrossSettings.Current.GetValueOrDefault("DEFAULT_XML_FILE_CONTENTS", String.Empty)))
                                            {
                                                App.LogEvent(Sessions.currentSession, EventType.ProjectDataSync, i18n.ResourceManager.GetString("settingsSyncCancel2"));
                                                await UserDialogs.Instance.AlertAsync(i18n.ResourceManager.GetString("settingsSyncCancel2") + "\n" + i18n.ResourceManager.GetString("mainAbortedError"), i18n.ResourceManager.GetString("mainNotice"), i18n.ResourceManager.GetString("mainClose"));
                                            }
                                            else
                                            {
                                                App.strProjects = Plugin.Settings.CrossSettings.Current.GetValueOrDefault("DEFAULT_XML_FILE_CONTENTS", String.Empty);

                                                // Ping the project
                                                if (await App.client.PingAsync(uriPingProject))
                                                {
                                                    int _siteID = App.MyProject.SITEID;
                                                    int _xmlFile = App.MyProject.XML_FILE_NUM;

                                                    // Deserialize the project json
                                                    List<Projects> deserializedProjectList = JsonConvert.DeserializeObject<List<Projects>>(App.strProjects);

                                                    // Deserialize the the project that is currently selected and setup App.MyProject
                                                    App.MyProject = JsonConvert.DeserializeObject<Projects>(deserializedProjectList.FirstOrDefault(x => x.SITEID == _siteID && x.XML_FILE_NUM == _xmlFile).ToString(), new DateConverter() { DateTimeFormat = "MM/dd/yyyy" });

                                                    try
                                                    {
                                                        // Attempt to open URI
                                                        App.LogEvent(Sessions.currentSession, EventType.ProjectDataSync, i18n.ResourceManager.GetString("settingsSyncCancel1") + App.MyProject.SITEID.ToString() + " - " + App.MyProject.XML_FILE_NUM.ToString() + " - " + App.MyProject.PROJECT_ID);
                                                        Rootobject rootobject = new Rootobject();
                                                        if (await App.client.PingAsync(uriBrowseProject))
                                                        {
                                                            dynamic results = JsonConvert.DeserializeObject<dynamic>(App.client.DownloadString(uriBrowseProject), new JsonSerializerSettings { Culture = System.Globalization.CultureInfo.InvariantCulture, DateTimeZoneHandling = DateTimeZoneHandling.Local });
                                                            foreach (var result in results)
                                                            {
                                                                if (result != null)
                                                                {
                                                                    rootobject = JsonConvert.DeserializeObject<Rootobject>(result.ToString(), new JsonSerializerSettings { Culture = System.Globalization.CultureInfo.InvariantCulture, DateTimeZoneHandling = DateTimeZoneHandling.Local });
                                                                }
                                                            }
                                                        }

                                                        App.blnIsPersonnelActive = false;
                                                        App.blnIsEquipmentActive = false;
                                                        App.blnIsMaterialReceived = false;
                                                        App.blnIsMixDesignActive = false;

                                                        App.myData.DeleteEverything();
                                                        await BackgroundTasks.syncProjectData(rootobject);
                                                        if (cancellationTokenSource.Token.IsCancellationRequested)
                                                        {
                                                            App.blnIsSyncing = false;

                                                            App.MyProject.EST_MILLING_MVH = 0;
                                                            App.MyProject.EST_PAVING_MVH = 0;

                                                            App.myData.DeleteEverything();
                                                            App.MyProject.DATASET_VERSION = 0;

                                                            App.LogEvent(Sessions.currentSession, EventType.ProjectDataSync, i18n.ResourceManager.GetString("settingsSyncCancel"));
                                                            await UserDialogs.Instance.AlertAsync(i18n.ResourceManager.GetString("settingsSyncCancel") + "\n" + i18n.ResourceManager.GetString("mainAbortedError"), i18n.ResourceManager.GetString("mainNotice"), i18n.ResourceManager.GetString("mainClose"));
                                                        }
                                                        else
                                                        {
                                                            if (rootobject.ProjectDataUser.personnel == null)
                                                            {
                                                                App.blnIsPersonnelActive = false;
                                                            }
                                                            else
                                                            {
                                                                App.blnIsPersonnelActive = true;
                                                                if (rootobject.ProjectDataUser.personnel.Contains(rootobject.ProjectDataDefaults.pers_id_complete.ToString() + ":"))
                                                                {
                                                                    App.DefaultPersonnel[2] = "True";
                                                                }
                                                                else
                                                                {
                                                                    App.DefaultPersonnel[2] = "False";
                                                                }
                                                                if (rootobject.ProjectDataUser.personnel.Contains(rootobject.ProjectDataDefaults.pers_id_rain.ToString() + ":"))
                                                                {
                                                                    App.DefaultPersonnel[3] = "True";
                                                                }
                                                                else
                                                                {
                                                                    App.DefaultPersonnel[3] = "False";
                                                                }
                                                                if (rootobject.ProjectDataUser.personnel.Contains(rootobject.ProjectDataDefaults.pers_id_overtime.ToString() + ":"))
                                                                {
                                                                    App.DefaultPersonnel[4] = "True";
                                                                }
                                                                else
                                                                {
                                                                    App.DefaultPersonnel[4] = "False";
                                                                }
                                                                if (rootobject.ProjectDataUser.personnel.Contains(rootobject.ProjectDataDefaults.pers_id_weekend.ToString() + ":"))
                                                                {
                                                                    App.DefaultPersonnel[5] = "True";
                                                                }
                                                                else
                                                                {
                                                                    App.DefaultPersonnel[5] = "False";
                                                                }
                                                            }

                                                            if (rootobject.ProjectDataUser.equipment == null)
                                                            {
                                                                App.blnIsEquipmentActive = false;
                                                            }
                                                            else
                                                            {
                                                                App.blnIsEquipmentActive = true;
                                                                if (rootobject.ProjectDataUser.equipment.Contains(rootobject.ProjectDataDefaults.equip_id_formlessWet.ToString() + ":"))
                                                                {
                                                                    switch (rootobject.ProjectDataDefaults.equip_id_formlessWet.ToString())
                                                                    {
                                                                        case "7291":
                                                                            App.DefaultEquipment[9] = "1";
                                                                            break;
                                                                        case "7292":
                                                                            App.DefaultEquipment[9] = "2";
                                                                            break;
                                                                        case "7293":
                                                                            App.DefaultEquipment[9] = "3";
                                                                            break;
                                                                        case "7294":
                                                                            App.DefaultEquipment[9] = "4";
                                                                            break;
                                                                        case "7295":
                                                                            App.DefaultEquipment[9] = "5";
                                                                            break;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    App.DefaultEquipment[9] = "None";
                                                                }

                                                                // Check Numerical Machines
                                                                if (int.TryParse(rootobject.ProjectDataDefaults.machine_num_pv, out int result))
                                                                {
                                                                    App.DefaultEquipment[11] = "M" + rootobject.ProjectDataDefaults.machine_num_pv;
                                                                }
                                                                else
                                                                {
                                                                    App.DefaultEquipment[11] = rootobject.ProjectDataDefaults.machine_num_pv;
                                                                }
                                                                if (int.TryParse(rootobject.ProjectDataDefaults.machine_num_mt, out int result2))
                                                                {
                                                                    App.DefaultEquipment[12] = "M" + rootobject.ProjectDataDefaults.machine_num_mt;
                                                                }
                                                                else
                                                                {
                                                                    App.DefaultEquipment[12] = rootobject.ProjectDataDefaults.machine_num_mt;
                                                                }
                                                                if (int.TryParse(rootobject.ProjectDataDefaults.machine_num_hand, out int result3))
                                                                {
                                                                    App.DefaultEquipment[13] = "M" + rootobject.ProjectDataDefaults.machine_num_hand;
                                                                }
                                                                else
                                                                {
                                                                    App.DefaultEquipment[13] = rootobject.ProjectDataDefaults.machine_num_hand;
                                                                }
                                                            }

                                                            if (rootobject.ProjectDataUser.material_recieved == null)
                                                            {
                                                                App.blnIsMaterialReceived = false;
                                                            }
                                                            else
                                                            {
                                                                App.blnIsMaterialReceived = true;
                                                            }

                                                            if (rootobject.ProjectDataUser.mix_design_used == null && rootobject.ProjectDataUser.mix_design_tent_num <= 0 && App.MyProject.IS_PAVING == false)
                                                            {
                                                                App.blnIsMixDesignActive = false;
                                                            }
                                                            else
                                                            {
                                                                App.blnIsMixDesignActive = true;
                                                            }
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        App.LogEvent(Sessions.currentSession, EventType.ProjectDataSync, i18n.ResourceManager.GetString("settingsSyncCancel1") + App.MyProject.SITEID.ToString() + " - " + App.MyProject.XML_FILE_NUM.ToString() + " - " + App.MyProject.PROJECT_ID);
                                                        await UserDialogs.Instance.AlertAsync(i18n.ResourceManager.GetString("settingsSyncCancel1") + "\n" + i18n.ResourceManager.GetString("mainTheError") + ex.Message + "\n" + i18n.ResourceManager.GetString("mainAbortedError"), i18n.ResourceManager.GetString("mainNotice"), i18n.ResourceManager.GetString("mainClose"));
                                                        cancellationTokenSource.Cancel();
                                                    }
                                                }
                                                else
                                                {
                                                    App.LogEvent(Sessions.currentSession, EventType.ProjectDataSync, i18n.ResourceManager.GetString("settingsSyncCancel2"));
                                                    await UserDialogs.Instance.AlertAsync(i18n.ResourceManager.GetString("settingsSyncCancel2") + "\n" + i18n.ResourceManager.GetString("mainAbortedError"), i18n.ResourceManager.GetString("mainNotice"), i18n.ResourceManager.GetString("mainClose"));
                                                }
                                            }
                                        }

                                        if (!cancellationTokenSource.Token.IsCancellationRequested)
                                        {
                                            // Cleanup Survey Evidences
                                            if (App.myData.GetSurveyEvidence().Any())
                                            {
                                                List<SurveyEvidences> evidences = new List<SurveyEvidences>(App.myData.GetSurveyEvidence());
                                                List<SurveyEvidences> lstToConvert = new List<SurveyEvidences>();
                                                SurveyEvidences file;
                                                foreach (SurveyEvidences evidence in evidences)
                                                {
                                                    switch (evidence.TYPE_NAME)
                                                    {
                                                        case "pers_cert":
                                                            if (!App.myData.GetPersHoursVisible().Any(x => x.PERS_ACTIVE_HOUR_ID == Convert.ToInt32(evidence.COMBINED_KEY)))
                                                            {
                                                                file = new SurveyEvidences();
                                                                file.SURVEY_EVID_ID = -1;
                                                                file.TYPE_NAME = "pers_cert";
                                                                file.COMBINED_KEY = evidence.COMBINED_KEY;
                                                                file.EXPORTED = false;
                                                                file.FILENAME = evidence.FILENAME;
                                                                file.PATH = evidence.PATH;
                                                                lstToConvert.Add(file);
                                                            }
                                                            break;
                                                        case "pers_picture":
                                                            if (!App.myData.GetPersHoursVisible().Any(x => x.PERS_ACTIVE_HOUR_ID == Convert.ToInt32(evidence.COMBINED_KEY)))
                                                            {
                                                                file = new SurveyEvidences();
                                                                file.SURVEY_EVID_ID = -1;
                                                                file.TYPE_NAME = "pers_picture";
                                                                file.COMBINED_KEY = evidence.COMBINED_KEY;
                                                                file.EXPORTED = false;
                                                                file.FILENAME = evidence.FILENAME;
                                                                file.PATH = evidence.PATH;
                                                                lstToConvert.Add(file);
                                                            }
                                                            break;
                                                        case "equip_picture":
                                                            if (!App.myData.GetEquipHoursVisible().Any(x => x.EQUIP_ACTIVE_HOUR_ID == Convert.ToInt32(evidence.COMBINED_KEY)))
                                                            {
                                                                file = new SurveyEvidences();
                                                                file.SURVEY_EVID_ID = -1;
                                                                file.TYPE_NAME = "equip_picture";
                                                                file.COMBINED_KEY = evidence.COMBINED_KEY;
                                                                file.EXPORTED = false;
                                                                file.FILENAME = evidence.FILENAME;
                                                                file.PATH = evidence.PATH;
                                                                lstToConvert.Add(file);
                                                            }
                                                            break;
                                                        case "mt_receipt":
                                                            if (!App.myData.GetMaterialReceivedVisible().Any(x => x.MATERIAL_RECEIVED_ID == Convert.ToInt32(evidence.COMBINED_KEY)))
                                                            {
                                                                file = new SurveyEvidences();
                                                                file.SURVEY_EVID_ID = -1;
                                                                file.TYPE_NAME = "mt_receipt";
                                                                file.COMBINED_KEY = evidence.COMBINED_KEY;
                                                                file.EXPORTED = false;
                                                                file.FILENAME = evidence.FILENAME;
                                                                file.PATH = evidence.PATH;
                                                                lstToConvert.Add(file);
                                                            }
                                                            break;
                                                        case "dt_ticket":
                                                            if (!App.myData.GetDumpTrucksHoursVisible().Any(x => x.DUMP_TRUCK_HOUR_ID == Convert.ToInt32(evidence.COMBINED_KEY)))
                                                            {
                                                                if (App.myData.GetDumpTrucksVisible().Any(x => x.DUMP_TRUCK_HOUR_ID == Convert.ToInt32(evidence.COMBINED_KEY) && x.WEIGHT_TYPE != "Weight Ticket"))
                                                                {
                                                                    file = new SurveyEvidences();
                                                                    file.SURVEY_EVID_ID = -1;
                                                                    file.TYPE_NAME = "dt_ticket";
                                                                    file.COMBINED_KEY = evidence.COMBINED_KEY;
                                                                    file.EXPORTED = false;
                                                                    file.FILENAME = evidence.FILENAME;
                                                                    file.PATH = evidence.PATH;
                                                                    lstToConvert.Add(file);
                                                                }
                                                                else
                                                                {
                                                                    File.Delete(evidence.PATH);
                                                                    App.myData.DeleteSurveyEvidences(evidence);
                                                                }
                                                            }
                                                            break;
                                                        case "dt_truck":
                                                            if (!App.myData.GetDumpTrucksHoursVisible().Any(x => x.DUMP_TRUCK_HOUR_ID == Convert.ToInt32(evidence.COMBINED_KEY)))
                                                            {
                                                                file = new SurveyEvidences();
                                                                file.SURVEY_EVID_ID = -1;
                                                                file.TYPE_NAME = "dt_truck";
                                                                file.COMBINED_KEY = evidence.COMBINED_KEY;
                                                                file.EXPORTED = false;
                                                                file.FILENAME = evidence.FILENAME;
                                                                file.PATH = evidence.PATH;
                                                                lstToConvert.Add(file);
                                                            }
                                                            break;
                                                    }
                                                }
                                                App.myData.SaveSurveyEvidences(lstToConvert);
                                            }

                                            App.myData.SaveProject(App.MyProject);
                                            App.blnProjectSetup = true;

                                            if (App.myData.GetProject().Any())
                                            {
                                                // Update Project Warnings in Schedule
                                                await BackgroundTasks.UpdateProjectWarnings(App.MyProject.PROJECT_ACTUAL_PK);

                                                // Cleanup Active Lunches
                                                App.myData.CleanupActiveLunches(Convert.ToInt32(App.myData.GetProject().Select(x => x.PROJECT_ACTUAL_PK).FirstOrDefault()));

                                                // Set Site Complete
                                                if (App.myData.GetProject().Select(x => x.SITE_COMPLETE).FirstOrDefault().ToUpper() == "CLOSED" || App.myData.GetProject().Select(x => x.SITE_COMPLETE).FirstOrDefault().ToUpper() == "COMPLETE" || App.myData.GetProject().Select(x => x.SITE_COMPLETE).FirstOrDefault().ToUpper() == "WARRANTY")
                                                {
                                                    App.blnSiteComplete = true;
                                                }
                                                else
                                                {
                                                    App.blnSiteComplete = false;
                                                }
                                            }
                                            else
                                            {
                                                App.blnSiteComplete = false;
                                            }

                                            Device.BeginInvokeOnMainThread(() =>
                                            {
                                                butDefaultBluetoothDevice.FontAttributes = FontAttributes.None;
                                                butDefaultBluetoothDevice.IsEnabled = true;
                                                butSyncProjectData.FontAttributes = FontAttributes.None;
                                                butSyncProjectData.IsEnabled = true;
                                                butClearAppData.FontAttributes = FontAttributes.None;
                                                butClearAppData.IsEnabled = true;
                                            });

                                            // Remove the hud
                                            progressDialog.Hide();

                                            // Alert the user that Project Data is synced.
                                            App.LogEvent(Sessions.currentSession, EventType.ProjectDataSync, i18n.ResourceManager.GetString("settingsNotice2a"));
                                            await UserDialogs.Instance.AlertAsync(i18n.ResourceManager.GetString("settingsNotice2a") + "\n" + i18n.ResourceManager.GetString("settingsNotice2b"), i18n.ResourceManager.GetString("mainNotice"), i18n.ResourceManager.GetString("mainOK"));
                                            if (App.blnDevMode)
                                            {
                                                App.LogEvent(Sessions.currentSession, EventType.Debug, App.mySettings.WORK_DATE.ToString("MM/dd/yyyy"));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        App.LogEvent(Sessions.currentSession, EventType.ProjectDataSync, i18n.ResourceManager.GetString("settingsPingNotice"));
                                        await UserDialogs.Instance.AlertAsync(i18n.ResourceManager.GetString("settingsPingNotice") + "\n" + i18n.ResourceManager.GetString("settingsSyncCancel"), i18n.ResourceManager.GetString("mainNotice"), i18n.ResourceManager.GetString("mainOK"));
                                    }
                                }
                            }
                    });
                    progressDialog.Hide();
                    App.blnIsSyncing = false;
                }
            }
        }

        // ClearAppData
        private async void butClearAppData_Tapped(object sender, EventArgs e)
        {
            bool answer = await DisplayAlert(i18n.ResourceManager.GetString("settingsNotice3"), i18n.ResourceManager.GetString("settingsNotice4"), i18n.ResourceManager.GetString("mainNo"), i18n.ResourceManager.GetString("mainYes"));
            if (answer == false)
            {
                App.DefaultPersonnel = new string[108];
                App.DefaultEquipment = new string[255];

                // Clear Settings
                App.mySettings = new Settings();
                App.mySettings.EXPORT_TYPE = "Both XML and JSON Formats";

                App.DeleteDirectory(App.FULLFOLDERPATH_EVIDENCE);
                App.DeleteDirectory(App.FULLFOLDERPATH_LOGS);
                App.DeleteDirectory(App.FULLFOLDERPATH_EXPORT);
                App.myData.DeleteEverything();
                Application.Current.MainPage.Navigation.PopToRootAsync();

                await DisplayAlert(i18n.ResourceManager.GetString("settingsNotice5"), i18n.ResourceManager.GetString("settingsNotice6"), i18n.ResourceManager.GetString("mainClose"));
            }
        }
        #endregion
    }
}
