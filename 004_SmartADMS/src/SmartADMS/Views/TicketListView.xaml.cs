/*
 * Shows stored tickets in a list, with a two-segment control that switches between unsynced and
 * synced tickets, each set sorted newest first by LoadDateTime. Rows are built in code by a
 * template selector. Each selected template lays out a grid for one ticket, with labels bound to
 * its properties and tap targets that open its PDF, scan its QR code or delete it. Tapping a row
 * depends on its sync state. An unsynced ticket pushes ADMSTicketView; a synced one shows its
 * details, or an action sheet with print and view when printing is enabled. The list is refilled
 * through FilterList whenever the segment changes, after a delete, and each time the page appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.alvitra.SmartADMS.Helpers;
using com.alvitra.SmartADMS.Managers;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.WindowsSpecific;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace com.alvitra.SmartADMS.Views
{
    [XamlFilePathAttribute("Views\\TicketListView.xaml")]
    public partial class TicketListView : ContentPage
    {
        List<ADMSTicket> tickets = new List<ADMSTicket>();
        /// <summary>
        /// Segment index 0 means unsynced and 1 means synced, because the constructor adds the
        /// segments in that order; FilterList reads this index.
        /// </summary>
        SegmentControl segmentcontrol = new SegmentControl();

        public TicketListView()
        {
            InitializeComponent();
            // Windows-specific platform setting; it only takes effect when the app runs on
            // Windows.
            listMainList.On<Windows>().SetSelectionMode(ListViewSelectionMode.Inaccessible);
            // Row taps go to OnItemTapped, while the labels inside each row have their own tap
            // recognizers for PDF, QR and delete.
            listMainList.ItemTapped += OnItemTapped;
            //Setup Seperators
            listMainList.SeparatorVisibility = SeparatorVisibility.None;
            // Built-in separators are hidden; visible row separation comes from the BoxView that
            // each template places on the row after its last field.
            listMainList.SeparatorColor = App.tacblue;

            //Bind a DataTemplateSelector for the ListView to a Method that determines the Template to Use
            listMainList.ItemTemplate = new DataTemplateSelector
            {
                Selector = OnSelectTemplate
            }.Template;

            // Colours come from the shared App palette so the control matches the rest of the app.
            segmentcontrol.TintColor = App.tacwhite;
            segmentcontrol.SelectedColor = App.tacblue;
            segmentcontrol.BorderColor = App.tacgrey;
            segmentcontrol.SegmentBorderColor = App.tacgrey;
            // Adding UNSYNCED first makes it index 0, which FilterList treats as Synced == false;
            // swapping these calls would invert the filter.
            segmentcontrol.AddSegment(LocalizeResources.UNSYNCED);
            segmentcontrol.AddSegment(LocalizeResources.SYNCED);
            // The handler ignores the passed index and lets FilterList re-read SelectedSegment, so
            // there is one place that maps index to filter.
            segmentcontrol.SelectedSegmentChanged += (sender, segmentIndex) =>
            {
                FilterList();
            };
            sloSyncedUnsynced.Children.Add(segmentcontrol);
            // Starts on the unsynced view. OnAppearing also calls FilterList, so the list is
            // filled when the page shows even if this assignment raises no change event.
            segmentcontrol.SelectedSegment = 0;
        }

        /// <summary>
        /// Filter the List to display the unsynced or synced Tickets
        /// </summary>
        private void FilterList()
        {
            // Reloads every ticket from ADMSTicketManager on each call, keeps one sync state, and
            // sorts descending by LoadDateTime. For example, tickets loaded at 09:00 and 14:00
            // show 14:00 first. ToList hands the ListView a new list, so the rows are rebuilt
            // rather than edited in place.
            if (segmentcontrol.SelectedSegment == 0)
            {
                listMainList.ItemsSource = ADMSTicketManager.GetADMSTickets().Where(x => x.Synced == false).OrderByDescending(x => x.LoadDateTime).ToList();
            }
            else
            {
                listMainList.ItemsSource = ADMSTicketManager.GetADMSTickets().Where(x => x.Synced == true).OrderByDescending(x => x.LoadDateTime).ToList();
            }
        }

        /// <summary>
        /// The method that decides which data template to use.
        /// Get the Item and use its type to determin a DataTemplate
        /// </summary>
        /// <param name="dataOb"></param>
        /// <returns>DataTemplate</returns>
        DataTemplate OnSelectTemplate(object dataOb)
        {
            // In the next statement we check for the Item 
            // with a cast to our BindingContext
            if (dataOb is ADMSTicket)
                try
                {
                    // The lambda is a factory that runs later, once for each cell the ListView
                    // creates. That is outside this try block, so the catch only covers building
                    // the DataTemplate object itself. The factory closes over dataOb, so every
                    // cell made from this template shows that same ticket.
                    return new DataTemplate(() =>
                    {
                        // The cast cannot fail here because the is-check above already passed.
                        ADMSTicket ticket = (ADMSTicket)dataOb;
                        // Row 0 holds the action footer, rows 1 to 5 hold the fixed fields, and
                        // the following rows hold optional QTY and REF/ROE lines and then the
                        // separator. At most 9 rows (0 to 8) are used, which is why nine
                        // definitions are added.
                        Grid headerTable = new Grid()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            RowSpacing = 0,
                            Padding = new Thickness(0, 0, 0, 0)
                        };

                        headerTable.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        headerTable.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        headerTable.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        headerTable.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        headerTable.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        headerTable.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        headerTable.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        headerTable.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        headerTable.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        // Column 0 holds captions, and column 1 holds values at twice the caption
                        // width.
                        headerTable.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        headerTable.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                        // The auto-width third column fits only the 25-unit plus image placed
                        // there.
                        headerTable.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

                        Label Label_Date = new Label { HorizontalOptions = LayoutOptions.FillAndExpand, Style = (Style)App.Current.Resources["label_normal_Style"] };
                        // Bindings resolve against the cell's BindingContext, which the ListView
                        // sets to the row's ticket. App.DateConverter formats the LoadDateTime
                        // value for display.
                        Label_Date.SetBinding(Label.TextProperty, "LoadDateTime", BindingMode.Default, new App.DateConverter(), null);
                        Label Label_FieldID = new Label { Style = (Style)App.Current.Resources["label_normal_Style"] };
                        Label_FieldID.SetBinding(Label.TextProperty, "FieldID");
                        Label Label_MaterialDesc = new Label { Style = (Style)App.Current.Resources["label_normal_Style"] };
                        Label_MaterialDesc.SetBinding(Label.TextProperty, "Material");
                        Label Label_TruckID = new Label { Style = (Style)App.Current.Resources["label_normal_Style"] };
                        Label_TruckID.SetBinding(Label.TextProperty, "TruckID");
                        Label Label_ProjectName = new Label { Style = (Style)App.Current.Resources["label_normal_Style"] };
                        Label_ProjectName.SetBinding(Label.TextProperty, "ProjectName");
                        Label Label_Quantity = new Label { Style = (Style)App.Current.Resources["label_normal_Style"] };
                        // Bound here but only placed in the grid when NetQuantity is positive.
                        Label_Quantity.SetBinding(Label.TextProperty, "NetQuantity");

                        // Placed in column 2, spanning the field rows, once the number of optional
                        // rows is known.
                        Image imageDOTS = new Image { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, WidthRequest = 25, HeightRequest = 25, Source = "ic_stat_notify_plus.png" };
                        // Add Line Separator
                        BoxView lineSeparator = new BoxView { Style = (Style)App.Current.Resources["boxviewStyle"] };
                        // Add footer ticket pdf label
                        Label labelpdf = new Label { Text = "PDF", HorizontalOptions = LayoutOptions.End, TextColor = App.tacgreen, Style = (Style)App.Current.Resources["label_normal_Style"] };
                        // Clears earlier extracted documents before writing and opening this
                        // ticket's PdfData as application/pdf through the platform ISaveAndLoad
                        // service. The selection is cleared afterwards.
                        labelpdf.GestureRecognizers.Add(new TapGestureRecognizer
                        {
                            Command = new Command(async () =>
                            {
                                await DependencyService.Get<ISaveAndLoad>().CleanUpDocuments();
                                await DependencyService.Get<ISaveAndLoad>().ExtractAndOpenDocument(ticket.PdfData, "application/pdf");
                                listMainList.SelectedItem = null;
                            })
                        });
                        // Text and colour are read from Scanned once, when the cell is built,
                        // unlike the bound labels. They change only when the cell is created
                        // again, for example after FilterList replaces ItemsSource.
                        Label labelviewQR = new Label { Text = ticket.Scanned ? "QR CODE SCANNED" : "VIEW QR CODE", HorizontalOptions = LayoutOptions.FillAndExpand, TextColor = ticket.Scanned ? App.tacgreen : App.tacgreydark, Style = (Style)App.Current.Resources["label_normal_Style"] };
                        labelviewQR.GestureRecognizers.Add(new TapGestureRecognizer
                        {
                            Command = new Command(async () =>
                            {
                                // Opens ScanTicketView for this ticket's FieldID whether or not it
                                // was already scanned.
                                await Navigation.PushAsync(new ScanTicketView(ticket.FieldID));
                            })
                        });
                        Label labeldelete = new Label { Text = "X", HorizontalOptions = LayoutOptions.End, HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center, TextColor = App.tacorangedark, FontAttributes = FontAttributes.Bold, FontSize = App.MediumLargeLabel, LineBreakMode = LineBreakMode.TailTruncation };
                        labeldelete.GestureRecognizers.Add(new TapGestureRecognizer
                        {
                            Command = new Command(async () =>
                            {
                                string question = "Are you sure you want to delete this ticket?";
                                // Nothing is deleted unless the user picks Yes in the confirmation
                                // dialog.
                                bool answer = await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(question, "Are you sure?", "Yes", "No");
                                if (answer)
                                {
                                    // Removes the ticket and the photos stored under the same
                                    // FieldID. UpdatePage then reloads the list so the deleted row
                                    // disappears.
                                    ADMSTicketManager.DeleteADMSTicketByFieldEventID(ticket.FieldID);
                                    FieldEventPhotoManager.DeleteFieldEventPhotoByFieldEventID(ticket.FieldID);
                                    UpdatePage();
                                }
                            })
                        });

                        // Fully transparent 20×20 images act as fixed spacers between the footer
                        // labels.
                        Image imagenix = new Image { Source = "transparent_96.png", BackgroundColor = Color.Transparent, Aspect = Aspect.AspectFit, HeightRequest = 20, WidthRequest = 20, Rotation = 0 };
                        Image imagenixC = new Image { Source = "transparent_96.png", BackgroundColor = Color.Transparent, Aspect = Aspect.AspectFit, HeightRequest = 20, WidthRequest = 20, Rotation = 0 };

                        // Add footer sub table 
                        StackLayout rightFooter = new StackLayout
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Horizontal,
                            Children = {
                                labelviewQR, imagenix, labelpdf, imagenixC, labeldelete
                            }
                        };

                        // Add headerTable cells
                        headerTable.Children.Add(rightFooter, 0, 3, 0, 1);
                        // Each field is a bold grey caption in column 0 with its bound value in
                        // column 1, on rows 1 to 5 in order.
                        headerTable.Children.Add(new Label { HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, Text = "TCKT DATE:", TextColor = App.tacgrey, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel }, 0, 1);
                        headerTable.Children.Add(Label_Date, 1, 1);
                        headerTable.Children.Add(new Label { HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, Text = "FIELD ID:", TextColor = App.tacgrey, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel }, 0, 2);
                        headerTable.Children.Add(Label_FieldID, 1, 2);
                        headerTable.Children.Add(new Label { HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, Text = "MATERIAL:", TextColor = App.tacgrey, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel }, 0, 3);
                        headerTable.Children.Add(Label_MaterialDesc, 1, 3);
                        headerTable.Children.Add(new Label { HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, Text = "TRUCK:", TextColor = App.tacgrey, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel }, 0, 4);
                        headerTable.Children.Add(Label_TruckID, 1, 4);
                        headerTable.Children.Add(new Label { HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, Text = "PROJECT:", TextColor = App.tacgrey, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel }, 0, 5);
                        headerTable.Children.Add(Label_ProjectName, 1, 5);

                        // index holds the last row used; each optional row pre-increments it, so
                        // the rows pack with no gaps.
                        int index = 5;
                        if (ticket.NetQuantity > 0.0M)
                        {
                            // The caption uses a literal row 6, and its value uses ++index, which
                            // is also 6 because index starts at 5 and nothing comes before this
                            // block.
                            headerTable.Children.Add(new Label { HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, Text = "QTY:", TextColor = App.tacgrey, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel }, 0, 6);
                            headerTable.Children.Add(Label_Quantity, 1, ++index);
                        }

                        // Shows REF when WorkOrderBaseKey is positive, or otherwise ROE when it
                        // has a value, but never both. With WorkOrderBaseKey 0 and ROE null,
                        // neither row is added.
                        if(ticket.WorkOrderBaseKey > 0)
                        {
                            Label labelref = new Label { Text = LocalizeResources.REFCOLON, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, TextColor = App.tacgrey, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel };
                            Label labelrefvalue = new Label { HorizontalTextAlignment = TextAlignment.Start, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                            labelrefvalue.Text = ticket.WorkOrderBaseKey.ToString();
                            headerTable.Children.Add(labelref, 0, ++index);
                            headerTable.Children.Add(labelrefvalue, 1, index);
                        }
                        else if(ticket.ROE.HasValue)
                        {
                            Label labelroe = new Label { Text = LocalizeResources.ROECOLON, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, TextColor = App.tacgrey, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel };
                            Label labelroevalue = new Label { HorizontalTextAlignment = TextAlignment.Start, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                            labelroevalue.Text = ticket.ROE.Value.ToString();
                            headerTable.Children.Add(labelroe, 0, ++index);
                            headerTable.Children.Add(labelroevalue, 1, index);
                        }

                        // The plus image spans column 2 from row 1 up to, but not including, row
                        // ++index. The separator then takes that row. With QTY and REF present,
                        // index goes 5, 6, 7, 8: the image covers rows 1 to 7 and the separator
                        // sits on row 8. With neither, the image covers rows 1 to 5 and the
                        // separator sits on row 6.
                        headerTable.Children.Add(imageDOTS, 2, 3, 1, ++index);
                        headerTable.Children.Add(lineSeparator, 0, 3, index, index + 1);

                        var cell = new ViewCell { View = headerTable };
                        return cell;
                    });
                }
                catch (Exception e)
                {
                }
            // Blank-label cell used for any item that is not an ADMSTicket, and also when building
            // the ticket template throws.
            return new DataTemplate(() =>
            {
                Label Label_UTC = new Label();
                var cell = new ViewCell { View = Label_UTC };
                return cell;
            });
        }

        /// <summary>
        /// Wraps FilterList so that an exception while loading is discarded and the list keeps its
        /// previous contents. Both OnAppearing and the delete command use it.
        /// </summary>
        void UpdatePage()
        {
            try
            {
                FilterList();
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// When the Item is Tapped This Moves to the Info Page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public async void OnItemTapped(object sender, ItemTappedEventArgs args)
        {
            // A tap on anything that is not an ADMSTicket is ignored by the null check below.
            var item = args.Item as ADMSTicket;

            if (item == null)
                return; //ItemSelected is called on deselection, which results in SelectedItem being set to null
            listMainList.SelectedItem = null;  // de-select the row after ripple effect, if you want

            // Stores the tapped ticket's WorkOrderBaseKey in Settings before branching, for synced
            // and unsynced tickets alike.
            Settings.WorkOrderBaseKey = item.WorkOrderBaseKey;
            // Synced tickets are only viewed or printed. Unsynced tickets open in ADMSTicketView
            // with their FieldID and WorkOrderBaseKey.
            if (item.Synced)
            {
                // The action sheet appears only when PrintTickets is enabled; otherwise the ticket
                // details are shown directly.
                if (Settings.PrintTickets)
                {

                    var config = new Acr.UserDialogs.ActionSheetConfig();
                    config.SetTitle(LocalizeResources.ACTIONS);
                    config.Add(LocalizeResources.PRINTTICKET, () =>
                    {
                        string errormessage = "";
                        try
                        {
                            // PrintTicket reports failure as a message string, where empty or
                            // whitespace means success. Exceptions are turned into the same kind
                            // of message so both paths reach one alert.
                            errormessage = App.PrintTicket(item, App.ReadBluetoothDeviceSettings());
                        }
                        catch (Exception e)
                        {
                            errormessage = e.Message;
                        }
                        if (!String.IsNullOrWhiteSpace(errormessage))
                        {
                            // The alert is sent to the main thread because DisplayAlert drives UI.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await DisplayAlert(LocalizeResources.ERROR, errormessage, LocalizeResources.OK);
                            });
                        }
                    }, null);
                    config.Add(LocalizeResources.VIEWTICKET, async () =>
                    {
                        // Shows the ticket's text form from ToTicketString in a dialog titled with
                        // TICKETDETAIL.
                        await App.ShowMyDialog(this, LocalizeResources.TICKETDETAIL, item.ToTicketString());
                    }, null);
                    // Cancel has no action; picking it just closes the sheet.
                    config.Add(LocalizeResources.CANCEL, () =>
                    {
                        return;
                    }, null);
                    // The sheet is shown without awaiting, so OnItemTapped returns at once and the
                    // chosen action runs later.
                    Acr.UserDialogs.UserDialogs.Instance.ActionSheet(config);
                }
                else // Just View the Ticket
                {
                    // Same detail dialog as the VIEWTICKET action, used when printing is disabled.
                    await App.ShowMyDialog(this, LocalizeResources.TICKETDETAIL, item.ToTicketString());
                }
            }
            else
            {
                // Push new Ticket View
                await Navigation.PushAsync(new ADMSTicketView(item.FieldID, item.WorkOrderBaseKey));
            }
        }

        /// <summary>
        /// Runs each time the page becomes visible, including on return from ADMSTicketView or
        /// ScanTicketView, so changes made there show in the list.
        /// </summary>
        protected override void OnAppearing()
        {
            try
            {
                UpdatePage();
                base.OnAppearing();
            }
            catch (Exception e)
            {
            }
        }


        /// <summary>
        /// Only forwards to the base class; any exception it raises is discarded.
        /// </summary>
        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
            }
            catch (Exception e)
            {
            }
        }
    }
}
