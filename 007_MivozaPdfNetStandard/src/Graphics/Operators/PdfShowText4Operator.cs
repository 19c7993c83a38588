using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	/// <summary>
	/// Moves to the next line and shows a text string, using the values of the
	/// character and word spacing parameters. This operator shall have the
	/// same effect as the code
	/// aw Tw ac Tc (string) '
	/// </summary>
	public class PdfShowText4Operator : PdfContentStreamOperator
	{
		#region Private members
		private PdfCosString m_text;
		private double m_wordSpacing;
		private double m_characterSpacing;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfShowText4Operator"/> class.
		/// </summary>
		public PdfShowText4Operator()
			: base(PdfContentStreamOperatorType.ShowText4)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfShowText4Operator"/> class.
		/// </summary>
		/// <param name="text">Text string.</param>
		/// <param name="wordSpacing">Word spacing.</param>
		/// <param name="characterSpacing">Character spacing.</param>
		public PdfShowText4Operator(PdfCosString text, double wordSpacing, double characterSpacing)
			: base(PdfContentStreamOperatorType.ShowText4)
		{
			m_text = text;
			m_characterSpacing = characterSpacing;
			m_wordSpacing = wordSpacing;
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

		/// <summary>
		/// Gets or sets word spacing.
		/// </summary>
		public double WordSpacing
		{
			get
			{
				return m_wordSpacing;
			}

			set
			{
				m_wordSpacing = value;
			}
		}

		/// <summary>
		/// Gets or sets character spacing.
		/// </summary>
		public double CharacterSpacing
		{
			get
			{
				return m_characterSpacing;
			}

			set
			{
				m_characterSpacing = value;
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
				PluginSite.WriteReals(stream, new double[] { m_wordSpacing, m_characterSpacing });

				var bs = m_text;
				var bvalue = (bs.BinaryValue != null) ? bs.BinaryValue : ProjectTable.EncodeTextString(bs.Value);
				bs.WriteLiteralString(stream, bvalue);
				base.WriteOperator(stream);
			}
		}
	}
}
