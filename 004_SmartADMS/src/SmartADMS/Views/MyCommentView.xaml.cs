/*
 * Edits one comment: the Save toolbar command copies the editor text into the backing field and
 * Helpers.Settings.MyComment, then leaves the page.
 */
using System;

using Xamarin.Forms;

namespace com.alvitra.SmartADMS.Views
{
	public partial class MyCommentView : ContentPage
	{
		private string title= "";
		public string TitleText{ get{return title;}
			set{
				title = value;
				this.Title = title;
			}
		}
		private string edittext = "";
		public string EditorText {
			get{
				return edittext;
			}
			set{
				edittext = value;
				// Writes straight to the editor, so set this only after the constructor has run.
				editorComment.Text = edittext;
			}
		}
		public MyCommentView()
		{
			InitializeComponent();
			toolbaritemSave.Command =  new Command(async()=>{

				edittext = editorComment.Text;
				Helpers.Settings.MyComment = edittext;
				await this.Navigation.PopAsync();
			});

		}
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Resets the editor to the stored text each time the page shows.
			editorComment.Text = EditorText;
		}
	}
}
