using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Annotations;
using System.Collections.Generic;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents collection of PdfVisualObject objects that can be accessed by index
	/// </summary>
	public class PdfVisualObjectCollection : System.Collections.ObjectModel.ReadOnlyCollection<PdfVisualObject>
	{
		internal PdfVisualObjectCollection(IList<PdfVisualObject> list) : base(list)
		{

		}
	}
}
