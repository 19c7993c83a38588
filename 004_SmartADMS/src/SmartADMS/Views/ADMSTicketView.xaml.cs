using Xamarin.Forms;

namespace com.alvitra.SmartADMS.Views
{
	public partial class ADMSTicketView : ContentPage
	{
		public ADMSTicketView()
		{
			InitializeComponent();
		}
	}
}
