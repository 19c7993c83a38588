using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;

namespace Mivoza.Pdf.Actions
{
	/// <summary>
	/// Represents an action that jumps to a destination in another PDF file.
	/// </summary>
	public class PdfRemoteGoToAction : PdfAction
	{
		private string namedDestination;
		private PdfPageNumberDestination directDestination;

		/// <summary>
		/// Initializes a new instance of the PdfRemoteGoToAction class.
		/// </summary>
		public PdfRemoteGoToAction()
		{
			this.CosAction[PdfNames.S] = PdfNames.GoToR;
		}

		internal PdfRemoteGoToAction(PdfCosDictionary aCosAction)
			: base(aCosAction)
		{
			PdfCosArray array = aCosAction[PdfNames.D] as PdfCosArray;

			if (array != null)
			{
				this.directDestination = new PdfPageNumberDestination(array);
			}
			else
			{
				PdfCosString destination = aCosAction[PdfNames.D] as PdfCosString;

				if (destination != null)
				{
					this.namedDestination = destination.Value;
				}
			}
		}

		internal string DestinationName
		{
			get
			{
				return this.namedDestination;
			}
		}

		/// <summary>
		/// Gets or sets the destination to which to jump.
		/// </summary>
		public PdfPageNumberDestination Destination
		{
			get
			{
				return this.directDestination;
			}
			set
			{
				if (this.directDestination != value)
				{
					this.directDestination = value;

					if (this.directDestination == null)
					{
						this.CosAction[PdfNames.D] = null;
					}
					else
					{
						this.CosAction[PdfNames.D] = this.directDestination.DestinationArray;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets name of a file to launch or open. The file can be a document, application, or anything.
		/// </summary>
		public string FileName
		{
			get
			{
				string filename = string.Empty;

				PdfCosDictionary dictionary = this.CosAction[PdfNames.F] as PdfCosDictionary;

				if (dictionary != null)
				{
					filename = dictionary.GetKeyValueAsString("/F", "");

					if (filename == string.Empty)
					{
						filename = dictionary.GetKeyValueAsString("/UF", "");
					}
				}
				else
				{
					filename = this.CosAction.GetKeyValueAsString("/F", "");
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
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether to open new file in a new window.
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
