using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	/// <summary>
	/// Sets the word spacing.
	/// </summary>
	public class PdfSetWordSpacingOperator : PdfContentStreamOperator
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfSetWordSpacingOperator"/> class.
		/// </summary>
		public PdfSetWordSpacingOperator()
			: base(PdfContentStreamOperatorType.SetWordSpacing)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfSetWordSpacingOperator"/> class.
		/// </summary>
		/// <param name="wordSpacing">word spacing</param>
		public PdfSetWordSpacingOperator(double wordSpacing)
			: base(PdfContentStreamOperatorType.SetWordSpacing)
		{
			WordSpacing = wordSpacing;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets word spacing.
		/// </summary>
		public double WordSpacing { get; set; }
		#endregion

		/// <summary>
		/// Writes operator to specified stream
		/// </summary>
		/// <param name="stream">Stream to write operator data to.</param>
		internal override void WriteOperator(Stream stream)
		{
			PluginSite.WriteReals(stream, new double[] { WordSpacing });
			base.WriteOperator(stream);
		}
	}
}
