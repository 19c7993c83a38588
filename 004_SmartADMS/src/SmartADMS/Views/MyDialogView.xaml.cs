/*
 * A modal dialog page that shows a title and a message in two labels and is closed with its middle
 * button, which removes it from the modal navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace com.alvitra.SmartADMS.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyDialogView : ContentPage
    {
        private string title = "";
        private string message = "";

        public string TitleText
        {
            get
            {
                return title;
            }
            set
            {
                // The label changes only when a value is assigned, so until then it shows whatever
                // the XAML gave it.
                title = value;
                lblTitle.Text = title;
            }
        }

        public string MessageText
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
                lblMessage.Text = message;
            }
        }

        public string ButtonRightText
        {
            get; set;
        }

        public string ButtonMiddleText
        {
            get; set;
        }

        public string ButtonLeftText
        {
            get; set;
        }

        public bool ButtonRightEnabled
        {
            get; set;
        }

        public bool ButtonMiddleEnabled
        {
            get; set;
        }

        public bool ButtonLeftEnabled
        {
            get; set;
        }
        public MyDialogView()
		{
            // Must run first, because it creates lblTitle, lblMessage and buttonMiddle, which the
            // lines below and the property setters use.
            InitializeComponent();

            Title = LocalizeResources.DIALOG;
            buttonMiddle.Text = LocalizeResources.CLOSE;
            // Popping the modal stack assumes this page was opened with PushModalAsync.
            buttonMiddle.Clicked += async (sender, e) => {
                await this.Navigation.PopModalAsync();
            };
        }
	}
}
