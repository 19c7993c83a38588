using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	/// <summary>
	/// Appends a Bezier curve to the current path.
	/// The curve shall extend from the current point to the point (x3, y3),
	/// using the current point and (x2, y2) as Bezier control points.
	/// The new current point shall be (x3, y3).
	/// </summary>
	public class PdfVCurveToOperator : PdfContentStreamOperator
	{
		#region Private members
		private double m_x2;
		private double m_y2;
		private double m_x3;
		private double m_y3;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfVCurveToOperator"/> class.
		/// </summary>
		public PdfVCurveToOperator()
			: base(PdfContentStreamOperatorType.VCurveTo)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfVCurveToOperator"/> class.
		/// </summary>
		/// <param name="x2">X coordinate of the second control point.</param>
		/// <param name="y2">Y coordinate of the second control point.</param>
		/// <param name="x3">X coordinate of the final endpoint.</param>
		/// <param name="y3">Y coordinate of the final endpoint.</param>
		public PdfVCurveToOperator(double x2, double y2, double x3, double y3)
			: base(PdfContentStreamOperatorType.VCurveTo)
		{
			m_x2 = x2;
			m_y2 = y2;
			m_x3 = x3;
			m_y3 = y3;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets x coordinate of the second control point.
		/// </summary>
		public double X2
		{
			get
			{
				return m_x2;
			}

			set
			{
				m_x2 = value;
			}
		}

		/// <summary>
		/// Gets or sets y coordinate of the second control point.
		/// </summary>
		public double Y2
		{
			get
			{
				return m_y2;
			}

			set
			{
				m_y2 = value;
			}
		}

		/// <summary>
		/// Gets or sets x coordinate of the final endpoint.
		/// </summary>
		public double X3
		{
			get
			{
				return m_x3;
			}

			set
			{
				m_x3 = value;
			}
		}

		/// <summary>
		/// Gets or sets y coordinate of the final endpoint.
		/// </summary>
		public double Y3
		{
			get
			{
				return m_y3;
			}

			set
			{
				m_y3 = value;
			}
		}
		#endregion

		/// <summary>
		/// Writes operator to specified stream
		/// </summary>
		/// <param name="stream">Stream to write operator data to.</param>
		internal override void WriteOperator(Stream stream)
		{
			PluginSite.WriteReals(stream, new double[] { m_x2, m_y2, m_x3, m_y3 });
			base.WriteOperator(stream);
		}
	}
}
