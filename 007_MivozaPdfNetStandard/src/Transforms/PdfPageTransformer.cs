/*
 * Holds a non-null page. ApplyTransform sets that page as the transform's context and then runs
 * the transform over it.
 */
using System;

namespace Mivoza.Pdf.Transforms
{
	public class PdfPageTransformer
	{
		public PdfPageTransformer(PdfPage page)
		{
			if (page == null)
			{
				throw new ArgumentNullException("page");
			}
			this.page = page;
		}

		private PdfPage page;

		public void ApplyTransform(PdfPageTransform pageTransform)
		{
			pageTransform.Context = this.page;
			pageTransform.TransformContent();
		}
	}
}
