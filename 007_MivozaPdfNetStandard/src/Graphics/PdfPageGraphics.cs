/*
 * Adds page-specific content-stream handling to the base drawing surface. Two extra streams are
 * kept: the begin stream, which SetClipBox refills with a graphics-state save and a clip built for
 * the page rotation, and the end stream, written once with the matching restore. Reset and
 * Compress swap the current content stream inside the page's Contents array, and the
 * optional-content methods register a group in the page and document resources before writing
 * marked-content operators into the current stream.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	public class PdfPageGraphics : PdfGraphics
	{
		internal PdfPageGraphics(PdfPage pdfPage) : base(pdfPage)
		{
			this.gsStream = new PdfCosStream();
			this.gsStream.InternalStream = new PdfBlockStream();
			this.gsStream.ListConnection = true;
			// The end stream holds only the Q that restores the state saved by the q in the begin
			// stream.
			this.qStream = new PdfCosStream();
			this.qStream.InternalStream = new PdfBlockStream();
			this.qStream.ListConnection = true;
			this.qStream.InternalStream.SupportBatchWrite(" Q\n");
		}

		internal PdfCosStream BeginStream
		{
			get
			{
				return this.gsStream;
			}
			set
			{
				this.gsStream = value;
			}
		}

		internal PdfCosStream EndStream
		{
			get
			{
				return this.qStream;
			}
			set
			{
				this.qStream = value;
			}
		}

		/// <summary>
		/// Empties the begin stream first, so repeated calls replace the previous clip instead of
		/// stacking saves; the q written here is balanced by the end stream's Q.
		/// </summary>
		internal void SetClipBox(PdfStandardRectangle clipBox)
		{
			this.gsStream.InternalStream.Position = 0L;
			this.gsStream.InternalStream.SetLength(0L);
			this.gsStream.InternalStream.SupportBatchWrite(" q\n");
			int rotation = (this.graphicsContainer as PdfPage).Rotation;
			PdfContentStreamExtensions.BuildClip(this.gsStream.InternalStream, clipBox.LLX, clipBox.LLY, clipBox.URX, clipBox.URY, rotation);
		}

		/// <summary>
		/// Expects Contents to be an array; all existing content streams are dropped and a single
		/// fresh empty stream becomes both its only entry and the current stream.
		/// </summary>
		internal override void Reset()
		{
			(this.graphicsContainer as PdfPage).GenerateDisk = false;
			(this.graphicsContainer as PdfPage).SetGraphicsPosition(PdfPageGraphicsPosition.UnderExistingPageContent);
			(this.graphicsContainer as PdfPage).Graphics = null;
			PdfCosArray pdfCosArray = this.graphicsContainer.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
			pdfCosArray.Clear();
			this.ContentStream = new PdfCosStream();
			this.ContentStream.InternalStream = new PdfBlockStream();
			this.ContentStream.ListConnection = true;
			pdfCosArray.Add(this.ContentStream);
		}

		/// <summary>
		/// Sets the FlateDecode filter and encodes the current stream, then inserts a new empty
		/// stream right after it in Contents, so later drawing goes to an uncompressed stream and
		/// the compressed one gets no more writes.
		/// </summary>
		public void Compress()
		{
			this.ContentStream[PdfNames.Filter] = PdfNames.FlateDecode;
			this.ContentStream.InternalStream = LineType.FlateEncode(this.ContentStream.InternalStream);
			PdfCosArray pdfCosArray = this.graphicsContainer.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
			int index = pdfCosArray.IndexOf(this.ContentStream);
			this.ContentStream = new PdfCosStream();
			this.ContentStream.InternalStream = new PdfBlockStream();
			this.ContentStream.ListConnection = true;
			pdfCosArray.Insert(index + 1, this.ContentStream);
		}

		/// <summary>
		/// The page must belong to a document. Missing Resources and Properties dictionaries are
		/// created, and the group is stored under its marked-content name so the operator can refer
		/// to it. It joins the page's list only if absent, with InitializationMode on around that
		/// add. Each call needs a matching EndOptionalContentGroup.
		/// </summary>
		public void BeginOptionalContentGroup(PdfOptionalContentGroup ocg)
		{
			PdfPage pdfPage = this.graphicsContainer as PdfPage;
			bool flag = pdfPage.Document == null;
			if (flag)
			{
				throw new InvalidOperationException("The page must be included in a document before creating optional content.");
			}
			PdfCosDictionary pdfCosDictionary = this.graphicsContainer.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			bool flag2 = pdfCosDictionary == null;
			if (flag2)
			{
				pdfCosDictionary = new PdfCosDictionary();
				this.graphicsContainer.ContentStreamContainer[PdfNames.Resources] = pdfCosDictionary;
			}
			PdfCosDictionary pdfCosDictionary2 = pdfCosDictionary[PdfNames.Properties] as PdfCosDictionary;
			bool flag3 = pdfCosDictionary2 == null;
			if (flag3)
			{
				pdfCosDictionary2 = new PdfCosDictionary();
				pdfCosDictionary[PdfNames.Properties] = pdfCosDictionary2;
			}
			pdfCosDictionary2[ocg.MarkedContent] = ocg.CosObject;
			pdfPage.Document.OptionalContentProperties.OptionalContentGroups.Add(ocg);
			bool flag4 = pdfPage.OptionalContentGroups.IndexOf(ocg) == -1;
			if (flag4)
			{
				pdfPage.OptionalContentGroups.InitializationMode = true;
				pdfPage.OptionalContentGroups.Add(ocg);
				pdfPage.OptionalContentGroups.InitializationMode = false;
			}
			ActionSet.BeginOptionalContent(this.ContentStream.InternalStream, ocg.MarkedContent);
		}

		/// <summary>
		/// Closes the most recently opened marked-content section in the current stream.
		/// </summary>
		public void EndOptionalContentGroup()
		{
			ActionSet.EndMarkedContent(this.ContentStream.InternalStream);
		}

		private PdfCosStream gsStream;

		private PdfCosStream qStream;
	}
}
