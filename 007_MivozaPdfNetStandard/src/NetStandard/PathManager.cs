using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Media clip data dictionary (/Type /MediaClip /S /MCD): the media file, its content type and name.
	/// </summary>
	internal class PathManager
	{
		private PdfCosDictionary dictionary;
		private ComponentContext fileSpecification;

		internal PathManager()
		{
			this.dictionary = new PdfCosDictionary();
			this.dictionary[PdfNames.Type] = new PdfCosName("/MediaClip");
			this.dictionary[PdfNames.S] = new PdfCosName("/MCD");
			// let the viewer write the media to a temporary file to play it
			PdfCosDictionary permissions = new PdfCosDictionary();
			permissions["/TF"] = new PdfCosString("TEMPACCESS");
			this.dictionary["/P"] = permissions;
		}

		internal PathManager(PdfCosDictionary clipDictionary)
		{
			this.dictionary = clipDictionary;
			PdfCosDictionary data = clipDictionary[PdfNames.D] as PdfCosDictionary;
			if (data != null)
			{
				this.fileSpecification = new ComponentContext(data);
			}
		}

		/// <summary>
		/// Gets the media clip dictionary.
		/// </summary>
		internal PdfCosDictionary Dictionary
		{
			get { return this.dictionary; }
		}

		/// <summary>
		/// Gets or sets the file specification of the media data (/D).
		/// </summary>
		internal ComponentContext FileSpecification
		{
			get
			{
				return this.fileSpecification;
			}
			set
			{
				this.fileSpecification = value;
				this.dictionary[PdfNames.D] = value == null ? null : value.Dictionary;
			}
		}

		/// <summary>
		/// Gets or sets the MIME content type of the media (/CT).
		/// </summary>
		internal string ContentType
		{
			get
			{
				return this.dictionary.GetKeyValueAsString("/CT", string.Empty);
			}
			set
			{
				this.dictionary["/CT"] = value == null ? null : new PdfCosString(value);
			}
		}

		/// <summary>
		/// Gets or sets the media clip name (/N).
		/// </summary>
		internal string Name
		{
			get
			{
				return this.dictionary.GetKeyValueAsString("/N", string.Empty);
			}
			set
			{
				this.dictionary[PdfNames.N] = value == null ? null : new PdfCosString(value);
			}
		}
	}
}
