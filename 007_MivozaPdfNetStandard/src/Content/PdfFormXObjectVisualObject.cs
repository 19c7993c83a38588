using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Annotations;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents PDF XObjet visual object
	/// </summary>
	public class PdfFormXObjectVisualObject : PdfVisualObject
	{
		string propertyID;
		double propertyWidth;
		double propertyHeight;
		PdfVisualObjectCollection propertyVisualObjects;
		PdfPoint[] propertyCorners;
		PdfGroupXObject propertyGroup;

		internal PdfFormXObjectVisualObject()
		{
			type = PdfVisualObjectType.FormXObject;
		}

		/// <summary>
		/// Gets the XObject ID.
		/// </summary>		
		public string FormXObjectID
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
		/// Gets the XObject width.
		/// </summary>		
		public double Width
		{
			get
			{
				return propertyWidth;
			}
			internal set
			{
				propertyWidth = value;
			}
		}

		/// <summary>
		/// Gets the XObject height.
		/// </summary>		
		public double Height
		{
			get
			{
				return propertyHeight;
			}
			internal set
			{
				propertyHeight = value;
			}
		}

		/// <summary>
		/// Gets the visual objects collection.
		/// </summary>		
		public PdfVisualObjectCollection VisualObjects
		{
			get
			{
				return propertyVisualObjects;
			}
			internal set
			{
				propertyVisualObjects = value;
			}
		}

		/// <summary>
		/// Gets the form XObject corners.
		/// </summary>		
		public PdfPoint[] FormXObjectCorners
		{
			get
			{
				return propertyCorners;
			}
			internal set
			{
				propertyCorners = value;
			}
		}

		/// <summary>
		/// Gets the referenced transparency group XObject.
		/// </summary>		
		public PdfGroupXObject TransparencyGroup
		{
			get
			{
				return propertyGroup;
			}
			internal set
			{
				propertyGroup = value;
			}
		}
	}
}
