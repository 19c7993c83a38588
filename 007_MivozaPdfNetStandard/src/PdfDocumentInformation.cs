using System;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Information dictionary of the PDF document.
	/// </summary>
	public class PdfDocumentInformation
	{
		private PdfCosDictionaryContainer infoDictionary;

		/// <summary>
		/// Creates new instance of the PdfDocumentInformation class.
		/// </summary>
		public PdfDocumentInformation() : this(new PdfCosDictionaryContainer())
		{
			this.Creator = "Mivoza.Pdf (http://www.vendor.example)";
			this.Producer = "Mivoza.Pdf (http://www.vendor.example)";
			this.CreationDate = DateTime.Now;
			this.ModifyDate = DateTime.Now;
		}

		internal PdfDocumentInformation(PdfCosDictionaryContainer infoDictionary)
		{
			this.infoDictionary = infoDictionary;
		}

		internal PdfCosDictionaryContainer InfoDictionary
		{
			get { return this.infoDictionary; }
		}

		/// <summary>
		/// Gets the dictionary object that contains the meta-data properties.
		/// </summary>
		public PdfCosDictionary CosDictionary
		{
			get { return this.infoDictionary; }
		}

		/// <summary>
		/// Gets or sets property that represents the document title
		/// </summary>
		public string Title
		{
			get
			{
				return this.infoDictionary.GetKeyValueAsString("/Title", "");
			}
			set
			{
				this.SetStringValue(PdfNames.Title, value);
			}
		}

		/// <summary>
		/// Gets or sets property that represents the document author.
		/// </summary>
		public string Author
		{
			get
			{
				return this.infoDictionary.GetKeyValueAsString("/Author", "");
			}
			set
			{
				this.SetStringValue(PdfNames.Author, value);
			}
		}

		/// <summary>
		/// Gets or sets property that represents the document subject.
		/// </summary>
		public string Subject
		{
			get
			{
				return this.infoDictionary.GetKeyValueAsString("/Subject", "");
			}
			set
			{
				this.SetStringValue(PdfNames.Subject, value);
			}
		}

		/// <summary>
		/// Gets or sets property that represents the document keywords.
		/// </summary>
		public string Keywords
		{
			get
			{
				return infoDictionary.GetKeyValueAsString("/Keywords", "");
			}
			set
			{
				SetStringValue(PdfNames.Keywords, value);
			}
		}

		/// <summary>
		/// Gets or sets property that represents the document creator.
		/// </summary>
		public string Creator
		{
			get
			{
				return this.infoDictionary.GetKeyValueAsString("/Creator", "");
			}
			set
			{
				this.SetStringValue(PdfNames.Creator, value);
			}
		}

		/// <summary>
		/// Gets or sets property that represents the document producer.
		/// </summary>
		public string Producer
		{
			get
			{
				return this.infoDictionary.GetKeyValueAsString("/Producer", "");
			}
			set
			{
				this.SetStringValue(PdfNames.Producer, value);
			}
		}

		/// <summary>
		/// Gets or sets property that represents the document creation date.
		/// </summary>
		public DateTime CreationDate
		{
			get
			{
				string dateText = this.infoDictionary.GetKeyValueAsString("/CreationDate", "");
				if (dateText.Length == 0)
				{
					return DateTime.MinValue;
				}
				else
				{
					return NetStandard.ProjectTable.ParsePdfDate(dateText);
				}
			}
			set
			{
				string dateText = value == DateTime.MinValue ? null : NetStandard.ProjectTable.FormatPdfDate(value);
				this.SetStringValue(PdfNames.CreationDate, dateText);
			}
		}

		/// <summary>
		/// Gets or sets property that represents the document last modify date.
		/// </summary>
		public DateTime ModifyDate
		{
			get
			{
				string dateText = this.infoDictionary.GetKeyValueAsString("/ModDate", "");
				if (dateText.Length == 0)
				{
					return DateTime.MinValue;
				}
				else
				{
					return NetStandard.ProjectTable.ParsePdfDate(dateText);
				}
			}
			set
			{
				string dateText = value == DateTime.MinValue ? null : NetStandard.ProjectTable.FormatPdfDate(value);
				this.SetStringValue(PdfNames.ModDate, dateText);
			}
		}

		private void SetStringValue(PdfCosName key, string value)
		{
			if (value == null)
			{
				this.infoDictionary[key] = null;
			}
			else
			{
				this.infoDictionary[key] = new PdfCosString(value);
			}
		}
	}
}
