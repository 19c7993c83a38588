/*
 * Turns a page dictionary into a Form XObject that carries the page's content, resources and crop
 * area, so the page can be used as a form. The inherited wrapping constructor first binds Graphics
 * to a new empty stream. InitPageContent then replaces that stream's data with the page's content
 * and writes a BBox and a Matrix derived from the crop box and /Rotate. The page's displayed size
 * is stored under custom keys, which the Width and Height overrides read.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Spatial;
using Mivoza.Pdf.NetStandard;

using System;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents the page contents.
	/// </summary>
	public class PdfPageContent : PdfFormXObject
	{

		#region Ctors

		internal PdfPageContent(PdfCosDictionary page) : base(new PdfCosStream())
		{
			// Guid format N gives 32 hex digits without hyphens; upper-cased, it makes a
			// per-instance Name for the form.
			string guid = Guid.NewGuid().ToString("N").ToUpper();
			ContentStreamContainer[PdfNames.Subtype] = PdfNames.Form;
			ContentStreamContainer[PdfNames.Name] = new PdfCosName("/PageContent_" + guid);
			InitPageContent(page);
		}

		private void InitPageContent(PdfCosDictionary page)
		{
			PdfCosArray contents = null;
			// Contents may be one stream or an array of streams. A single stream is wrapped in a
			// one-element array and a missing entry becomes an empty array, so the code below
			// handles one list.
			PdfCosStream stream = page[PdfNames.Contents] as PdfCosStream;

			if (stream == null)
			{
				contents = page[PdfNames.Contents] as PdfCosArray;

				if (contents == null)
				{
					contents = new PdfCosArray();
				}
			}
			else
			{
				contents = new PdfCosArray();
				contents.Add(stream);
			}

			PdfCosArray mediaBox = page[PdfNames.MediaBox] as PdfCosArray;
			PdfCosArray cropBox = page[PdfNames.CropBox] as PdfCosArray;

			// Without a CropBox the MediaBox is used; one of the two must be present, as its four
			// numbers are read below.
			if (cropBox == null)
			{
				cropBox = mediaBox;
			}

			PdfCosStream containerStream = ContentStreamContainer as PdfCosStream;
			containerStream[PdfNames.Type] = PdfNames.XObject;
			containerStream[PdfNames.Subtype] = PdfNames.Form;
			containerStream[PdfNames.BBox] = cropBox;

			// Zero or several streams are joined. Each is decoded and written out, then followed
			// by a space so the last token of one stream cannot run into the first token of the
			// next. The joined bytes are Flate-encoded and the Filter is set to match.
			if (contents.Length != 1)
			{
				containerStream.InternalStream = new PdfBlockStream();

				for (int i = 0; i < contents.Length; i++)
				{
					stream = contents[i] as PdfCosStream;
					stream.DecodedStream.WriteTo(containerStream.InternalStream);
					containerStream.InternalStream.WriteByte((byte)' ');
				}

				containerStream.InternalStream = LineType.FlateEncode(containerStream.InternalStream);
				containerStream[PdfNames.Filter] = PdfNames.FlateDecode;
			}
			else
			{
				// A single stream is taken without decoding, so its own Filter must travel with
				// its encoded data.
				containerStream.InternalStream = (contents[0] as PdfCosStream).InternalStream;
				containerStream[PdfNames.Filter] = (contents[0] as PdfCosStream)[PdfNames.Filter];
			}

			// The page's Resources dictionary is used as is, so names in the content resolve
			// against the same resources.
			PdfCosDictionary resources = page[PdfNames.Resources] as PdfCosDictionary;

			if (resources != null)
			{
				containerStream[PdfNames.Resources] = resources;
			}

			double pageOriginalLeft = cropBox.GetElementAsNumber(0);
			double pageOriginalBottom = cropBox.GetElementAsNumber(1);
			double pageOriginalRight = cropBox.GetElementAsNumber(2);
			double pageOriginalTop = cropBox.GetElementAsNumber(3);
			double[] newBBox = new double[4];
			double[] newMatrix = null;
			newBBox[0] = pageOriginalLeft;
			newBBox[1] = pageOriginalBottom;
			newBBox[2] = pageOriginalRight;
			newBBox[3] = pageOriginalTop;

			int pageRotation = page.GetKeyValueAsInt("/Rotate", 0);
			// Folds any angle into 0..359; e.g. -90 gives ((-90 % 360) + 360) % 360 = 270, and 450
			// gives 90.
			pageRotation = ((pageRotation % 360) + 360) % 360;

			// Each case maps the crop box to a box at the origin in the displayed orientation and
			// records the displayed size. E.g. crop [0 0 612 792] at rotation 90 stores width 792,
			// height 612 and matrix [0 -1 1 0 0 612], which sends (612, 0) to (0, 0) and (0, 792)
			// to (792, 612).
			switch (pageRotation)
			{
				case 90:
					containerStream["/XFSPDF:SourceWidth"] = new PdfCosNumber(Math.Abs(pageOriginalTop - pageOriginalBottom));
					containerStream["/XFSPDF:SourceHeight"] = new PdfCosNumber(Math.Abs(pageOriginalRight - pageOriginalLeft));
					newMatrix = new double[] { 0, -1, 1, 0, -pageOriginalBottom, pageOriginalRight };
					break;
				case 180:
					containerStream["/XFSPDF:SourceWidth"] = new PdfCosNumber(Math.Abs(pageOriginalRight - pageOriginalLeft));
					containerStream["/XFSPDF:SourceHeight"] = new PdfCosNumber(Math.Abs(pageOriginalTop - pageOriginalBottom));
					newMatrix = new double[] { -1, 0, 0, -1, pageOriginalRight, pageOriginalTop };
					break;
				case 270:
				case -90:
					containerStream["/XFSPDF:SourceWidth"] = new PdfCosNumber(Math.Abs(pageOriginalTop - pageOriginalBottom));
					containerStream["/XFSPDF:SourceHeight"] = new PdfCosNumber(Math.Abs(pageOriginalRight - pageOriginalLeft));
					newMatrix = new double[] { 0, 1, -1, 0, pageOriginalTop, -pageOriginalLeft };
					break;
				case 0:
					containerStream["/XFSPDF:SourceWidth"] = new PdfCosNumber(Math.Abs(pageOriginalRight - pageOriginalLeft));
					containerStream["/XFSPDF:SourceHeight"] = new PdfCosNumber(Math.Abs(pageOriginalTop - pageOriginalBottom));
					// An unrotated page is only shifted, moving the crop box's lower-left corner
					// to the origin.
					newMatrix = new double[] { 1, 0, 0, 1, -pageOriginalLeft, -pageOriginalBottom };
					break;
			}

			// BBox keeps the crop box values in a new array; the Matrix, not the BBox, carries the
			// rotation.
			containerStream[PdfNames.BBox] = new PdfCosArray(newBBox);
			containerStream[PdfNames.Matrix] = new PdfCosArray(newMatrix);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Obtains 'PdfFormXObject' width.
		/// </summary>
		public override double Width
		{
			get
			{
				// Returns the displayed width stored by InitPageContent, or 0 if the key is
				// absent. The BBox width would give the other side for 90 and 270 rotations.
				return contentStreamContainer.GetKeyValueAsNumber("/XFSPDF:SourceWidth", 0);
			}
		}


		/// <summary>
		/// Obtains 'PdfFormXObject' height.
		/// </summary>
		public override double Height
		{
			get
			{
				return contentStreamContainer.GetKeyValueAsNumber("/XFSPDF:SourceHeight", 0);
			}
		}

		#endregion
	}
}
