/*
 * Supplies a fixed palette of named spot colors, PANTONE 676 C through 732 C and 7401 C through
 * 7412 C, as static read-only properties of the partial PdfPantoneColor class. Every getter takes
 * the same two steps. It builds a PdfSeparationColorSpace whose Colorant is the printed name and
 * whose TintTransform is a PdfExponentialFunction created with isPantoneTransform set to true and
 * given a four-entry C1 array. It then wraps that color space in a new PdfPantoneColor. Nothing is
 * cached or shared between properties, so each read allocates fresh objects, and the getters may
 * be called in any order. Every C1 entry in this file is a literal between 0 and 1.
 */
using Mivoza.Pdf.PdfFunctions;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents separation color with PANTONE transform function.
    /// </summary>
    public partial class PdfPantoneColor : PdfSeparationColor
    {
		/// <summary>
		/// Gets PANTONE 676 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE676
		{
			// The getter has no backing field. Reading PANTONE676 twice gives two separate
			// PdfPantoneColor instances, each with its own color space, function and C1 array, so
			// changing one returned color leaves the other and every later read untouched.
			get
			{
				// Colorant holds the full name with a space and the trailing " C", while the
				// property name drops both. Nothing derives one from the other, so a renamed
				// property or a retyped number must be matched by hand in both places. C1 here is
				// { 0.06, 1, 0, 0.22 }: the second entry is at its maximum of 1 and the third is
				// 0, and every property from 676 to 690 keeps that third entry at 0.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 676 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0.06, 1, 0, 0.22 } } };
				// The object initializer has already set both Colorant and TintTransform by the
				// time colorSpace is assigned. The PdfPantoneColor constructor therefore receives
				// a color space that is complete, never a half-filled one.
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 677 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE677
		{
			// Like every getter in this file, this one takes no arguments and reads no outside
			// state, so its result depends only on the literals below.
			get
			{
				// The initializer { 0.02, 0.13, 0, 0, } ends with a trailing comma. C# accepts
				// this without adding an element, so C1 still has four entries like every other
				// property here. The integer literals 0 and 1 used throughout convert implicitly
				// to double inside a double[] initializer.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 677 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0.02, 0.13, 0, 0, } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 678 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE678
		{
			get
			{
				// PANTONE 678 belongs to a run in which the second entry climbs from 0.13 at 677
				// through 0.21, 0.27, 0.43, 0.61 and 0.79 to 1 at 683. The first entry grows
				// alongside it, from 0.02 to 0.25 at 682.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 678 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0.03, 0.21, 0, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 679 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE679
		{
			get
			{
				// For 679 the fourth entry is still 0, as for 677 and 678. It first becomes
				// nonzero one step later, at 680.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 679 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0.05, 0.27, 0, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 680 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE680
		{
			get
			{
				// PANTONE 680 starts the rise of the fourth entry: 0.02 here, 0.04 at 681, 0.12 at
				// 682 and 0.43 at 683. Over the same steps the second entry goes 0.43, 0.61, 0.79,
				// 1.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 680 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0.1, 0.43, 0, 0.02 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 681 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE681
		{
			get
			{
				// { 0.21, 0.61, 0, 0.04 }: the first entry jumps from 0.1 at 680 to 0.21 here, the
				// largest single step in the first slot within this run.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 681 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0.21, 0.61, 0, 0.04 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 682 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE682
		{
			get
			{
				// PANTONE 682 carries the largest first entry of the file, 0.25. After 689 every
				// remaining property sets the first entry to 0.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 682 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0.25, 0.79, 0, 0.12 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 683 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE683
		{
			get
			{
				// PANTONE 683 shares the full second entry of 1 with 676, but its fourth entry is
				// 0.43 against 0.22, almost twice as large. The two differ in the first entry as
				// well, 0.11 against 0.06.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 683 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0.11, 1, 0, 0.43 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 684 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE684
		{
			get
			{
				// PANTONE 684 begins a short run with the first entry at 0. For 684, 685 and 686
				// the second entry is 0.17, 0.25, 0.3 and the fourth is 0.02, 0.03, 0.05.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 684 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.17, 0, 0.02 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 685 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE685
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 685 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.25, 0, 0.03 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 686 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE686
		{
			get
			{
				// The literal 0.3 here and the literal 0.30 used at 693, 7409 and 7410 parse to
				// the same double. Either spelling stores an identical C1 value.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 686 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.3, 0, 0.05 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 687 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE687
		{
			get
			{
				// PANTONE 687 restarts with a small nonzero first entry. The first entry goes
				// 0.02, 0.05, 0.07 for 687 to 689, the second 0.44, 0.57, 0.77, and the fourth
				// 0.12, 0.19, 0.34.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 687 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0.02, 0.44, 0, 0.12 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 688 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE688
		{
			get
			{
				// The third entry is still 0 here, so in this run only the first, second and
				// fourth entries vary between neighbors.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 688 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0.05, 0.57, 0, 0.19 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 689 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE689
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 689 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0.07, 0.77, 0, 0.34 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 690 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE690
		{
			get
			{
				// PANTONE 690 { 0, 0.97, 0, 0.59 } has the largest fourth entry of the 676 to 690
				// block and is the last property with a zero third entry. From 691 to the end of
				// the file the first entry is 0 in every property instead.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 690 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.97, 0, 0.59 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 691 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE691
		{
			get
			{
				// PANTONE 691 is the first property with a nonzero third entry, 0.08. From here
				// through 697 the second, third and fourth entries all rise at every step: the
				// second from 0.15 to 0.68, the third from 0.08 to 0.47 and the fourth from 0.01
				// to 0.42.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 691 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.15, 0.08, 0.01 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 692 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE692
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 692 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.23, 0.1, 0.02 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 693 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE693
		{
			get
			{
				// The value 0.30 is the same double as 0.3. The spelling with a trailing zero has
				// no effect on the function that is built.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 693 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.30, 0.12, 0.06 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 694 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE694
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 694 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.36, 0.21, 0.1 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 695 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE695
		{
			get
			{
				// At 695 the second entry jumps from 0.36 to 0.5 and the fourth doubles from 0.1
				// to 0.2, the steepest step of the 691 to 697 run.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 695 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.5, 0.28, 0.2 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 696 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE696
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 696 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.6, 0.36, 0.32 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 697 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE697
		{
			get
			{
				// PANTONE 697 closes its run. At 698 the values drop back to { 0, 0.16, 0.08, 0 },
				// so neighboring property numbers do not imply neighboring values.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 697 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.68, 0.47, 0.42 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 698 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE698
		{
			get
			{
				// PANTONE 698 begins a run whose fourth entry stays 0 through 701. Over 698 to 701
				// the second entry goes 0.16, 0.24, 0.36, 0.45 and the third 0.08, 0.1, 0.14, 0.2.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 698 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.16, 0.08, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 699 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE699
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 699 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.24, 0.1, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 700 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE700
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 700 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.36, 0.14, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 701 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE701
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 701 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.45, 0.2, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 702 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE702
		{
			get
			{
				// The fourth entry turns nonzero at 702 with 0.05, then rises to 0.16 at 703 and
				// 0.29 at 704, while the second entry goes 0.69, 0.83, 0.9.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 702 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.69, 0.34, 0.05 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 703 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE703
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 703 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.83, 0.54, 0.16 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 704 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE704
		{
			get
			{
				// PANTONE 704 { 0, 0.9, 0.72, 0.29 } ends this run. The next property, 705, starts
				// again near the bottom with { 0, 0.09, 0.06, 0 }.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 704 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.9, 0.72, 0.29 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 705 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE705
		{
			get
			{
				// PANTONE 705 begins a run whose fourth entry stays 0 up to 710. The second entry
				// goes 0.09, 0.17, 0.3, 0.46, 0.66, 0.79 and the third 0.06, 0.1, 0.14, 0.22,
				// 0.38, 0.58.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 705 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.09, 0.06, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 706 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE706
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 706 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.17, 0.1, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 707 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE707
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 707 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.3, 0.14, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 708 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE708
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 708 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.46, 0.22, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 709 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE709
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 709 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.66, 0.38, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 710 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE710
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 710 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.79, 0.58, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 711 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE711
		{
			get
			{
				// PANTONE 711 reaches a full second entry of 1, with a third entry of 0.80, the
				// same double as 0.8. It also has the only nonzero fourth entry of the 705 to 711
				// run, 0.02.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 711 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 1, 0.80, 0.02 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 712 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE712 
		{
			get
			{
				// From 712 the third entry exceeds the second, for example 0.31 against 0.14 here.
				// Over 712 to 716 the second entry goes 0.14, 0.19, 0.27, 0.36, 0.45 and the third
				// 0.31, 0.41, 0.55, 0.71, 0.91.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 712 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.14, 0.31, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 713 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE713
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 713 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.19, 0.41, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 714 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE714
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 714 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.27, 0.55, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 715 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE715
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 715 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.36, 0.71, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 716 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE716
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 716 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.45, 0.91, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 717 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE717
		{
			get
			{
				// PANTONE 717 and 718 both hold a third entry of 1. They differ in the second
				// entry, 0.53 against 0.56, and in the fourth, 0.02 against 0.08.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 717 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.53, 1, 0.02 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 718 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE718
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 718 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.56, 1, 0.08 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 719 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE719
		{
			get
			{
				// PANTONE 719 restarts a run that climbs to 725. The third entry goes 0.25, 0.36,
				// 0.52, 0.76, 0.97, then 1 at 724 and 725, and the fourth goes 0, 0.01, 0.03,
				// 0.09, 0.17, 0.36, 0.48.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 719 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.1, 0.25, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 720 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE720
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 720 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.15, 0.36, 0.01 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 721 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE721
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 721 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.24, 0.52, 0.03 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 722 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE722
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 722 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.36, 0.76, 0.09 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 723 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE723
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 723 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.43, 0.97, 0.17 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 724 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE724
		{
			get
			{
				// PANTONE 724 and 725 both cap the third entry at 1. They differ in the second
				// entry, 0.51 against 0.53, and in the fourth, 0.36 against 0.48.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 724 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.51, 1, 0.36 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 725 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE725
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 725 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.53, 1, 0.48 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 726 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE726
		{
			get
			{
				// PANTONE 726 begins the last run of three-digit numbers. Over 726 to 732 the
				// second entry goes 0.08, 0.15, 0.21, 0.31, 0.38, 0.52, 0.55, the third 0.23,
				// 0.34, 0.48, 0.62, 0.78, then 1 twice, and the fourth 0.02, 0.05, 0.1, 0.18,
				// 0.29, 0.54, 0.64.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 726 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.08, 0.23, 0.02 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 727 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE727
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 727 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.15, 0.34, 0.05 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 728 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE728
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 728 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.21, 0.48, 0.1 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 729 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE729
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 729 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.31, 0.62, 0.18 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 730 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE730
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 730 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.38, 0.78, 0.29 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 731 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE731
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 731 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.52, 1, 0.54 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 732 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE732
		{
			get
			{
				// PANTONE 732 holds the largest fourth entry in the file, 0.64, just above 0.59 at
				// 690. The property list then jumps straight from 732 to 7401.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 732 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.55, 1, 0.64 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 7401 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE7401
		{
			get
			{
				// The four-digit names follow the same pattern, with a Colorant such as "PANTONE
				// 7401 C" and a property PANTONE7401. Through 7406 the fourth entry is 0 and the
				// third rises 0.18, 0.3, 0.5, 0.79, 0.99, 1.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 7401 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.04, 0.18, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 7402 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE7402
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 7402 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.06, 0.3, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 7403 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE7403
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 7403 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.1, 0.5, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 7404 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE7404
		{
			get
			{
				// In the 7401 to 7412 block the second entry does not rise in step with the
				// number: it is 0.1 at 7403, 0.09 here and 0.1 again at 7405. Each property is a
				// standalone literal and cannot be derived from its neighbors.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 7404 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.09, 0.79, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 7405 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE7405
		{
			get
			{
				// PANTONE 7405 has a third entry of 0.99 and 7406 has 1. The two stored values are
				// distinct doubles even though they are close.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 7405 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.1, 0.99, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 7406 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE7406
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 7406 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.18, 1, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 7407 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE7407
		{
			get
			{
				// PANTONE 7407 is the only property from 7401 to 7411 with a nonzero fourth entry,
				// 0.11. Its neighbors 7406 and 7408 keep that entry at 0.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 7407 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.22, 0.85, 0.11 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 7408 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE7408
		{
			get
			{
				// PANTONE 7408 and 7409 share the third entry 0.95. They differ only in the second
				// entry, 0.25 against 0.30.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 7408 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.25, 0.95, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 7409 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE7409
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 7409 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.30, 0.95, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 7410 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE7410
		{
			get
			{
				// PANTONE 7410 keeps the second entry of 7409, 0.30, but drops the third from 0.95
				// to 0.55. Over 7410 to 7412 the third entry rises 0.55, 0.69, 1.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 7410 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.30, 0.55, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 7411 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE7411
		{
			get
			{
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 7411 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.35, 0.69, 0 } } };
				return new PdfPantoneColor(colorSpace);
			}
		}

		/// <summary>
		/// Gets PANTONE 7412 C color.
		/// </summary>
		public static PdfPantoneColor PANTONE7412
		{
			get
			{
				// PANTONE 7412 { 0, 0.42, 1, 0.07 } is the last property of this partial class.
				// Like the others, it returns a newly built PdfPantoneColor on each read, with its
				// own color space and C1 array.
				var colorSpace = new PdfSeparationColorSpace() { Colorant = "PANTONE 7412 C", TintTransform = new PdfExponentialFunction(isPantoneTransform: true) { C1 = new double[] { 0, 0.42, 1, 0.07 } } };
				// The constructor receives only the color space, so Colorant and TintTransform are
				// the whole of what distinguishes one property's result from another's.
				return new PdfPantoneColor(colorSpace);
			}
		}
	}
}
