using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using System;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents a rich media asset, which could be image, audio , video or flash asset embeded in the pdf file.
	/// </summary>
	public class PdfRichMediaAsset
	{
		private ComponentContext assetContext;

		/// <summary>
		/// Creates new instance of the PdfRichMediaAsset.
		/// </summary>
		public PdfRichMediaAsset()
		{
			assetContext = new ComponentContext();
			assetContext.EmbeddedFiles = new EmbeddedFilesDictionary();
			assetContext.EmbeddedFiles.File = new EmbeddedFileStream();
		}

		/// <summary>
		/// Creates new instance of the PdfRichMediaAsset with the supplied data.
		/// </summary>
		/// <param name="assetName">The name of asset, should be unique in the file.</param>
		/// <param name="assetData">Actual data of the asset.</param>
		public PdfRichMediaAsset(string assetName, byte[] assetData) : this()
		{
			AssetName = assetName;
			AssetData = assetData;
		}

		internal PdfRichMediaAsset(string assetName, PdfCosDictionary fileSpecification)
		{
			this.assetContext = new ComponentContext(fileSpecification);
			AssetName = assetName;
		}

		internal ComponentContext FileSpecification
		{
			get
			{
				return assetContext;
			}
			set
			{
				assetContext = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the asset.
		/// </summary>
		public string AssetName
		{
			get
			{
				return assetContext.FileName;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentNullException("AssetName cannot be empty.");
				}

				assetContext.FileName = value;
			}
		}

		/// <summary>
		/// Gets or sets the data of the asset.
		/// </summary>
		public byte[] AssetData
		{
			get
			{
				return assetContext.EmbeddedFiles.File.Data;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}

				assetContext.EmbeddedFiles.File.Data = value;
			}
		}

		/// <summary>
		/// Gets or sets the mime type of the asset.
		/// </summary>
		public string MimeType
		{
			get
			{
				return assetContext.EmbeddedFiles.File.MimeType;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentNullException("MimeType", "MimeType cannot be null or empty.");
				}
				assetContext.EmbeddedFiles.File.MimeType = value;
			}
		}
	}
}
