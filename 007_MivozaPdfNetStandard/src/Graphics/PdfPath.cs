/*
 * Builds a PDF path as a stream of path operators written through ActionSet, and tracks the state
 * those operators imply. That state is the current point, the start of the current subpath, and a
 * reflected control point that the smooth Bezier methods use as their first control. Every drawing
 * method also widens a running bounding box from the points it emits, control points included.
 * Relative methods add their offsets to the current point, so that point must stay accurate for
 * them to land correctly.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.NetStandard;
using System;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a PDF path.
	/// </summary>
	public class PdfPath
	{

		#region Fields

		/// <summary>
		/// Extremes seen so far; top holds the smallest y and bottom the largest.
		/// </summary>
		double m_left;
		double m_top;
		double m_right;
		double m_bottom;
		PdfBlockStream m_stream;
		PdfPoint m_lastPoint;
		PdfPoint m_beginPoint;
		/// <summary>
		/// The last curve's final control point reflected through its end point, or null after a
		/// move or a line.
		/// </summary>
		PdfPoint m_controlPoint2;

		#endregion

		#region Ctors

		/// <summary>
		/// Construct a 'PdfPath' instance.
		/// </summary>
		public PdfPath()
		{
			m_stream = new PdfBlockStream();
			m_lastPoint = new PdfPoint();
			m_beginPoint = new PdfPoint();
			m_controlPoint2 = null;
			// These sentinels let the first point set all four extremes; until a point is added,
			// the box built from them is not a real extent.
			m_left = m_top = double.MaxValue;
			m_right = m_bottom = double.MinValue;
		}

		#endregion

		#region Properties

		internal PdfBlockStream Stream
		{
			get
			{
				return m_stream;
			}
		}

		internal PdfPoint CurrentPoint
		{
			get
			{
				return m_lastPoint;
			}
		}

		internal PdfVisualRectangle BoundingBox
		{
			get
			{
				// Width and height are right - left and bottom - top; e.g. the points (2, 3) and
				// (8, 10) give a box at (2, 3) of size 6 by 7.
				return new PdfVisualRectangle(m_left, m_top, m_right- m_left, m_bottom - m_top);
			}
		}

		#endregion

		#region Methods

		private void UpdateBoundingBox(double x, double y)
		{
			if (x < m_left)
			{
				m_left = x;
			}

			if (y < m_top)
			{
				m_top = y;
			}

			if (x > m_right)
			{
				m_right = x;
			}

			if (y > m_bottom)
			{
				m_bottom = y;
			}
		}

		/// <summary>
		/// Begins a new subpath at (x, y).
		/// </summary>
		public void StartSubpath(double x, double y)
		{
			m_lastPoint.X = x;
			m_lastPoint.Y = y;
			m_beginPoint.X = x;
			m_beginPoint.Y = y;
			ActionSet.MoveTo(m_stream, x, y);
			m_controlPoint2 = null;
			UpdateBoundingBox(x, y);
		}

		internal void StartRelativeSubpath(double dx, double dy)
		{
			// Offsets are from the current point; e.g. current (10, 10) with dx 5 and dy -2 starts
			// the subpath at (15, 8), which CloseSubpath later returns to.
			m_lastPoint.X += dx;
			m_lastPoint.Y += dy;
			m_beginPoint.X = m_lastPoint.X;
			m_beginPoint.Y = m_lastPoint.Y;
			ActionSet.MoveTo(m_stream, m_lastPoint.X, m_lastPoint.Y);
			m_controlPoint2 = null;
			UpdateBoundingBox(m_lastPoint.X, m_lastPoint.Y);
		}

		/// <summary>
		/// Adds straight line from the current to the specified point.
		/// </summary>
		public void AddLineTo(double x, double y)
		{
			m_lastPoint.X = x;
			m_lastPoint.Y = y;
			ActionSet.LineTo(m_stream, x, y);
			// A straight segment ends any smooth-curve chain, so the next smooth curve uses the
			// current point as its first control.
			m_controlPoint2 = null;
			UpdateBoundingBox(m_lastPoint.X, m_lastPoint.Y);
		}

		internal void AddRelativeLineTo(double dx, double dy)
		{
			m_lastPoint.X += dx;
			m_lastPoint.Y += dy;
			ActionSet.LineTo(m_stream, m_lastPoint.X, m_lastPoint.Y);
			m_controlPoint2 = null;
			UpdateBoundingBox(m_lastPoint.X, m_lastPoint.Y);
		}

		/// <summary>
		/// Adds straight line polyline from the current to the specified points.
		/// </summary>
		public void AddPolyLineTo(PdfPoint[] points)
		{
			if (points == null)
			{
				throw new ArgumentNullException("points", "points cannot be null.");
			}

			// Each point is drawn to from the previous one, the first from the current point; the
			// last point becomes current.
			for (int i = 0; i < points.Length; i++)
			{
				ActionSet.LineTo(m_stream, points[i].X, points[i].Y);
				UpdateBoundingBox(points[i].X, points[i].Y);
			}

			m_lastPoint.X = points[points.Length - 1].X;
			m_lastPoint.Y = points[points.Length - 1].Y;
			m_controlPoint2 = null;
		}

		/// <summary>
		/// Adds straight line polygon from the current to the specified points.
		/// </summary>
		public void AddPolygon(PdfPoint[] points)
		{
			if (points == null || points.Length == 0)
			{
				throw new ArgumentNullException("points", "points cannot be null or empty.");
			}

			// A polygon starts its own subpath at the first point and closes it, so it is not
			// joined to the current point.
			ActionSet.MoveTo(m_stream, points[0].X, points[0].Y);
			UpdateBoundingBox(points[0].X, points[0].Y);

			for (int i = 1; i < points.Length; i++)
			{
				ActionSet.LineTo(m_stream, points[i].X, points[i].Y);
				UpdateBoundingBox(points[i].X, points[i].Y);
			}

			ActionSet.CloseSubpath(m_stream);
			m_lastPoint.X = points[points.Length - 1].X;
			m_lastPoint.Y = points[points.Length - 1].Y;
			m_controlPoint2 = null;
		}

		/// <summary>
		/// Adds rectangle path with specified parameters.
		/// </summary>
		public void AddRectangle(double left, double top, double width, double height)
		{
			// Only the two opposite corners widen the bounding box; the current point and the
			// smooth-curve state are left as they were.
			ActionSet.AddRectangle(m_stream, left, top, width, height, 0);
			UpdateBoundingBox(left, top);
			UpdateBoundingBox(left + width, top + height);
		}

		/// <summary>
		/// Adds round rectangle path with specified parameters.
		/// </summary>
		public void AddRoundRectangle(double left, double top, double width, double height, double ellipseWidth, double ellipseHeight)
		{
			ActionSet.AddRoundRectangleWithYCurves(m_stream, left, top, width, height, ellipseWidth, ellipseHeight, 0);
			UpdateBoundingBox(left, top);
			UpdateBoundingBox(left + width, top + height);
		}

		/// <summary>
		/// Adds Bezier curve to the specified point by given control points.
		/// </summary>
		public void AddBezierTo(double x1, double y1, double x2, double y2, double x3, double y3)
		{
			ActionSet.CurveTo(m_stream, x1, y1, x2, y2, x3, y3);
			m_lastPoint.X = x3;
			m_lastPoint.Y = y3;
			// The stored reflection is end + (end - second control); e.g. control (4, 2) and end
			// (6, 6) give (8, 10) for a following smooth curve.
			m_controlPoint2 = new PdfPoint(x3 + (x3 - x2), y3 + (y3 - y2));
			// All three points widen the box, so it bounds the control polygon and can be larger
			// than the drawn curve.
			UpdateBoundingBox(x1, y1);
			UpdateBoundingBox(x2, y2);
			UpdateBoundingBox(x3, y3);
		}

		internal void AddRelativeBezierTo(double dx1, double dy1, double dx2, double dy2, double dx3, double dy3)
		{
			AddBezierTo(m_lastPoint.X + dx1, m_lastPoint.Y + dy1, m_lastPoint.X + dx2, m_lastPoint.Y + dy2, m_lastPoint.X + dx3, m_lastPoint.Y + dy3);
		}

		internal void AddSmoothBezierTo(double x1, double y1, double x2, double y2)
		{
			// With no preceding curve, the first control point is the current point itself.
			if (m_controlPoint2 != null)
			{
				ActionSet.CurveTo(m_stream, m_controlPoint2.X, m_controlPoint2.Y, x1, y1, x2, y2);
				UpdateBoundingBox(m_controlPoint2.X, m_controlPoint2.Y);
			}
			else
			{
				ActionSet.CurveTo(m_stream, m_lastPoint.X, m_lastPoint.Y, x1, y1, x2, y2);
				UpdateBoundingBox(m_lastPoint.X, m_lastPoint.Y);
			}

			UpdateBoundingBox(x1, y1);
			UpdateBoundingBox(x2, y2);
			m_lastPoint.X = x2;
			m_lastPoint.Y = y2;
			// The new reflection runs from this curve's second control (x1, y1) through its end
			// (x2, y2).
			m_controlPoint2 = new PdfPoint(x2 + (x2 - x1), y2 + (y2 - y1));
		}

		internal void AddRelativeSmoothBezierTo(double dx1, double dy1, double dx2, double dy2)
		{
			AddSmoothBezierTo(m_lastPoint.X + dx1, m_lastPoint.Y + dy1, m_lastPoint.X + dx2, m_lastPoint.Y + dy2);
		}

		internal void AddQuadraticBezierTo(double x1, double y1, double x2, double y2)
		{
			// A quadratic from P0 via Q to P2 is written as a cubic with controls at 2/3 Q + 1/3
			// P0 and 2/3 Q + 1/3 P2; e.g. from (0, 0) via (3, 6) to (6, 0) gives (2, 4) and (4,
			// 4).
			double cpx1 = ((x1 * 2) / 3.0) + (m_lastPoint.X * 1.0 / 3.0);
			double cpy1 = ((y1 * 2) / 3.0) + (m_lastPoint.Y * 1.0 / 3.0);
			double cpx2 = ((x1 * 2) / 3.0) + (x2 * 1.0 / 3.0);
			double cpy2 = ((y1 * 2) / 3.0) + (y2 * 1.0 / 3.0);
			ActionSet.CurveTo(m_stream, cpx1, cpy1, cpx2, cpy2, x2, y2);
			m_lastPoint.X = x2;
			m_lastPoint.Y = y2;
			UpdateBoundingBox(cpx1, cpy1);
			UpdateBoundingBox(cpx2, cpy2);
			UpdateBoundingBox(x2, y2);
			// The reflection uses the quadratic control (x1, y1), not the cubic ones, so a smooth
			// quadratic that follows mirrors it.
			m_controlPoint2 = new PdfPoint(x2 + (x2 - x1), y2 + (y2 - y1));
		}

		internal void AddRelativeQuadraticBezierTo(double dx1, double dy1, double dx2, double dy2)
		{
			AddQuadraticBezierTo(m_lastPoint.X + dx1, m_lastPoint.Y + dy1, m_lastPoint.X + dx2, m_lastPoint.Y + dy2);
		}

		internal void AddSmoothQuadraticBezierTo(double x, double y)
		{
			// The stored reflection serves as the new quadratic control. Without one, the control
			// is the current point, which puts the first cubic control on the start point.
			if (m_controlPoint2 != null)
			{
				AddQuadraticBezierTo(m_controlPoint2.X, m_controlPoint2.Y, x, y);
			}
			else
			{
				AddQuadraticBezierTo(m_lastPoint.X, m_lastPoint.Y, x, y);
			}
		}

		internal void AddRelativeSmoothQuadraticBezierTo(double dx, double dy)
		{
			AddSmoothQuadraticBezierTo(m_lastPoint.X + dx, m_lastPoint.Y + dy);
		}

		/// <summary>
		/// Adds series of Bezier curves by given points.
		/// </summary>
		public void AddPolyBezierTo(PdfPoint[] points)
		{
			if (points == null)
			{
				throw new ArgumentNullException("points", "points cannot be null.");
			}

			if (points.Length < 3)
			{
				throw new ArgumentException("points array must have at least 3 elements.", "points");
			}

			// Points are read in triples of first control, second control and end, so six points
			// make two curves, each starting where the previous one ended.
			for (int i = 0; i < points.Length; i += 3)
			{
				AddBezierTo(points[i].X, points[i].Y, points[i + 1].X, points[i + 1].Y, points[i + 2].X, points[i + 2].Y);
			}
		}

		/// <summary>
		/// Adds ellipse path with specified parameters.
		/// </summary>
		public void AddEllipse(double left, double top, double width, double height)
		{
			ActionSet.AddEllipse(m_stream, left, top, width, height, 0);
			UpdateBoundingBox(left, top);
			UpdateBoundingBox(left + width, top + height);
		}

		/// <summary>
		/// Closes current subpath.
		/// </summary>
		public void CloseSubpath()
		{
			// The current point goes back to where the subpath began, matching the close operator.
			m_lastPoint.X = m_beginPoint.X;
			m_lastPoint.Y = m_beginPoint.Y;
			ActionSet.CloseSubpath(m_stream);
		}

		#endregion

	}
}
