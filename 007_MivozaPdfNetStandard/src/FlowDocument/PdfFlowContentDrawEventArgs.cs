using System;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Provides data for PdfFlowElement Draw event.
	/// </summary>
	public class PdfFlowContentDrawEventArgs : EventArgs
	{
		/// <summary>
		/// Handlers can read the page and the content but never replace them.
		/// </summary>
		private PdfPage page;
		private PdfFlowContent content;
		private PdfVisualRectangle contentBounds;
		private PdfVisualRectangle contentInnerBounds;
		private PdfVisualRectangle contentOuterBounds;

		/// <summary>
		/// Only the page and the content are fixed here. The three bounds are filled in later
		/// through the internal setters, and until then each keeps its field's default value.
		/// </summary>
		internal PdfFlowContentDrawEventArgs(PdfPage page, PdfFlowContent content)
		{
			this.page = page;
			this.content = content;
		}

		/// <summary>
		/// Gets the page of the PdfFlowElement being drawn on.
		/// </summary>
		public PdfPage Page => page;

		/// <summary>
		/// Gets PdfFlowContent object which drawing procedure is invoked.
		/// </summary>
		public PdfFlowContent Content => content;

		/// <summary>
		/// Gets the content bounds.
		/// Content bounds is the smallest rectangle  that bounds the element along with outer margins.
		/// </summary>
		public PdfVisualRectangle ContentBounds { get => contentBounds; internal set => contentBounds = value; }

		/// <summary>
		/// Gets the content inner bounds.
		/// Content inner bounds is the smallest rectangle  that bounds the element along with outer margins.
		/// </summary>
		public PdfVisualRectangle ContentInnerBounds { get => contentInnerBounds; internal set => contentInnerBounds = value; }

		/// <summary>
		/// Gets the content outer bounds.
		/// Represents an area inside the outer margins.
		/// </summary>
		public PdfVisualRectangle ContentOuterBounds { get => contentOuterBounds; internal set => contentOuterBounds = value; }

	}

}
