/*
 * Shows the work orders held on the device as a searchable list of cards, each built in code from
 * the order's fields and the configured labels in Settings. Each time the page appears, UpdatePage
 * reloads the full list into workorders and UpdateList then filters it by the search text into
 * filteredworkorders, which the list and the map link both use. The refresh toolbar item syncs
 * through App.SyncTickets and then runs the same two steps in the same order. Tapping a card or
 * its status label pushes a detail page for that order's key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.alvitra.SmartADMS.Helpers;
using com.alvitra.SmartADMS.Managers;
using Acr.UserDialogs;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.WindowsSpecific;

namespace com.alvitra.SmartADMS.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WorkOrderBaseListView : ContentPage
    {
        /// <summary>
        /// Full set loaded by UpdatePage; UpdateList reads it but never changes it, so the filter
        /// can be re-run from scratch as the search text changes.
        /// </summary>
        private List<WorkOrderBase> workorders = new List<WorkOrderBase>();
        /// <summary>
        /// Subset currently shown and counted; UpdateList assigns a new list here each time rather
        /// than editing the old one, and the map tap passes whichever list is held at the moment of
        /// the tap.
        /// </summary>
        private List<WorkOrderBase> filteredworkorders = new List<WorkOrderBase>();

        public WorkOrderBaseListView(bool isselecting = false)
        {
            InitializeComponent();

            // On Android only, the search bar is given an explicit height of 50; other platforms
            // keep the size from the XAML.
            if (Device.RuntimePlatform.Equals(Device.Android))
            {
                this.searchItem.HeightRequest = 50;
            }

            Title = LocalizeResources.WORKORDERLIST;
            var refreshtoolbaritem = new ToolbarItem
            {
                Icon = "ic_menu_refresh.png",
                Text = LocalizeResources.REFRESH,
                Command = new Command(async () =>
                {
                    // With no connection the sync is skipped entirely and only an alert is shown;
                    // the list is not reloaded in this branch.
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        // The alert is posted to the main thread because the command body runs
                        // inside an async lambda.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert(LocalizeResources.ERROR, LocalizeResources.UNABLETOCONNECTOINTERNET, LocalizeResources.OK);
                        }
                        );
                    }
                    else
                    {
                        var message = LocalizeResources.SUREUWANTTOSYNC;
                        
                        // Sync runs only after the user confirms; answering NO leaves the list
                        // untouched.
                        var this_result = await UserDialogs.Instance.ConfirmAsync(message, LocalizeResources.CONFIRM, LocalizeResources.YES, LocalizeResources.NO);
                        if (this_result)
                        {
                            // Reload must follow the sync and precede UpdateList, because
                            // UpdateList filters whatever UpdatePage last stored in workorders.
                            await App.SyncTickets(this);
                            UpdatePage();
                            UpdateList();
                        }
                    }
                })
            };
            ToolbarItems.Add(refreshtoolbaritem);

            // On Windows the Accessible selection mode is used for the list, while taps are
            // handled through ItemTapped below.
            listMainList.On<Windows>().SetSelectionMode(Xamarin.Forms.PlatformConfiguration.WindowsSpecific.ListViewSelectionMode.Accessible);
            listMainList.ItemTapped += OnItemSelected;
            listMainList.SeparatorVisibility = SeparatorVisibility.None;
            listMainList.SeparatorColor = App.tacblue;
            // Each item's cell layout comes from OnSelectTemplate, so cards can differ in row
            // count depending on the item and on Settings.
            listMainList.ItemTemplate = new DataTemplateSelector { Selector = (dataOb) => OnSelectTemplate(dataOb) }.Template;

            searchItem.TextChanged += OnSearchBarTextChanged;
            searchItem.SearchButtonPressed += OnSearchBarButtonPressed;

            tableCellMapResults.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    // The map receives the filtered list, so it shows the same orders the search
                    // currently leaves visible.
                    await Navigation.PushAsync(new MapView() { workorderbases = filteredworkorders });
                })
            });
        }

        /// <summary>
        /// Builds the card for one item, or a blank label cell when the item is not a WorkOrderBase
        /// or when building the template throws. Some values are copied from dataOb into the labels
        /// when the template is built, while others are bound by property name, so those are read
        /// from the cell's BindingContext instead.
        /// </summary>
        private DataTemplate OnSelectTemplate(object dataOb)
        {
            if (dataOb is WorkOrderBase)
            {
                try
                {
                    // The card is a two-column grid: column 0 holds grey captions and column 1
                    // holds values, with rows added only for data that is present.
                    return new DataTemplate(() =>
                    {
                        Grid grid = new Grid
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            RowSpacing = 0,
                            Padding = new Thickness(0, 0, 0, 0),
                        };
                        // Eleven auto-height rows cover the largest card: the header, ID1, ID2,
                        // location, contractor, tree count, three UDF rows, a comment, and the
                        // separator after them.
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        // The auto-width caption column is sized by the widest caption in the
                        // card; the star column takes the rest of the width for values.
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

                        // Status is shown uppercased and trimmed, or as an empty string when it is
                        // null or whitespace, so ToUpper is never called on null.
                        var statuscode = string.IsNullOrWhiteSpace(((WorkOrderBase)dataOb).Status) ? "" : ((WorkOrderBase)dataOb).Status.ToUpper().Trim();
                        var stacklayout = new StackLayout { Orientation = StackOrientation.Horizontal };
                        var stid1 = new Label { Text = LocalizeResources.STIDCOLON, HorizontalOptions = LayoutOptions.Start, HorizontalTextAlignment = TextAlignment.Start, TextColor = App.tacgrey, FontAttributes = FontAttributes.Bold, FontSize = App.MediumLargeLabel, LineBreakMode = LineBreakMode.TailTruncation };
                        var stid2 = new Label { HorizontalOptions = LayoutOptions.Start, HorizontalTextAlignment = TextAlignment.Start, FontAttributes = FontAttributes.Bold, FontSize = App.MediumLargeLabel, LineBreakMode = LineBreakMode.TailTruncation };
                        // The key is bound rather than copied, so it follows the cell's
                        // BindingContext.
                        stid2.SetBinding(Label.TextProperty, "WorkOrderBaseKey");
                        stacklayout.Children.Add(stid1);
                        stacklayout.Children.Add(stid2);
                        var labelstatus = new Label
                        {
                            HorizontalOptions = LayoutOptions.EndAndExpand,
                            HorizontalTextAlignment = TextAlignment.End,
                            TextColor = App.tacgreen,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = App.MediumLargeLabel,
                            LineBreakMode = LineBreakMode.TailTruncation
                        };
                        labelstatus.Text = statuscode;
                        // Tapping the status label opens the status page for the key captured from
                        // the item, separately from the whole-card tap handled by OnItemSelected.
                        labelstatus.GestureRecognizers.Add(new TapGestureRecognizer
                        {
                            Command = new Command(async () =>
                            {
                                await Navigation.PushAsync(new WorkOrderBaseStatusView(((WorkOrderBase)dataOb).WorkOrderBaseKey));
                            })
                        });
                        Label location1 = new Label { Text = LocalizeResources.LOCATIONSPACE, HorizontalTextAlignment = TextAlignment.Start, TextColor = App.tacgrey, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                        Label location2 = new Label { HorizontalTextAlignment = TextAlignment.Start, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                        // Address parts are uppercased and trimmed, blank parts are skipped, and
                        // the separator is placed before each part after Street. Example: Street "
                        // main st ", City null, State "tx" gives "MAIN ST" followed by the SPACE
                        // resource and "TX", and a null Street leaves the string starting with the
                        // separator.
                        location2.Text = (string.IsNullOrWhiteSpace(((WorkOrderBase)dataOb).Street) ? "" : ((WorkOrderBase)dataOb).Street.ToUpper().Trim()) + (string.IsNullOrWhiteSpace(((WorkOrderBase)dataOb).City) ? "" : LocalizeResources.SPACE + ((WorkOrderBase)dataOb).City.ToUpper().Trim()) + (string.IsNullOrWhiteSpace(((WorkOrderBase)dataOb).State) ? "" : LocalizeResources.SPACE + ((WorkOrderBase)dataOb).State.ToUpper().Trim()) + (string.IsNullOrWhiteSpace(((WorkOrderBase)dataOb).Zip) ? "" : LocalizeResources.SPACE + ((WorkOrderBase)dataOb).Zip.ToUpper().Trim()) + (string.IsNullOrWhiteSpace(((WorkOrderBase)dataOb).County) ? "" : LocalizeResources.SPACE + ((WorkOrderBase)dataOb).County.ToUpper().Trim());
                        Label contractor1 = new Label { Text = LocalizeResources.CONTRACTOR, HorizontalTextAlignment = TextAlignment.Start, TextColor = App.tacgrey, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                        Label contractor2 = new Label { HorizontalTextAlignment = TextAlignment.Start, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                        contractor2.SetBinding(Label.TextProperty, "ContractorName");
                        Label treecount1 = new Label { Text = LocalizeResources.TREECOUNT, HorizontalTextAlignment = TextAlignment.Start, TextColor = App.tacgrey, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                        Label treecount2 = new Label { HorizontalTextAlignment = TextAlignment.Start, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                        treecount2.SetBinding(Label.TextProperty, "TreeCount");
                        BoxView seperator = new BoxView { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.End, Color = App.tacblue, BackgroundColor = App.tacblue, HeightRequest = 1, };
                        StackLayout header = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                        };

                        header.Children.Add(stacklayout);
                        header.Children.Add(labelstatus);
                        // The header spans both columns (columns 0 to 2, row 0 to 1), putting the
                        // key on the left and the status on the right across the full width.
                        grid.Children.Add(header, 0, 2, 0, 1);

                        // Holds the last row used; each optional block increments it before
                        // placing, so rows stay contiguous whichever blocks are skipped.
                        int row = 0;

                        // An ID row appears only when both a caption is configured in Settings and
                        // the item has a non-blank value, so an order without ID1 takes no space.
                        if (!string.IsNullOrWhiteSpace(Settings.ID1Label) && !string.IsNullOrWhiteSpace(((WorkOrderBase)dataOb).ID1))
                        {
                            Label id1header = new Label { Text = LocalizeResources.LOCATIONSPACE, HorizontalTextAlignment = TextAlignment.Start, TextColor = App.tacgrey, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                            // The caption from the initializer is replaced here by the configured
                            // ID1 label, uppercased and trimmed.
                            id1header.Text = string.IsNullOrWhiteSpace(Settings.ID1Label) ? "" : Settings.ID1Label.ToUpper().Trim();
                            Label id1details = new Label { HorizontalOptions = LayoutOptions.Start, HorizontalTextAlignment = TextAlignment.Start, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                            id1details.Text = string.IsNullOrWhiteSpace(((WorkOrderBase)dataOb).ID1) ? "" : ((WorkOrderBase)dataOb).ID1.ToUpper().Trim();
                            row = row + 1;
                            grid.Children.Add(id1header, 0, row);
                            grid.Children.Add(id1details, 1, row);
                        }

                        // Same rule as ID1: the row needs both a configured ID2 caption and a
                        // non-blank value.
                        if (!string.IsNullOrWhiteSpace(Settings.ID2Label) && !string.IsNullOrWhiteSpace(((WorkOrderBase)dataOb).ID2))
                        {
                            Label id2header = new Label { Text = LocalizeResources.LOCATIONSPACE, HorizontalTextAlignment = TextAlignment.Start, TextColor = App.tacgrey, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                            id2header.Text = string.IsNullOrWhiteSpace(Settings.ID2Label) ? "" : Settings.ID2Label.ToUpper().Trim();
                            Label id2details = new Label { HorizontalOptions = LayoutOptions.Start, HorizontalTextAlignment = TextAlignment.Start, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                            id2details.Text = string.IsNullOrWhiteSpace(((WorkOrderBase)dataOb).ID2) ? "" : ((WorkOrderBase)dataOb).ID2.ToUpper().Trim();
                            row = row + 1;
                            grid.Children.Add(id2header, 0, row);
                            grid.Children.Add(id2details, 1, row);
                        }

                        // Location and contractor rows are always added, even when their values
                        // are empty.
                        row = row + 1;
                        grid.Children.Add(location1, 0, row);
                        grid.Children.Add(location2, 1, row);

                        row = row + 1;
                        grid.Children.Add(contractor1, 0, row);
                        grid.Children.Add(contractor2, 1, row);

                        // Tree count gets a row only when the nullable count has a value; zero
                        // still counts as a value and is shown.
                        if(((WorkOrderBase)dataOb).TreeCount.HasValue)
                        {
                            row = row + 1;
                            grid.Children.Add(treecount1, 0, row);
                            grid.Children.Add(treecount2, 1, row);
                        }

                        // UDF rows depend only on a caption being configured, so a row can show a
                        // caption with an empty bound value for an order that has no data in that
                        // field.
                        if (!string.IsNullOrWhiteSpace(Settings.BaseUDF1Label))
                        {
                            row = row + 1;
                            Label udf1header = new Label { Text = Settings.BaseUDF1Label, HorizontalTextAlignment = TextAlignment.Start, TextColor = App.tacgrey, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                            Label udf1details = new Label { HorizontalTextAlignment = TextAlignment.Start, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                            udf1details.SetBinding(Label.TextProperty, "UDF1");
                            grid.Children.Add(udf1header, 0, row);
                            grid.Children.Add(udf1details, 1, row);
                        }

                        if (!string.IsNullOrWhiteSpace(Settings.BaseUDF2Label))
                        {
                            row = row + 1;
                            Label udf2header = new Label { Text = Settings.BaseUDF2Label, HorizontalTextAlignment = TextAlignment.Start, TextColor = App.tacgrey, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                            Label udf2details = new Label { HorizontalTextAlignment = TextAlignment.Start, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                            udf2details.SetBinding(Label.TextProperty, "UDF2");
                            grid.Children.Add(udf2header, 0, row);
                            grid.Children.Add(udf2details, 1, row);
                        }

                        if (!string.IsNullOrWhiteSpace(Settings.BaseUDF3Label))
                        {
                            row = row + 1;
                            Label udf3header = new Label { Text = Settings.BaseUDF3Label, HorizontalTextAlignment = TextAlignment.Start, TextColor = App.tacgrey, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                            Label udf3details = new Label { HorizontalTextAlignment = TextAlignment.Start, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                            udf3details.SetBinding(Label.TextProperty, "UDF3");
                            grid.Children.Add(udf3header, 0, row);
                            grid.Children.Add(udf3details, 1, row);
                        }

                        // The comment row is added only when the comment has visible text; the
                        // value itself is bound by name.
                        if (!string.IsNullOrWhiteSpace(((WorkOrderBase)dataOb).Comment))
                        {
                            row = row + 1;
                            Label commentheader = new Label { Text = LocalizeResources.COMMENT, HorizontalTextAlignment = TextAlignment.Start, TextColor = App.tacgrey, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                            Label commentdetails = new Label { HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontAttributes = FontAttributes.Bold, FontSize = App.SmallMediumLabel, LineBreakMode = LineBreakMode.TailTruncation };
                            commentdetails.SetBinding(Label.TextProperty, "Comment");
                            grid.Children.Add(commentheader, 0, row);
                            grid.Children.Add(commentdetails, 1, row);
                        }

                        // The separator goes in the row after the last one used. Example: no IDs,
                        // no tree count, no UDF captions and no comment put location in row 1,
                        // contractor in row 2 and the separator in row 3, spanning both columns.
                        grid.Children.Add(seperator, 0, 2, row + 1, row + 2);

                        return new ViewCell { View = grid };
                    });
                }
                catch (Exception)
                {
                }
            }
            // Reached for non-WorkOrderBase items and when building the card template throws; the
            // result is an empty label in a cell.
            return new DataTemplate(() => { Label label = new Label { }; return new ViewCell { View = label }; });
        }

        /// <summary>
        /// Every keystroke refilters the list, so results follow the text as it is typed.
        /// </summary>
        private void OnSearchBarTextChanged(object sender, EventArgs args)
        {
            try
            {
                UpdateList();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Pressing search runs the same filter again, producing the same result as the last
        /// keystroke did.
        /// </summary>
        private void OnSearchBarButtonPressed(object sender, EventArgs args)
        {
            try
            {
                UpdateList();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds filteredworkorders from the full list, binds it to the list view and updates
        /// the count beside the map link. It must run after UpdatePage, whose list it filters.
        /// </summary>
        private void UpdateList()
        {
            try
            {
                // Starts from a copy of the full list, so clearing the search text restores every
                // order without a reload.
                filteredworkorders = new List<WorkOrderBase>(workorders);

                // Blank or whitespace search text skips filtering, so the copy of the full list is
                // shown unchanged.
                if (!string.IsNullOrWhiteSpace(this.searchItem.Text))
                {
                    // Matching is a case-insensitive substring test across the key and eleven text
                    // fields, with null fields treated as empty. Example: "oak" matches an order
                    // whose Street is "12 Oak Ave" or whose ContractorName contains "Oakley"; one
                    // match in any field keeps the order in the list.
                    var searchresults = from x in filteredworkorders
                                        where
                                        x.WorkOrderBaseKey.ToString().ToLower().Contains(this.searchItem.Text.ToString().ToLower()) ||
                                        (x.UDF1 == null ? "" : x.UDF1).ToString().ToLower().Contains(this.searchItem.Text.ToString().ToLower()) ||
                                        (x.UDF2 == null ? "" : x.UDF2).ToString().ToLower().Contains(this.searchItem.Text.ToString().ToLower()) ||
                                        (x.UDF3 == null ? "" : x.UDF3).ToString().ToLower().Contains(this.searchItem.Text.ToString().ToLower()) ||
                                        (x.ID1 == null ? "" : x.ID1).ToString().ToLower().Contains(this.searchItem.Text.ToString().ToLower()) ||
                                        (x.ID2 == null ? "" : x.ID2).ToString().ToLower().Contains(this.searchItem.Text.ToString().ToLower()) ||
                                        (x.Street == null ? "" : x.Street).ToString().ToLower().Contains(this.searchItem.Text.ToString().ToLower()) ||
                                        (x.City == null ? "" : x.City).ToString().ToLower().Contains(this.searchItem.Text.ToString().ToLower()) ||
                                        (x.State == null ? "" : x.State).ToString().ToLower().Contains(this.searchItem.Text.ToString().ToLower()) ||
                                        (x.Zip == null ? "" : x.Zip).ToString().ToLower().Contains(this.searchItem.Text.ToString().ToLower()) ||
                                        (x.ContractorName == null ? "" : x.ContractorName).ToString().ToLower().Contains(this.searchItem.Text.ToString().ToLower()) ||
                                        (x.County == null ? "" : x.County).ToString().ToLower().Contains(this.searchItem.Text.ToString().ToLower())
                                        select x;
                    filteredworkorders = searchresults.ToList();
                }

                listMainList.ItemsSource = filteredworkorders;
                // The count is the size of the filtered list placed between the LEFTPAREN and
                // RIGHTPAREN resources, so three matches show 3 inside them. Only this method sets
                // it.
                lblMapResultsNumber.Text = LocalizeResources.SPACE + LocalizeResources.LEFTPAREN + filteredworkorders.Count + LocalizeResources.RIGHTPAREN;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reloads every order from WorkOrderBaseManager into workorders. On its own it shows the
        /// unfiltered list and leaves the count label unchanged, so callers follow it with
        /// UpdateList.
        /// </summary>
        private void UpdatePage()
        {
            try
            {
                workorders = WorkOrderBaseManager.GetWorkOrderBases().ToList();
                // This binding is replaced right away by UpdateList in both places this method is
                // called.
                listMainList.ItemsSource = workorders;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles a tap on any card. It records the key in Settings, opens the ticket page for
        /// Office and Hauling roles or the status page for every other role, and then clears the
        /// selection.
        /// </summary>
        public async void OnItemSelected(object sender, ItemTappedEventArgs args)
        {
            var item = args.Item as WorkOrderBase;
            // Taps on anything other than a WorkOrderBase are ignored and leave the selection
            // unchanged.
            if (item == null) return;
            // The key is stored before navigating, so it is already set when the pushed page is
            // created.
            Settings.WorkOrderBaseKey = item.WorkOrderBaseKey;

            if (Settings.DeviceRole == App.Roles.Office || Settings.DeviceRole == App.Roles.Hauling)
            {
                await Navigation.PushAsync(new ADMSTicketView(workorderbasekey: item.WorkOrderBaseKey));
            }
            else
            {
                await Navigation.PushAsync(new WorkOrderBaseStatusView(item.WorkOrderBaseKey));
            }
            // Selection is cleared only after the push has finished, so the tapped row does not
            // stay highlighted when the user comes back.
            listMainList.SelectedItem = null;
        }

        /// <summary>
        /// The reload and refilter run every time the page appears, so after returning from a
        /// detail page the list shows current data with the search text still applied.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                UpdatePage();
                UpdateList();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only passes the call to the base page; no state is saved or cleared when the page goes
        /// away.
        /// </summary>
        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
            }
            catch (Exception)
            {
            }
        }

    }
}
