/*
 * Implements a PDF Separation colour space whose backing array holds, by index, the family name,
 * the colorant name (1), the alternate colour space (2) and the tint transform dictionary (3). The
 * properties read and write those array slots directly, so the array and the cached fields stay in
 * step. A colour in this space has a single tint component. Converting it evaluates the tint
 * transform, hands the resulting values to the alternate space, and caches the RGB bytes per tint.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.PdfFunctions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents the separation color space.
	/// </summary>
    public class PdfSeparationColorSpace : PdfColorSpace
	{
		#region Private fields Region

		private PdfFunction tintTransform;
		private PdfColorSpace alternateColorSpace;
		/// <summary>
		/// Keyed by the exact tint double, so tints that differ only in the last bit get separate
		/// entries.
		/// </summary>
		private Dictionary<double, byte[]> rgbStore;

		#endregion

		#region Internal constructors Region

		internal PdfSeparationColorSpace(PdfCosArray array) : base(array)
		{
			// When parsing, the alternate space is rebuilt from slot 2, and the tint transform is
			// built only if slot 3 is a dictionary.
			PdfCosObject cosObject = ColorSpaceArray.GetElement(2);
			alternateColorSpace = PdfColorSpace.CreateFromCosColorSpace(cosObject);
			PdfCosDictionary cosDictionary = ColorSpaceArray[3] as PdfCosDictionary;
			if (cosDictionary != null)
			{
				tintTransform = PdfFunction.CreateFromCosFunction(cosDictionary);
			}
			type = PdfColorSpaceType.Separation;
			strokeOperator = "SCN";
			fillOperator = "scn";
			rgbStore = new Dictionary<double, byte[]>();
		}

		#endregion

		#region Public constructors Region

		/// <summary>
		/// Creates new instance of PdfSeparationColorSpace class.
		/// </summary>
		public PdfSeparationColorSpace() : base(new PdfCosArray())
		{
			// The order of these Add calls fixes the indices 1, 2 and 3 that the properties below
			// rely on.
			ColorSpaceArray.Add(PdfNames.Separation);
			ColorSpaceArray.Add(PdfNames.All);
			alternateColorSpace = new PdfCmykColorSpace();
			ColorSpaceArray.Add(alternateColorSpace.CosColorSpace);
			tintTransform = new PdfPostScriptFunction();
			// One input in 0..1. The eight Range values are four min/max pairs, one per component
			// of the CMYK alternate added above.
			tintTransform.Domain = new double[] { 0, 1 };
			tintTransform.Range = new double[] { 0, 1, 0, 1, 0, 1, 0, 1 };
			(tintTransform as PdfPostScriptFunction).PostScript = NetworkToken.Instance.Encode("{dup dup dup}");
			ColorSpaceArray.Add(tintTransform.CosDictionary);
			type = PdfColorSpaceType.Separation;
			strokeOperator = "SCN";
			fillOperator = "scn";
			rgbStore = new Dictionary<double, byte[]>();
		}

		#endregion

        internal PdfCosArray ColorSpaceArray
        {
            get
            {
                return CosColorSpace as PdfCosArray;
            }
        }

		#region Public properties Region

		/// <summary>
		/// Gets or sets the tint transform function of the PdfSeparationColorSpace class.
		/// </summary>
		public PdfFunction TintTransform
		{
			get
			{
				return tintTransform;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("TintTransform", "TintTransform cannot be null");
				}
				tintTransform = value;
				// Writing back into slot 3 keeps the serialized array consistent with the field.
				ColorSpaceArray[3] = tintTransform.CosDictionary;
			}
		}

		/// <summary>
		/// Gets or sets the Colorant of the separation color space.
		/// </summary>
		public string Colorant
		{
			get
			{
				// Substring(1) drops the leading slash of the stored name before unescaping. The
				// setter adds it back.
				return StubType.UnescapeName(ColorSpaceArray.GetElementAsString(1).Substring(1));
			}
			set
			{
				if (value == null || value.Length == 0)
				{
					throw new ArgumentNullException("Colorant", "Colorant cannot be null or empty.");
				}
				ColorSpaceArray[1] = new PdfCosName("/" + StubType.EscapeName(value));
			}
		}

		/// <summary>
		/// Gets or sets the alternate color space of the PdfSeparactionColorSpace class.
		/// </summary>
		public PdfColorSpace AlternateColorSpace
		{
			get
			{
				return alternateColorSpace;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("AlternateColorSpace", "AlternateColorSpace cannot be null");
				}
				alternateColorSpace = value;
				// The field and slot 2 must change together, because conversion uses the field
				// while output uses the array.
				ColorSpaceArray[2] = alternateColorSpace.CosColorSpace;
			}
		}

		/// <summary>
		/// Gets the number of color components in the PdfSeparationColorSpace.
		/// </summary>
		public override int ColorComponentCount
		{
			get
			{
				return 1;
			}
		}

		#endregion

		#region Internal methods Region

		internal override PdfColorSpaceType DeviceColorSpaceType
		{
			get
			{
				// Separation colours are realised through the alternate space, so its device type
				// is reported.
				return alternateColorSpace.DeviceColorSpaceType;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
		{
			byte[] rgbColors;
			// On a repeated tint, for example 0.25 twice, the second call copies the cached bytes
			// and skips evaluating the function.
			if (rgbStore.ContainsKey(color[colorOffset]))
			{
				rgbColors = rgbStore[color[colorOffset]];
				rgb[rgbOffset] = rgbColors[0];
				rgb[rgbOffset + 1] = rgbColors[1];
				rgb[rgbOffset + 2] = rgbColors[2];
				return;
			}
			byte[] rgbColors2 = new byte[3];
			double[] tempColorValues = tintTransform.Calculate(new double[] { color[colorOffset] });
			// The alternate writes straight into the caller's buffer, and those bytes are then
			// copied into a fresh array for the cache.
			alternateColorSpace.ConvertToRgb(tempColorValues, 0, rgb, rgbOffset);
			rgbColors2[0] = rgb[rgbOffset];
			rgbColors2[1] = rgb[rgbOffset + 1];
			rgbColors2[2] = rgb[rgbOffset + 2];
			rgbStore[color[colorOffset]] = rgbColors2;
		}

		internal override void ConvertToDeviceColor(double[] colorValues, int colorOffset, double[] grayValues, int grayOffset)
		{
			// Despite the parameter name, the output receives the alternate space's components,
			// not necessarily a single gray value.
			double[] tempColorValues = tintTransform.Calculate(new double[] { colorValues[colorOffset] });
			alternateColorSpace.ConvertToDeviceColor(tempColorValues, 0, grayValues, grayOffset);
		}

		internal override PdfColor CreateColor(double[] colorValues)
		{
			// Only colorValues[0] is read, and the Tint setter clamps it to 0..1, so 1.3 becomes
			// 1.
			return new PdfSeparationColor(this)
			{
				Tint = colorValues[0]
			};
		}

		#endregion
	}
}
