/*
 * Names the colour space used for fills and records it in the resources of the content stream
 * being written once a different colour space object has been assigned. WriteOperator writes the
 * name, byte 32 and the base output first, and only then updates the Resources entry of
 * Context.ContentStreamContainer. That update needs a name, a non-null ColorSpace, a non-null
 * Context and the changed flag.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetFillColorSpaceOperator : PdfContentStreamOperator
	{
		private PdfCosName colorSpaceID;

		/// <summary>
		/// Only the ColorSpace setter changes this flag; the internal constructor assigns
		/// colorSpace directly and leaves it false.
		/// </summary>
		private bool colorSpaceChanged;

		private PdfColorSpace colorSpace;

		public PdfCosName ColorSpaceID
		{
			get
			{
				PdfCosName result = colorSpaceID;
				return result;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("ColorSpaceID");
				}
				colorSpaceID = value;
			}
		}

		public PdfColorSpace ColorSpace
		{
			get
			{
				PdfColorSpace result = colorSpace;
				return result;
			}
			set
			{
				// Assigning the same value twice clears the flag: set A, then set A again, and
				// nothing is registered on write.
				colorSpaceChanged = value != colorSpace;
				colorSpace = value;
			}
		}

		public PdfSetFillColorSpaceOperator()
			: base(PdfContentStreamOperatorType.SetFillColorSpace)
		{
		}

		public PdfSetFillColorSpaceOperator(PdfCosName colorSpaceID)
			: base(PdfContentStreamOperatorType.SetFillColorSpace)
		{
			this.colorSpaceID = colorSpaceID;
		}

		internal PdfSetFillColorSpaceOperator(PdfCosName colorSpaceID, PdfColorSpace colorSpace)
			: this(colorSpaceID)
		{
			this.colorSpace = colorSpace;
		}

		internal override void WriteOperator(Stream stream)
		{
			if (colorSpaceID != null)
			{
				PluginSite.WriteString(stream, colorSpaceID.Value);
				stream.WriteByte((byte)32);
				base.WriteOperator(stream);
				if (colorSpaceChanged && colorSpace != null && base.Context != null)
				{
					PdfCosDictionary pdfCosDictionary = base.Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
					// An entry that is missing or is not a PdfCosDictionary is replaced by a new
					// empty dictionary.
					if (pdfCosDictionary == null)
					{
						pdfCosDictionary = new PdfCosDictionary();
						base.Context.ContentStreamContainer[PdfNames.Resources] = pdfCosDictionary;
					}
					PdfCosDictionary pdfCosDictionary2 = pdfCosDictionary[PdfNames.ColorSpace] as PdfCosDictionary;
					if (pdfCosDictionary2 == null)
					{
						pdfCosDictionary2 = new PdfCosDictionary();
						pdfCosDictionary[PdfNames.ColorSpace] = pdfCosDictionary2;
					}
					pdfCosDictionary2[colorSpaceID] = colorSpace.CosColorSpace;
				}
			}
		}
	}
}
