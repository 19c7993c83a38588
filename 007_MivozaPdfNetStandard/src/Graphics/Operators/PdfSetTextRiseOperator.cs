/*
 * Holds a text rise value, exposed through the TextRendering property, and writes it as one real
 * before the base output.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetTextRiseOperator : PdfContentStreamOperator
	{
		private double textRise;

		public double TextRendering
		{
			get
			{
				double result = textRise;
				return result;
			}
			set
			{
				// Any value, including negatives, is stored as given.
				textRise = value;
			}
		}

		public PdfSetTextRiseOperator()
			: base(PdfContentStreamOperatorType.SetTextRise)
		{
		}

		public PdfSetTextRiseOperator(double textRise)
			: base(PdfContentStreamOperatorType.SetTextRise)
		{
			this.textRise = textRise;
		}

		internal override void WriteOperator(Stream stream)
		{
			PluginSite.WriteReals(stream, new double[1] { textRise });
			base.WriteOperator(stream);
		}
	}
}
