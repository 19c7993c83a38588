/*
 * Lists printers the user can pick and stores the tapped one as the Bluetooth printer setting when
 * Save is pressed. The constructor picks a search path from Settings.PrinterType, and every path
 * adds Printer items to the paireddevices collection that backs the list. For Zebra, a chain runs
 * USB, then Bluetooth, then network discovery. The shared connetionType field tells the finish and
 * error handlers which stage just ended. For Star Micronics on iOS, a repeating timer runs
 * Bluetooth LE scans until OnDisappearing clears RefreshingScanTimerFlag; on other platforms the
 * dependency service's device list is loaded once; Rongta loads the already paired Bluetooth
 * devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Bluetooth;
using Plugin.Bluetooth.Abstractions;

using LinkOS.Plugin;
using LinkOS.Plugin.Abstractions;
using com.alvitra.SmartADMS.Helpers;
using com.alvitra.SmartADMS.Managers;

namespace com.alvitra.SmartADMS.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BluetoothPairedDevicesView : ContentPage
    {
        /// <summary>
        /// Static, so these values are shared by every instance of this page. The timer period is
        /// built as new TimeSpan(0, 0, 2), which is two seconds.
        /// </summary>
        private static Int32 ScanIntervalInSeconds = 2;
        /// <summary>
        /// Set while a RefreshingScan pass is running, so that timer ticks arriving in the meantime
        /// do not start an overlapping pass.
        /// </summary>
        private static bool IsRefreshingScan = false;
        /// <summary>
        /// Each timer callback returns this value, so it decides whether the iOS scan timer keeps
        /// running. OnDisappearing sets it to false, and the timer then stops on its next tick.
        /// </summary>
        private static bool RefreshingScanTimerFlag = false;

        /// <summary>
        /// Records which Zebra discovery stage is running. The discovery finished and error
        /// handlers read it to choose the next stage.
        /// </summary>
        private Printer.ConnectionType connetionType;

        private Plugin.QuameRia.Abstractions.DeviceInfo deviceinfo;

        /// <summary>
        /// Starts as whatever DependencyService resolves for Printer. OnItemSelected replaces it
        /// when a row is tapped, and Save checks only that it is not null.
        /// </summary>
        private Printer selecteddevice = DependencyService.Get<Printer>();
        /// <summary>
        /// Bound as the list's ItemsSource, so each Add shows up as a new row. Callers on
        /// background threads reach it through BeginInvokeOnMainThread.
        /// </summary>
        ObservableCollection<Printer> paireddevices = new ObservableCollection<Printer>();

        public BluetoothPairedDevicesView()
        {
            InitializeComponent();
            this.Title = LocalizeResources.PAIREDDEVICES;

            deviceinfo = App.GetDeviceInfo();

            listMainList.ItemTapped += OnItemSelected;
            listMainList.SeparatorVisibility = SeparatorVisibility.None;
            listMainList.SeparatorColor = App.tacblue;

            DataTemplateSelector selector = new DataTemplateSelector();
            // Rows are built in code by OnSelectTemplate instead of a XAML template. The selector
            // chooses a layout for each item.
            selector.Selector = OnSelectTemplate;
            listMainList.ItemTemplate = selector.Template;

            ToolbarItem saveButton = new ToolbarItem
            {
                Icon = "ic_menu_diskette.png",
                Text = LocalizeResources.SAVE,
                Command = new Command(async () =>
            {
                //do save
                if (selecteddevice != null)
                {

                    // On success the page is popped. On failure the user stays here and sees an
                    // error alert.
                    if (App.SaveBluetoothDeviceSettings(selecteddevice))
                    {
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert(LocalizeResources.ERROR, LocalizeResources.UNABLETOSAVEDEVICE, LocalizeResources.OK);
                        });
                    }
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                       {
                           await DisplayAlert(LocalizeResources.ERROR, LocalizeResources.NODEVICESELECTED, LocalizeResources.OK);
                       });
                }
            })
            };

            this.ToolbarItems.Add(saveButton);

            // The source is attached before any search starts, so items added by the searches
            // appear in the list as they arrive.
            listMainList.ItemsSource = paireddevices;

            // Picks one search method by printer brand. Unknown types leave the list empty, and
            // the Zebra path is skipped on UWP.
            switch (Settings.PrinterType)
            {
                case (PrinterType.PrinterTypes.Zebra):
                    if (!Device.RuntimePlatform.Equals("UWP"))
                    {
                        StartSearch();
                    }
                    break;
                case (PrinterType.PrinterTypes.Star_Micronics):

                    // The returned Task is not awaited, because a constructor cannot await it.
                    // Exceptions from the search are therefore not seen here.
                    StartStarMicronicsSearch();
                    break;
                case (PrinterType.PrinterTypes.Rongta):

                    StartPairedDevicesSearch();
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// Returns the template for a data object. A Printer gets a two-row grid showing name,
        /// address and connection type; any other object gets an empty label cell.
        /// </summary>
        private DataTemplate OnSelectTemplate(object dataOb)
        {
            if (dataOb is Printer)
            {
                try
                {
                    return new DataTemplate(() =>
                    {
                        Printer item = (Printer)dataOb;
                        //main layout
                        Grid contentlayout = new Grid
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            RowSpacing = 0,
                            Padding = new Thickness(0, 0, 0, 0)
                        };
                        // The two auto-height rows and four columns give this layout: label and
                        // name on row 0, and label, address, label and type on row 1. The two star
                        // columns share the leftover width equally.
                        contentlayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        contentlayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        contentlayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                        contentlayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                        contentlayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                        contentlayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

                        //content
                        Label nameLabel = new Label
                        {
                            HorizontalTextAlignment = TextAlignment.Start,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = App.SmallMediumLabel,
                            LineBreakMode = LineBreakMode.TailTruncation
                        };
                        nameLabel.SetBinding(Label.TextProperty, "Name");

                        contentlayout.Children.Add(new Label
                        {
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalTextAlignment = TextAlignment.Center,
                            Text = LocalizeResources.NAMECOLON,
                            TextColor = App.tacgrey,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = App.SmallMediumLabel
                        }, 0, 0);
                        // Grid.Add(view, left, right, top, bottom) with 1, 3, 0, 1 spans columns 1
                        // and 2 of row 0, so a long name can use the width of the connection
                        // columns.
                        contentlayout.Children.Add(nameLabel, 1, 3, 0, 1);

                        Label addressLabel = new Label
                        {
                            HorizontalTextAlignment = TextAlignment.Start,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = App.SmallMediumLabel,
                            LineBreakMode = LineBreakMode.TailTruncation
                        };
                        addressLabel.SetBinding(Label.TextProperty, "Address");

                        contentlayout.Children.Add(new Label
                        {
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalTextAlignment = TextAlignment.Center,
                            Text = LocalizeResources.ADDRESSCOLON,
                            TextColor = App.tacgrey,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = App.SmallMediumLabel
                        }, 0, 1);
                        contentlayout.Children.Add(addressLabel, 1, 1);

                        Label typeLabel = new Label
                        {
                            HorizontalTextAlignment = TextAlignment.Start,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = App.SmallMediumLabel,
                            LineBreakMode = LineBreakMode.TailTruncation
                        };
                        // Maps the connection type to a short code. A value not listed leaves the
                        // label empty.
                        switch (item.TypeOfConnection)
                        {
                            case Printer.ConnectionType.Bluetooth:
                                typeLabel.Text = "BLT";
                                break;
                            case Printer.ConnectionType.Network:
                                typeLabel.Text = "NET";
                                break;
                            case Printer.ConnectionType.USB:
                                typeLabel.Text = "USB";
                                break;
                            case Printer.ConnectionType.BluetoothLE:
                                typeLabel.Text = "BLE";
                                break;
                        }

                        contentlayout.Children.Add(new Label
                        {
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalTextAlignment = TextAlignment.Center,
                            Text = LocalizeResources.CONNECTIONCOLON,
                            TextColor = App.tacgrey,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = App.SmallMediumLabel
                        }, 2, 1);
                        contentlayout.Children.Add(typeLabel, 3, 1);

                        return new ViewCell
                        {
                            View = contentlayout
                        };
                    });
                }
                catch (Exception ex)
                {

                }
            }

            // Reached for non-Printer objects, and also when building the Printer template throws,
            // because the catch block is empty.
            return new DataTemplate(() =>
            {
                Label nodata = new Label
                {
                };

                return new ViewCell
                {
                    View = nodata
                };
            });

        }


        //Helper Functions
        private void UpdatePage()
        {

        }

        //Listview Handler
        public void OnItemSelected(object sender, ItemTappedEventArgs args)
        {
            // The cast throws if a tapped item is not a Printer. A null item leaves the current
            // selection unchanged.
            Printer item = (Printer)args.Item;

            if (item == null)
                return;

            selecteddevice = item;
        }

        #region Scanner Stuff

        protected override void OnAppearing()
        {
            try
            {
                UpdatePage();

                base.OnAppearing();
            }
            catch (Exception ex)
            {

            }
        }

        protected async override void OnDisappearing()
        {
            try
            {

                // Only iOS runs the timer-driven LE scan, so only iOS needs it stopped here.
                // Clearing the flag first also stops the timer at its next tick.
                if (Device.RuntimePlatform.Equals("iOS"))
                {
                    if (RefreshingScanTimerFlag || CrossBluetooth.Current.IsScanning)
                    {
                        RefreshingScanTimerFlag = false;
                        await CrossBluetooth.Current.StopScan();
                    }
                }

                base.OnDisappearing();
            }
            catch (Exception ex)
            {

            }
        }

        protected override bool OnBackButtonPressed()
        {
            if (!Device.RuntimePlatform.Equals("UWP"))
            {
                // Stops any Zebra discovery still running. UWP is skipped, matching the
                // constructor, which never starts discovery there.
                DependencyService.Get<IPrinterDiscovery>().CancelDiscovery();
            }
            return base.OnBackButtonPressed();
        }

        #endregion


        #region Discovery

        private void StartSearch()
        {
            // Discovery begins on a thread-pool task so the constructor returns at once. The
            // handlers later marshal their UI updates to the main thread.
            var task = new Task(() =>
            {
                StartUSBDiscovery();
            });

            task.Start();
        }

        private async Task StartStarMicronicsSearch()
        {

            // On iOS the search is a repeating LE scan that runs until the page disappears.
            // Elsewhere the dependency service returns a device list that is added once.
            if (Device.RuntimePlatform.Equals("iOS"))
            {
                RefreshingScanTimerFlag = true;
                StartRefreshingScan();
            }
            else
            {
                var devices = await DependencyService.Get<IStarMicronics>().GetDevices();

                foreach (var device in devices)
                {
                    paireddevices.Add(device);
                }
            }
        }

        #region IOS Scanner Stuff

        /// <summary>
        /// Fires every ScanIntervalInSeconds. Each tick starts a RefreshingScan pass without
        /// awaiting it, unless the previous pass is still running.
        /// </summary>
        private void StartRefreshingScan()
        {

            Device.StartTimer(new TimeSpan(0, 0, ScanIntervalInSeconds), () =>
            {

                try
                {

                    if (!IsRefreshingScan)
                    {
                        RefreshingScan();
                    }

                    // Returning the flag, including after an exception, is what keeps the timer
                    // alive. Once the flag is false the timer stops.
                    return RefreshingScanTimerFlag;
                }
                catch (Exception ex)
                {
                    return RefreshingScanTimerFlag;
                }
            });
        }

        /// <summary>
        /// Starts a scan if none is running, then copies newly seen devices into the list. It
        /// resets IsRefreshingScan on both the success and error paths so that later ticks can run
        /// again.
        /// </summary>
        private async Task RefreshingScan()
        {

            try
            {
                IsRefreshingScan = true;

                await ScanForBluetooth();

                // The plugin's device collection can include devices already added on earlier
                // passes. Each device is matched by comparing its GUID with the stored Address.
                foreach (var device in CrossBluetooth.Current.Devices)
                {

                    //check if the device is already in the list
                    var index = paireddevices.ToList().FindIndex(x => x.Address == device.GUID);

                    // A negative index means no row has this GUID yet. For example, a device seen
                    // on three consecutive ticks is added only on the first tick.
                    if (index < 0)
                    {
                        paireddevices.Add(new Printer
                        {
                            Address = device.GUID,
                            Name = device.Name,
                            TypeOfConnection = Printer.ConnectionType.BluetoothLE
                        });
                    }
                }



                IsRefreshingScan = false;
            }
            catch (Exception ex)
            {
                IsRefreshingScan = false;
            }

        }

        private async Task ScanForBluetooth()
        {

            try
            {


                // Does nothing while a scan is already running, or after OnDisappearing has
                // cleared the flag. This way, a pass already in progress cannot restart scanning
                // after the page is gone.
                if (!CrossBluetooth.Current.IsScanning && RefreshingScanTimerFlag)
                {
                    // An empty list is passed as the scan argument. Errors are swallowed by the
                    // catch below.
                    await CrossBluetooth.Current.StartScan(new List<string>());

                }


            }
            catch (Exception ex)
            {

            }

        }
        #endregion

        private async Task StartPairedDevicesSearch()
        {

            // Reads the devices the OS already has paired instead of scanning. Each one is listed
            // as a classic Bluetooth printer.
            var devices = await CrossBluetooth.Current.GetPairedDevices();


            foreach (IBluetoothDevice device in devices)
            {
                Printer newPrinterListItem = new Printer();
                newPrinterListItem.Name = device.Name;
                newPrinterListItem.Address = device.Address;
                newPrinterListItem.TypeOfConnection = Printer.ConnectionType.Bluetooth;

                //check for duplicate
                if (!paireddevices.Contains(newPrinterListItem))
                {
                    paireddevices.Add(newPrinterListItem);
                }
            }
        }

        /// <summary>
        /// First stage of the Zebra chain. If the platform throws NotImplementedException for USB,
        /// the chain goes straight to Bluetooth. Otherwise the finish or error handler moves it on.
        /// </summary>
        private void StartUSBDiscovery()
        {
            OnStatusMessage("Discovering USB Printers");

            try
            {
                var discoveryHandler = DiscoveryHandlerFactory.Current.GetInstance();
                discoveryHandler.OnDiscoveryError += DiscoveryHandler_OnDiscoveryError;
                discoveryHandler.OnDiscoveryFinished += DiscoveryHandler_OnDiscoveryFinished;
                discoveryHandler.OnFoundPrinter += DiscoveryHandler_OnFoundPrinter;

                // Must be set before discovery runs, because the handlers read it to choose the
                // next stage.
                this.connetionType = Printer.ConnectionType.USB;

                DependencyService.Get<IPrinterDiscovery>().FindUSBPrinters(discoveryHandler);
            }
            catch (System.NotImplementedException ex)
            {
                //If it's not implemented on the device, skip it
                StartBluetoothDiscovery();
            }
        }

        /// <summary>
        /// Last stage of the chain. Because connetionType becomes Network, finishing or failing
        /// here reaches the default branch and posts "Discovery Finished". Exceptions while
        /// starting are swallowed, so no status follows in that case.
        /// </summary>
        private void StartNetworkDiscovery()
        {
            OnStatusMessage("Discovering Network Printers");

            try
            {
                var discoveryHandler = DiscoveryHandlerFactory.Current.GetInstance();
                discoveryHandler.OnDiscoveryError += DiscoveryHandler_OnDiscoveryError;
                discoveryHandler.OnDiscoveryFinished += DiscoveryHandler_OnDiscoveryFinished;
                discoveryHandler.OnFoundPrinter += DiscoveryHandler_OnFoundPrinter;

                this.connetionType = Printer.ConnectionType.Network;
                NetworkDiscoverer.Current.LocalBroadcast(discoveryHandler, 3000);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Has no try/catch, unlike the other two stages. An exception from discovery setup here
        /// goes back to its caller: the USB catch block or one of the handlers.
        /// </summary>
        private void StartBluetoothDiscovery()
        {
            OnStatusMessage("Discovering Bluetooth Printers");

            var discoveryHandler = DiscoveryHandlerFactory.Current.GetInstance();
            discoveryHandler.OnDiscoveryError += DiscoveryHandler_OnDiscoveryError;
            discoveryHandler.OnDiscoveryFinished += DiscoveryHandler_OnDiscoveryFinished;
            discoveryHandler.OnFoundPrinter += DiscoveryHandler_OnFoundPrinter;

            this.connetionType = Printer.ConnectionType.Bluetooth;

            DependencyService.Get<IPrinterDiscovery>().FindBluetoothPrinters(discoveryHandler);
        }
        #region Discovery Handler

        /// <summary>
        /// Discovery callbacks may arrive off the UI thread. The Printer is built and added on the
        /// main thread because paireddevices is bound to the list.
        /// </summary>
        private void DiscoveryHandler_OnFoundPrinter(object sender, IDiscoveredPrinter discoveredPrinter)
        {
            Device.BeginInvokeOnMainThread(() =>
            {

                Printer newPrinterListItem = new Printer();
                //Bluetooth Discovery
                if (discoveredPrinter is IDiscoveredPrinterBluetooth)
                {
                    var bluetoothPrinter = (IDiscoveredPrinterBluetooth)discoveredPrinter;
                    newPrinterListItem.Name = bluetoothPrinter.FriendlyName;
                    newPrinterListItem.Address = discoveredPrinter.Address;

                    newPrinterListItem.TypeOfConnection = Printer.ConnectionType.Bluetooth;
                }

                //Network Discovery
                if (discoveredPrinter is IDiscoveredPrinterNetwork)
                {
                    var networkPrinter = (IDiscoveredPrinterNetwork)discoveredPrinter;
                    // Network and USB printers have no friendly name, so their address is also
                    // shown as the name.
                    newPrinterListItem.Name = networkPrinter.Address;
                    newPrinterListItem.Address = discoveredPrinter.Address;

                    newPrinterListItem.TypeOfConnection = Printer.ConnectionType.Network;
                }

                //USB Discovery
                if (discoveredPrinter is IDiscoveredPrinterUsb)
                {
                    var usbPrinter = (IDiscoveredPrinterUsb)discoveredPrinter;
                    newPrinterListItem.Name = usbPrinter.Address;
                    newPrinterListItem.Address = discoveredPrinter.Address;

                    newPrinterListItem.TypeOfConnection = Printer.ConnectionType.USB;
                }

                //check for duplicate then add
                if (!paireddevices.Contains(newPrinterListItem))
                {
                    paireddevices.Add(newPrinterListItem);
                }


            });
        }

        /// <summary>
        /// Moves the chain forward: USB leads to Bluetooth, Bluetooth leads to network, and network
        /// ends with a status message. Each new stage registers handlers on a new handler instance.
        /// </summary>
        private void DiscoveryHandler_OnDiscoveryFinished(object sender)
        {

            switch (this.connetionType)
            {
                case Printer.ConnectionType.USB:
                    //done with USB since we connect to the USB
                    //printer we immediately look for bluetooth printers
                    StartBluetoothDiscovery();
                    break;

                case Printer.ConnectionType.Bluetooth:
                    StartNetworkDiscovery();
                    break;

                default:
                    OnStatusMessage("Discovery Finished");
                    break;
            }

        }

        /// <summary>
        /// Shows the error, then advances the chain exactly as a normal finish would, so one
        /// failing stage does not stop the later ones.
        /// </summary>
        private void DiscoveryHandler_OnDiscoveryError(object sender, string message)
        {
            OnError(message);

            switch (this.connetionType)
            {
                case Printer.ConnectionType.USB:
                    //done with USB since we connect to the USB
                    //printer we immediately look for bluetooth printers
                    StartBluetoothDiscovery();
                    break;

                case Printer.ConnectionType.Bluetooth:
                    StartNetworkDiscovery();
                    break;

                default:
                    OnStatusMessage("Discovery Finished");
                    break;
            }

        }
        #endregion

        private void OnError(String message)
        {
            // The alert task is not awaited, so this returns at once. It can be called from
            // discovery threads because the alert is posted to the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                this.DisplayAlert(LocalizeResources.ERROR, message, LocalizeResources.OK);
            });
        }

        private void OnStatusMessage(String message)
        {
            // lblStatus is a UI element, so the text is set on the main thread. This lets the
            // discovery stages report status from background threads.
            Device.BeginInvokeOnMainThread(() =>
            {
                lblStatus.Text = message;
            });
        }

        #endregion

    }


}
