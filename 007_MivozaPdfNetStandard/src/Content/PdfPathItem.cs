/*
 * Holds one segment of a PDF path, its kind plus the points that kind needs, and renders it two
 * ways: as readable text and as the content-stream operator that redraws it. Points are set after
 * construction through the internal setter or deep-copied from another item. Both renderers index
 * into them by the count each kind expects, so they must be assigned before either is called.
 */
using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Annotations;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represent PDF path item
	/// </summary>
	public class PdfPathItem
	{
		PdfPathItemType type;
		PdfPoint[] points;

		internal PdfPathItem(PdfPathItemType type)
		{
			this.type = type;
		}

		/// <summary>
		/// Copies each point into a new PdfPoint, so the copy shares no array or points with the
		/// source; a null source array leaves points null.
		/// </summary>
		internal PdfPathItem(PdfPathItem pathItem)
		{
			type = pathItem.Type;

			if (pathItem.Points != null)
			{
				points = new PdfPoint[pathItem.Points.Length];
				for (int i = 0; i < points.Length; i++)
				{
					points[i] = new PdfPoint(pathItem.Points[i].X, pathItem.Points[i].Y);
				}
			}
		}

		/// <summary>
		/// Gets the path item type.
		/// </summary>	
		public PdfPathItemType Type
		{
			get
			{
				return type;
			}
		}

		/// <summary>
		/// Gets the path item points.
		/// </summary>        
		public PdfPoint[] Points
		{
			get
			{
				return points;
			}
			// The array is stored as given, not copied.
			internal set
			{
				points = value;
			}
		}

		/// <summary>
		/// Returns a System.String that represents the current PdfPathItem content.
		/// </summary>
		public override string ToString()
		{
			string result = null;

			// Each kind reads a fixed number of points: one for MoveTo and LineTo, three for
			// CCurveTo, and two for the rest except CloseSubpath; any unlisted type returns null.
			switch (type)
			{
				case PdfPathItemType.MoveTo:
					result = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Move to X: {0:0.######} Y: {1:0.######}", points[0].X,
						points[0].Y);
					break;
				case PdfPathItemType.LineTo:
					result = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Line to X: {0:0.######} Y: {1:0.######}", points[0].X,
						points[0].Y);
					break;
				case PdfPathItemType.Rectangle:
					// Width and height are the difference between the two stored corners.
					result = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Rectangle to X: {0:0.######} Y: {1:0.######} W: {2:0.######} H: {3:0.######}",
						points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y);
					break;
				case PdfPathItemType.CCurveTo:
					result = string.Format(System.Globalization.CultureInfo.InvariantCulture,
						"Curve to X1: {0:0.######} Y1: {1:0.######} X2: {2:0.######} Y2: {3:0.######} X3: {4:0.######} Y3: {5:0.######}",
						points[0].X, points[0].Y, points[1].X, points[1].Y, points[2].X, points[2].Y);
					break;
				case PdfPathItemType.VCurveTo:
					result = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Curve to X2: {0:0.######} Y2: {1:0.######} X3: {2:0.######} Y3: {3:0.######}",
						points[0].X, points[0].Y, points[1].X, points[1].Y);
					break;
				case PdfPathItemType.YCurveTo:
					result = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Curve to X1: {0:0.######} Y1: {1:0.######} X3: {2:0.######} Y3: {3:0.######}",
						points[0].X, points[0].Y, points[1].X, points[1].Y);
					break;
				case PdfPathItemType.CloseSubpath:
					result = "Close subpath";
					break;
			}

			return result;
		}

		internal string ToContentString()
		{
			string result = null;

			// The 0.###### format with invariant culture writes at most six decimals with a '.'
			// separator and no trailing zeros, so 12.5000001 becomes 12.5.
			switch (type)
			{
				case PdfPathItemType.MoveTo:
					result = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} m", points[0].X, points[0].Y);
					break;
				case PdfPathItemType.LineTo:
					result = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} l", points[0].X, points[0].Y);
					break;
				case PdfPathItemType.Rectangle:
					// The re operator takes x, y, width, height, so corners (10,20) and (60,50)
					// give "10 20 50 30 re".
					result = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} re",
						points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y);
					break;
				case PdfPathItemType.CCurveTo:
					result = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} {4:0.######} {5:0.######} c",
						points[0].X, points[0].Y, points[1].X, points[1].Y, points[2].X, points[2].Y);
					break;
				// v takes the second control point and end point; the current point serves as the
				// first control point.
				case PdfPathItemType.VCurveTo:
					result = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} v",
						 points[0].X, points[0].Y, points[1].X, points[1].Y);
					break;
				// y takes the first control point and end point; the end point doubles as the
				// second control point.
				case PdfPathItemType.YCurveTo:
					result = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} y",
						points[0].X, points[0].Y, points[1].X, points[1].Y);
					break;
				case PdfPathItemType.CloseSubpath:
					result = "h";
					break;
			}

			return result;
		}

	}
}
