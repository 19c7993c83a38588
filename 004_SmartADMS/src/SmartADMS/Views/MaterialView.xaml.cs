/*
 * Shows a list of materials and lets the user pick one. Each time the page appears it reloads the
 * list from MaterialInfoManager and binds it to listMainList. Tapping a row saves that material's
 * key and name in Helpers.Settings and pops this page off the navigation stack. Each MaterialInfo
 * row is a bold, truncated name with a thin line drawn under it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using com.alvitra.SmartADMS.Managers;

namespace com.alvitra.SmartADMS.Views
{
	public partial class MaterialView : ContentPage
	{
		/// <summary>
		/// Replaced by a new list on each UpdatePage call; the same list instance becomes the
		/// ItemsSource.
		/// </summary>
		List<MaterialInfo> materials = new List<MaterialInfo>();
		public MaterialView ()
		{
			InitializeComponent ();
			listMainList.ItemTapped += OnItemSelected;
			listMainList.SeparatorVisibility = SeparatorVisibility.None;
			listMainList.SeparatorColor = App.tacblue;

			// Chosen per item: a MaterialInfo gets the styled name cell, and anything else falls
			// through to a cell holding an empty Label.
			listMainList.ItemTemplate = new DataTemplateSelector{
				Selector = delegate(object dataOb) {
					if(dataOb is MaterialInfo)
					{
						try{
							return new DataTemplate(()=>{
								var innerGrid = new Grid {
									HorizontalOptions = LayoutOptions.FillAndExpand,
									RowSpacing = 0,
									Padding = new Thickness (0, 0, 0,0),
									RowDefinitions = {
										new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
										new RowDefinition { Height = new GridLength (1, GridUnitType.Star) }
									},
									ColumnDefinitions = {
										new ColumnDefinition { Width = new GridLength (2, GridUnitType.Star) }
									}
								};

								var txtName = new Label
								{
									HorizontalTextAlignment = TextAlignment.Start,
									VerticalOptions = LayoutOptions.Center,
									VerticalTextAlignment = TextAlignment.Center,
									FontAttributes = FontAttributes.Bold,
									FontSize = App.LargeLabel,
									LineBreakMode = LineBreakMode.TailTruncation
								}; 
								// Resolved against the row's MaterialInfo, so the label shows its
								// MaterialName.
								txtName.SetBinding(Label.TextProperty, "MaterialName");

								var nameLayout = new StackLayout { 
									Orientation = StackOrientation.Horizontal, 
									HorizontalOptions = LayoutOptions.FillAndExpand,
									Padding = new Thickness(0,25,0,25)
								};
								nameLayout.Children.Add(txtName);
								// Draws the row divider, since the list's own separators are
								// turned off in the constructor.
								var separator = new BoxView
								{
									HorizontalOptions = LayoutOptions.FillAndExpand,
									VerticalOptions = LayoutOptions.End,
									Color = App.tacblue,
									BackgroundColor = App.tacblue,
									HeightRequest= 1
								};

								// The name goes in row 0 and the one-unit line in row 1, pinned to
								// that row's bottom by VerticalOptions.End.
								innerGrid.Children.Add(nameLayout,0,0);
									innerGrid.Children.Add(separator,0,1);

								return new ViewCell{
									View = innerGrid
								};		
							});
						}catch(Exception){
						}
					}
					return new DataTemplate(()=>{
						var txtName = new Label();
						return new ViewCell {
							View = txtName
						};		
					});
				}
			}.Template;

					}

		void UpdatePage()
		{
			try{
				
				materials = MaterialInfoManager.GetMaterialInfos().ToList();
				listMainList.ItemsSource = materials;
			}
			catch (Exception)
			{
			}
		}



		public void OnItemSelected(object sender, ItemTappedEventArgs args) {
			
			// A tapped item of any other type makes this cast throw.
			var info = (MaterialInfo)args.Item;
			if (info == null)
				return;

			Helpers.Settings.SelectedMaterialKey = info.MaterialKey;
			Helpers.Settings.SelectedMaterialName = info.MaterialName;
			// PopAsync is not awaited, so the selection is cleared while the pop is still running.
			this.Navigation.PopAsync ();
			listMainList.SelectedItem = null;
		}
		protected override void OnAppearing()
		{
			try{

				// Reloading here refreshes the list every time the page comes back into view.
				UpdatePage ();

				base.OnAppearing();
			}
			catch (Exception)
			{
			}
		}
		protected override void OnDisappearing()
		{
			try{
				base.OnDisappearing();
			}
			catch (Exception)
			{
			}
		}
	}
}
