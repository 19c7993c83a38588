using System;
namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Defines default values that are used when new pages are created.
	/// </summary>
	public class PdfFlowPageDefaults
	{
		double width;
		double height;
		int rotation;
		PdfFlowContentMargins margins;

		/// <summary>
		/// Initializes new instance of <see cref="PdfFlowPageDefaults"/> class.
		/// </summary>
		public PdfFlowPageDefaults() : this(612, 792)
		{

		}

		/// <summary>
		/// Initializes new instance of <see cref="PdfFlowPageDefaults"/> class.
		/// </summary>
		/// <param name="width">Page width.</param>
		/// <param name="height">Page height.</param>
		public PdfFlowPageDefaults(double width, double height)
		{
			// Width and height are stored without checks, so zero or negative values are accepted.
			this.width = width;
			this.height = height;
			rotation = 0;
			// Each instance gets its own margins object, built from the value 36.
			margins = new PdfFlowContentMargins(36);
		}

		/// <summary>
		/// Initializes new instance of <see cref="PdfFlowPageDefaults"/> class.
		/// </summary>
		/// <param name="source">Source.</param>
		public PdfFlowPageDefaults(PdfFlowPageDefaults source)
		{
			// Fields are read directly; rotation needs no check because the source already holds
			// 0, 90, 180 or 270.
			width = source.width;
			height = source.height;
			rotation = source.rotation;
			// A new margins object keeps the copy from sharing margins with the source.
			margins = new PdfFlowContentMargins(source.margins);
		}

		/// <summary>
		/// Gets or sets the width of the page.
		/// </summary>
		public double Width
		{
			get { return width; }
			set { width = value; }
		}

		/// <summary>
		/// Gets or sets the height of the page.
		/// </summary>
		public double Height
		{
			get { return height; }
			set { height = value; }
		}

		/// <summary>
		/// Gets or sets the rotation of the page.
		/// </summary>
		public int Rotation
		{
			get { return rotation; }
			set
			{
				// Only the four quarter turns pass; for example 45, -90 or 360 throw.
				if (value != 0 && value != 90 && value != 180 && value != 270)
					throw new ArgumentOutOfRangeException(nameof(Rotation));
				rotation = value;
			}
		}

		/// <summary>
		/// Gets the margins of the page.
		/// </summary>
		public PdfFlowContentMargins Margins
		{
			// There is no setter, so callers change the margins in place.
			get { return margins; }
		}
	}
}
