using System;
using System.IO;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Annotations;
using System.Text;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represent PDF Path visual object
	/// </summary>
	public class PdfPathVisualObject : PdfVisualObject
	{
		PdfPathItemCollection pathItems;
		PdfFillMode fillMode;
		PdfPen pen;
		PdfBrush brush;
		bool isClippingPath;

		internal PdfPathVisualObject()
		{

		}

		/// <summary>
		/// Gets the collection of path items.
		/// </summary>	
		public PdfPathItemCollection PathItems
		{
			get
			{
				return pathItems;
			}
			internal set
			{
				pathItems = value;
			}
		}

		/// <summary>
		/// Gets the path fill mode.
		/// </summary>	
		public PdfFillMode FillMode
		{
			get
			{
				return fillMode;
			}
			internal set
			{
				fillMode = value;
			}
		}

		/// <summary>
		/// Gets the path pen.
		/// </summary>	
		public PdfPen Pen
		{
			get
			{
				return pen;
			}
			internal set
			{
				pen = value;
			}
		}

		/// <summary>
		/// Gets the path brush.
		/// </summary>	
		public PdfBrush Brush
		{
			get
			{
				return brush;
			}
			internal set
			{
				brush = value;
			}
		}

		/// <summary>
		/// Gets whether the path is clipping path.
		/// </summary>	
		public bool IsClippingPath
		{
			get
			{
				return isClippingPath;
			}
			internal set
			{
				isClippingPath = value;
			}
		}

		/// <summary>
		/// Returns a System.String that represents the current PdfPathVisualObject content.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < pathItems.Count; i++)
			{
				sb.Append(pathItems[i].ToString() + "\r\n");
			}

			return sb.ToString();
		}

		internal string ToContentString()
		{
			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < pathItems.Count; i++)
			{
				sb.Append(pathItems[i].ToContentString() + "\r\n");
			}

			return sb.ToString();
		}
	}
}
