/*
 * Holds a text leading value, stored without checks, and writes it as a single real ahead of the
 * base class output.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetTextLeadingOperator : PdfContentStreamOperator
	{
		private double textLeading;

		public double TextLeading
		{
			get
			{
				double result = textLeading;
				return result;
			}
			set
			{
				textLeading = value;
			}
		}

		public PdfSetTextLeadingOperator()
			: base(PdfContentStreamOperatorType.SetTextLeading)
		{
		}

		public PdfSetTextLeadingOperator(double textLeading)
			: base(PdfContentStreamOperatorType.SetTextLeading)
		{
			this.textLeading = textLeading;
		}

		internal override void WriteOperator(Stream stream)
		{
			// A new one-element array is built on each write because WriteReals takes an array of
			// reals.
			PluginSite.WriteReals(stream, new double[1] { textLeading });
			base.WriteOperator(stream);
		}
	}
}
