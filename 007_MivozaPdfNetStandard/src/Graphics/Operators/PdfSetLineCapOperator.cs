/*
 * Carries a PdfLineCap and writes its numeric value as one integer before the base output.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetLineCapOperator : PdfContentStreamOperator
	{
		private PdfLineCap lineCap;

		public PdfLineCap LineCap
		{
			get
			{
				PdfLineCap result = lineCap;
				return result;
			}
			set
			{
				lineCap = value;
			}
		}

		public PdfSetLineCapOperator()
			: base(PdfContentStreamOperatorType.SetLineCap)
		{
		}

		public PdfSetLineCapOperator(PdfLineCap lineCap)
			: base(PdfContentStreamOperatorType.SetLineCap)
		{
			this.lineCap = lineCap;
		}

		internal override void WriteOperator(Stream stream)
		{
			// The enum is cast to long, so the output is the member's underlying number, not its
			// name.
			PluginSite.WriteIntegers(stream, new long[1] { (long)lineCap });
			base.WriteOperator(stream);
		}
	}
}
