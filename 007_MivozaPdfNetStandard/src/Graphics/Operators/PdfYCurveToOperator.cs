using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	/// <summary>
	/// Appends a Bezier curve to the current path.
	/// The curve shall extend from the current point to the point (x3, y3),
	/// using (x1, y1) as the Bezier control point. The third control
	/// point is implicitly defined to be (x3, Y3). The new current point shall be (x3, y3).
	/// </summary>
	public class PdfYCurveToOperator : PdfContentStreamOperator
	{
		#region Private members
		private double m_x1;
		private double m_y1;
		private double m_x3;
		private double m_y3;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfYCurveToOperator"/> class.
		/// </summary>
		public PdfYCurveToOperator()
			: base(PdfContentStreamOperatorType.YCurveTo)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfYCurveToOperator"/> class.
		/// </summary>
		/// <param name="x1">X coordinate of the first control point.</param>
		/// <param name="y1">Y coordinate of the first control point.</param>
		/// <param name="x3">X coordinate of the final endpoint.</param>
		/// <param name="y3">Y coordinate of the final endpoint.</param>
		public PdfYCurveToOperator(double x1, double y1, double x3, double y3)
			: base(PdfContentStreamOperatorType.YCurveTo)
		{
			m_x1 = x1;
			m_y1 = y1;
			m_x3 = x3;
			m_y3 = y3;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets x coordinate of the first control point.
		/// </summary>
		public double X1
		{
			get
			{
				return m_x1;
			}

			set
			{
				m_x1 = value;
			}
		}

		/// <summary>
		/// Gets or sets y coordinate of the first control point.
		/// </summary>
		public double Y1
		{
			get
			{
				return m_y1;
			}

			set
			{
				m_y1 = value;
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
			PluginSite.WriteReals(stream, new double[] { m_x1, m_y1, m_x3, m_y3 });
			base.WriteOperator(stream);
		}
	}
}
