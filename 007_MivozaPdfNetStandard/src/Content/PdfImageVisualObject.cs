using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Annotations;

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
