/*
 * Holds a text rendering mode as an int and writes it as a single integer operand before the base
 * output.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetTextRenderingOperator : PdfContentStreamOperator
	{
		private int textRendering;

		public int TextRendering
		{
			get
			{
				int result = textRendering;
				return result;
			}
			set
			{
				PdfSetTextRenderingOperator pdfSetTextRenderingOperator = this;
				int num;
				// The setter clamps to 0..7: 9 becomes 7, -2 becomes 0 and 3 is kept.
				if (value >= 0)
				{
					num = ((value <= 7) ? value : 7);
				}
				else
				{
					num = 0;
				}
				pdfSetTextRenderingOperator.textRendering = num;
			}
		}

		public PdfSetTextRenderingOperator()
			: base(PdfContentStreamOperatorType.SetTextRendering)
		{
		}

		public PdfSetTextRenderingOperator(int textRendering)
			: base(PdfContentStreamOperatorType.SetTextRendering)
		{
			this.textRendering = textRendering;
		}

		internal override void WriteOperator(Stream stream)
		{
			// The int is widened to long to fit the array type that WriteIntegers takes.
			PluginSite.WriteIntegers(stream, new long[1] { textRendering });
			base.WriteOperator(stream);
		}
	}
}
