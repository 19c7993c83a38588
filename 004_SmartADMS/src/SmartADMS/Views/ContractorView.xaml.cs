/*
 * Shows the locally stored contractors in a list, lets the user pick one as the selected hauler,
 * and can refresh the store from the portal. Each time the page appears, UpdatePage reloads the
 * list from HaulerManager. The refresh toolbar item runs SyncHaulers, which replaces the stored
 * haulers on a successful response and then calls UpdatePage. The contractors field keeps the last
 * loaded list, so the list can be reset to it if a sync throws. Tapping a row stores that
 * contractor in UnsavedSettings and pops back to the previous page.
 */
using com.alvitra.SmartADMS.Helpers;
using com.alvitra.SmartADMS.Managers;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace com.alvitra.SmartADMS.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContractorView : ContentPage
    {

        /// <summary>
        /// Last list loaded from HaulerManager; starts empty so the sync fallback always has a list
        /// to show.
        /// </summary>
        List<Contractor> contractors = new List<Contractor>();
        public ContractorView()
        {
            InitializeComponent();
            listMainList.ItemTapped += OnItemSelected;
            // The built-in separator is turned off because each cell draws its own one-unit line
            // in the same colour.
            listMainList.SeparatorVisibility = SeparatorVisibility.None;
            listMainList.SeparatorColor = App.tacblue;
            listMainList.ItemTemplate = new DataTemplateSelector { Selector = OnSelectTemplate }.Template;
            toolbaritemRefresh.Command = new Command(async () =>
            {
                await SyncHaulers();
            });
        }

        /// <summary>
        /// Contractor items get a two-row grid: the bold ContractorName label, padded by 25 above
        /// and below, in row 0 and the separator line in row 1. Any other object, or an exception
        /// while building the template, falls through to a cell holding an empty label.
        /// </summary>
        Xamarin.Forms.DataTemplate OnSelectTemplate(object dataOb)
        {
            if (dataOb is Contractor)
            {
                try
                {
                    // The factory runs for each cell, so every row gets its own controls and binds
                    // to its own item.
                    DataTemplate dataTemplate = new DataTemplate(() =>
                    {
                        var rootGrid = new Grid
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            RowSpacing = 0,
                            Padding = new Thickness(0, 0, 0, 0),
                            RowDefinitions =
                        {
                         new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                         new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                        },

                            ColumnDefinitions =
                        {
                            new ColumnDefinition {Width = new GridLength (2, GridUnitType.Star) }
                    }
                        };

                        var mainLabel = new Label() { HorizontalTextAlignment = TextAlignment.Start, FontAttributes = FontAttributes.Bold, FontSize = App.MediumLargeLabel, LineBreakMode = LineBreakMode.TailTruncation,};
                        mainLabel.SetBinding(Label.TextProperty, "ContractorName");

                        var separator = new BoxView { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.End, Color = App.tacblue, BackgroundColor = App.tacblue, HeightRequest = 1 };

                        var sloName = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(0, 25, 0, 25) };
                        sloName.Children.Add(mainLabel);
                        rootGrid.Children.Add(sloName, 0, 0);
                        rootGrid.Children.Add(separator, 0, 1);
                        return new ViewCell { View = rootGrid };
                    });

                    return dataTemplate;
                }
                catch (Exception e)
                {

                }
            }

            return new DataTemplate(() =>
            {
                var label = new Label { };
                return new ViewCell { View = label };

            });

           
        }

        private void UpdatePage()
        {
            try {
                // The result is copied into a List so the field can be given back to the list
                // later.
                contractors = HaulerManager.GetHaulers().ToList();
                listMainList.ItemsSource = contractors;
            } catch (Exception e) { }
        }

        async System.Threading.Tasks.Task SyncHaulers()
        {
            string errormessage = "";
            using (Acr.UserDialogs.IProgressDialog dlg = Acr.UserDialogs.UserDialogs.Instance.Loading(""))
            {
                try
                {
                    dlg.Title = LocalizeResources.UPDATINGHAULERS;
                    // The request uses the tenant and operator IDs and PINs from Settings.
                    var response = await PortalManager.GetAllHaulers(Settings.TenantID, Settings.TenantPIN, Settings.OperatorID, Settings.OperatorPIN);
                    if (response.Response.Success)
                    {
                        // Existing haulers are deleted before saving, so ones missing from the
                        // portal response leave the store. A failed response skips both calls and
                        // keeps the current store.
                        HaulerManager.DeleteAllHaulers();
                        HaulerManager.SaveHaulers(response.Contractors);
                    }
                    else { 
                        errormessage = response.Response.Message;
                    }
                    // The message is only set from a failed response, so a failure whose message
                    // is null or empty takes the success branch.
                    if (!string.IsNullOrEmpty(errormessage))
                    {
                        await App.ShowMyDialog(this, LocalizeResources.ERROR, errormessage);
                    }
                    else
                    {
                        // The success alert is queued on the main thread and not awaited, so the
                        // loading dialog can close before it shows.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert(LocalizeResources.SUCCESS, LocalizeResources.SUCCESSFULLTUPDATEDHAULERS, LocalizeResources.OK);
                        });
                    }
                    // The list is reloaded from the store after both success and error.
                    UpdatePage();
                }
                catch (Exception ex)
                {
                    // If the request or the store update throws, the list goes back to the
                    // contractors loaded last.
                    listMainList.ItemsSource = contractors;
                }
            }
        }

        public void OnItemSelected(object sender, ItemTappedEventArgs args)
        {
            // The tapped item is cast directly, so every item in the list is expected to be a
            // Contractor.
            var item = (Contractor)args.Item;
            if (item == null) return;
            UnsavedSettings.SelectedHauler = item;
            Navigation.PopAsync();
            // Clearing the selection removes the row highlight.
            listMainList.SelectedItem = null;
        }

        protected override void OnAppearing()
        {
            try
            {
                // Reloading here means the list reflects the store each time the page is shown.
                UpdatePage();
                base.OnAppearing();
            }
            catch (Exception ex) { }
        }
        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
            }
            catch (Exception ex) { }
        }
    }
}
