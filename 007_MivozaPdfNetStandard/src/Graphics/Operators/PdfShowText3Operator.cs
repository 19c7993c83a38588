using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	/// <summary>
	/// Moves to the next line and shows a text string.
	/// This operator shall have the same effect as
	/// the code 'T* (string) Tj'.
	/// </summary>
	public class PdfShowText3Operator : PdfContentStreamOperator
	{
		#region Private members
		private PdfCosString m_text;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfShowText3Operator"/> class.
		/// </summary>
		public PdfShowText3Operator()
			: base(PdfContentStreamOperatorType.ShowText3)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfShowText3Operator"/> class.
		/// </summary>
		/// <param name="text">Text string.</param>
		public PdfShowText3Operator(PdfCosString text)
			: base(PdfContentStreamOperatorType.ShowText3)
		{
			m_text = text;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets text string.
		/// </summary>
		public PdfCosString Text
		{
			get
			{
				return m_text;
			}

			set
			{
				m_text = value;
			}
		}
		#endregion

		/// <summary>
		/// Writes operator to specified stream
		/// </summary>
		/// <param name="stream">Stream to write operator data to.</param>
		internal override void WriteOperator(Stream stream)
		{
			if (m_text != null)
			{
				var bs = m_text;
				var bvalue = (bs.BinaryValue != null) ? bs.BinaryValue : ProjectTable.EncodeTextString(bs.Value);
				bs.WriteLiteralString(stream, bvalue);
				base.WriteOperator(stream);
			}
		}
	}
}
