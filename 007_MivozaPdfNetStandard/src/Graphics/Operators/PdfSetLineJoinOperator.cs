/*
 * Carries a PdfLineJoin and writes it as a single integer operand before the base output.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetLineJoinOperator : PdfContentStreamOperator
	{
		private PdfLineJoin lineJoin;

		public PdfLineJoin LineJoin
		{
			get
			{
				PdfLineJoin result = lineJoin;
				return result;
			}
			set
			{
				lineJoin = value;
			}
		}

		public PdfSetLineJoinOperator()
			: base(PdfContentStreamOperatorType.SetLineJoin)
		{
		}

		public PdfSetLineJoinOperator(PdfLineJoin lineJoin)
			: base(PdfContentStreamOperatorType.SetLineJoin)
		{
			this.lineJoin = lineJoin;
		}

		internal override void WriteOperator(Stream stream)
		{
			// Casting to long writes the enum's underlying value; a value outside the declared
			// members is written unchanged.
			PluginSite.WriteIntegers(stream, new long[1] { (long)lineJoin });
			base.WriteOperator(stream);
		}
	}
}
