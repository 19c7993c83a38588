/*
 * Builds the settings page in code. A header grid holds the title, a separator and the hauler-mode
 * switch. An options grid of 26 auto-height rows and three equal star columns holds the credential
 * entries, option switches, a font-size picker, print settings and maintenance buttons, all inside
 * one vertical scroll view. Small static factories create each control with shared colours, fonts
 * and translated text. PlaceInGrid positions each control and returns it with its concrete type,
 * so a field can be assigned in one statement. The public static fields hold the controls from the
 * most recent call to InitializeComponent.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Plugin.Messaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;

namespace com.alvitra.SmartADMS.Views
{
    public partial class SettingsView : ContentPage
    {
        // Options
        public static Switch switchHaulerMode, switchRealTimeTicketUpload, switchRequirePictures, switchAllowPicturesFromGallery,
                             switchDownloadTruckImages, switchIndividualCrewTime, switchDownloadPersonnelImages, switchDownloadEquipmentImages,
                             switchPreservePersonnelOnClockOut, switchPreserveEquipmentOnClockOut;
        /// <summary>
        /// This picker is given no items here; it sits in row 16, column 2, with a requested width
        /// of 100.
        /// </summary>
        public static Picker pickerAppFontSize;

        // Print
        public static Switch switchPrintTicket, switchPromptWhenPrintingTicket, switchLockSettings;
        public static Entry entryNumberOfCopies;
        /// <summary>
        /// This is a horizontal stack that spans all three columns of row 20 and starts with only
        /// lblPrinterType, so anything added to its Children lines up beside that label.
        /// </summary>
        public static StackLayout sloPrinterType;
        public static Label lblPrinterType;

        public static Button butDefaultBluetoothDevice;

        // Maintenance
        public static Button butSyncProjectData, butClearAppData;

        // Layout
        private ToolbarItem toolbaritemAbout;
        /// <summary>
        /// The options grid is kept as a field, while the header grid stays local to
        /// InitializeComponent.
        /// </summary>
        private Grid gridOptions;
        private Label lblSettings, lblHaulerMode, lblTenantID, lblTenantPIN, lblOperatorID, lblOperatorPIN, lblOptions,
                      lblRealTimeTicketUpload, lblRequirePictures, lblAllowPicturesFromGallery, lblLockSettings,
                      lblDownloadTruckImages, lblIndividualCrewTime, lblDownloadPersonnelImages, lblDownloadEquipmentImages,
                      lblPreservePersonnelOnClockOut, lblPreserveEquipmentOnClockOut, lblAppFontSize, lblPrintTicket,
                      lblNumberOfCopies, lblPromptWhenPrintingTicket;
        private Entry entryTenantID, entryTenantPIN, entryOperatorID, entryOperatorPIN;

        #region Layout
        /// <summary>
        /// Rows are numbered by hand from 0 to 25, matching the 26 rows added to gridOptions, so
        /// inserting an option means shifting every later row index and raising that count.
        /// </summary>
        private void InitializeComponent()
        {
            Title = Translate("SETTINGS");
            Padding = new Thickness(0);

            toolbaritemAbout = new ToolbarItem { Icon = "ic_menu_about.png", Text = "About" };
            ToolbarItems.Add(toolbaritemAbout);

            // Header
            Grid gridHeader = new Grid { Padding = new Thickness(10), HorizontalOptions = LayoutOptions.FillAndExpand };
            AddAutoRows(gridHeader, 3);
            gridHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gridHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            lblSettings = PlaceInGrid(gridHeader, CreateLabel("SETTINGS", App.tacblue, LayoutOptions.FillAndExpand, LayoutOptions.EndAndExpand), 0, 0, 2);
            PlaceInGrid(gridHeader, CreateSeparator(true), 1, 0, 2);
            lblHaulerMode = PlaceInGrid(gridHeader, CreateLabel("HAULERMODE", App.tacgrey, LayoutOptions.FillAndExpand, LayoutOptions.Center), 2, 0);
            switchHaulerMode = PlaceInGrid(gridHeader, CreateSwitch(), 2, 1);

            // Options
            gridOptions = new Grid { Padding = new Thickness(10), HorizontalOptions = LayoutOptions.FillAndExpand };
            AddAutoRows(gridOptions, 26);
            for (int column = 0; column < 3; column++)
            {
                gridOptions.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }

            lblTenantID = PlaceInGrid(gridOptions, CreateOptionLabel("TENANTID"), 0, 0);
            entryTenantID = PlaceInGrid(gridOptions, CreateEntry("TENANTID", App.MediumLargeEntry, Keyboard.Email), 0, 1, 2);
            lblTenantPIN = PlaceInGrid(gridOptions, CreateOptionLabel("TENANTPIN"), 1, 0);
            entryTenantPIN = PlaceInGrid(gridOptions, CreateEntry("TENANTPIN", App.MediumLargeEntry, Keyboard.Email), 1, 1, 2);
            lblOperatorID = PlaceInGrid(gridOptions, CreateOptionLabel("OPERATORID"), 2, 0);
            entryOperatorID = PlaceInGrid(gridOptions, CreateEntry("OPERATORID", App.MediumLargeEntry, Keyboard.Default), 2, 1, 2);
            lblOperatorPIN = PlaceInGrid(gridOptions, CreateOptionLabel("OPERATORPIN"), 3, 0);
            entryOperatorPIN = PlaceInGrid(gridOptions, CreateEntry("OPERATORPIN", App.MediumLargeEntry, Keyboard.Default), 3, 1, 2);

            lblOptions = PlaceInGrid(gridOptions, CreateLabel("OPTIONS", App.tacblue, LayoutOptions.Start, LayoutOptions.Center), 4, 0, 3);
            PlaceInGrid(gridOptions, CreateSeparator(true), 5, 0, 3);

            lblRealTimeTicketUpload = PlaceInGrid(gridOptions, CreateOptionLabel("REALTIMETICKETUPLOAD"), 6, 0, 2);
            switchRealTimeTicketUpload = PlaceInGrid(gridOptions, CreateSwitch(), 6, 2);
            lblRequirePictures = PlaceInGrid(gridOptions, CreateOptionLabel("REQUIREPICTURE"), 7, 0, 2);
            switchRequirePictures = PlaceInGrid(gridOptions, CreateSwitch(), 7, 2);
            lblAllowPicturesFromGallery = PlaceInGrid(gridOptions, CreateOptionLabel("PICTURESFROMGALLERY"), 8, 0, 2);
            switchAllowPicturesFromGallery = PlaceInGrid(gridOptions, CreateSwitch(), 8, 2);
            lblLockSettings = PlaceInGrid(gridOptions, CreateOptionLabel("LOCKSETTINGS"), 9, 0, 2);
            switchLockSettings = PlaceInGrid(gridOptions, CreateSwitch(), 9, 2);
            lblDownloadTruckImages = PlaceInGrid(gridOptions, CreateOptionLabel("DOWNLOADTRUCKIMAGES"), 10, 0, 2);
            switchDownloadTruckImages = PlaceInGrid(gridOptions, CreateSwitch(), 10, 2);
            lblIndividualCrewTime = PlaceInGrid(gridOptions, CreateOptionLabel("INDIVIDUALCREWTIME"), 11, 0, 2);
            switchIndividualCrewTime = PlaceInGrid(gridOptions, CreateSwitch(), 11, 2);
            lblDownloadPersonnelImages = PlaceInGrid(gridOptions, CreateOptionLabel("DOWNLOADPERSONNELIMAGES"), 12, 0, 2);
            switchDownloadPersonnelImages = PlaceInGrid(gridOptions, CreateSwitch(), 12, 2);
            lblDownloadEquipmentImages = PlaceInGrid(gridOptions, CreateOptionLabel("DOWNLOADEQUIPMENTIMAGES"), 13, 0, 2);
            switchDownloadEquipmentImages = PlaceInGrid(gridOptions, CreateSwitch(), 13, 2);
            lblPreservePersonnelOnClockOut = PlaceInGrid(gridOptions, CreateOptionLabel("PRESERVEPERSONNELONCLOCKOUT"), 14, 0, 2);
            switchPreservePersonnelOnClockOut = PlaceInGrid(gridOptions, CreateSwitch(), 14, 2);
            lblPreserveEquipmentOnClockOut = PlaceInGrid(gridOptions, CreateOptionLabel("PRESERVEEQUIPMENTONCLOCKOUT"), 15, 0, 2);
            switchPreserveEquipmentOnClockOut = PlaceInGrid(gridOptions, CreateSwitch(), 15, 2);

            lblAppFontSize = PlaceInGrid(gridOptions, CreateOptionLabel("APPFONTSIZE"), 16, 0, 2);
            pickerAppFontSize = PlaceInGrid(gridOptions, new Picker { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center, WidthRequest = 100 }, 16, 2);

            // Print
            lblPrintTicket = PlaceInGrid(gridOptions, CreateOptionLabel("PRINTTICKET"), 17, 0, 2);
            switchPrintTicket = PlaceInGrid(gridOptions, CreateSwitch(), 17, 2);
            lblNumberOfCopies = PlaceInGrid(gridOptions, CreateOptionLabel("NUMBEROFCOPIES"), 18, 0, 2);
            entryNumberOfCopies = PlaceInGrid(gridOptions, CreateEntry("NUMBEROFCOPIES", App.LargeEntry, Keyboard.Numeric), 18, 2);
            lblPromptWhenPrintingTicket = PlaceInGrid(gridOptions, CreateOptionLabel("PROMPTWHENPRINTING"), 19, 0, 2);
            switchPromptWhenPrintingTicket = PlaceInGrid(gridOptions, CreateSwitch(), 19, 2);

            lblPrinterType = CreateOptionLabel("PRINTERTYPE");
            sloPrinterType = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            sloPrinterType.Children.Add(lblPrinterType);
            PlaceInGrid(gridOptions, sloPrinterType, 20, 0, 3);

            butDefaultBluetoothDevice = CreateButton("PRINTERCOLON");
            PlaceInGrid(gridOptions, WrapButton(butDefaultBluetoothDevice), 21, 0, 3);
            PlaceInGrid(gridOptions, CreateSeparator(false), 22, 0, 3);

            // Maintenance
            butSyncProjectData = CreateButton("SYNCPROJECTDATA");
            PlaceInGrid(gridOptions, WrapButton(butSyncProjectData), 23, 0, 3);
            PlaceInGrid(gridOptions, CreateSeparator(false), 24, 0, 3);
            butClearAppData = CreateButton("CLEARAPPLICATIONDATA");
            PlaceInGrid(gridOptions, WrapButton(butClearAppData), 25, 0, 3);

            StackLayout sloContent = new StackLayout
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 1,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            sloContent.Children.Add(gridHeader);
            sloContent.Children.Add(gridOptions);

            Content = new ScrollView { Orientation = ScrollOrientation.Vertical, Content = sloContent };
        }

        private static string Translate(string textKey)
        {
            // ProvideValue is called with a null service provider, which lets the XAML translation
            // extension be used from code; the result is cast to string.
            return (string)((IMarkupExtension)new TranslateExtension { Text = textKey }).ProvideValue(null);
        }

        private static void AddAutoRows(Grid grid, int count)
        {
            for (int row = 0; row < count; row++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
        }

        /// <summary>
        /// Row, column and span are set before the view is added. The default span is 1, so
        /// entryTenantID at row 0, column 1 with span 2 fills columns 1 and 2.
        /// </summary>
        private static T PlaceInGrid<T>(Grid grid, T view, int row, int column, int columnSpan = 1) where T : View
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            Grid.SetColumnSpan(view, columnSpan);
            grid.Children.Add(view);
            return view;
        }

        private static Label CreateLabel(string textKey, Color textColor, LayoutOptions horizontalOptions, LayoutOptions verticalOptions)
        {
            return new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = App.SmallMediumLabel,
                HorizontalOptions = horizontalOptions,
                Text = Translate(textKey),
                TextColor = textColor,
                VerticalOptions = verticalOptions
            };
        }

        private static Label CreateOptionLabel(string textKey)
        {
            return CreateLabel(textKey, App.tacgrey, LayoutOptions.Start, LayoutOptions.Center);
        }

        private static Switch CreateSwitch()
        {
            return new Switch { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
        }

        private static Entry CreateEntry(string placeholderKey, double fontSize, Keyboard keyboard)
        {
            return new Entry
            {
                FontSize = fontSize,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = keyboard,
                Placeholder = Translate(placeholderKey),
                VerticalOptions = LayoutOptions.Start
            };
        }

        /// <summary>
        /// Separators built with false are placed between the maintenance buttons in rows 22 and 24
        /// but are hidden.
        /// </summary>
        private static BoxView CreateSeparator(bool isVisible)
        {
            // Both BackgroundColor and Color are set to the same blue.
            return new BoxView
            {
                BackgroundColor = App.tacblue,
                HeightRequest = 2,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = isVisible,
                VerticalOptions = LayoutOptions.Start,
                Color = App.tacblue
            };
        }

        private static Button CreateButton(string textKey)
        {
            return new Button
            {
                BackgroundColor = App.tacblue,
                BorderColor = App.tacgrey,
                BorderRadius = 10,
                BorderWidth = 2,
                FontAttributes = FontAttributes.Bold,
                FontSize = App.MediumLargeButton,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = Translate(textKey),
                TextColor = App.tacwhite,
                VerticalOptions = LayoutOptions.Center
            };
        }

        /// <summary>
        /// The 25-unit left and right padding insets the full-width button from its grid columns.
        /// </summary>
        private static StackLayout WrapButton(Button button)
        {
            StackLayout sloButton = new StackLayout
            {
                Padding = new Thickness(25, 0, 25, 0),
                Orientation = StackOrientation.Vertical
            };
            sloButton.Children.Add(button);
            return sloButton;
        }
        #endregion
    }
}
