namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents the separation color.
	/// </summary>
    public class PdfSeparationColor : PdfColor
	{
		#region Private fields Region

		private double tint = 1;

		#endregion

		#region Public constructors Region

		public PdfSeparationColor(PdfSeparationColorSpace colorSpace) : base(colorSpace)
		{

		}
		#endregion

		#region Public properties Region

		/// <summary>
		/// Gets or sets the tint value of the color.
		/// </summary>
		public double Tint
		{
			get
			{
				return tint;
			}
			set
			{
				tint = value;
				if (tint < 0)
				{
					tint = 0;
				}
				if (tint > 1)
				{
					tint = 1;
				}
			}
		}

		#endregion

		#region Public methods Region

		/// <summary>
		/// Determines whether the specified Object is equal to the current PdfSeparationColor instance.
		/// </summary>
		/// <param name="obj">The Object to compare with the current PdfSeparationColor instance.</param>
		/// <returns>true if the specified Object is equal to the current PdfSeparationColor instance; otherwise false.</returns>
		public override bool Equals(object obj)
		{
			PdfSeparationColor c = obj as PdfSeparationColor;
			if (c == null)
			{
				return false;
			}
			if (ColorSpace != c.ColorSpace)
			{
				return false;
			}

			return c.Tint == Tint;
		}

		/// <summary>
		/// Returns the hash code for the current PdfSeparationColor instance.
		/// </summary>
		/// <returns>Hash code for the current PdfSeparationColor instance.</returns>
		public override int GetHashCode()
		{
			return tint.GetHashCode();
		}

		/// <summary>
		/// Copys the current color.
		/// </summary>
		/// <returns>Copy of the current color.</returns>
		public override PdfColor Copy()
		{
			return new PdfSeparationColor(ColorSpace as PdfSeparationColorSpace)
			{
				Tint = this.Tint
			};
		}

		#endregion

		#region Internal methods Region

		internal override int CopyComponents(double[] col, int offset)
		{
			col[offset] = tint;
			return 1;
		}

		#endregion
	}
}
