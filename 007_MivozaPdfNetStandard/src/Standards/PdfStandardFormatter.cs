namespace Mivoza.Pdf.Standards
{
	/// <summary>
	/// Base class from whose concrete classes implement the formatting logic specific to a PDF standard. 
	/// </summary>
	public abstract class PdfStandardFormatter
	{
		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		protected PdfStandardFormatter()
		{
		}

		/// <summary>
		/// Applies a standard-specific formatting to the document information dictionary. 
		/// </summary>
		/// <param name="document">Content to be written to PDF file.</param>
		/// <param name="updateMetadata">Additional formatting option.</param>
		internal virtual void Verify(PdfFixedDocument document, bool updateMetadata)
		{
		}
		
		/// <summary>
		/// Applies standard-specific formatting to the document catalog. 
		/// </summary>
		/// <param name="document">Content to be written to PDF file.</param>
		internal virtual void Format(PdfFixedDocument document)
		{
		}
	}
}
