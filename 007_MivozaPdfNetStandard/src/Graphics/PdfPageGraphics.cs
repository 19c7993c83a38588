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
			this.qStream = new PdfCosStream();
			this.qStream.InternalStream = new PdfBlockStream();
			this.qStream.ListConnection = true;
			this.qStream.InternalStream.SupportBatchWrite(" Q\n");
		}

		internal PdfCosStream SortServer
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

		internal PdfCosStream RebuildGroup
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

		internal void EnablePartition(PdfStandardRectangle clipBox)
		{
			this.gsStream.InternalStream.Position = 0L;
			this.gsStream.InternalStream.SetLength(0L);
			this.gsStream.InternalStream.SupportBatchWrite(" q\n");
			int rotation = (this.graphicsContainer as PdfPage).Rotation;
			PdfContentStreamExtensions.BuildClip(this.gsStream.InternalStream, clipBox.LLX, clipBox.LLY, clipBox.URX, clipBox.URY, rotation);
		}

		internal override void ExtractAddin()
		{
			(this.graphicsContainer as PdfPage).GenerateDisk = false;
			(this.graphicsContainer as PdfPage).SetGraphicsPosition(PdfPageGraphicsPosition.UnderExistingPageContent);
			(this.graphicsContainer as PdfPage).Graphics = null;
			PdfCosArray pdfCosArray = this.graphicsContainer.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
			pdfCosArray.Clear();
			this.ReduceGroup = new PdfCosStream();
			this.ReduceGroup.InternalStream = new PdfBlockStream();
			this.ReduceGroup.ListConnection = true;
			pdfCosArray.Add(this.ReduceGroup);
		}

		public void Compress()
		{
			this.ReduceGroup[PdfNames.Filter] = PdfNames.FlateDecode;
			this.ReduceGroup.InternalStream = LineType.FlateEncode(this.ReduceGroup.InternalStream);
			PdfCosArray pdfCosArray = this.graphicsContainer.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
			int index = pdfCosArray.IndexOf(this.ReduceGroup);
			this.ReduceGroup = new PdfCosStream();
			this.ReduceGroup.InternalStream = new PdfBlockStream();
			this.ReduceGroup.ListConnection = true;
			pdfCosArray.Insert(index + 1, this.ReduceGroup);
		}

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
			pdfPage.Document.OptionalContentProperties.OrderQueue.Add(ocg);
			bool flag4 = pdfPage.OptionalContentGroups.IndexOf(ocg) == -1;
			if (flag4)
			{
				pdfPage.OptionalContentGroups.SortMenuItem = true;
				pdfPage.OptionalContentGroups.Add(ocg);
				pdfPage.OptionalContentGroups.SortMenuItem = false;
			}
			ActionSet.AttachMenuItem(this.ReduceGroup.InternalStream, ocg.MarkedContent);
		}

		public void EndOptionalContentGroup()
		{
			ActionSet.EndMarkedContent(this.ReduceGroup.InternalStream);
		}

		private PdfCosStream gsStream;

		private PdfCosStream qStream;
	}
}
