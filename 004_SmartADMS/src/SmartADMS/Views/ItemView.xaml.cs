/*
 * Shows a list of either personnel or equipment, stores the tapped item in UnsavedSettings as the
 * current selection, and pops back to the previous page. The constructor first resets both
 * selections to new empty objects, then picks the title and item source from the flag it receives.
 * A nested DataTemplateSelector chooses a cell per item by its runtime type, and two nested
 * ViewCell classes build grid layouts in code that bind to item properties. The page the user
 * returns to can read the choice from UnsavedSettings; within this page, leaving without a tap
 * leaves both selections as the empty objects.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using com.alvitra.SmartADMS.Helpers;
using com.alvitra.SmartADMS.Managers;

namespace com.alvitra.SmartADMS.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemView : ContentPage
    {
        /// <summary>
        /// Set only by the constructor and read by the tap handler to decide which selection slot
        /// and cast to use.
        /// </summary>
        private bool IsPersonnel = true;

        public ItemView(bool _IsPersonnel)
        {
            InitializeComponent();
            // Both selections are reset before the list loads, so a previous choice never survives
            // a visit that ends without a tap.
            UnsavedSettings.SelectedPersonnel = new Personnel();
            UnsavedSettings.SelectedEquipment = new Equipment();

            IsPersonnel = _IsPersonnel;
            // Attached here and detached in OnDisappearing, so the handler is registered once per
            // constructed page.
            listMain.ItemTapped += ListMain_ItemTapped;
            // The selector picks cells by each item's runtime type, not by IsPersonnel, so the
            // cell layout follows whatever objects the manager returns.
            listMain.ItemTemplate = new ItemTemplateSelector();

            if (IsPersonnel)
            {
                Title = LocalizeResources.PERSONNEL;
                listMain.ItemsSource = PersonnelManager.GetPersonnels();
            }
            else
            {
                Title = LocalizeResources.EQUIPMENT;
                listMain.ItemsSource = EquipmentManager.GetEquipments();
            }
        }

        /// <summary>
        /// The direct cast requires every item in the current source to match the mode; an item of
        /// the other type would throw InvalidCastException.
        /// </summary>
        private async void ListMain_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (IsPersonnel)
            {
                UnsavedSettings.SelectedPersonnel = (Personnel)e.Item;
            }
            else
            {
                UnsavedSettings.SelectedEquipment = (Equipment)e.Item;
            }
            // Pops only after the selection is stored, so the previous page finds the new value in
            // UnsavedSettings once this page is removed.
            await Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removes the subscription made in the constructor so the list no longer holds a
            // reference to this page's handler.
            listMain.ItemTapped -= ListMain_ItemTapped;
        }



        /// <summary>
        /// Maps Personnel items to Personnel_VC, Equipment items to Equipment_VC, and any other
        /// non-null item to a lazily built fallback cell.
        /// </summary>
        class ItemTemplateSelector : Xamarin.Forms.DataTemplateSelector
        {
            private readonly DataTemplate personnelTemplate = new DataTemplate(typeof(Personnel_VC));
            private readonly DataTemplate equipmentTemplate = new DataTemplate(typeof(Equipment_VC));
            /// <summary>
            /// Built on the first item that is neither Personnel nor Equipment, then reused for
            /// later ones through the null-coalescing assignment.
            /// </summary>
            private DataTemplate defaultTemplate;

            public ItemTemplateSelector()
            {
            }

            protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            {
                // A null item gets no template.
                if (item == null)
                    return null;

                if (item is Personnel)
                {
                    return personnelTemplate;
                }
                else if (item is Equipment)
                {
                    return equipmentTemplate;
                }
                else
                {
                    // The fallback cell holds a Label with no binding, so unrecognised items
                    // appear as blank rows.
                    return defaultTemplate ?? (defaultTemplate = new DataTemplate(() =>
                    {
                        Label nameLabel = new Label();

                        return new ViewCell
                        {
                            View = nameLabel
                        };
                    }));
                }
            }
        }

        /// <summary>
        /// Three equal star rows by two equal star columns: thumbnail on the left, ID and name
        /// stacked on the right, and a separator row underneath.
        /// </summary>
        class Personnel_VC : ViewCell
        {
            public Personnel_VC()
            {
                var grid = new Grid()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    RowSpacing = 0
                };

                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });



                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
              
                var lblPersonnelID = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)Application.Current.Resources["label_normal_Style"],
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                lblPersonnelID.SetBinding(Label.TextProperty, "PersonnelID");

                var lblPersonnelName = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)Application.Current.Resources["label_normal_Style"],
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                lblPersonnelName.SetBinding(Label.TextProperty, "Name");

                var imageThumbnail = new Image
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 60,
                    WidthRequest = 80,
                    Source = "ic_launcher_personnel.png"
                };
                // The static file name is assigned first; the binding on ImageThumbnailData then
                // drives Source through the personnel converter.
                imageThumbnail.SetBinding(Image.SourceProperty, "ImageThumbnailData", BindingMode.Default, new App.PersonnelByteToImageFieldConverter());

                var boxView = new BoxView
                {
                    Style = (Style)Application.Current.Resources["boxviewStyle"]
                };

                // Children.Add takes left, right, top, bottom with exclusive right and bottom
                // edges, so (0,1,0,2) puts the image in column 0 across rows 0 and 1, and
                // (0,2,2,3) stretches the box view across both columns of row 2.
                grid.Children.Add(imageThumbnail, 0, 1, 0, 2);
                grid.Children.Add(lblPersonnelID, 1, 2, 0, 1);
                grid.Children.Add(lblPersonnelName, 1, 2, 1, 2);            
                grid.Children.Add(boxView, 0, 2, 2, 3);

                View = grid;
            }
        }
        /// <summary>
        /// Like Personnel_VC but with only two rows, because equipment shows only an ID beside the
        /// thumbnail and no name.
        /// </summary>
        class Equipment_VC : ViewCell
        {
            public Equipment_VC()
            {
                var grid = new Grid()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    RowSpacing = 0
                };

                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                
                var lblEquipmentID = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)Application.Current.Resources["label_normal_Style"],
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                lblEquipmentID.SetBinding(Label.TextProperty, "EquipmentID");

                var imageThumbnail = new Image
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 60,
                    WidthRequest = 80,
                    Source = "ic_launcher_trucklist.png"
                };
                // Same pattern as the personnel cell: a fallback file name, then a binding on
                // ImageThumbnailData through the equipment converter.
                imageThumbnail.SetBinding(Image.SourceProperty, "ImageThumbnailData", BindingMode.Default, new App.EquipmentByteToImageFieldConverter());

                var boxView = new BoxView
                {
                    Style = (Style)Application.Current.Resources["boxviewStyle"]
                };

                // The image and ID share row 0, in columns 0 and 1.
                grid.Children.Add(imageThumbnail, 0, 1, 0, 1);
                grid.Children.Add(lblEquipmentID, 1, 2, 0, 1);


                // (0,2,1,2) makes the separator span both columns in row 1, the last row.
                grid.Children.Add(boxView, 0, 2, 1, 2);

                View = grid;
            }
        }
    }
}
