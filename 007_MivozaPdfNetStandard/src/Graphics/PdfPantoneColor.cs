/*
 * Supplies ready-made spot colors as static properties. Each getter builds a fresh exponential
 * tint-transform function whose C1 array holds four component values, pairs it with a colorant
 * name in a new separation color space, and hands that space to the protected constructor, which
 * passes it on to the PdfSeparationColor base. Properties share no state and need no call order,
 * because every read allocates its own function, color space and color object. The four C1 slots
 * follow the order the process entries show: Process Cyan, Magenta, Yellow and Black put their
 * single 1 in slots 0, 1, 2 and 3. Under the PDF type 2 function rule, a tint of 1 yields exactly
 * the C1 values, whatever the exponent or C0.
 */
using Mivoza.Pdf.PdfFunctions;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// The sample PdfPantoneColor which can be used as custom separation color space.
    /// </summary>
    public partial class PdfPantoneColor : PdfSeparationColor
    {
        /// <summary>
        /// Protected, so code outside this class and its subclasses gets instances only through the
        /// static getters below. The separation space goes to the base constructor as given, with
        /// no check here for null or for a missing colorant or tint transform. A subclass can reuse
        /// this constructor to add its own named colors built the same way.
        /// </summary>
        protected PdfPantoneColor(PdfSeparationColorSpace separation) : base(separation)
        {
            
        }


        #region Yellow colors

        /// <summary>
        /// PANTONE Yellow C
        /// </summary>
        public static PdfPantoneColor Yellow
        {
            // Each read runs this body again and returns a new object, so two reads never hand
            // back the same instance; a caller that needs one shared instance must keep it.
            // Nothing is cached in a static field, so changing a returned color cannot affect
            // later reads.
            get
            {
                // The function is built with true passed to its constructor, and only C1 is set
                // afterwards. Any C0 and exponent come from that class's own defaults. Here the
                // slots are 0, about 0.01, 1 and 0: full yellow with a trace of magenta.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.009999999776482582, 1.000000d, 0.000000d } };
                // Both properties are set in an object initializer, so they are assigned after the
                // parameterless PdfSeparationColorSpace constructor has run. Under the PDF
                // separation model the colorant name selects the ink, and the tint transform is
                // used when that ink is not available.
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Yellow C", TintTransform = tt });
            }
        }

        /// <summary>
        /// PANTONE Yellow 012 C
        /// </summary>
        public static PdfPantoneColor Yellow012
        {
            get
            {
                // Same yellow slot as Yellow, but magenta rises from about 0.01 to about 0.04;
                // that is the only difference between the two arrays.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.03999999910593033, 1.000000d, 0.000000d } };
                // Only the colorant string reaches the color space; the property name Yellow012
                // does not, so renaming the property leaves the produced color unchanged.
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Yellow 012 C", TintTransform = tt });
            }
        }

        /// <summary>
        /// PANTONE Orange 021 C
        /// </summary>
        public static PdfPantoneColor Orange021
        {
            get
            {
                // Magenta about 0.53 with full yellow and no cyan or black. At tint 1 these four
                // numbers are the output: {0, about 0.53, 1, 0}.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.5299999713897705, 1.000000d, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Orange 021 C", TintTransform = tt });
            }
        }

        /// <summary>
        /// PANTONE Warm Red C
        /// </summary>
        public static PdfPantoneColor WarmRed
        {
            get
            {
                // Unlike the yellow entries, the yellow slot here is below 1 (about 0.9) and
                // magenta is 0.75, so neither component is saturated at full tint.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.750000000000, 0.8999999761581421, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Warm Red C", TintTransform = tt });
            }
        }

        /// <summary>
        /// PANTONE Red 032 C
        /// </summary>
        public static PdfPantoneColor Red032
        {
            get
            {
                // Magenta about 0.9 and yellow about 0.86. Compared with WarmRed, magenta rises by
                // about 0.15 and yellow falls by about 0.04.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.8999999761581421, 0.8600000143051147, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Red 032 C", TintTransform = tt });
            }
        }

        #endregion

        /// <summary>
        /// PANTONE Rubine Red C
        /// </summary>
        public static PdfPantoneColor RubineRed
        {
            get
            {
                // Full magenta, yellow about 0.15 and a nonzero black slot of about 0.04, the
                // first black value met among the reds.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 1.000000d, 0.15000000596046448, 0.03999999910593033 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Rubine Red C", TintTransform = tt });
            }
        }

        /// <summary>
        /// PANTONE Rhodamine Red C
        /// </summary>
        public static PdfPantoneColor RhodamineRed
        {
            get
            {
                // The cyan slot is nonzero here (about 0.03), and yellow and black are zero;
                // magenta is about 0.89.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.029999999329447746, 0.8899999856948853, 0.000000d, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Rhodamine Red C", TintTransform = tt });
            }
        }

        /// <summary>
        /// PANTONE Purple C
        /// </summary>
        public static PdfPantoneColor Purple
        {
            get
            {
                // Cyan about 0.38 and magenta about 0.88. Going from RhodamineRed to Purple to
                // Violet, cyan climbs from about 0.03 to about 0.38 to about 0.98.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.3799999952316284, 0.8799999952316284, 0.000000d, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Purple C", TintTransform = tt });
            }
        }

        /// <summary>
        /// PANTONE Violet C
        /// </summary>
        public static PdfPantoneColor Violet
        {
            get
            {
                // Cyan about 0.98 with full magenta, so the two leading slots differ by only about
                // 0.02, and yellow and black stay zero.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.9800000190734863, 1.000000d, 0.000000d, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Violet C", TintTransform = tt });
            }
        }

        #region Blue colors

        /// <summary>
        /// PANTONE Blue 072 C
        /// </summary>
        public static PdfPantoneColor Blue072
        {
            get
            {
                // Full cyan, magenta about 0.88 and black about 0.05. The three blue entries all
                // keep cyan at 1 and yellow at 0, and differ only in magenta and black.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 1.000000d, 0.8799999952316284, 0.000000d, 0.05000000074505806 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Blue 072 C", TintTransform = tt });
            }
        }

        /// <summary>
        /// PANTONE Reflex Blue C
        /// </summary>
        public static PdfPantoneColor ReflexBlue
        {
            get
            {
                // Against Blue072, magenta drops to about 0.73 and black to about 0.02.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 1.000000d, 0.7300000190734863, 0.000000d, 0.019999999552965164 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Reflex Blue C", TintTransform = tt });
            }
        }

        /// <summary>
        /// PANTONE Process Blue C
        /// </summary>
        public static PdfPantoneColor ProcessBlue
        {
            get
            {
                // Magenta and black are equal here, both about 0.1, with full cyan.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 1.000000d, 0.10000000149011612, 0.000000d, 0.10000000149011612 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Process Blue C", TintTransform = tt });
            }
        }

        #endregion

        /// <summary>
        /// PANTONE Green C
        /// </summary>
        public static PdfPantoneColor Green
        {
            get
            {
                // Full cyan and about 0.59 yellow, with magenta and black at zero; at tint 1 the
                // output is {1, 0, about 0.59, 0}.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 1.000000d, 0.000000d, 0.5899999737739563, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Green C", TintTransform = tt });
            }
        }


        #region Black colors

        /// <summary>
        /// PANTONE Black C
        /// </summary>
        public static PdfPantoneColor Black
        {
            get
            {
                // Cyan is zero, while magenta (about 0.13) and yellow (about 0.49) sit beside a
                // black slot of about 0.98, so this color has three nonzero components.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.12999999523162842, 0.49000000953674316, 0.9800000190734863 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Black C", TintTransform = tt });
            }
        }

        /// <summary>
        /// PANTONE Process Yellow C
        /// </summary>
        public static PdfPantoneColor ProcessYellow
        {
            get
            {
                // Only slot 2 holds 1. Together with the other three process entries, this is what
                // fixes the slot order that every array in this class follows.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.000000d, 1.000000d, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Process Yellow C", TintTransform = tt });
            }
        }

        /// <summary>
        /// PANTONE Process Magenta C
        /// </summary>
        public static PdfPantoneColor ProcessMagenta
        {
            get
            {
                // Only slot 1 holds 1, so at full tint the output is {0, 1, 0, 0}.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 1.000000d, 0.000000d, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Process Magenta C", TintTransform = tt });
            }
        }

        /// <summary>
        /// PANTONE Process Cyan C
        /// </summary>
        public static PdfPantoneColor ProcessCyan
        {
            get
            {
                // Only slot 0 holds 1; the other three components are zero at every tint.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 1.000000d, 0.000000d, 0.000000d, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Process Cyan C", TintTransform = tt });
            }
        }

        /// <summary>
        /// PANTONE Process Black C
        /// </summary>
        public static PdfPantoneColor ProcessBlack
        {
            get
            {
                // Every array in this class has exactly four entries. Under the type 2 rule, the
                // length of C1 sets how many outputs the function gives, so a new color with a
                // shorter or longer array would produce a different output count from the rest.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.000000d, 0.000000d, 1.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Process Black C", TintTransform = tt });
            }
        }
        #endregion


        #region Hexachrome Yellow colors

        /// <summary>
        /// PANTONE Hexachrome Yellow C
        /// </summary>
        public static PdfPantoneColor HexachromeYellow
        {
            get
            {
                // Differs from Yellow only in slot 2, about 0.98 instead of 1; the magenta trace
                // of about 0.01 is the same.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.009999999776482582, 0.9800000190734863, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Hexachrome Yellow C", TintTransform = tt });
            }
        }

        /// <summary>
        /// PANTONE Hexachrome Orange C
        /// </summary>
        public static PdfPantoneColor HexachromeOrange
        {
            get
            {
                // Close to Orange021: magenta about 0.52 against about 0.53, with the other three
                // slots equal.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.5199999809265137, 1.000000d, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Hexachrome Orange C", TintTransform = tt });
            }
        }
        #endregion


        #region Hexachrome Magenta colors

        /// <summary>
        /// PANTONE Hexachrome Magenta C
        /// </summary>
        public static PdfPantoneColor HexachromeMagenta
        {
            get
            {
                // A single nonzero slot, magenta about 0.97, just short of the 1 used by
                // ProcessMagenta.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.9700000286102295, 0.000000d, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Hexachrome Magenta C", TintTransform = tt });
            }
        }
        #endregion


        #region Hexachrome Cyan colors

        /// <summary>
        /// PANTONE Hexachrome Cyan C
        /// </summary>
        public static PdfPantoneColor HexachromeCyan
        {
            get
            {
                // Cyan about 0.98 alone, just short of ProcessCyan's 1.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.9800000190734863, 0.000000d, 0.000000d, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Hexachrome Cyan C", TintTransform = tt });
            }
        }
        #endregion


        #region Hexachrome Green colors

        /// <summary>
        /// PANTONE Hexachrome Green C
        /// </summary>
        public static PdfPantoneColor HexachromeGreen
        {
            get
            {
                // Cyan about 0.93 with full yellow. Compared with Green, cyan is lower and yellow
                // higher (1 against about 0.59).
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.9300000071525574, 0.000000d, 1.000000000000, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Hexachrome Green C", TintTransform = tt });
            }
        }
        #endregion


        #region Hexachrome Black colors

        /// <summary>
        /// PANTONE Hexachrome Black C
        /// </summary>
        public static PdfPantoneColor HexachromeBlack
        {
            get
            {
                // Slots 0 to 2 are each about 0.01 under full black, so all four components are
                // nonzero.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.009999999776482582, 0.009999999776482582, 0.009999999776482582, 1.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE Hexachrome Black C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 100

        /// <summary>
        /// PANTONE 100 C
        /// </summary>
        public static PdfPantoneColor PANTONE100
        {
            get
            {
                // A yellow-only entry at about 0.51. Across 100, 101 and 102 the other slots stay
                // zero and yellow rises to about 0.79 and then about 0.95.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.000000d, 0.5099999904632568, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 100 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 101

        /// <summary>
        /// PANTONE 101 C
        /// </summary>
        public static PdfPantoneColor PANTONE101
        {
            get
            {
                // Same shape as PANTONE100, with yellow about 0.79.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.000000d, 0.7900000214576721, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 101 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 102

        /// <summary>
        /// PANTONE 102 C
        /// </summary>
        public static PdfPantoneColor PANTONE102
        {
            get
            {
                // Yellow about 0.95 and nothing else; this is the last entry in the series that
                // holds only a yellow component.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.000000d, 0.949999988079071, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 102 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 103

        /// <summary>
        /// PANTONE 103 C
        /// </summary>
        public static PdfPantoneColor PANTONE103
        {
            get
            {
                // 103, 104 and 105 share magenta about 0.03 and full yellow, and differ only in
                // black: about 0.18, 0.30 and 0.5.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.029999999329447746, 1.000000d, 0.18000000715255737 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 103 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 104

        /// <summary>
        /// PANTONE 104 C
        /// </summary>
        public static PdfPantoneColor PANTONE104
        {
            get
            {
                // At tint 1 this yields {0, about 0.03, 1, about 0.30}; black is the one slot that
                // separates it from 103 and 105.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.029999999329447746, 1.000000d, 0.30000001192092896 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 104 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 105

        /// <summary>
        /// PANTONE 105 C
        /// </summary>
        public static PdfPantoneColor PANTONE105
        {
            get
            {
                // The highest black value of the 103 to 105 run, exactly 0.5.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.029999999329447746, 1.000000d, 0.500000000000 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 105 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 106

        /// <summary>
        /// PANTONE 106 C
        /// </summary>
        public static PdfPantoneColor PANTONE106
        {
            get
            {
                // Black goes back to zero here. Magenta is about 0.02 and yellow about 0.69.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.019999999552965164, 0.6899999976158142, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 106 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 107

        /// <summary>
        /// PANTONE 107 C
        /// </summary>
        public static PdfPantoneColor PANTONE107
        {
            get
            {
                // From 106 to 109, magenta (about 0.02, 0.04, 0.06, 0.10) and yellow (about 0.69,
                // 0.79, 0.95, 1) rise together, with cyan and black at zero.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.03999999910593033, 0.7900000214576721, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 107 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 108

        /// <summary>
        /// PANTONE 108 C
        /// </summary>
        public static PdfPantoneColor PANTONE108
        {
            get
            {
                // Magenta about 0.06 and yellow about 0.95, between 107 and 109 on both slots.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.05999999865889549, 0.949999988079071, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 108 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 109

        /// <summary>
        /// PANTONE 109 C
        /// </summary>
        public static PdfPantoneColor PANTONE109
        {
            get
            {
                // Yellow reaches 1 here, with magenta about 0.1.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.10000000149011612, 1.000000d, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 109 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 110

        /// <summary>
        /// PANTONE 110 C
        /// </summary>
        public static PdfPantoneColor PANTONE110
        {
            get
            {
                // Black reappears at about 0.07. From 110 to 112, yellow stays at 1, magenta stays
                // near 0.1, and black rises to about 0.27 and then about 0.38.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.11999999731779099, 1.000000d, 0.07000000029802322 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 110 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 111

        /// <summary>
        /// PANTONE 111 C
        /// </summary>
        public static PdfPantoneColor PANTONE111
        {
            get
            {
                // Magenta about 0.11, full yellow and black about 0.27.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.10999999940395355, 1.000000d, 0.27000001072883606 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 111 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 112

        /// <summary>
        /// PANTONE 112 C
        /// </summary>
        public static PdfPantoneColor PANTONE112
        {
            get
            {
                // The darkest of 110 to 112, with black about 0.38.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.10000000149011612, 1.000000d, 0.3799999952316284 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 112 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 113

        /// <summary>
        /// PANTONE 113 C
        /// </summary>
        public static PdfPantoneColor PANTONE113
        {
            get
            {
                // From 113 to 116, magenta (about 0.07, 0.08, 0.09, 0.16) and yellow (about 0.66,
                // 0.73, 0.80, 1) rise, with black at zero.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.07000000029802322, 0.6600000262260437, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 113 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 114

        /// <summary>
        /// PANTONE 114 C
        /// </summary>
        public static PdfPantoneColor PANTONE114
        {
            get
            {
                // Magenta about 0.08 and yellow about 0.73.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.07999999821186066, 0.7300000190734863, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 114 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 115

        /// <summary>
        /// PANTONE 115 C
        /// </summary>
        public static PdfPantoneColor PANTONE115
        {
            get
            {
                // Magenta about 0.09 and yellow about 0.8.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.09000000357627869, 0.800000011920929, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 115 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 116

        /// <summary>
        /// PANTONE 116 C
        /// </summary>
        public static PdfPantoneColor PANTONE116
        {
            get
            {
                // Full yellow with magenta about 0.16, ending the zero-black run that starts at
                // 113.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.1599999964237213, 1.000000d, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 116 C", TintTransform = tt });
            }
        }

        #endregion


        #region PANTONE 117

        /// <summary>
        /// PANTONE 117 C
        /// </summary>
        public static PdfPantoneColor PANTONE117
        {
            get
            {
                // From 117 to 119, yellow stays at 1 and black rises (about 0.15, 0.27, 0.49),
                // while magenta goes from about 0.18 to about 0.18 to about 0.12.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.18000000715255737, 1.000000d, 0.15000000596046448 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 117 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 118

        /// <summary>
        /// PANTONE 118 C
        /// </summary>
        public static PdfPantoneColor PANTONE118
        {
            get
            {
                // Same magenta as 117 (about 0.18); only black differs, about 0.27 against about
                // 0.15.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.18000000715255737, 1.000000d, 0.27000001072883606 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 118 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 119

        /// <summary>
        /// PANTONE 119 C
        /// </summary>
        public static PdfPantoneColor PANTONE119
        {
            get
            {
                // Magenta drops to about 0.12 while black reaches about 0.49, the largest black
                // among 117 to 119.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.11999999731779099, 1.000000d, 0.49000000953674316 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 119 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 120

        /// <summary>
        /// PANTONE 120 C
        /// </summary>
        public static PdfPantoneColor PANTONE120
        {
            get
            {
                // From 120 to 123, black is zero, magenta rises (about 0.09, 0.11, 0.17, 0.24) and
                // yellow rises (about 0.58, 0.69, 0.80, 0.94).
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.09000000357627869, 0.5799999833106995, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 120 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 121

        /// <summary>
        /// PANTONE 121 C
        /// </summary>
        public static PdfPantoneColor PANTONE121
        {
            get
            {
                // Magenta about 0.11 and yellow about 0.69; the yellow value matches PANTONE106.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.10999999940395355, 0.6899999976158142, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 121 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 122

        /// <summary>
        /// PANTONE 122 C
        /// </summary>
        public static PdfPantoneColor PANTONE122
        {
            get
            {
                // Magenta about 0.17 and yellow about 0.8; the yellow value matches PANTONE115.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.17000000178813934, 0.800000011920929, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 122 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 123

        /// <summary>
        /// PANTONE 123 C
        /// </summary>
        public static PdfPantoneColor PANTONE123
        {
            get
            {
                // Magenta about 0.24 and yellow about 0.94, the top of the 120 to 123 run.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.23999999463558197, 0.9399999976158142, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 123 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 124

        /// <summary>
        /// PANTONE 124 C
        /// </summary>
        public static PdfPantoneColor PANTONE124
        {
            get
            {
                // From 124 to 126, yellow stays at 1, magenta eases from about 0.28 to 0.26 to
                // 0.25, and black climbs from about 0.06 to 0.26 to 0.37.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.2800000011920929, 1.000000d, 0.05999999865889549 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 124 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 125

        /// <summary>
        /// PANTONE 125 C
        /// </summary>
        public static PdfPantoneColor PANTONE125
        {
            get
            {
                // Magenta and black hold the same value here, about 0.26, so at full tint the
                // output is {0, about 0.26, 1, about 0.26}.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.25999999046325684, 1.000000d, 0.25999999046325684 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 125 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 126

        /// <summary>
        /// PANTONE 126 C
        /// </summary>
        public static PdfPantoneColor PANTONE126
        {
            get
            {
                // Magenta is exactly 0.25 and black about 0.37, the darkest of 124 to 126.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.250000000000, 1.000000d, 0.3700000047683716 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 126 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 1205

        /// <summary>
        /// PANTONE 1205 C
        /// </summary>
        public static PdfPantoneColor PANTONE1205
        {
            // Declaration order has no effect, because each property stands alone; placing the
            // 12x5 entries between 126 and 127 changes nothing at runtime.
            get
            {
                // From 1205 to 1235, black is zero, magenta rises (about 0.05, 0.09, 0.17, 0.29)
                // and yellow rises (about 0.31, 0.45, 0.62, 0.91).
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.05000000074505806, 0.3100000023841858, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 1205 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 1215

        /// <summary>
        /// PANTONE 1215 C
        /// </summary>
        public static PdfPantoneColor PANTONE1215
        {
            get
            {
                // Magenta about 0.09 and yellow about 0.45.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.09000000357627869, 0.44999998807907104, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 1215 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 1225

        /// <summary>
        /// PANTONE 1225 C
        /// </summary>
        public static PdfPantoneColor PANTONE1225
        {
            get
            {
                // Magenta about 0.17 and yellow about 0.62.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.17000000178813934, 0.6200000047683716, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 1225 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 1235

        /// <summary>
        /// PANTONE 1235 C
        /// </summary>
        public static PdfPantoneColor PANTONE1235
        {
            get
            {
                // Magenta about 0.29 and yellow about 0.91, the top of the zero-black 12x5 run.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.28999999165534973, 0.9100000262260437, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 1235 C", TintTransform = tt });
            }
        }

        #endregion


        #region PANTONE 1245

        /// <summary>
        /// PANTONE 1245 C
        /// </summary>
        public static PdfPantoneColor PANTONE1245
        {
            get
            {
                // From 1245 to 1265, yellow stays at 1, magenta sits near 0.27 to 0.28, and black
                // rises (about 0.18, 0.34, 0.51).
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.2800000011920929, 1.000000d, 0.18000000715255737 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 1245 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 1255

        /// <summary>
        /// PANTONE 1255 C
        /// </summary>
        public static PdfPantoneColor PANTONE1255
        {
            get
            {
                // Magenta about 0.27 and black about 0.34.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.27000001072883606, 1.000000d, 0.3400000035762787 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 1255 C", TintTransform = tt });
            }
        }

        #endregion

        #region PANTONE 1265

        /// <summary>
        /// PANTONE 1265 C
        /// </summary>
        public static PdfPantoneColor PANTONE1265
        {
            get
            {
                // Same magenta as 1255; only black differs, about 0.51 against about 0.34.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.27000001072883606, 1.000000d, 0.5099999904632568 } };
                // Each colorant string appears only once in this class, so no two getters produce
                // separations under the same ink name.
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 1265 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 127

        /// <summary>
        /// PANTONE 127 C
        /// </summary>
        public static PdfPantoneColor PANTONE127
        {
            get
            {
                // From 127 to 129, black is zero, magenta rises (about 0.07, 0.11, 0.16) and
                // yellow rises (0.5, about 0.65, about 0.77).
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.07000000029802322, 0.5, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 127 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 128

        /// <summary>
        /// PANTONE 128 C
        /// </summary>
        public static PdfPantoneColor PANTONE128
        {
            get
            {
                // Magenta about 0.11 and yellow about 0.65.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.10999999940395355, 0.6499999761581421, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 128 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 129

        /// <summary>
        /// PANTONE 129 C
        /// </summary>
        public static PdfPantoneColor PANTONE129
        {
            get
            {
                // Magenta about 0.16 and yellow about 0.77.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.1599999964237213, 0.7699999809265137, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 129 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 130

        /// <summary>
        /// PANTONE 130 C
        /// </summary>
        public static PdfPantoneColor PANTONE130
        {
            get
            {
                // From 130 to 133, yellow stays at 1; magenta is about 0.30, 0.32, 0.28 and 0.20,
                // and black is 0, about 0.09, about 0.30 and about 0.56.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.30000001192092896, 1.000000d, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 130 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 131

        /// <summary>
        /// PANTONE 131 C
        /// </summary>
        public static PdfPantoneColor PANTONE131
        {
            get
            {
                // Magenta about 0.32 with black about 0.09.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.3199999928474426, 1.000000d, 0.09000000357627869 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 131 C", TintTransform = tt });
            }
        }
        #endregion

        #region PANTONE 132

        /// <summary>
        /// PANTONE 132 C
        /// </summary>
        public static PdfPantoneColor PANTONE132
        {
            get
            {
                // Magenta about 0.28 with black about 0.30.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.2800000011920929, 1.000000d, 0.30000001192092896 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 132 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 133

        /// <summary>
        /// PANTONE 133 C
        /// </summary>
        public static PdfPantoneColor PANTONE133
        {
            get
            {
                // The largest black value in this numbered series, about 0.56, with magenta about
                // 0.2.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.20000000298023224, 1.000000d, 0.5600000023841858 } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 133 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 134

        /// <summary>
        /// PANTONE 134 C
        /// </summary>
        public static PdfPantoneColor PANTONE134
        {
            get
            {
                // From 134 to 137, black is zero, magenta rises (about 0.11, 0.19, 0.27, 0.35) and
                // yellow rises (about 0.45, 0.60, 0.76, 0.90).
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.10999999940395355, 0.44999998807907104, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 134 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 135

        /// <summary>
        /// PANTONE 135 C
        /// </summary>
        public static PdfPantoneColor PANTONE135
        {
            get
            {
                // Magenta about 0.19 and yellow about 0.6.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.1899999976158142, 0.6000000238418579, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 135 C", TintTransform = tt });
            }
        }
        #endregion


        #region PANTONE 136

        /// <summary>
        /// PANTONE 136 C
        /// </summary>
        public static PdfPantoneColor PANTONE136
        {
            get
            {
                // Magenta about 0.27 and yellow about 0.76.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.27000001072883606, 0.7599999904632568, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 136 C", TintTransform = tt });
            }
        }


        #endregion


        #region PANTONE 137

        /// <summary>
        /// PANTONE 137 C
        /// </summary>
        public static PdfPantoneColor PANTONE137
        {
            get
            {
                // Magenta about 0.35 and yellow about 0.9, the last color this class defines; at
                // tint 1 the output is {0, about 0.35, about 0.9, 0}.
                PdfExponentialFunction tt = new PdfExponentialFunction(true) { C1 = new double[] { 0.000000d, 0.3499999940395355, 0.8999999761581421, 0.000000d } };
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 137 C", TintTransform = tt });
            }
        }


        #endregion
    }
}
