using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Annotations;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents base class for all the PDF visual objects
	/// </summary>
	public abstract class PdfVisualObject
	{
		protected PdfVisualObjectType type;
		PdfMatrix ctm;
		PdfVisualObjectGraphicsState graphicsState;

		public PdfVisualObject()
		{
		}

		/// <summary>
		/// Gets the visual object type.
		/// </summary>        
		public PdfVisualObjectType Type
		{
			get
			{
				return type;
			}
		}

		/// <summary>
		/// Gets the object current transformation matrix.
		/// </summary>		
		public PdfMatrix CTM
		{
			get
			{
				return ctm;
			}
			internal set
			{
				ctm = value;
			}
		}

		/// <summary>
		/// Gets the current graphics state.
		/// </summary>
		public PdfVisualObjectGraphicsState GraphicsState
		{
			get
			{
				return graphicsState;
			}
			internal set
			{
				graphicsState = value;
			}
		}

	}
}
