using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
	/// <summary>
	/// Defines a list of valid named action names.
	/// </summary>
	public enum PdfActionName
	{
		NextPage,
		PrevPage,
		FirstPage,
		LastPage,
		Print,
	}

	/// <summary>
	/// Class that represents Named action.
	/// </summary>
	public class PdfNamedAction : PdfAction
	{
		/// <summary>
		/// Initializes a new instance of the PdfNamedAction class.
		/// </summary>
		public PdfNamedAction()
		{
			this.CosAction[PdfNames.S] = PdfNames.Named;
			this.NamedAction = PdfActionName.NextPage;
		}

		internal PdfNamedAction(PdfCosDictionary aCosAction)
			: base(aCosAction)
		{
		}

		/// <summary>
		/// Gets or sets named action type.
		/// </summary>
		public PdfActionName NamedAction
		{
			get
			{
				PdfActionName name = PdfActionName.FirstPage;

				string virtualName = this.CosAction.GetKeyValueAsString("/N", string.Empty);

				if (virtualName == "/FirstPage")
				{
					name = PdfActionName.FirstPage;
				}
				else if (virtualName == "/LastPage")
				{
					name = PdfActionName.LastPage;
				}
				else if (virtualName == "/NextPage")
				{
					name = PdfActionName.NextPage;
				}
				else if (virtualName == "/PrevPage")
				{
					name = PdfActionName.PrevPage;
				}
				else if (virtualName == "/Print")
				{
					name = PdfActionName.Print;
				}

				return name;
			}
			set
			{
				this.CosAction[PdfNames.N] = PdfNames.GetMatchingName("/" + value.ToString());
			}
		}
	}
}
