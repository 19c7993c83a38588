using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Graphics.FormattedContent
{
	/// <summary>
	/// Represents collection of formatted content blocks.
	/// </summary>
	public class PdfFormattedBlockCollection : Collection<PdfFormattedBlock>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFormattedBlockCollection"/> class.
		/// </summary>
		internal PdfFormattedBlockCollection()
		{
		}				
	}
}
