/*
 * Shows an About page that lists device and app details from App.GetDeviceInfo and hides rows
 * whose values are zero or empty. Two double-tap gestures on caption labels are both gated by the
 * operator PIN: one toggles debug mode, the other restores settings from text loaded through the
 * ISQLite dependency service. A backup button writes the current settings as "Key,Value" lines,
 * passes them to the same service and emails the resulting files. The backup writer and the
 * restore parser share one key list and value encoding, so a key added to one must be added to the
 * other.
 */
using System;
using Xamarin.Forms;
using System.Windows.Input;

namespace com.alvitra.SmartADMS.Views
{
	public partial class AboutView : ContentPage
	{
		#region Constructors / Destructors

		public AboutView()
		{
			// InitializeComponent must run first because it creates the named label fields used
			// below; touching them earlier would find them null.
			InitializeComponent();

			Title = LocalizeResources.ABOUT;

			var di = App.GetDeviceInfo();

			lblDeviceType.Text = Device.Idiom == TargetIdiom.Tablet ? "Tablet" : "Phone";

			lblAppVersion.Text = di.AppVersion;
			lblDeviceID.Text = di.DeviceID;
			lblDeviceType.Text = di.DeviceType;
			lblManufacturer.Text = di.Manufacturer;
			lblModel.Text = di.Model;
			lblOperatingSystem.Text = di.OSVersion;
			lblScreenHeight.Text = di.ScreenHeight.ToString();
			lblScreenWidth.Text = di.ScreenWidth.ToString();

			// A zero dimension is treated as unknown, so the value and its caption label are both
			// hidden rather than showing "0".
			if (di.ScreenHeight == 0)
			{
				lblScreenHeight.IsVisible = false;
				lblScreenHeightLabel.IsVisible = false;
			}

			if (di.ScreenWidth == 0)
			{
				lblScreenWidth.IsVisible = false;
				lblScreenWidthLabel.IsVisible = false;
			}

			// Manufacturer and app version are hidden the same way when null or empty, while the
			// other rows stay visible.
			if (string.IsNullOrEmpty(di.Manufacturer))
			{
				lblManufacturer.IsVisible = false;
				lblManufacturerLabel.IsVisible = false;
			}

			if (string.IsNullOrEmpty(di.AppVersion))
			{
				lblAppVersion.IsVisible = false;
				lblAppVersionLabel.IsVisible = false;
			}

			// Double-tapping the device ID caption runs ToggleDebugMode; the command ignores its
			// parameter.
			lblDeviceIDLabel.GestureRecognizers.Add(
				new TapGestureRecognizer()
				{
					NumberOfTapsRequired = 2,
					Command = new Command(() => { ToggleDebugMode(); })
				});

			// Double-tapping the device type caption starts a restore in three steps: a PIN
			// prompt, then a confirmation, then loading and applying the settings text.
			lblDeviceTypeLabel.GestureRecognizers.Add(
				new TapGestureRecognizer()
				{
					NumberOfTapsRequired = 2,
					Command = new Command(async () =>
				   {
					   var pinInput = await Acr.UserDialogs.UserDialogs.Instance.PromptAsync(
						   LocalizeResources.ENTERPIN,
						   LocalizeResources.PIN,
						   LocalizeResources.OK,
						   LocalizeResources.CANCEL,
						   "",
						   Acr.UserDialogs.InputType.Password);

					   // Cancelling the prompt ends the flow with no message; the flow continues
					   // only on OK with a matching PIN.
					   if (pinInput.Ok)
					   {
						   var _enteredPin = pinInput.Value;

						   // The entered PIN is compared to the stored operator PIN with ordinal,
						   // case-sensitive string equality.
						   if (_enteredPin.Equals(Helpers.Settings.OperatorPIN))
						   {
							   string message = LocalizeResources.SURETOOVERWRITEAPPDATA;

							   if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(
								   message,
								   LocalizeResources.LOADAPPLICATIONDATA,
								   LocalizeResources.YES,
								   LocalizeResources.NO))
							   {
								   try
								   {
									   // The returned text is parsed line by line as "Key,Value"
									   // pairs, which is the format butBackup writes.
									   string fileText = DependencyService.Get<ISQLite>().LoadSQLDatabaseAndSettings();

									   // Splitting on each newline character means a "\r\n"
									   // separator yields an empty entry between lines, and those
									   // entries fail the two-part check below and are skipped.
									   foreach (var iniLine in fileText.Split(Environment.NewLine.ToCharArray()))
									   {
										   var kvp = iniLine.Split(',');
										   // A line needs exactly one comma and a non-blank key
										   // and value. For example "MyComment," (an empty comment
										   // as the backup writes it) is skipped, so that setting
										   // keeps its current value, and a value containing a
										   // comma splits into three parts and is skipped too.
										   if (kvp.Length == 2 && !string.IsNullOrWhiteSpace(kvp[0]) && !string.IsNullOrWhiteSpace(kvp[1]))
										   {
											   // Each line has its own try, so a value like
											   // "NumberOfCopies,abc" that makes int.Parse throw
											   // leaves that setting unchanged while later lines
											   // still apply.
											   try
											   {
												   // Keys are matched exactly and case-sensitively, so
												   // an unknown key changes nothing. A repeated key is
												   // applied again, so its last occurrence wins.
												   if (kvp[0].Equals("TenantID"))
												   {
													   Helpers.Settings.TenantID = kvp[1];
												   }
												   if (kvp[0].Equals("TenantPIN"))
												   {
													   Helpers.Settings.TenantPIN = kvp[1];
												   }
												   if (kvp[0].Equals("OperatorID"))
												   {
													   Helpers.Settings.OperatorID = kvp[1];
												   }
												   // Restoring OperatorPIN replaces the PIN that both
												   // gestures check from then on.
												   if (kvp[0].Equals("OperatorPIN"))
												   {
													   Helpers.Settings.OperatorPIN = kvp[1];
												   }
												   if (kvp[0].Equals("BaseUDF1Label"))
												   {
													   Helpers.Settings.BaseUDF1Label = kvp[1];
												   }
												   if (kvp[0].Equals("BaseUDF2Label"))
												   {
													   Helpers.Settings.BaseUDF2Label = kvp[1];
												   }
												   if (kvp[0].Equals("BaseUDF3Label"))
												   {
													   Helpers.Settings.BaseUDF3Label = kvp[1];
												   }
												   if (kvp[0].Equals("CreateWorkOrders"))
												   {
													   // bool.Parse accepts "True" and "False" regardless
													   // of case, which matches the bool.ToString output
													   // the backup writes.
													   Helpers.Settings.CreateWorkOrders = bool.Parse(kvp[1]);
												   }
												   if (kvp[0].Equals("DeviceRole"))
												   {
													   // Enum settings come back from their integer text,
													   // the reverse of the int cast in the backup; "2"
													   // becomes (App.Roles)2.
													   Helpers.Settings.DeviceRole = (App.Roles)int.Parse(kvp[1]);
												   }
												   if (kvp[0].Equals("DeviceType"))
												   {
													   Helpers.Settings.DeviceType = kvp[1];
												   }
												   if (kvp[0].Equals("HaulerMode"))
												   {
													   Helpers.Settings.HaulerMode = bool.Parse(kvp[1]);
												   }
												   if (kvp[0].Equals("ID1Label"))
												   {
													   Helpers.Settings.ID1Label = kvp[1];
												   }
												   if (kvp[0].Equals("ID2Label"))
												   {
													   Helpers.Settings.ID2Label = kvp[1];
												   }
												   if (kvp[0].Equals("LastHaulerID"))
												   {
													   Helpers.Settings.LastHaulerID = int.Parse(kvp[1]);
												   }
												   if (kvp[0].Equals("LastMaterialKey"))
												   {
													   Helpers.Settings.LastMaterialKey = int.Parse(kvp[1]);
												   }
												   if (kvp[0].Equals("LockSettings"))
												   {
													   Helpers.Settings.LockSettings = bool.Parse(kvp[1]);
												   }
												   if (kvp[0].Equals("MyComment"))
												   {
													   Helpers.Settings.MyComment = kvp[1];
												   }
												   if (kvp[0].Equals("NumberOfCopies"))
												   {
													   Helpers.Settings.NumberOfCopies = int.Parse(kvp[1]);
												   }
												   if (kvp[0].Equals("PrinterType"))
												   {
													   Helpers.Settings.PrinterType = (PrinterType.PrinterTypes)int.Parse(kvp[1]);
												   }
												   if (kvp[0].Equals("PrintTickets"))
												   {
													   Helpers.Settings.PrintTickets = bool.Parse(kvp[1]);
												   }
												   if (kvp[0].Equals("ProjectKey"))
												   {
													   Helpers.Settings.ProjectKey = int.Parse(kvp[1]);
												   }
												   if (kvp[0].Equals("PromptWhenPrinting"))
												   {
													   Helpers.Settings.PromptWhenPrinting = bool.Parse(kvp[1]);
												   }
												   if (kvp[0].Equals("RealTimeTicketUpload"))
												   {
													   Helpers.Settings.RealTimeTicketUpload = bool.Parse(kvp[1]);
												   }
												   if (kvp[0].Equals("RequirePictures"))
												   {
													   Helpers.Settings.RequirePictures = bool.Parse(kvp[1]);
												   }
												   if (kvp[0].Equals("RequireWorkOrder"))
												   {
													   Helpers.Settings.RequireWorkOrder = bool.Parse(kvp[1]);
												   }
												   if (kvp[0].Equals("WorkOrderBaseKey"))
												   {
													   Helpers.Settings.WorkOrderBaseKey = int.Parse(kvp[1]);
												   }
												   if (kvp[0].Equals("WorkOrderNum"))
												   {
													   Helpers.Settings.WorkOrderNum = int.Parse(kvp[1]);
												   }
											   }
											   catch (Exception)
											   {
											   }
										   }
									   }
								   }
								   catch (Exception)
								   {
								   }
							   }
						   }
						   else
						   {
							   // The invalid-PIN alert is posted to the UI thread through
							   // Device.BeginInvokeOnMainThread.
							   Device.BeginInvokeOnMainThread(async () =>
							   {
								   await DisplayAlert(LocalizeResources.ERROR, LocalizeResources.PINISINVALID, LocalizeResources.CLOSE);
							   });
						   }
					   }
				   })
				});

			// Builds one "Key,Value" line per setting, using the same keys the restore handler
			// reads.
			butBackup.Clicked += async (sender, args) =>
			{
				// Any exception while building, copying or sending is caught and discarded, so the
				// button gives no feedback on failure.
				try
				{
					string _settings = "";
					_settings += "TenantID," + Helpers.Settings.TenantID + Environment.NewLine;
					_settings += "TenantPIN," + Helpers.Settings.TenantPIN + Environment.NewLine;
					_settings += "OperatorID," + Helpers.Settings.OperatorID + Environment.NewLine;
					_settings += "OperatorPIN," + Helpers.Settings.OperatorPIN + Environment.NewLine;
					_settings += "BaseUDF1Label," + Helpers.Settings.BaseUDF1Label + Environment.NewLine;
					_settings += "BaseUDF2Label," + Helpers.Settings.BaseUDF2Label + Environment.NewLine;
					_settings += "BaseUDF3Label," + Helpers.Settings.BaseUDF3Label + Environment.NewLine;
					_settings += "CreateWorkOrders," + Helpers.Settings.CreateWorkOrders.ToString() + Environment.NewLine;
					// Enum settings are written as integers so the restore side can int.Parse them
					// and cast back.
					_settings += "DeviceRole," + (int)Helpers.Settings.DeviceRole + Environment.NewLine;
					_settings += "DeviceType," + Helpers.Settings.DeviceType + Environment.NewLine;
					_settings += "HaulerMode," + Helpers.Settings.HaulerMode.ToString() + Environment.NewLine;
					_settings += "ID1Label," + Helpers.Settings.ID1Label + Environment.NewLine;
					_settings += "ID2Label," + Helpers.Settings.ID2Label + Environment.NewLine;
					_settings += "LastHaulerID," + Helpers.Settings.LastHaulerID + Environment.NewLine;
					_settings += "LastMaterialKey," + Helpers.Settings.LastMaterialKey + Environment.NewLine;
					_settings += "LockSettings," + Helpers.Settings.LockSettings.ToString() + Environment.NewLine;
					_settings += "MyComment," + Helpers.Settings.MyComment + Environment.NewLine;
					_settings += "NumberOfCopies," + Helpers.Settings.NumberOfCopies + Environment.NewLine;
					_settings += "PrinterType," + (int)Helpers.Settings.PrinterType + Environment.NewLine;
					_settings += "PrintTickets," + Helpers.Settings.PrintTickets.ToString() + Environment.NewLine;
					_settings += "ProjectKey," + Helpers.Settings.ProjectKey + Environment.NewLine;
					_settings += "PromptWhenPrinting," + Helpers.Settings.PromptWhenPrinting.ToString() + Environment.NewLine;
					_settings += "RealTimeTicketUpload," + Helpers.Settings.RealTimeTicketUpload.ToString() + Environment.NewLine;
					_settings += "RequirePictures," + Helpers.Settings.RequirePictures.ToString() + Environment.NewLine;
					_settings += "RequireWorkOrder," + Helpers.Settings.RequireWorkOrder.ToString() + Environment.NewLine;
					_settings += "WorkOrderBaseKey," + Helpers.Settings.WorkOrderBaseKey + Environment.NewLine;
					_settings += "WorkOrderNum," + Helpers.Settings.WorkOrderNum + Environment.NewLine;

					// The settings text goes to the platform ISQLite service, which returns a
					// path. The attachments below assume that path contains ".db3" and derive the
					// ".ini", ".db3-shm" and ".db3-wal" paths by replacing that text.
					var path = DependencyService.Get<ISQLite>().CopySQLDatabaseAndCreateIni(_settings);

					var emailMessenger = Plugin.Messaging.CrossMessaging.Current.EmailMessenger;
					// If the device cannot send email with attachments, nothing further happens
					// and no message is shown.
					if (emailMessenger.CanSendEmail && emailMessenger.CanSendEmailAttachments)
					{
						// The subject ends with the tenant and operator IDs joined by a hyphen;
						// tenant "T1" and operator "7" give "T1-7".
						var email = new Plugin.Messaging.EmailMessageBuilder()
						.To("backup@mail.example")
						.Subject("SmartAMMS Backup " + Helpers.Settings.TenantID + "-" + Helpers.Settings.OperatorID)
						.Body("See attached database and settings...")
						.WithAttachment(path, "application/x-sqlite3")
						.WithAttachment(path.Replace(".db3", ".ini"), "text/plain")
						.WithAttachment(path.Replace(".db3", ".db3-shm"), "application/octet-stream")
						.WithAttachment(path.Replace(".db3", ".db3-wal"), "application/octet-stream")
						.Build();

						emailMessenger.SendEmail(email);
					}
				}
				catch (Exception)
				{
				}
			};
		}

		/// <summary>
		/// Prompts for the operator PIN and, on a match, flips Helpers.UnsavedSettings.DebugMode
		/// and reports the new state. It is async void because the gesture command starts it
		/// without awaiting it.
		/// </summary>
		private async void ToggleDebugMode()
		{
			var pinInput = await Acr.UserDialogs.UserDialogs.Instance.PromptAsync(
						   LocalizeResources.ENTERPIN,
						   LocalizeResources.PIN,
						   LocalizeResources.OK,
						   LocalizeResources.CANCEL,
						   "",
						   Acr.UserDialogs.InputType.Password);

			if (pinInput.Ok)
			{
				var _enteredPin = pinInput.Value;

				if (_enteredPin.Equals(Helpers.Settings.OperatorPIN))
				{
					// Each successful run inverts the flag, so a second double-tap with the PIN
					// turns debug mode back off.
					Helpers.UnsavedSettings.DebugMode = !Helpers.UnsavedSettings.DebugMode;

					// The message joins the DEBUGMODE text, a space and either ENABLED or
					// NOTENABLED, chosen from the flag just set.
					string debugModeMesg = LocalizeResources.DEBUGMODE + LocalizeResources.SPACE +
											(Helpers.UnsavedSettings.DebugMode == true ? LocalizeResources.ENABLED : LocalizeResources.NOTENABLED);

					await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(debugModeMesg, LocalizeResources.DEBUGMODE, LocalizeResources.OK);
				}
				else
				{
					// Here the alert is awaited directly after the prompt, rather than posted
					// through BeginInvokeOnMainThread as in the restore path.
					await DisplayAlert(LocalizeResources.ERROR, LocalizeResources.PINISINVALID, LocalizeResources.CLOSE);
				}
			}
		}

		#endregion
	}
}
