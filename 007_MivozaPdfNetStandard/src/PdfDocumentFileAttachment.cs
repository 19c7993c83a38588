/*
 * Gives a public view of one attachment over a file specification dictionary. That dictionary
 * holds an embedded-files dictionary whose /F stream carries the bytes. Readers walk this chain
 * and return null or DateTime.MinValue if any link is missing; setters create the missing links
 * first and then write. embeddedName holds the key under which an owning collection lists the
 * attachment in its name array.
 */
using System;
using System.IO;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Specifies relationship between attachment and PDF document.
	/// </summary>
	public class PdfDocumentFileAttachment
	{
		private NetStandard.ComponentContext fileSpecification;
		private PdfCosString embeddedName;

		/// <summary>
		/// Creates new instance of the <see cref="PdfDocumentFileAttachment"/>class.
		/// </summary>
		public PdfDocumentFileAttachment()
		{
			NetStandard.EmbeddedFileStream embeddedFile = new NetStandard.EmbeddedFileStream();
			NetStandard.EmbeddedFilesDictionary embeddedFiles = new NetStandard.EmbeddedFilesDictionary();
			// The stream is linked into the dictionary before the dictionary is handed to the
			// specification, so the full chain exists before any property below is set.
			embeddedFiles.File = embeddedFile;

			fileSpecification = new NetStandard.ComponentContext();
			fileSpecification.EmbeddedFiles = embeddedFiles;

			this.RelationshipToOwner = PdfFileAttachmentRelationship.Unspecified;
			// Starts empty so the collection generates a name when the attachment is added, unless
			// FileName is set first.
			embeddedName = new PdfCosString();
			DateTime now = DateTime.Now;
			// Creation and modification share one timestamp, so a fresh attachment shows equal
			// dates.
			this.CreationDate = now;
			this.ModifyDate = now;
		}

		internal PdfDocumentFileAttachment(PdfCosDictionary fileSpecDictionary)
		{
			this.embeddedName = new PdfCosString();
			// Wraps a dictionary read from an existing document without writing any entries.
			// EmbeddedName is assigned afterwards by the collection.
			this.fileSpecification = new NetStandard.ComponentContext(fileSpecDictionary);
		}

		/// <summary>
		/// Creates new instance of the <see cref="PdfDocumentFileAttachment"/>class and initializes it with the specified data.
		/// </summary>
		/// <param name="fileData">Attachment data.</param>
		public PdfDocumentFileAttachment(byte[] fileData) : this ()
		{
			// Chaining to the parameterless constructor builds the chain first. A null fileData
			// throws ArgumentNullException from Payload.
			this.Payload = fileData;
		}

		internal NetStandard.ComponentContext FileSpecification
		{
			get { return this.fileSpecification; }
			set { this.fileSpecification = value; }
		}

		internal PdfCosString EmbeddedName
		{
			get { return this.embeddedName; }
			set { this.embeddedName = value; }
		}

		/// <summary>
		/// Gets or sets relationship to the owner of this instance of <see cref="PdfDocument"/> class.
		/// </summary>
		public PdfFileAttachmentRelationship RelationshipToOwner
		{
			get
			{
				PdfFileAttachmentRelationship relationship = PdfFileAttachmentRelationship.Unspecified;
				// A missing /AFRelationship counts as "/Unspecified", and any name other than the
				// four checked below also maps to Unspecified.
				string relationshipName = fileSpecification.Dictionary.GetKeyValueAsString("/AFRelationship", "/" + "Unspecified");
				if (relationshipName == "/" + "Source")
				{
					relationship = PdfFileAttachmentRelationship.Source;
				}
				else if (relationshipName == "/" + "Data")
				{
					relationship = PdfFileAttachmentRelationship.Data;
				}
				else if (relationshipName == "/" + "Alternative")
				{
					relationship = PdfFileAttachmentRelationship.Alternative;
				}
				else if (relationshipName == "/" + "Supplement")
				{
					relationship = PdfFileAttachmentRelationship.Supplement;
				}
				return relationship;
			}
			set
			{
				// Writes the enum member name as a PDF name, so Data becomes /Data.
				fileSpecification.Dictionary["/AFRelationship"] = new PdfCosName("/"+value.ToString());
			}
		}

		/// <summary>
		/// Gets or sets attachment data.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is null.</exception>
		public byte[] Payload
		{
			get
			{
				byte[] data = null;
				
				if (fileSpecification != null)
				{
					if (fileSpecification.EmbeddedFiles != null)
					{
						if (fileSpecification.EmbeddedFiles.File != null)
						{
							data = fileSpecification.EmbeddedFiles.File.Data;
						}
					}
				}
				
				return data;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("Data");
				
				if (fileSpecification == null)
					fileSpecification = new NetStandard.ComponentContext();
				
				if (fileSpecification.EmbeddedFiles == null)
					fileSpecification.EmbeddedFiles = new NetStandard.EmbeddedFilesDictionary();
				
				if (fileSpecification.EmbeddedFiles.File == null)
					fileSpecification.EmbeddedFiles.File = new NetStandard.EmbeddedFileStream();
				
				// Setting Data already stamps ModifyDate. The two lines after it also reset
				// CreationDate, so replacing the payload makes both dates the current time.
				fileSpecification.EmbeddedFiles.File.Data = value;
				fileSpecification.EmbeddedFiles.File.CreationDate = DateTime.Now;
				fileSpecification.EmbeddedFiles.File.ModifyDate = DateTime.Now;
			}
		}

		/// <summary>
		/// Gets attachment file name without path.
		/// </summary>
		public string FileName
		{
			get { return fileSpecification.FileName; }
			set
			{
				// Writes only on change. The same text goes into embeddedName, and its
				// PdfCosString instance is the one a collection inserted into its name array, so
				// the attachment's key there changes too.
				if (value != this.FileName)
				{
					fileSpecification.FileName = value;
					embeddedName.Value = value;
				}
			}
		}

		/// <summary>
		/// Gets a media type (MIME-type) of the attached file.
		/// </summary>
		public string MimeType
		{
			get
			{
				string mimeType = null;
				
				if (fileSpecification != null)
				{
					if (fileSpecification.EmbeddedFiles != null)
					{
						if (fileSpecification.EmbeddedFiles.File != null)
						{
							mimeType = fileSpecification.EmbeddedFiles.File.MimeType;
						}
					}
				}
				
				return mimeType;
			}
			set
			{
				if (fileSpecification == null)
					fileSpecification = new NetStandard.ComponentContext();
				
				if (fileSpecification.EmbeddedFiles == null)
					fileSpecification.EmbeddedFiles = new NetStandard.EmbeddedFilesDictionary();
				
				if (fileSpecification.EmbeddedFiles.File == null)
					fileSpecification.EmbeddedFiles.File = new NetStandard.EmbeddedFileStream();
				
				fileSpecification.EmbeddedFiles.File.MimeType = value;
				// Changing the MIME type counts as a modification of the embedded file.
				fileSpecification.EmbeddedFiles.File.ModifyDate = DateTime.Now;
			}
		}

		/// <summary>
		/// Gets or sets a description of an attached file.
		/// </summary>
		public string Description
		{
			get { return fileSpecification.Description; }
			set
			{
				fileSpecification.Description = value;
				// Goes through this class's ModifyDate setter, which builds the file chain if it
				// is missing.
				this.ModifyDate = DateTime.Now;
			}
		}

		/// <summary>
		/// Gets or sets date and time of the attached file creation.
		/// </summary>
		public DateTime CreationDate
		{
			get
			{
				// MinValue stands for no date, both when the chain is missing and when the stored
				// entry is absent.
				DateTime date = DateTime.MinValue;
				if (fileSpecification != null)
				{
					if (fileSpecification.EmbeddedFiles != null)
					{
						if (fileSpecification.EmbeddedFiles.File != null)
						{
							date = fileSpecification.EmbeddedFiles.File.CreationDate;
						}
					}
				}
				return date;
			}
			set
			{
				if (fileSpecification == null)
					fileSpecification = new NetStandard.ComponentContext();
				
				if (fileSpecification.EmbeddedFiles == null)
					fileSpecification.EmbeddedFiles = new NetStandard.EmbeddedFilesDictionary();
				
				if (fileSpecification.EmbeddedFiles.File == null)
					fileSpecification.EmbeddedFiles.File = new NetStandard.EmbeddedFileStream();
				
				fileSpecification.EmbeddedFiles.File.CreationDate = value;
			}
		}

		/// <summary>
		/// Gets or sets the last modification date of the attached file.
		/// </summary>
		public DateTime ModifyDate
		{
			get
			{
				DateTime date = DateTime.MinValue;
				
				if (fileSpecification != null)
				{
					if (fileSpecification.EmbeddedFiles != null)
					{
						if (fileSpecification.EmbeddedFiles.File != null)
						{
							date = fileSpecification.EmbeddedFiles.File.ModifyDate;
						}
					}
				}
				
				return date;
			}
			set
			{
				if (fileSpecification == null)
					fileSpecification = new NetStandard.ComponentContext();
				
				if (fileSpecification.EmbeddedFiles == null)
					fileSpecification.EmbeddedFiles = new NetStandard.EmbeddedFilesDictionary();
				
				if (fileSpecification.EmbeddedFiles.File == null)
					fileSpecification.EmbeddedFiles.File = new NetStandard.EmbeddedFileStream();
				
				fileSpecification.EmbeddedFiles.File.ModifyDate = value;
			}
		}
	}
}
