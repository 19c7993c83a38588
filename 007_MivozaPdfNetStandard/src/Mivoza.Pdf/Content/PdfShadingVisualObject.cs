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
