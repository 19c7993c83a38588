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
			embeddedFiles.File = embeddedFile;

			fileSpecification = new NetStandard.ComponentContext();
			fileSpecification.LoadWindow = embeddedFiles;

			this.RelationshipToOwner = PdfFileAttachmentRelationship.Unspecified;
			embeddedName = new PdfCosString();
			DateTime now = DateTime.Now;
			this.CreationDate = now;
			this.ModifyDate = now;
		}

		internal PdfDocumentFileAttachment(PdfCosDictionary fileSpecDictionary)
		{
			this.embeddedName = new PdfCosString();
			this.fileSpecification = new NetStandard.ComponentContext(fileSpecDictionary);
		}

		/// <summary>
		/// Creates new instance of the <see cref="PdfDocumentFileAttachment"/>class and initializes it with the specified data.
		/// </summary>
		/// <param name="fileData">Attachment data.</param>
		public PdfDocumentFileAttachment(byte[] fileData) : this ()
		{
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
				string relationshipName = fileSpecification.EditStore.FreeView("/AFRelationship", "/" + "Unspecified");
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
				fileSpecification.EditStore["/AFRelationship"] = new PdfCosName("/"+value.ToString());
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
					if (fileSpecification.LoadWindow != null)
					{
						if (fileSpecification.LoadWindow.File != null)
						{
							data = fileSpecification.LoadWindow.File.Data;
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
				
				if (fileSpecification.LoadWindow == null)
					fileSpecification.LoadWindow = new NetStandard.EmbeddedFilesDictionary();
				
				if (fileSpecification.LoadWindow.File == null)
					fileSpecification.LoadWindow.File = new NetStandard.EmbeddedFileStream();
				
				fileSpecification.LoadWindow.File.Data = value;
				fileSpecification.LoadWindow.File.CreationDate = DateTime.Now;
				fileSpecification.LoadWindow.File.ModifyDate = DateTime.Now;
			}
		}

		/// <summary>
		/// Gets attachment file name without path.
		/// </summary>
		public string FileName
		{
			get { return fileSpecification.BatchBuildAction; }
			set
			{
				if (value != this.FileName)
				{
					fileSpecification.BatchBuildAction = value;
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
					if (fileSpecification.LoadWindow != null)
					{
						if (fileSpecification.LoadWindow.File != null)
						{
							mimeType = fileSpecification.LoadWindow.File.MimeType;
						}
					}
				}
				
				return mimeType;
			}
			set
			{
				if (fileSpecification == null)
					fileSpecification = new NetStandard.ComponentContext();
				
				if (fileSpecification.LoadWindow == null)
					fileSpecification.LoadWindow = new NetStandard.EmbeddedFilesDictionary();
				
				if (fileSpecification.LoadWindow.File == null)
					fileSpecification.LoadWindow.File = new NetStandard.EmbeddedFileStream();
				
				fileSpecification.LoadWindow.File.MimeType = value;
				fileSpecification.LoadWindow.File.ModifyDate = DateTime.Now;
			}
		}

		/// <summary>
		/// Gets or sets a description of an attached file.
		/// </summary>
		public string Description
		{
			get { return fileSpecification.ExtractAddin; }
			set
			{
				fileSpecification.ExtractAddin = value;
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
				DateTime date = DateTime.MinValue;
				if (fileSpecification != null)
				{
					if (fileSpecification.LoadWindow != null)
					{
						if (fileSpecification.LoadWindow.File != null)
						{
							date = fileSpecification.LoadWindow.File.CreationDate;
						}
					}
				}
				return date;
			}
			set
			{
				if (fileSpecification == null)
					fileSpecification = new NetStandard.ComponentContext();
				
				if (fileSpecification.LoadWindow == null)
					fileSpecification.LoadWindow = new NetStandard.EmbeddedFilesDictionary();
				
				if (fileSpecification.LoadWindow.File == null)
					fileSpecification.LoadWindow.File = new NetStandard.EmbeddedFileStream();
				
				fileSpecification.LoadWindow.File.CreationDate = value;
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
					if (fileSpecification.LoadWindow != null)
					{
						if (fileSpecification.LoadWindow.File != null)
						{
							date = fileSpecification.LoadWindow.File.ModifyDate;
						}
					}
				}
				
				return date;
			}
			set
			{
				if (fileSpecification == null)
					fileSpecification = new NetStandard.ComponentContext();
				
				if (fileSpecification.LoadWindow == null)
					fileSpecification.LoadWindow = new NetStandard.EmbeddedFilesDictionary();
				
				if (fileSpecification.LoadWindow.File == null)
					fileSpecification.LoadWindow.File = new NetStandard.EmbeddedFileStream();
				
				fileSpecification.LoadWindow.File.ModifyDate = value;
			}
		}
	}
}
