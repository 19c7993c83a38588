using Mivoza.Pdf.Core;
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents the RGB color space.
	/// </summary>
    public class PdfRgbColorSpace : PdfColorSpace
	{
		#region Public constructors Region

		/// <summary>
		/// Creates new instance of PdfRgbColorSpace class.
		/// </summary>
		public PdfRgbColorSpace() : base(PdfNames.DeviceRGB)
		{
			type = PdfColorSpaceType.Rgb;
		}

		#endregion

		#region Public methods Region

		/// <summary>
		/// Determines whether the specified Object is equal to the current PdfRgbColorSpace instance.
		/// </summary>
		/// <param name="obj">The Object to compare with the current PdfRgbColorSpace instance.</param>
		/// <returns>true if the specified Object is equal to the current PdfRgbColorSpace instance; otherwise false.</returns>
		public override bool Equals(object obj)
		{
			return obj is PdfRgbColorSpace;
		}

		/// <summary>
		/// Returns the hash code for the current PdfRgbColorSpace instance.
		/// </summary>
		/// <returns>Hash code for the current PdfRgbColorSpace instance.</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#endregion

		#region Internal properties Region

        internal override string Name
        {
            get
            {
                return "/DeviceRGB";
            }
        }

		#endregion

		#region Public properties Region

		/// <summary>
		/// Gets the number of color components in the PdfRgbColorSpace.
		/// </summary>
		public override int ColorComponentCount
		{
			get
			{
				return 3;
			}
		}

		#endregion

		#region Internal methods Region

		internal override PdfColorSpaceType DeviceColorSpaceType
		{
			get
			{
				return PdfColorSpaceType.Rgb;
			}
		}

		/// <summary>
		/// Converts the color values to RGB bytes.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
		{
			rgb[rgbOffset] = (byte)(color[colorOffset] * 255.0 + 0.5);
			rgb[rgbOffset + 1] = (byte)(color[colorOffset + 1] * 255.0 + 0.5);
			rgb[rgbOffset + 2] = (byte)(color[colorOffset + 2] * 255.0 + 0.5);
		}

		internal override void ConvertToDeviceColor(double[] colorValues, int colorOffset, double[] grayValues, int grayOffset)
		{
			grayValues[grayOffset] = colorValues[colorOffset];
			grayValues[grayOffset + 1] = colorValues[colorOffset + 1];
			grayValues[grayOffset + 2] = colorValues[colorOffset + 2];
		}

		internal override PdfColor CreateColor(double[] colorValues)
		{
			if (colorValues == null || colorValues.Length != 3)
			{
				return new PdfRgbColor();
			}
			return new PdfRgbColor((byte)(colorValues[0] * 255.0 + 0.5), (byte)(colorValues[1] * 255.0 + 0.5), (byte)(colorValues[2] * 255.0 + 0.5));
		}

		#endregion
	}
}
