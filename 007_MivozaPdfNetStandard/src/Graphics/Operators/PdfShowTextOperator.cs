using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	/// <summary>
	/// Shows a text string.
	/// </summary>
	public class PdfShowTextOperator : PdfContentStreamOperator
	{
		#region Private members
		private PdfCosString m_text;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfShowTextOperator"/> class.
		/// </summary>
		public PdfShowTextOperator() : base( PdfContentStreamOperatorType.ShowText )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfShowTextOperator"/> class.
		/// </summary>
		/// <param name="text">Text string.</param>
		public PdfShowTextOperator( PdfCosString text ) : base( PdfContentStreamOperatorType.ShowText )
		{
			this.m_text = text;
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
				return this.m_text;
			}

			set
			{
				this.m_text = value;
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
