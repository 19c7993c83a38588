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
using Mivoza.Pdf.Resources;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represent PDF image visual object
	/// </summary>
	public class PdfImageVisualObject : PdfVisualObject
	{
		PdfVisualImage propertyImage;

		internal PdfImageVisualObject(PdfVisualImage image)
		{
			propertyImage = image;
			type = PdfVisualObjectType.Image;
		}

		/// <summary>
		/// Gets the visual image object.
		/// </summary>     
		public PdfVisualImage Image
		{
			get
			{
				return propertyImage;
			}
		}
	}
}
