using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Annotations;
using System.Collections.Generic;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents collection of PdfPathItem objects that can be accessed by index
	/// </summary>
	public class PdfPathItemCollection : System.Collections.ObjectModel.ReadOnlyCollection<PdfPathItem>
	{
		internal PdfPathItemCollection(IList<PdfPathItem> list) : base(list)
		{

		}
	}
}
