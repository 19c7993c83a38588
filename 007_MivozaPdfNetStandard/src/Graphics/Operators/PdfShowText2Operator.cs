using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	/// <summary>
	/// Shows one or more text strings, allowing individual glyph positioning.
	/// Including spacing between strings.
	/// </summary>
	public class PdfShowText2Operator : PdfContentStreamOperator
	{
		#region Private members
		private PdfCosArray m_text;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfShowText2Operator"/> class.
		/// </summary>
		public PdfShowText2Operator()
			: base(PdfContentStreamOperatorType.ShowText2)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfShowText2Operator"/> class.
		/// </summary>
		/// <param name="text">Array containing strings and numbers.</param>
		public PdfShowText2Operator(PdfCosArray text)
			: base(PdfContentStreamOperatorType.ShowText2)
		{
			m_text = text;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets array containing strings and numbers.
		/// </summary>
		public PdfCosArray Text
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
				stream.WriteByte((byte)'[');
				for (int i = 0; i < m_text.Length; i++)
				{
					if (m_text[i].Type == PdfCosObjectType.Number)
					{
						PluginSite.WriteReals(stream, new double[] { (m_text[i] as PdfCosNumber).Value });
					}
					else if (m_text[i].Type == PdfCosObjectType.String)
					{
						var bs = m_text[i] as PdfCosString;
						var bvalue = (bs.BinaryValue != null) ? bs.BinaryValue : ProjectTable.EncodeTextString(bs.Value);
						bs.WriteLiteralString(stream, bvalue);
					}
				}

				stream.WriteByte((byte)']');
				base.WriteOperator(stream);
			}
		}
	}
}
