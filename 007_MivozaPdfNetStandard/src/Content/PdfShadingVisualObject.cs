using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Annotations;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represent PDF shading visual object
	/// </summary>
	public class PdfShadingVisualObject : PdfVisualObject
	{
		string propertyID;
		PdfShading propertyShading;

		internal PdfShadingVisualObject()
		{
			type = PdfVisualObjectType.Shading;
		}

		/// <summary>
		/// Gets the shading ID.
		/// </summary>	
		public string ShadingID
		{
			get
			{
				return propertyID;
			}
			internal set
			{
				propertyID = value;
			}
		}

		/// <summary>
		/// Gets the shading.
		/// </summary>	       
		public PdfShading Shading
		{
			get
			{
				return propertyShading;
			}
			internal set
			{
				propertyShading = value;
			}
		}
	}
}
