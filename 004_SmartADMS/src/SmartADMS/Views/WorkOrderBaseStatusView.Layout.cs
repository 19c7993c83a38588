/*
 * Builds the work order status page in code: a scroll view wraps one vertical stack holding a GPS
 * row, a details grid, a status picker and comment entry, and an image area with navigation
 * buttons, with thin separator lines between them. Value labels start with empty text.
 */
using Xamarin.Forms;
using com.alvitra.SmartADMS.util;

namespace com.alvitra.SmartADMS.Views
{
    public partial class WorkOrderBaseStatusView : ContentPage
    {
        /// <summary>
        /// Every field stays null until InitializeComponent assigns it.
        /// </summary>
        private StackLayout sloGPS;
        private Grid gridGPS;
        private Label lblGPSLatitude;
        private Label lblGPSLongitude;
        private Image imgRefreshGPS;
        private StackLayout sloWorkOrderBase;
        private Grid gridWorkOrderBase;
        private Label lblLabelID1;
        private Label lblID1;
        private Label lblLabelID2;
        private Label lblID2;
        private Label lblLabelUDF1;
        private Label lblUDF1;
        private Label lblLabelUDF2;
        private Label lblUDF2;
        private Label lblLabelStatus;
        private Label lblStatus;
        private Label lblLabelTreeCount;
        private Label lblTreeCount;
        private Label lblLabelUDF3;
        private Label lblUDF3;
        private Label lblLabelLocation;
        private Label lblLocation;
        private StackLayout sloWorkOrderEntry;
        private Grid gridWorkOrderEntry;
        private Picker pickerStatus;
        private Entry entryComment;
        private StackLayout sloImage;
        private Grid gridImage;
        private RelativeLayout relativeoverlay;
        private Button butBackward;
        private Button butAdd;
        private Button butRemove;
        private Button butForward;

        /// <summary>
        /// The image grid has six equal columns: the overlay spans all six in row 0, and in row 1
        /// the backward button takes column 0, add covers 1–2, remove covers 3–4, and forward takes
        /// 5.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "WORKORDERSTATUS".Translate();
            this.Padding = new Thickness(0);
            var scrollview_page = new ScrollView();
            scrollview_page.Padding = new Thickness(0);
            scrollview_page.HorizontalOptions = LayoutOptions.FillAndExpand;
            scrollview_page.VerticalOptions = LayoutOptions.FillAndExpand;
            var Content_GPS = new StackLayout();
            Content_GPS.Padding = new Thickness(2);
            Content_GPS.HorizontalOptions = LayoutOptions.FillAndExpand;
            Content_GPS.Orientation = StackOrientation.Vertical;
            Content_GPS.Spacing = 5;
            Content_GPS.VerticalOptions = LayoutOptions.FillAndExpand;
            sloGPS = new StackLayout();
            sloGPS.Padding = new Thickness(0);
            sloGPS.HorizontalOptions = LayoutOptions.FillAndExpand;
            sloGPS.Orientation = StackOrientation.Vertical;
            sloGPS.Spacing = 0;
            sloGPS.VerticalOptions = LayoutOptions.Start;
            gridGPS = new Grid();
            gridGPS.HorizontalOptions = LayoutOptions.FillAndExpand;
            gridGPS.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridGPS.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            gridGPS.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gridGPS.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            gridGPS.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gridGPS.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var Label_Latitude = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,                
                HorizontalOptions = LayoutOptions.End,
                Text = "LAT".Translate(),
                TextColor = App.tacgrey,
                VerticalOptions = LayoutOptions.Center
            };
            gridGPS.Children.Add(Label_Latitude, 0, 0);
            lblGPSLatitude = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = "",
                VerticalOptions = LayoutOptions.Center
            };
            gridGPS.Children.Add(lblGPSLatitude, 1, 0);
            var Label_Longitude = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.End,
                Text = "LON".Translate(),
                TextColor = App.tacgrey,
                VerticalOptions = LayoutOptions.Center
            };
            gridGPS.Children.Add(Label_Longitude, 2, 0);
            lblGPSLongitude = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = "",
                VerticalOptions = LayoutOptions.Center
            };
            gridGPS.Children.Add(lblGPSLongitude, 3, 0);
            imgRefreshGPS = new Image
            {
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                Source = "ic_menu_refresh.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 25
            };
            gridGPS.Children.Add(imgRefreshGPS, 4, 0);
            sloGPS.Children.Add(gridGPS);
            Content_GPS.Children.Add(sloGPS);
            var BoxView_1 = new StackLayout();
            BoxView_1.Padding = new Thickness(0);
            BoxView_1.Orientation = StackOrientation.Horizontal;
            BoxView_1.Spacing = 1;
            BoxView_1.VerticalOptions = LayoutOptions.Start;
            var BoxView_1_BoxView = new BoxView();
            BoxView_1_BoxView.BackgroundColor = App.tacgrey;
            BoxView_1_BoxView.HeightRequest = 1;
            BoxView_1_BoxView.HorizontalOptions = LayoutOptions.FillAndExpand;
            BoxView_1_BoxView.VerticalOptions = LayoutOptions.Start;
            BoxView_1_BoxView.Color = App.tacgrey;
            BoxView_1.Children.Add(BoxView_1_BoxView);
            Content_GPS.Children.Add(BoxView_1);
            sloWorkOrderBase = new StackLayout();
            sloWorkOrderBase.Padding = new Thickness(0);
            sloWorkOrderBase.HorizontalOptions = LayoutOptions.FillAndExpand;
            sloWorkOrderBase.Orientation = StackOrientation.Vertical;
            sloWorkOrderBase.Spacing = 0;
            sloWorkOrderBase.VerticalOptions = LayoutOptions.Start;
            gridWorkOrderBase = new Grid();
            gridWorkOrderBase.HorizontalOptions = LayoutOptions.FillAndExpand;
            gridWorkOrderBase.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridWorkOrderBase.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridWorkOrderBase.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridWorkOrderBase.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridWorkOrderBase.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridWorkOrderBase.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridWorkOrderBase.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            gridWorkOrderBase.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gridWorkOrderBase.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            gridWorkOrderBase.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            lblLabelID1 = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.End,
                Text = "",
                TextColor = App.tacgrey,
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderBase.Children.Add(lblLabelID1, 0, 0);
            lblID1 = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = "",
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderBase.Children.Add(lblID1, 1, 0);
            lblLabelID2 = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.End,
                Text = "",
                TextColor = App.tacgrey,
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderBase.Children.Add(lblLabelID2, 2, 0);
            lblID2 = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = "",
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderBase.Children.Add(lblID2, 3, 0);
            lblLabelUDF1 = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.End,
                Text = "",
                TextColor = App.tacgrey,
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderBase.Children.Add(lblLabelUDF1, 0, 1);
            lblUDF1 = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = "",
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderBase.Children.Add(lblUDF1, 1, 1);
            lblLabelUDF2 = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.End,
                Text = "",
                TextColor = App.tacgrey,
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderBase.Children.Add(lblLabelUDF2, 2, 1);
            lblUDF2 = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = "",
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderBase.Children.Add(lblUDF2, 3, 1);
            lblLabelStatus = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.End,
                Text = "STATUS".Translate(),
                TextColor = App.tacgrey,
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderBase.Children.Add(lblLabelStatus, 0, 2);
            lblStatus = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = "",
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderBase.Children.Add(lblStatus, 1, 2);
            lblLabelTreeCount = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.End,
                Text = "TREECOUNT".Translate(),
                TextColor = App.tacgrey,
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderBase.Children.Add(lblLabelTreeCount, 2, 2);
            lblTreeCount = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = "",
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderBase.Children.Add(lblTreeCount, 3, 2);
            lblLabelUDF3 = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.End,
                Text = "",
                TextColor = App.tacgrey,
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderBase.Children.Add(lblLabelUDF3, 0, 3);
            lblUDF3 = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = "",
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderBase.Children.Add(lblUDF3, 1, 3);
            lblLabelLocation = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.End,
                Text = "LOCATIONSPACE".Translate(),
                TextColor = App.tacgrey,
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderBase.Children.Add(lblLabelLocation, 0, 4);
            lblLocation = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = "",
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderBase.Children.Add(lblLocation, 1, 4);
            Grid.SetColumnSpan(lblLocation, 3);
            sloWorkOrderBase.Children.Add(gridWorkOrderBase);
            Content_GPS.Children.Add(sloWorkOrderBase);
            var BoxView_2 = new StackLayout();
            BoxView_2.Padding = new Thickness(0);
            BoxView_2.Orientation = StackOrientation.Horizontal;
            BoxView_2.Spacing = 1;
            BoxView_2.VerticalOptions = LayoutOptions.Start;
            var BoxView_2_BoxView = new BoxView();
            BoxView_2_BoxView.BackgroundColor = App.tacblue;
            BoxView_2_BoxView.HeightRequest = 1;
            BoxView_2_BoxView.HorizontalOptions = LayoutOptions.FillAndExpand;
            BoxView_2_BoxView.VerticalOptions = LayoutOptions.Start;
            BoxView_2_BoxView.Color = App.tacblue;
            BoxView_2.Children.Add(BoxView_2_BoxView);
            Content_GPS.Children.Add(BoxView_2);
            sloWorkOrderEntry = new StackLayout();
            sloWorkOrderEntry.Padding = new Thickness(0);
            sloWorkOrderEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
            sloWorkOrderEntry.Orientation = StackOrientation.Vertical;
            sloWorkOrderEntry.Spacing = 0;
            sloWorkOrderEntry.VerticalOptions = LayoutOptions.Center;
            gridWorkOrderEntry = new Grid();
            gridWorkOrderEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
            gridWorkOrderEntry.VerticalOptions = LayoutOptions.Center;
            gridWorkOrderEntry.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridWorkOrderEntry.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridWorkOrderEntry.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            gridWorkOrderEntry.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            var Label_Status = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.Start,
                Text = "STATUS".Translate(),
                TextColor = App.tacgrey,
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderEntry.Children.Add(Label_Status, 0, 0);
            pickerStatus = new Picker
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderEntry.Children.Add(pickerStatus, 1, 0);
            var Label_Comment = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = LayoutOptions.Start,
                Text = "COMMENT".Translate(),
                TextColor = App.tacgrey,
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderEntry.Children.Add(Label_Comment, 0, 1);
            entryComment = new Entry
            {
                FontSize = App.MediumLargeEntry,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Email,
                Placeholder = "",
                VerticalOptions = LayoutOptions.Center
            };
            gridWorkOrderEntry.Children.Add(entryComment, 1, 1);
            sloWorkOrderEntry.Children.Add(gridWorkOrderEntry);
            Content_GPS.Children.Add(sloWorkOrderEntry);
            var BoxView_3 = new StackLayout();
            BoxView_3.Padding = new Thickness(0);
            BoxView_3.Orientation = StackOrientation.Horizontal;
            BoxView_3.Spacing = 1;
            BoxView_3.VerticalOptions = LayoutOptions.Start;
            var BoxView_3_BoxView = new BoxView();
            BoxView_3_BoxView.BackgroundColor = App.tacblue;
            BoxView_3_BoxView.HeightRequest = 1;
            BoxView_3_BoxView.HorizontalOptions = LayoutOptions.FillAndExpand;
            BoxView_3_BoxView.VerticalOptions = LayoutOptions.Start;
            BoxView_3_BoxView.Color = App.tacblue;
            BoxView_3.Children.Add(BoxView_3_BoxView);
            Content_GPS.Children.Add(BoxView_3);
            sloImage = new StackLayout();
            sloImage.Padding = new Thickness(5);
            sloImage.HorizontalOptions = LayoutOptions.FillAndExpand;
            sloImage.Orientation = StackOrientation.Vertical;
            sloImage.Spacing = 0;
            sloImage.VerticalOptions = LayoutOptions.EndAndExpand;
            gridImage = new Grid();
            gridImage.HorizontalOptions = LayoutOptions.FillAndExpand;
            gridImage.VerticalOptions = LayoutOptions.EndAndExpand;
            gridImage.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridImage.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridImage.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridImage.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gridImage.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gridImage.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gridImage.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gridImage.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gridImage.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            relativeoverlay = new RelativeLayout();
            relativeoverlay.HorizontalOptions = LayoutOptions.FillAndExpand;
            relativeoverlay.VerticalOptions = LayoutOptions.FillAndExpand;
            gridImage.Children.Add(relativeoverlay, 0, 0);
            Grid.SetColumnSpan(relativeoverlay, 6);
            butBackward = new Button
            {
                BackgroundColor = App.tacblue,
                BorderColor = App.tacgrey,
                BorderRadius = 10,
                BorderWidth = 2,
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumButton,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "LESSTHAN".Translate(),
                TextColor = App.tacwhite
            };
            gridImage.Children.Add(butBackward, 0, 1);
            butAdd = new Button
            {
                BackgroundColor = App.tacblue,
                BorderColor = App.tacgrey,
                BorderRadius = 10,
                BorderWidth = 2,
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumButton,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "ADD".Translate(),
                TextColor = App.tacwhite
            };
            gridImage.Children.Add(butAdd, 1, 1);
            Grid.SetColumnSpan(butAdd, 2);
            butRemove = new Button
            {
                BackgroundColor = App.tacblue,
                BorderColor = App.tacgrey,
                BorderRadius = 10,
                BorderWidth = 2,
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumButton,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "REMOVE".Translate(),
                TextColor = App.tacwhite
            };
            gridImage.Children.Add(butRemove, 3, 1);
            Grid.SetColumnSpan(butRemove, 2);
            butForward = new Button
            {
                BackgroundColor = App.tacblue,
                BorderColor = App.tacgrey,
                BorderRadius = 10,
                BorderWidth = 2,
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumButton,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "GREATERTHAN".Translate(),
                TextColor = App.tacwhite
            };
            gridImage.Children.Add(butForward, 5, 1);
            sloImage.Children.Add(gridImage);
            Content_GPS.Children.Add(sloImage);
            scrollview_page.Content = Content_GPS;
            Content = scrollview_page;
        }
    }
}
