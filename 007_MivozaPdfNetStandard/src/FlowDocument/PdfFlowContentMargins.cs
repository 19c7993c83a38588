using System;

namespace Mivoza.Pdf.FlowDocument
{

	/// <summary>
	/// Margins for flow content.
	/// </summary>
	public class PdfFlowContentMargins
	{
		/// <summary>
		/// No range check is made anywhere, so negative, NaN or infinite widths are stored and
		/// returned unchanged.
		/// </summary>
		private double left;
		private double right;
		private double top;
		private double bottom;

		/// <summary>
		/// Initializes a new instance of the PdfFlowContentMargins class.
		/// </summary>
		public PdfFlowContentMargins()
			: this(0)
		{

		}

		/// <summary>
		/// Initializes a new instance of the PdfFlowContentMargins class using the specified margin width.
		/// </summary>
		/// <param name="margins">Margins for flow content using points as the unit of measurement.</param>
		public PdfFlowContentMargins(double margins)
			: this(margins, margins, margins, margins)
		{

		}

		/// <summary>
		/// Initializes a new instance of the PdfFlowContentMargins class using the specified width for the left, right, top, and bottom margins.
		/// </summary>
		/// <param name="left">Width for the left margin using points as the unit of measurement.</param>
		/// <param name="right">Width for the right margin using points as the unit of measurement.</param>
		/// <param name="top">Width for the top margin using points as the unit of measurement.</param>
		/// <param name="bottom">Width for the bottom margin using points as the unit of measurement.</param>
		public PdfFlowContentMargins(double left, double right, double top, double bottom)
		{
			// Both shorter constructors end here. The parameterless one passes 0 for every side,
			// and new PdfFlowContentMargins(10) stores 10 points on each side. Note that the
			// argument order is left, right, top, bottom.
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		/// <summary>
		/// Initializes a new instance of the PdfFlowContentMargins class based on an existing PdfFlowContentMargins.
		/// </summary>
		/// <param name="margins">The existing PdfFlowContentMargins.</param>
		public PdfFlowContentMargins(PdfFlowContentMargins margins)
		{
			// Only this copy constructor rejects its argument. The numeric constructors accept any
			// double.
			if (margins == null)
			{
				throw new ArgumentNullException("margins");
			}
			// The four doubles are copied by value, so later changes to either instance never
			// affect the other.
			left = margins.left;
			right = margins.right;
			top = margins.top;
			bottom = margins.bottom;
		}

		/// <summary>
		/// Gets or sets the left margin width using points as the unit of measurement.
		/// </summary>
		public double Left { get => left; set => left = value; }
		/// <summary>
		/// Gets or sets the right margin width using points as the unit of measurement.
		/// </summary>
		public double Right { get => right; set => right = value; }

		/// <summary>
		/// Gets or sets the top margin width using points as the unit of measurement.
		/// </summary>
		public double Top { get => top; set => top = value; }

		/// <summary>
		/// Gets or sets the bottom margin width using points as the unit of measurement.
		/// </summary>
		public double Bottom { get => bottom; set => bottom = value; }
	}


}
