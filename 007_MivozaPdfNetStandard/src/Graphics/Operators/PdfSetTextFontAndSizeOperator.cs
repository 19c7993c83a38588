/*
 * Selects a font by name and size for text. When a new PdfFont object has been assigned, it also
 * adds that font's dictionary to the Font resources of the content stream being written. The
 * output order is the name, byte 32, the size as a real, then the base output. The resource update
 * runs after that and needs a name, a font, a Context and the fontChanged flag.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetTextFontAndSizeOperator : PdfContentStreamOperator
	{
		private PdfCosName fontID;

		private double fontSize;

		private bool fontChanged;

		private PdfFont font;

		public PdfCosName FontID
		{
			get
			{
				PdfCosName result = fontID;
				return result;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("FontID");
				}
				fontID = value;
			}
		}

		public double FontSize
		{
			get
			{
				double result = fontSize;
				return result;
			}
			set
			{
				fontSize = value;
			}
		}

		public PdfFont Font
		{
			get
			{
				PdfFont result = font;
				return result;
			}
			set
			{
				// Setting a different object raises the flag and setting the current one again
				// clears it; the internal constructor leaves the flag false.
				fontChanged = value != font;
				font = value;
			}
		}

		public PdfSetTextFontAndSizeOperator()
			: base(PdfContentStreamOperatorType.SetTextFontAndSize)
		{
		}

		public PdfSetTextFontAndSizeOperator(PdfCosName fontID, double fontSize)
			: base(PdfContentStreamOperatorType.SetTextFontAndSize)
		{
			this.fontID = fontID;
			this.fontSize = fontSize;
		}

		internal PdfSetTextFontAndSizeOperator(PdfCosName fontID, double fontSize, PdfFont font)
			: this(fontID, fontSize)
		{
			this.font = font;
		}

		internal override void WriteOperator(Stream stream)
		{
			if (fontID != null)
			{
				PluginSite.WriteString(stream, fontID.Value);
				stream.WriteByte((byte)32);
				PluginSite.WriteReals(stream, new double[1] { fontSize });
				base.WriteOperator(stream);
				if (fontChanged && font != null && base.Context != null)
				{
					// Resources and its Font entry are created when they are missing or are not
					// dictionaries. The font dictionary then replaces whatever was stored under
					// fontID.
					PdfCosDictionary pdfCosDictionary = base.Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
					if (pdfCosDictionary == null)
					{
						pdfCosDictionary = new PdfCosDictionary();
						base.Context.ContentStreamContainer[PdfNames.Resources] = pdfCosDictionary;
					}
					PdfCosDictionary pdfCosDictionary2 = pdfCosDictionary[PdfNames.Font] as PdfCosDictionary;
					if (pdfCosDictionary2 == null)
					{
						pdfCosDictionary2 = new PdfCosDictionary();
						pdfCosDictionary[PdfNames.Font] = pdfCosDictionary2;
					}
					pdfCosDictionary2[fontID] = (PdfCosObject)font.FontDictionary;
				}
			}
		}
	}
}
