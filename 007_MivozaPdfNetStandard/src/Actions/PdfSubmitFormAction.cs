using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
	/// <summary>
	/// Defines a list of the data formats to be used when submitting form data.
	/// </summary>
	public enum PdfSubmitDataFormat
	{
		/// <summary>
		/// HTML Form format.
		/// </summary>
		HTML,

		/// <summary>
		/// Forms Data Format ( FDF ).
		/// </summary>
		FDF,

		/// <summary>
		/// XML Forms Data Format ( XFDF ).
		/// </summary>
		XFDF,

		/// <summary>
		/// PDF document.
		/// </summary>
		Pdf,
	}

	/// <summary>
	/// Represents an action that gathers data from the document's interactive form and sends it to a specified uniform resource locator (URL).
	/// </summary>
	public class PdfSubmitFormAction : PdfAction
	{
		/// <summary>
		/// Collection of form fields.
		/// </summary>
		protected List<string> fields;

		/// <summary>
		/// Initializes a new instance of the PdfSubmitFormAction class.
		/// </summary>
		public PdfSubmitFormAction()
		{
			this.CosAction[PdfNames.S] = PdfNames.SubmitForm;
			this.fields = new List<string>();
			this.SubmitFields = false;
			this.DataFormat = PdfSubmitDataFormat.FDF;
		}

		internal PdfSubmitFormAction(PdfCosDictionary aCosAction)
			: base(aCosAction)
		{
			this.fields = new List<string>();

			PdfCosArray array = aCosAction.GetKeyValueAsArray("/Fields", null);

			if (array != null)
			{
				for (int i = 0; i < array.Length; i++)
				{
					PdfCosString item = array.GetElement(i) as PdfCosString;

					if (item != null)
					{
						this.fields.Add(item.Value);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the uniform resource locator (URL) to which to submit the form data.
		/// </summary>
		public string Url
		{
			get
			{
				string uri = string.Empty;

				PdfCosDictionary cosDictionary = this.CosAction[PdfNames.F] as PdfCosDictionary;

				if (cosDictionary != null)
				{
					uri = cosDictionary.GetKeyValueAsString("/F", string.Empty);
				}
				else
				{
					uri = this.CosAction.GetKeyValueAsString("/F", string.Empty);
				}

				return uri;
			}
			set
			{
				PdfCosDictionary dictionary = this.CosAction[PdfNames.F] as PdfCosDictionary;

				if (dictionary == null)
				{
					dictionary = new PdfCosDictionary();
					dictionary[PdfNames.FS] = PdfNames.URL;
					this.CosAction[PdfNames.F] = dictionary;
				}

				dictionary[PdfNames.F] = new PdfCosString(value);
			}
		}

		/// <summary>
		/// Gets or sets the data format to be used when submitting form data.
		/// </summary>
		public PdfSubmitDataFormat DataFormat
		{
			get
			{
				PdfSubmitDataFormat dataFormat = PdfSubmitDataFormat.FDF;

				int flags = this.CosAction.GetKeyValueAsInt("/Flags", 0);

				if ((flags & 0x100) == 0x100)
				{
					dataFormat = PdfSubmitDataFormat.Pdf;
				}
				else if ((flags & 0x20) == 0x20)
				{
					dataFormat = PdfSubmitDataFormat.XFDF;
				}
				else if ((flags & 0x04) == 0x04)
				{
					dataFormat = PdfSubmitDataFormat.HTML;
				}
				else
				{
					dataFormat = PdfSubmitDataFormat.FDF;
				}

				return dataFormat;
			}
			set
			{
				int flags = this.CosAction.GetKeyValueAsInt("/Flags", 0);

				switch (value)
				{
					case PdfSubmitDataFormat.FDF:
						flags &= ~0x04;
						flags &= ~0x20;
						flags &= ~0x100;
						break;
					case PdfSubmitDataFormat.HTML:
						flags |= 0x04;
						flags &= ~0x20;
						flags &= ~0x100;
						break;
					case PdfSubmitDataFormat.Pdf:
						flags &= ~0x04;
						flags &= ~0x20;
						flags |= 0x100;
						break;
					case PdfSubmitDataFormat.XFDF:
						flags &= ~0x04;
						flags |= 0x20;
						flags &= ~0x100;
						break;
					default:
						break;
				}

				this.CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
			}
		}

		/// <summary>
		/// Gets or sets a collection of form fields.
		/// </summary>
		public List<string> Fields
		{
			get
			{
				return this.fields;
			}
			set
			{
				if (value == null)
				{
					this.CosAction[PdfNames.Fields] = null;
					return;
				}

				this.fields = value;

				PdfCosArray array = this.CosAction[PdfNames.Fields] as PdfCosArray;
				if (array == null)
				{
					array = new PdfCosArray();
					this.CosAction[PdfNames.Fields] = array;
				}

				if (array != null)
				{
					array.Clear();

					for (int i = 0; i < this.fields.Count; i++)
					{
						PdfCosString item = new PdfCosString(this.fields[i]);
						array.Add(item);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether to all or only the fields specified in the <see cref="Fields"/>.
		/// </summary>
		public bool SubmitFields
		{
			get
			{
				return (this.CosAction.GetKeyValueAsInt("/Flags", 0) & 0x01) != 0x01;
			}
			set
			{
				int flags = this.CosAction.GetKeyValueAsInt("/Flags", 0);

				if (value)
				{
					flags = flags & 0xfffe;
				}
				else
				{
					flags |= 0x01;
				}

				this.CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether to include fields without a value.
		/// </summary>
		public bool IncludeNoValueFields
		{
			get
			{
				return (this.CosAction.GetKeyValueAsInt("/Flags", 0) & 0x02) == 0x02;
			}
			set
			{
				int flags = this.CosAction.GetKeyValueAsInt("/Flags", 0);

				if (value)
				{
					flags |= 0x02;
				}
				else
				{
					flags = flags & ~0x02;
				}

				this.CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether to use HTTP GET.
		/// </summary>
		public bool UseHttpGet
		{
			get
			{
				return (this.CosAction.GetKeyValueAsInt("/Flags", 0) & 0x08) == 0x08;
			}
			set
			{
				int flags = this.CosAction.GetKeyValueAsInt("/Flags", 0);

				if (value)
				{
					flags |= 0x08;
				}
				else
				{
					flags = flags & ~0x08;
				}

				this.CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether to submit form fields coordinates value formated as non-HTML2 format.
		/// </summary>
		public bool SubmitCoordinates
		{
			get
			{
				return (this.CosAction.GetKeyValueAsInt("/Flags", 0) & 0x10) == 0x10;
			}
			set
			{
				int flags = this.CosAction.GetKeyValueAsInt("/Flags", 0);

				if (value)
				{
					flags |= 0x10;
				}
				else
				{
					flags = flags & ~0x10;
				}

				this.CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether to include incremental updates in the FDF file.
		/// </summary>
		public bool IncludeAppendSaves
		{
			get
			{
				return (this.CosAction.GetKeyValueAsInt("/Flags", 0) & 0x40) == 0x40;
			}
			set
			{
				int flags = this.CosAction.GetKeyValueAsInt("/Flags", 0);

				if (value)
				{
					flags |= 0x40;
				}
				else
				{
					flags = flags & ~0x40;
				}

				this.CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether to include annotations.
		/// </summary>
		public bool IncludeAnnotations
		{
			get
			{
				return (this.CosAction.GetKeyValueAsInt("/Flags", 0) & 0x80) == 0x80;
			}
			set
			{
				int flags = this.CosAction.GetKeyValueAsInt("/Flags", 0);

				if (value)
				{
					flags |= 0x80;
				}
				else
				{
					flags = flags & ~0x80;
				}

				this.CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether to use canonical date format.
		/// </summary>
		public bool UseCanonicalDateTimeFormat
		{
			get
			{
				return (this.CosAction.GetKeyValueAsInt("/Flags", 0) & 0x200) == 0x200;
			}
			set
			{
				int flags = this.CosAction.GetKeyValueAsInt("/Flags", 0);

				if (value)
				{
					flags |= 0x200;
				}
				else
				{
					flags = flags & ~0x200;
				}

				this.CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether to exclude non-user annotations.
		/// </summary>
		public bool ExcludeNonUserAnnotations
		{
			get
			{
				return (this.CosAction.GetKeyValueAsInt("/Flags", 0) & 0x400) == 0x400;
			}
			set
			{
				int flags = this.CosAction.GetKeyValueAsInt("/Flags", 0);

				if (value)
				{
					flags |= 0x400;
				}
				else
				{
					flags = flags & ~0x400;
				}

				this.CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether to embed form fdf information.
		/// </summary>
		public bool EmbedForm
		{
			get
			{
				return (this.CosAction.GetKeyValueAsInt("/Flags", 0) & 0x2000) == 0x2000;
			}
			set
			{
				int flags = this.CosAction.GetKeyValueAsInt("/Flags", 0);

				if (value)
				{
					flags |= 0x2000;
				}
				else
				{
					flags = flags & ~0x2000;
				}

				this.CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
			}
		}
	}
}
