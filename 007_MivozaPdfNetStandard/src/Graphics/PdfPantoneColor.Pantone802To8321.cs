/*
 * Supplies a set of named spot colors. Each one is a static property that builds a PdfPantoneColor
 * around a fresh PdfSeparationColorSpace. Each color space pairs a colorant name string with a
 * PdfExponentialFunction tint transform. That function's C1 array holds four values, which under
 * the PDF exponential-function convention are the outputs at full tint. The properties only add to
 * PdfPantoneColor, a PdfSeparationColor subtype, and share no state, so they can be read in any
 * order.
 */
using Mivoza.Pdf.PdfFunctions;

namespace Mivoza.Pdf.Graphics
{
	public partial class PdfPantoneColor : PdfSeparationColor
	{
		/// <summary>
		/// Being expression-bodied, the property builds a new color, color space and function on
		/// every read. Two reads of PANTONE802 therefore give different objects, and a change made
		/// to one does not reach the other. The new[] literal mixes float and double elements, so
		/// C# infers double[] and widens float entries such as 0.35f to double.
		/// </summary>
		public static PdfPantoneColor PANTONE802 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 802 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.35f, 0.0d, 0.6f, 0.0d }
			}
		});
		public static PdfPantoneColor PANTONE803 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 803 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.0d, 0.0d, 0.7f, 0.0d }
			}
		});
		public static PdfPantoneColor PANTONE804 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 804 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.0d, 0.2f, 0.35f, 0.0d }
			}
		});
		public static PdfPantoneColor PANTONE805 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 805 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.0d, 0.4f, 0.25d, 0.0d }
			}
		});
		public static PdfPantoneColor PANTONE806 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 806 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.0d, 0.5d, 0.0d, 0.0d }
			}
		});
		public static PdfPantoneColor PANTONE807 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 807 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.15f, 0.75d, 0.0d, 0.0d }
			}
		});
		/// <summary>
		/// The C1 values run in the order the tint transform emits them. Here the first and third
		/// are set to 0.8 and 0.4, and the other two stay at zero.
		/// </summary>
		public static PdfPantoneColor PANTONE808 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 808 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.8f, 0.0d, 0.4f, 0.0d }
			}
		});
		public static PdfPantoneColor PANTONE809 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 809 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.1f, 0.0d, 1.0d, 0.0d }
			}
		});
		public static PdfPantoneColor PANTONE810 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 810 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.0d, 0.1f, 0.35f, 0.0d }
			}
		});
		public static PdfPantoneColor PANTONE811 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 811 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.0d, 0.25d, 0.25d, 0.0d }
			}
		});
		public static PdfPantoneColor PANTONE812 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 812 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.0d, 0.5d, 0.15f, 0.0d }
			}
		});
		public static PdfPantoneColor PANTONE813 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 813 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.0d, 0.7f, 0.0d, 0.0d }
			}
		});
		public static PdfPantoneColor PANTONE814 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 814 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.55f, 0.6f, 0.0d, 0.0d }
			}
		});
		/// <summary>
		/// From 871 on, the fourth C1 entry is nonzero in most entries, for example 0.25 here.
		/// Every entry from 802 to 814 keeps it at zero.
		/// </summary>
		public static PdfPantoneColor PANTONE871 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 871 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.2f, 0.25d, 0.6f, 0.25d }
			}
		});
		/// <summary>
		/// Writing new double[] states the element type outright. It yields the same double[] that
		/// new[] infers for the neighbouring entries, so the two spellings give the same array type
		/// here.
		/// </summary>
		public static PdfPantoneColor PANTONE872 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 872 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new double[] { 0.2f, 0.3f, 0.7f, 0.15f }
			}
		});
		public static PdfPantoneColor PANTONE873 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 873 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new double[] { 0.3f, 0.3f, 0.6f, 0.1f }
			}
		});
		public static PdfPantoneColor PANTONE874 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 874 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.0d, 0.2f, 0.5d, 0.3f }
			}
		});
		public static PdfPantoneColor PANTONE875 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 875 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.3f, 0.4f, 0.7f, 0.0d }
			}
		});
		public static PdfPantoneColor PANTONE876 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 876 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.3f, 0.5d, 0.85f, 0.0d }
			}
		});
		/// <summary>
		/// Only the fourth C1 value is set, to 0.4, so at full tint this color's output has zero in
		/// the first three components.
		/// </summary>
		public static PdfPantoneColor PANTONE877 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 877 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.0d, 0.0d, 0.0d, 0.4f }
			}
		});
		/// <summary>
		/// Each colorant string is the property name's number with a space after PANTONE and a
		/// trailing C, so PANTONE8003 maps to "PANTONE 8003 C". The string, not the property name,
		/// is what the separation color space stores as its colorant.
		/// </summary>
		public static PdfPantoneColor PANTONE8003 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 8003 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.3f, 0.25d, 0.4f, 0.2f }
			}
		});
		public static PdfPantoneColor PANTONE8021 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 8021 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.0d, 0.2f, 0.3f, 0.25d }
			}
		});
		public static PdfPantoneColor PANTONE8062 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 8062 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.05f, 0.35f, 0.15f, 0.25d }
			}
		});
		public static PdfPantoneColor PANTONE8100 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 8100 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new double[] { 0.1f, 0.15f, 0.05f, 0.2f }
			}
		});
		public static PdfPantoneColor PANTONE8201 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 8201 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.25d, 0.0d, 0.0d, 0.25d }
			}
		});
		public static PdfPantoneColor PANTONE8281 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 8281 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.35f, 0.0d, 0.2f, 0.25d }
			}
		});
		/// <summary>
		/// The last entry follows the same pattern as the rest. A further color would be one more
		/// property built the same way, with a four-value C1 array like every other entry.
		/// </summary>
		public static PdfPantoneColor PANTONE8321 => new PdfPantoneColor(new PdfSeparationColorSpace
		{
			Colorant = "PANTONE 8321 C",
			TintTransform = new PdfExponentialFunction(true)
			{
				C1 = new[] { 0.2f, 0.0d, 0.3f, 0.25d }
			}
		});
	}
}
