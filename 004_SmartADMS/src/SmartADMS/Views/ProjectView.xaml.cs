/*
 * Shows a list of projects from ProjectInfoManager and lets the user pick one. Each time the page
 * appears the list is reloaded and bound, and each row is built in code to show the project name
 * and customer. Tapping a row stores its ProjectKey in Settings and pops back to the previous
 * page. Exceptions while loading or building templates are swallowed, so a failure shows up as an
 * unchanged list or a blank cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.alvitra.SmartADMS.Helpers;
using com.alvitra.SmartADMS.Managers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace com.alvitra.SmartADMS.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectView : ContentPage
    {
        /// <summary>
        /// Holds the last loaded list. UpdatePage replaces it as a whole and uses it as the list's
        /// ItemsSource.
        /// </summary>
        List<ProjectInfo> projects = new List<ProjectInfo>();

        public ProjectView()
        {
            InitializeComponent();
            // The choice is driven by a tap, not by selection, so tapping the same row again still
            // fires.
            listMainList.ItemTapped += OnItemSelected;
            listMainList.SeparatorVisibility = SeparatorVisibility.None;
            listMainList.SeparatorColor = App.tacorange;

            // OnSelectTemplate is handed to the selector as its Selector, and the selector's
            // Template becomes the list's item template.
            DataTemplateSelector selector = new DataTemplateSelector() { Selector = OnSelectTemplate };
            listMainList.ItemTemplate = selector.Template;
        }

        /// <summary>
        /// Returns a row template for a ProjectInfo item. For any other item, or if building the
        /// template throws, it falls through to a template holding one empty label.
        /// </summary>
        private DataTemplate OnSelectTemplate(object dataOb)
        {
            if (dataOb is ProjectInfo)
            {
                try
                {
                    // The factory runs once per cell. The labels bind to ProjectName and
                    // ProjectCustomer of that cell's item, so the grid itself holds no data.
                    return new DataTemplate(() =>
                    {
                        Grid grid = new Grid() { HorizontalOptions = LayoutOptions.FillAndExpand, RowSpacing = 0, Padding = new Thickness(0,0,0,0) };
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });                        
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

                        Label projectName = new Label { Style = (Style)Application.Current.Resources["label_normal_Style"] };
                        projectName.SetBinding(Label.TextProperty, "ProjectName");
                        Label projectCustomer = new Label { Style = (Style)Application.Current.Resources["label_normal_Style"] };
                        projectCustomer.SetBinding(Label.TextProperty, "ProjectCustomer");
                        // A one-unit-high line in App.tacblue that serves as the row divider.
                        BoxView lineDivider = new BoxView()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.End,
                            Color = App.tacblue,
                            BackgroundColor = App.tacblue,
                            HeightRequest = 1,
                        };
                        var box = new StackLayout()
                        {
                            Orientation = StackOrientation.Vertical,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Padding = new Thickness(0, 5, 0, 5),
                            Children = { projectName, projectCustomer }
                        };

                        grid.Children.Add(box, 0, 0);
                        grid.Children.Add(lineDivider, 0, 2);

                        return new ViewCell
                        {
                            View = grid,
                        };
                    });
                }
                catch (Exception ex)

                {
                    //[Fail Silent]
                }
            }

            //In an emergency, report a barren cell.
            return new DataTemplate(() => { Label textLabel = new Label {  }; return new ViewCell { View = textLabel }; });
        }

        void UpdatePage()
        {
            try
            {
                // ToList fixes the result until the next reload. If the call throws, the previous
                // list and ItemsSource stay in place.
                projects = ProjectInfoManager.GetProjectInfos().ToList();
                listMainList.ItemsSource = projects;
            }
            catch (Exception ex)
            {
            }
        }

        public void OnItemSelected(object sender, ItemTappedEventArgs args)
        {
            // Direct cast, so the tapped item must be a ProjectInfo or null.
            var item = (ProjectInfo)args.Item;
            if (item == null)
                return;

            // The key is stored before popping, so the calling view can read the new key when it
            // shows again.
            Settings.ProjectKey = item.ProjectKey;
            //Back to the calling view.
            Navigation.PopAsync();

            // Clears the highlight so the row does not stay selected if this page is shown again.
            listMainList.SelectedItem = null;
        }

        //This is the main Trigger to draw the page.
        protected override void OnAppearing()
        {
            try
            {
                // The list reloads on every appearance, so returning here shows the current
                // projects.
                UpdatePage();
                base.OnAppearing();
            }
            catch (Exception ex)
            {
            }
        }

        protected override void OnDisappearing()
        {
            try
            {
                // Only the base call runs here; nothing is released when the page hides.
                base.OnDisappearing();
            }
            catch (Exception ex)
            {
                //[Fail Silent]
            }
        }
    }
}
