using System;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents the arguments the <see cref="PdfFlowDocumentWriter.PageCreated"/> event sends to subscribers.
	/// </summary>
	public class PdfFlowPageEventArgs : EventArgs
	{
		PdfPage page;

		/// <summary>
		/// Internal, so only this assembly creates these; the page cannot be replaced afterwards.
		/// </summary>
		internal PdfFlowPageEventArgs(PdfPage page)
		{
			this.page = page;
		}

		/// <summary>
		/// Gets a page on which is the process currently working.
		/// </summary>
		public PdfPage Page
		{
			get { return page; }
		}
	}
}
