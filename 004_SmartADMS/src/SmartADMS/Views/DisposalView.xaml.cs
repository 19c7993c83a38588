/*
 * A Xamarin.Forms page that lists disposal entries and lets the user pick one. Each time the page
 * appears it reloads the entries from Managers.DisposalInfoManager and binds them to listMainList,
 * whose cells are built in code by OnSelectTemplate. Tapping an entry stores its key and name in
 * Helpers.Settings and pops the page, so the choice leaves this page only through those shared
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace com.alvitra.SmartADMS.Views
{
    public partial class DisposalView : ContentPage
    {
        List<DisposalInfo> disposals = new List<DisposalInfo>();

        public DisposalView()
        {
            InitializeComponent();
            this.listMainList.ItemTapped += OnItemSelected;

            // The list's own separators are hidden because each cell template draws its own
            // tacblue divider line.
            this.listMainList.SeparatorVisibility = SeparatorVisibility.None;
            this.listMainList.SeparatorColor = App.tacblue;
            this.listMainList.ItemTemplate = new DataTemplateSelector() { Selector = OnSelectTemplate }.Template;
        }

        /// <summary>
        /// For a DisposalInfo this builds a one-column, two-row grid: a bold, tail-truncated label
        /// bound to DisposalName, then a BoxView 1 unit tall as the divider. Any other object, or
        /// an exception while creating the template, falls through to a template holding an empty
        /// Label.
        /// </summary>
        DataTemplate OnSelectTemplate(object dataOb)
        {
            if (dataOb is DisposalInfo)
            {
                try
                {
                    return new DataTemplate(() =>
                    {
                        var cell = new Grid()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            RowSpacing = 0,
                            Padding = new Thickness(0,0,0,0)
                        };
                        cell.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                        cell.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

                        cell.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Star) });

                        var lbl = new Label()
                        {
                            HorizontalTextAlignment = TextAlignment.Start,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = App.MediumLargeLabel,
                            LineBreakMode = LineBreakMode.TailTruncation,
                        };
                        lbl.SetBinding(Label.TextProperty, "DisposalName");

                        var bvSeprator = new BoxView
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.End,

                            Color = App.tacblue,
                            BackgroundColor = App.tacblue,
                            HeightRequest = 1
                        };


                        cell.Children.Add(lbl, 0, 0);

                        cell.Children.Add(bvSeprator, 0, 1);

                        return new ViewCell { View = cell };

                    });
                }
                catch (Exception)
                {
                }
            }

            return new DataTemplate(() =>
            {
                var cell = new Label() { };
                return new ViewCell { View = cell };
            });
        }

        void UpdatePage()
        {
            try
            {
                // ToList takes a fixed snapshot for ItemsSource; if loading throws, the exception
                // is swallowed and the previous ItemsSource stays bound.
                disposals= Managers.DisposalInfoManager.GetDisposalInfos().ToList();
                this.listMainList.ItemsSource = disposals;
            }
            catch (Exception)
            {
            }
        }

        public void OnItemSelected(object sender, ItemTappedEventArgs args)
        {
            // The cast throws if the tapped item is not a DisposalInfo; a null item returns early.
            var info = (DisposalInfo)args.Item;

            if (info == null) { return; }

            Helpers.Settings.SelectedDisposalKey = info.DisposalKey;
            Helpers.Settings.SelectedDisposalName = info.DisposalName;

            this.Navigation.PopAsync();

            // Clearing the selection stops the tapped row from staying highlighted.
            this.listMainList.SelectedItem = null;
        }

        protected override void OnAppearing()
        {
            try
            {
                // Reloading on every appearance picks up changes made while the page was hidden.
                UpdatePage();

                base.OnAppearing();
            }
            catch (Exception)
            {
            }
        }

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
