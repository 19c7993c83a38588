using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents appearance options for a set of PDF Bates numbers.
	/// </summary>
	public class PdfBatesNumberAppearance
	{
		/// <summary>
		/// Initializes an instance of the PdfBatesNumberAppearance class.
		/// </summary>
		public PdfBatesNumberAppearance()
		{
			// Defaults make a new appearance usable at once: 8-point Helvetica, a brush built from
			// a default PdfRgbColor, and the point (0,0).
			mFont = new PdfStandardFont(PdfStandardFontFace.Helvetica, 8);
			mBrush = new PdfBrush(new PdfRgbColor());
			mLocation = new PdfPoint(0,0);
		}

		private Mivoza.Pdf.Graphics.PdfFont mFont;
		/// <summary>
		/// Gets or sets the Bates number font.
		/// </summary>
		public Mivoza.Pdf.Graphics.PdfFont Font
		{
			get
			{
				return mFont;
			}
			set
			{
				// Null is rejected, so Font never returns null once constructed.
				if(value == null)
				{
					throw new System.ArgumentNullException("Font");
				}
				mFont = value;
			}
		}

		private Mivoza.Pdf.Graphics.PdfBrush mBrush;
		/// <summary>
		/// Gets or sets the Bates number brush.
		/// </summary>
		public Mivoza.Pdf.Graphics.PdfBrush Brush
		{
			get
			{
				return mBrush;
			}
			set
			{
				// Same rule as Font: Brush is never null.
				if(value == null)
				{
					throw new System.ArgumentNullException("Brush");
				}
				mBrush = value;
			}
		}

		private Mivoza.Pdf.Graphics.PdfPoint mLocation;
		/// <summary>
		/// Gets or sets the Bates number location.
		/// </summary>
		public Mivoza.Pdf.Graphics.PdfPoint Location
		{
			get
			{
				return mLocation;
			}
			set
			{
				// Same rule as Font: Location is never null.
				if(value == null)
				{
					throw new System.ArgumentNullException("Location");
				}
				mLocation = value;
			}
		}

		/// <summary>
		/// Not set in the constructor, so both alignments start at their enum's zero value.
		/// </summary>
		private Mivoza.Pdf.Graphics.PdfStringHorizontalAlign mHorizontalAlign;
		/// <summary>
		/// Gets or sets the Bates number horizontal alignment.
		/// </summary>
		public Mivoza.Pdf.Graphics.PdfStringHorizontalAlign HorizontalAlign
		{
			get
			{
				return mHorizontalAlign;
			}
			set
			{
				mHorizontalAlign = value;
			}
		}

		private Mivoza.Pdf.Graphics.PdfStringVerticalAlign mVerticalAlign;
		/// <summary>
		/// Gets or sets the Bates number vertical alignment.
		/// </summary>
		public Mivoza.Pdf.Graphics.PdfStringVerticalAlign VerticalAlign
		{
			get
			{
				return mVerticalAlign;
			}
			set
			{
				mVerticalAlign = value;
			}
		}
	}
}
