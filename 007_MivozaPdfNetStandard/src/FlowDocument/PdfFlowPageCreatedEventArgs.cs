namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents the arguments the <see cref="PdfFlowDocumentWriter.PageCreated"/> event sends to subscribers.
	/// </summary>
	public class PdfFlowPageCreatedEventArgs : PdfFlowPageEventArgs
	{
		PdfFlowPageDefaults pageDefaults;

		internal PdfFlowPageCreatedEventArgs(PdfPage page, PdfFlowPageDefaults pageDefaults) : base(page)
		{ 
			// Stored by reference, so a subscriber changing these defaults changes the caller's
			// object.
			this.pageDefaults = pageDefaults;
		}

		/// <summary>
		/// Gets the applying page default values.
		/// </summary>
		public PdfFlowPageDefaults PageDefaults
		{
			get { return pageDefaults; }
		}
	}
}
