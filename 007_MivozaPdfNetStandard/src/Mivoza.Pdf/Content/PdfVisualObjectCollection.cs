using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Shading;
using Mivoza.Pdf.Graphics.Color.Space;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Graphics.Colors;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encryption;
using Mivoza.Pdf.Core.Json;
using Mivoza.Pdf.Core.IO;
using Mivoza.Pdf.Core.ColorProfiles;
using Mivoza.Pdf.Annotations;
using System.Collections.Generic;
using Mivoza.Pdf.Resources;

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
