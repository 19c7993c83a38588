using System;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents the RGB color.
	/// </summary>
	public class PdfRgbColor : PdfColor
	{
		#region Private fields Region

		/// <summary>
		/// Red.
		/// </summary>
		private byte red;

		/// <summary>
		/// Green.
		/// </summary>
		private byte green;

		/// <summary>
		/// Blue.
		/// </summary>
		private byte blue;

		#endregion

		#region Public constructors Region

		/// <summary>
		/// Creates new instance of PdfRgbColor class.
		/// </summary>
		public PdfRgbColor() : base(new PdfRgbColorSpace())
		{

		}

		/// <summary>
		/// Creates new instance of PdfRgbColor class with specified red, green and blue values.
		/// </summary>
		/// <param name="r">Red value of the new instance.</param>
		/// <param name="g">Green value of the new instance.</param>
		/// <param name="b">Blue value of the new instance.</param>
		public PdfRgbColor(byte r, byte g, byte b) : this()
		{
			this.red = r;
			this.green = g;
			this.blue = b;
		}

		#endregion

		#region Public properties Region

		/// <summary>
		/// Gets or sets the red value.
		/// </summary>
		public byte R
		{
			get
			{
				return red;
			}
			set
			{
				red = value;
			}
		}

		/// <summary>
		/// Gets or sets the green value.
		/// </summary>
		public byte G
		{
			get
			{
				return green;
			}
			set
			{
				green = value;
			}
		}

		/// <summary>
		/// Gets or sets the blue value.
		/// </summary>
		public byte B
		{
			get
			{
				return blue;
			}
			set
			{
				blue = value;
			}
		}

		#endregion

		#region Public methods Region

		/// <summary>
		/// Determines whether the specified Object is equal to the current PdfRgbColor instance.
		/// </summary>
		/// <param name="obj">The Object to compare with the current PdfRgbColor instance.</param>
		/// <returns>true if the specified Object is equal to the current PdfRgbColor instance; otherwise false.</returns>
		public override bool Equals(object obj)
		{
			PdfRgbColor c = obj as PdfRgbColor;
			if (c == null)
			{
				return false;
			}
			return c.R == red && c.G == green && c.B == blue;
		}

		/// <summary>
		/// Returns the hash code for the current PdfRgbColor instance.
		/// </summary>
		/// <returns>Hash code for the current PdfRgbColor instance.</returns>
		public override int GetHashCode()
		{
			return (red << 16 + green << 8 + blue).GetHashCode();
		}

		/// <summary>
		/// Copys the current color.
		/// </summary>
		/// <returns>Copy of the current color.</returns>
		public override PdfColor Copy()
		{
			return new PdfRgbColor(this.red, this.green, this.blue);
		}

		/// <summary>
		/// Converts the current PdfColor to PdfRgbColor instance.
		/// </summary>
		public override PdfRgbColor ToRgbColor()
		{
			return this;
		}

		#endregion

		#region Internal methods Region

		internal override int CopyComponents(double[] col, int offset)
		{
			col[offset] = red / 255.0;
			col[offset + 1] = green / 255.0;
			col[offset + 2] = blue / 255.0;
			return 3;
		}

		#endregion

		#region RGB Presets Region

		/// <summary>
		/// Gets the PDF Color value for AliceBlue color.
		/// </summary>
		public static PdfRgbColor AliceBlue
		{
			get
			{
				return new PdfRgbColor(240, 248, 255); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for AntiqueWhite color.
		/// </summary>
		public static PdfRgbColor AntiqueWhite
		{
			get
			{
				return new PdfRgbColor(250, 235, 215); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Aqua color.
		/// </summary>
		public static PdfRgbColor Aqua
		{
			get
			{
				return new PdfRgbColor(0, 255, 255); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Aquamarine color.
		/// </summary>
		public static PdfRgbColor Aquamarine
		{
			get
			{
				return new PdfRgbColor(127, 255, 212); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Azure color.
		/// </summary>
		public static PdfRgbColor Azure
		{
			get
			{
				return new PdfRgbColor(240, 255, 255); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Beige color.
		/// </summary>
		public static PdfRgbColor Beige
		{
			get
			{
				return new PdfRgbColor(245, 245, 220); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Bisque color.
		/// </summary>
		public static PdfRgbColor Bisque
		{
			get
			{
				return new PdfRgbColor(255, 228, 196); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Black color.
		/// </summary>
		public static PdfRgbColor Black
		{
			get
			{
				return new PdfRgbColor(0, 0, 0); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for BlanchedAlmond color.
		/// </summary>
		public static PdfRgbColor BlanchedAlmond
		{
			get
			{
				return new PdfRgbColor(255, 235, 205); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Blue color.
		/// </summary>
		public static PdfRgbColor Blue
		{
			get
			{
				return new PdfRgbColor(0, 0, 255); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for BlueViolet color.
		/// </summary>
		public static PdfRgbColor BlueViolet
		{
			get
			{
				return new PdfRgbColor(138, 43, 226); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Brown color.
		/// </summary>
		public static PdfRgbColor Brown
		{
			get
			{
				return new PdfRgbColor(165, 42, 42); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for BurlyWood color.
		/// </summary>
		public static PdfRgbColor BurlyWood
		{
			get
			{
				return new PdfRgbColor(222, 184, 135); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for CadetBlue color.
		/// </summary>
		public static PdfRgbColor CadetBlue
		{
			get
			{
				return new PdfRgbColor(95, 158, 160); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Chartreuse color.
		/// </summary>
		public static PdfRgbColor Chartreuse
		{
			get
			{
				return new PdfRgbColor(127, 255, 0); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Chocolate color.
		/// </summary>
		public static PdfRgbColor Chocolate
		{
			get
			{
				return new PdfRgbColor(210, 105, 30); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Coral color.
		/// </summary>
		public static PdfRgbColor Coral
		{
			get
			{
				return new PdfRgbColor(255, 127, 80); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for CornflowerBlue color.
		/// </summary>
		public static PdfRgbColor CornflowerBlue
		{
			get
			{
				return new PdfRgbColor(100, 149, 237); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Cornsilk color.
		/// </summary>
		public static PdfRgbColor Cornsilk
		{
			get
			{
				return new PdfRgbColor(255, 248, 220); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Crimson color.
		/// </summary>
		public static PdfRgbColor Crimson
		{
			get
			{
				return new PdfRgbColor(220, 20, 60); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Cyan color.
		/// </summary>
		public static PdfRgbColor Cyan
		{
			get
			{
				return new PdfRgbColor(0, 255, 255); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DarkBlue color.
		/// </summary>
		public static PdfRgbColor DarkBlue
		{
			get
			{
				return new PdfRgbColor(0, 0, 139); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DarkCyan color.
		/// </summary>
		public static PdfRgbColor DarkCyan
		{
			get
			{
				return new PdfRgbColor(0, 139, 139); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DarkGoldenrod color.
		/// </summary>
		public static PdfRgbColor DarkGoldenrod
		{
			get
			{
				return new PdfRgbColor(184, 134, 11); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DarkGray color.
		/// </summary>
		public static PdfRgbColor DarkGray
		{
			get
			{
				return new PdfRgbColor(169, 169, 169); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DarkGreen color.
		/// </summary>
		public static PdfRgbColor DarkGreen
		{
			get
			{
				return new PdfRgbColor(0, 100, 0); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DarkKhaki color.
		/// </summary>
		public static PdfRgbColor DarkKhaki
		{
			get
			{
				return new PdfRgbColor(189, 183, 107); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DarkMagenta color.
		/// </summary>
		public static PdfRgbColor DarkMagenta
		{
			get
			{
				return new PdfRgbColor(139, 0, 139); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DarkOliveGreen color.
		/// </summary>
		public static PdfRgbColor DarkOliveGreen
		{
			get
			{
				return new PdfRgbColor(85, 107, 47); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DarkOrange color.
		/// </summary>
		public static PdfRgbColor DarkOrange
		{
			get
			{
				return new PdfRgbColor(255, 140, 0); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DarkOrchid color.
		/// </summary>
		public static PdfRgbColor DarkOrchid
		{
			get
			{
				return new PdfRgbColor(153, 50, 204); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DarkRed color.
		/// </summary>
		public static PdfRgbColor DarkRed
		{
			get
			{
				return new PdfRgbColor(139, 0, 0); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DarkSalmon color.
		/// </summary>
		public static PdfRgbColor DarkSalmon
		{
			get
			{
				return new PdfRgbColor(233, 150, 122); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DarkSeaGreen color.
		/// </summary>
		public static PdfRgbColor DarkSeaGreen
		{
			get
			{
				return new PdfRgbColor(143, 188, 139); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DarkSlateBlue color.
		/// </summary>
		public static PdfRgbColor DarkSlateBlue
		{
			get
			{
				return new PdfRgbColor(72, 61, 139); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DarkSlateGray color.
		/// </summary>
		public static PdfRgbColor DarkSlateGray
		{
			get
			{
				return new PdfRgbColor(47, 79, 79); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DarkTurquoise color.
		/// </summary>
		public static PdfRgbColor DarkTurquoise
		{
			get
			{
				return new PdfRgbColor(0, 206, 209); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DarkViolet color.
		/// </summary>
		public static PdfRgbColor DarkViolet
		{
			get
			{
				return new PdfRgbColor(148, 0, 211); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DeepPink color.
		/// </summary>
		public static PdfRgbColor DeepPink
		{
			get
			{
				return new PdfRgbColor(255, 20, 147); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DeepSkyBlue color.
		/// </summary>
		public static PdfRgbColor DeepSkyBlue
		{
			get
			{
				return new PdfRgbColor(0, 191, 255); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DimGray color.
		/// </summary>
		public static PdfRgbColor DimGray
		{
			get
			{
				return new PdfRgbColor(105, 105, 105); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for DodgerBlue color.
		/// </summary>
		public static PdfRgbColor DodgerBlue
		{
			get
			{
				return new PdfRgbColor(30, 144, 255); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Firebrick color.
		/// </summary>
		public static PdfRgbColor Firebrick
		{
			get
			{
				return new PdfRgbColor(178, 34, 34); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for FloralWhite color.
		/// </summary>
		public static PdfRgbColor FloralWhite
		{
			get
			{
				return new PdfRgbColor(255, 250, 240); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for ForestGreen color.
		/// </summary>
		public static PdfRgbColor ForestGreen
		{
			get
			{
				return new PdfRgbColor(34, 139, 34); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Fuchsia color.
		/// </summary>
		public static PdfRgbColor Fuchsia
		{
			get
			{
				return new PdfRgbColor(255, 0, 255); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Gainsboro color.
		/// </summary>
		public static PdfRgbColor Gainsboro
		{
			get
			{
				return new PdfRgbColor(220, 220, 220); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for GhostWhite color.
		/// </summary>
		public static PdfRgbColor GhostWhite
		{
			get
			{
				return new PdfRgbColor(248, 248, 255); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Gold color.
		/// </summary>
		public static PdfRgbColor Gold
		{
			get
			{
				return new PdfRgbColor(255, 215, 0); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Goldenrod color.
		/// </summary>
		public static PdfRgbColor Goldenrod
		{
			get
			{
				return new PdfRgbColor(218, 165, 32); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Gray color.
		/// </summary>
		public static PdfRgbColor Gray
		{
			get
			{
				return new PdfRgbColor(128, 128, 128); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Green color.
		/// </summary>
		public static PdfRgbColor Green
		{
			get
			{
				return new PdfRgbColor(0, 128, 0); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for GreenYellow color.
		/// </summary>
		public static PdfRgbColor GreenYellow
		{
			get
			{
				return new PdfRgbColor(173, 255, 47); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Honeydew color.
		/// </summary>
		public static PdfRgbColor Honeydew
		{
			get
			{
				return new PdfRgbColor(240, 255, 240); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for HotPink color.
		/// </summary>
		public static PdfRgbColor HotPink
		{
			get
			{
				return new PdfRgbColor(255, 105, 180); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for IndianRed color.
		/// </summary>
		public static PdfRgbColor IndianRed
		{
			get
			{
				return new PdfRgbColor(205, 92, 92); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Indigo color.
		/// </summary>
		public static PdfRgbColor Indigo
		{
			get
			{
				return new PdfRgbColor(75, 0, 130); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Ivory color.
		/// </summary>
		public static PdfRgbColor Ivory
		{
			get
			{
				return new PdfRgbColor(255, 255, 240); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Khaki color.
		/// </summary>
		public static PdfRgbColor Khaki
		{
			get
			{
				return new PdfRgbColor(240, 230, 140); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Lavender color.
		/// </summary>
		public static PdfRgbColor Lavender
		{
			get
			{
				return new PdfRgbColor(230, 230, 250); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for LavenderBlush color.
		/// </summary>
		public static PdfRgbColor LavenderBlush
		{
			get
			{
				return new PdfRgbColor(255, 240, 245); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for LawnGreen color.
		/// </summary>
		public static PdfRgbColor LawnGreen
		{
			get
			{
				return new PdfRgbColor(124, 252, 0); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for LemonChiffon color.
		/// </summary>
		public static PdfRgbColor LemonChiffon
		{
			get
			{
				return new PdfRgbColor(255, 250, 205); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for LightBlue color.
		/// </summary>
		public static PdfRgbColor LightBlue
		{
			get
			{
				return new PdfRgbColor(173, 216, 230); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for LightCoral color.
		/// </summary>
		public static PdfRgbColor LightCoral
		{
			get
			{
				return new PdfRgbColor(240, 128, 128); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for LightCyan color.
		/// </summary>
		public static PdfRgbColor LightCyan
		{
			get
			{
				return new PdfRgbColor(224, 255, 255); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for LightGoldenrodYellow color.
		/// </summary>
		public static PdfRgbColor LightGoldenrodYellow
		{
			get
			{
				return new PdfRgbColor(250, 250, 210); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for LightGreen color.
		/// </summary>
		public static PdfRgbColor LightGreen
		{
			get
			{
				return new PdfRgbColor(144, 238, 144); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for LightGray color.
		/// </summary>
		public static PdfRgbColor LightGray
		{
			get
			{
				return new PdfRgbColor(211, 211, 211); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for LightPink color.
		/// </summary>
		public static PdfRgbColor LightPink
		{
			get
			{
				return new PdfRgbColor(255, 182, 193); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for LightSalmon color.
		/// </summary>
		public static PdfRgbColor LightSalmon
		{
			get
			{
				return new PdfRgbColor(255, 160, 122); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for LightSeaGreen color.
		/// </summary>
		public static PdfRgbColor LightSeaGreen
		{
			get
			{
				return new PdfRgbColor(32, 178, 170); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for LightSkyBlue color.
		/// </summary>
		public static PdfRgbColor LightSkyBlue
		{
			get
			{
				return new PdfRgbColor(135, 206, 250); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for LightSlateGray color.
		/// </summary>
		public static PdfRgbColor LightSlateGray
		{
			get
			{
				return new PdfRgbColor(119, 136, 153); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for LightSteelBlue color.
		/// </summary>
		public static PdfRgbColor LightSteelBlue
		{
			get
			{
				return new PdfRgbColor(176, 196, 222); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for LightYellow color.
		/// </summary>
		public static PdfRgbColor LightYellow
		{
			get
			{
				return new PdfRgbColor(255, 255, 224); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Lime color.
		/// </summary>
		public static PdfRgbColor Lime
		{
			get
			{
				return new PdfRgbColor(0, 255, 0); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for LimeGreen color.
		/// </summary>
		public static PdfRgbColor LimeGreen
		{
			get
			{
				return new PdfRgbColor(50, 205, 50); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Linen color.
		/// </summary>
		public static PdfRgbColor Linen
		{
			get
			{
				return new PdfRgbColor(250, 240, 230); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Magenta color.
		/// </summary>
		public static PdfRgbColor Magenta
		{
			get
			{
				return new PdfRgbColor(255, 0, 255); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Maroon color.
		/// </summary>
		public static PdfRgbColor Maroon
		{
			get
			{
				return new PdfRgbColor(128, 0, 0); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for MediumAquamarine color.
		/// </summary>
		public static PdfRgbColor MediumAquamarine
		{
			get
			{
				return new PdfRgbColor(102, 205, 170); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for MediumBlue color.
		/// </summary>
		public static PdfRgbColor MediumBlue
		{
			get
			{
				return new PdfRgbColor(0, 0, 205); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for MediumOrchid color.
		/// </summary>
		public static PdfRgbColor MediumOrchid
		{
			get
			{
				return new PdfRgbColor(186, 85, 211); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for MediumPurple color.
		/// </summary>
		public static PdfRgbColor MediumPurple
		{
			get
			{
				return new PdfRgbColor(147, 112, 219); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for MediumSeaGreen color.
		/// </summary>
		public static PdfRgbColor MediumSeaGreen
		{
			get
			{
				return new PdfRgbColor(60, 179, 113); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for MediumSlateBlue color.
		/// </summary>
		public static PdfRgbColor MediumSlateBlue
		{
			get
			{
				return new PdfRgbColor(123, 104, 238); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for MediumSpringGreen color.
		/// </summary>
		public static PdfRgbColor MediumSpringGreen
		{
			get
			{
				return new PdfRgbColor(0, 250, 154); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for MediumTurquoise color.
		/// </summary>
		public static PdfRgbColor MediumTurquoise
		{
			get
			{
				return new PdfRgbColor(72, 209, 204); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for MediumVioletRed color.
		/// </summary>
		public static PdfRgbColor MediumVioletRed
		{
			get
			{
				return new PdfRgbColor(199, 21, 133); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for MidnightBlue color.
		/// </summary>
		public static PdfRgbColor MidnightBlue
		{
			get
			{
				return new PdfRgbColor(25, 25, 112); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for MintCream color.
		/// </summary>
		public static PdfRgbColor MintCream
		{
			get
			{
				return new PdfRgbColor(245, 255, 250); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for MistyRose color.
		/// </summary>
		public static PdfRgbColor MistyRose
		{
			get
			{
				return new PdfRgbColor(255, 228, 225); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Moccasin color.
		/// </summary>
		public static PdfRgbColor Moccasin
		{
			get
			{
				return new PdfRgbColor(255, 228, 181); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for NavajoWhite color.
		/// </summary>
		public static PdfRgbColor NavajoWhite
		{
			get
			{
				return new PdfRgbColor(255, 222, 173); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Navy color.
		/// </summary>
		public static PdfRgbColor Navy
		{
			get
			{
				return new PdfRgbColor(0, 0, 128); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for OldLace color.
		/// </summary>
		public static PdfRgbColor OldLace
		{
			get
			{
				return new PdfRgbColor(253, 245, 230); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Olive color.
		/// </summary>
		public static PdfRgbColor Olive
		{
			get
			{
				return new PdfRgbColor(128, 128, 0); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for OliveDrab color.
		/// </summary>
		public static PdfRgbColor OliveDrab
		{
			get
			{
				return new PdfRgbColor(107, 142, 35); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Orange color.
		/// </summary>
		public static PdfRgbColor Orange
		{
			get
			{
				return new PdfRgbColor(255, 165, 0); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for OrangeRed color.
		/// </summary>
		public static PdfRgbColor OrangeRed
		{
			get
			{
				return new PdfRgbColor(255, 69, 0); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Orchid color.
		/// </summary>
		public static PdfRgbColor Orchid
		{
			get
			{
				return new PdfRgbColor(218, 112, 214); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for PaleGoldenrod color.
		/// </summary>
		public static PdfRgbColor PaleGoldenrod
		{
			get
			{
				return new PdfRgbColor(238, 232, 170); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for PaleGreen color.
		/// </summary>
		public static PdfRgbColor PaleGreen
		{
			get
			{
				return new PdfRgbColor(152, 251, 152); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for PaleTurquoise color.
		/// </summary>
		public static PdfRgbColor PaleTurquoise
		{
			get
			{
				return new PdfRgbColor(175, 238, 238); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for PaleVioletRed color.
		/// </summary>
		public static PdfRgbColor PaleVioletRed
		{
			get
			{
				return new PdfRgbColor(219, 112, 147); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for PapayaWhip color.
		/// </summary>
		public static PdfRgbColor PapayaWhip
		{
			get
			{
				return new PdfRgbColor(255, 239, 213); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for PeachPuff color.
		/// </summary>
		public static PdfRgbColor PeachPuff
		{
			get
			{
				return new PdfRgbColor(255, 218, 185); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Peru color.
		/// </summary>
		public static PdfRgbColor Peru
		{
			get
			{
				return new PdfRgbColor(205, 133, 63); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Pink color.
		/// </summary>
		public static PdfRgbColor Pink
		{
			get
			{
				return new PdfRgbColor(255, 192, 203); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Plum color.
		/// </summary>
		public static PdfRgbColor Plum
		{
			get
			{
				return new PdfRgbColor(221, 160, 221); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for PowderBlue color.
		/// </summary>
		public static PdfRgbColor PowderBlue
		{
			get
			{
				return new PdfRgbColor(176, 224, 230); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Purple color.
		/// </summary>
		public static PdfRgbColor Purple
		{
			get
			{
				return new PdfRgbColor(128, 0, 128); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Red color.
		/// </summary>
		public static PdfRgbColor Red
		{
			get
			{
				return new PdfRgbColor(255, 0, 0); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for RosyBrown color.
		/// </summary>
		public static PdfRgbColor RosyBrown
		{
			get
			{
				return new PdfRgbColor(188, 143, 143); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for RoyalBlue color.
		/// </summary>
		public static PdfRgbColor RoyalBlue
		{
			get
			{
				return new PdfRgbColor(65, 105, 225); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for SaddleBrown color.
		/// </summary>
		public static PdfRgbColor SaddleBrown
		{
			get
			{
				return new PdfRgbColor(139, 69, 19); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Salmon color.
		/// </summary>
		public static PdfRgbColor Salmon
		{
			get
			{
				return new PdfRgbColor(250, 128, 114); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for SandyBrown color.
		/// </summary>
		public static PdfRgbColor SandyBrown
		{
			get
			{
				return new PdfRgbColor(244, 164, 96); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for SeaGreen color.
		/// </summary>
		public static PdfRgbColor SeaGreen
		{
			get
			{
				return new PdfRgbColor(46, 139, 87); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for SeaShell color.
		/// </summary>
		public static PdfRgbColor SeaShell
		{
			get
			{
				return new PdfRgbColor(255, 245, 238); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Sienna color.
		/// </summary>
		public static PdfRgbColor Sienna
		{
			get
			{
				return new PdfRgbColor(160, 82, 45); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Silver color.
		/// </summary>
		public static PdfRgbColor Silver
		{
			get
			{
				return new PdfRgbColor(192, 192, 192); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for SkyBlue color.
		/// </summary>
		public static PdfRgbColor SkyBlue
		{
			get
			{
				return new PdfRgbColor(135, 206, 235); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for SlateBlue color.
		/// </summary>
		public static PdfRgbColor SlateBlue
		{
			get
			{
				return new PdfRgbColor(106, 90, 205); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for SlateGray color.
		/// </summary>
		public static PdfRgbColor SlateGray
		{
			get
			{
				return new PdfRgbColor(112, 128, 144); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Snow color.
		/// </summary>
		public static PdfRgbColor Snow
		{
			get
			{
				return new PdfRgbColor(255, 250, 250); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for SpringGreen color.
		/// </summary>
		public static PdfRgbColor SpringGreen
		{
			get
			{
				return new PdfRgbColor(0, 255, 127); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for SteelBlue color.
		/// </summary>
		public static PdfRgbColor SteelBlue
		{
			get
			{
				return new PdfRgbColor(70, 130, 180); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Tan color.
		/// </summary>
		public static PdfRgbColor Tan
		{
			get
			{
				return new PdfRgbColor(210, 180, 140); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Teal color.
		/// </summary>
		public static PdfRgbColor Teal
		{
			get
			{
				return new PdfRgbColor(0, 128, 128); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Thistle color.
		/// </summary>
		public static PdfRgbColor Thistle
		{
			get
			{
				return new PdfRgbColor(216, 191, 216); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Tomato color.
		/// </summary>
		public static PdfRgbColor Tomato
		{
			get
			{
				return new PdfRgbColor(255, 99, 71); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Turquoise color.
		/// </summary>
		public static PdfRgbColor Turquoise
		{
			get
			{
				return new PdfRgbColor(64, 224, 208); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Violet color.
		/// </summary>
		public static PdfRgbColor Violet
		{
			get
			{
				return new PdfRgbColor(238, 130, 238); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Wheat color.
		/// </summary>
		public static PdfRgbColor Wheat
		{
			get
			{
				return new PdfRgbColor(245, 222, 179); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for White color.
		/// </summary>
		public static PdfRgbColor White
		{
			get
			{
				return new PdfRgbColor(255, 255, 255); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for WhiteSmoke color.
		/// </summary>
		public static PdfRgbColor WhiteSmoke
		{
			get
			{
				return new PdfRgbColor(245, 245, 245); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for Yellow color.
		/// </summary>
		public static PdfRgbColor Yellow
		{
			get
			{
				return new PdfRgbColor(255, 255, 0); 
			}
		}

		/// <summary>
		/// Gets the PDF Color value for YellowGreen color.
		/// </summary>
		public static PdfRgbColor YellowGreen
		{
			get
			{
				return new PdfRgbColor(154, 205, 50); 
			}
		}

		#endregion

	}
}
