using System;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Transforms
{
	/// <summary>
	/// Provides data for replacing an image used in a page.
	/// </summary>
	public class PdfReplaceImageEventArgs : EventArgs
	{
		private PdfVisualImage oldImage;
		private PdfCosName oldImageID;
		private bool onImage;
		private PdfImage newImage;
		private PdfCosName newImageID;

		internal PdfReplaceImageEventArgs(PdfVisualImage oldImage, PdfCosName oldImageID)
		{
			this.oldImage = oldImage;
			this.oldImageID = oldImageID;
			this.newImageID = oldImageID;
			this.onImage = false;
		}

		/// <summary>
		/// Gets image used in page's content stream.
		/// </summary>
		public PdfVisualImage OldImage
		{
			get { return this.oldImage; }
		}

		/// <summary>
		/// Gets name of image used in page's content stream.
		/// </summary>
		public PdfCosName OldImageID
		{
			get { return this.oldImageID; }
		}

		internal bool ImageChanged
		{
			get { return this.onImage; }
			set { this.onImage = value; }
		}

		/// <summary>
		/// Gets or sets new image which will be used on output page.
		/// </summary>
		public PdfImage NewImage
		{
			get { return newImage; }
			set 
			{ 
				this.newImage = value;
				this.onImage = true;
			}
		}

		/// <summary>
		/// Gets or sets resources name of new image used in page.
		/// </summary>
		public PdfCosName NewImageID
		{
			get { return newImageID; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("NewImageID");
				}
				this.newImageID = value;
				this.onImage = true;
			}
		}
	}
}
