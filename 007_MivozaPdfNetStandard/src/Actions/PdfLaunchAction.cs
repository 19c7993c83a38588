using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
	/// <summary>
	/// Represents an action that launches an application or opens or prints a document.
	/// </summary>
	public class PdfLaunchAction : PdfAction
	{
		/// <summary>
		/// Initializes a new instance of the PdfLaunchAction class.
		/// </summary>
		public PdfLaunchAction()
		{
			this.CosAction[PdfNames.S] = PdfNames.Launch;
		}

		internal PdfLaunchAction(PdfCosDictionary aCosAction)
			: base(aCosAction)
		{
		}

		/// <summary>
		/// Gets or sets the name of a file to launch or open. The file can be a document, application, or anything.
		/// </summary>
		public string FileName
		{
			get
			{
				string filename = string.Empty;

				PdfCosDictionary dictionary = this.CosAction[PdfNames.Win] as PdfCosDictionary;

				if (dictionary != null)
				{
					filename = dictionary.GetKeyValueAsString("/F", "");
				}

				if (filename == string.Empty)
				{
					dictionary = this.CosAction[PdfNames.F] as PdfCosDictionary;

					if (dictionary != null)
					{
						filename = dictionary.GetKeyValueAsString("/F", "");
					}
					else
					{
						filename = this.CosAction.GetKeyValueAsString("/F", "");
					}
				}

				return filename;
			}
			set
			{
				PdfCosDictionary dictionary = this.CosAction[PdfNames.F] as PdfCosDictionary;

				if (dictionary == null)
				{
					dictionary = new PdfCosDictionary();
					dictionary[PdfNames.Type] = PdfNames.Filespec;
					this.CosAction[PdfNames.F] = dictionary;
				}

				dictionary[PdfNames.F] = new PdfCosString(value);

				dictionary = this.CosAction[PdfNames.Win] as PdfCosDictionary;

				if (dictionary == null)
				{
					dictionary = new PdfCosDictionary();
					this.CosAction[PdfNames.Win] = dictionary;
				}

				dictionary[PdfNames.F] = new PdfCosString(value);
			}
		}

		/// <summary>
		/// Gets or sets run parameters are to be passed to the application or command that is launched.
		/// </summary>
		public string Parameters
		{
			get
			{
				string parameters = string.Empty;

				PdfCosDictionary dictionary = this.CosAction[PdfNames.Win] as PdfCosDictionary;

				if (dictionary != null)
				{
					parameters = dictionary.GetKeyValueAsString("/P", "");
				}

				return parameters;
			}
			set
			{
				PdfCosDictionary dictionary = this.CosAction[PdfNames.Win] as PdfCosDictionary;

				if (dictionary == null)
				{
					dictionary = new PdfCosDictionary();
					this.CosAction[PdfNames.Win] = dictionary;
				}

				dictionary[PdfNames.P] = new PdfCosString(value);
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether the application to be launched is to be opened in a new window.
		/// </summary>
		public bool NewWindow
		{
			get
			{
				return this.CosAction.GetKeyValueAsBool("/NewWindow", false);
			}
			set
			{
				this.CosAction[PdfNames.NewWindow] = new PdfCosBoolean(value);
			}
		}
	}
}
