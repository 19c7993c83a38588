/*
 * Supplies named spot colors as static properties, each built on demand from a fresh exponential
 * tint function and a fresh separation color space. Every getter follows the same three steps. It
 * creates the function and sets its four-entry C1 array, then creates the color space and gives it
 * a colorant name and that function as its tint transform, then wraps the space in a new
 * PdfPantoneColor. Nothing is cached or shared between getters, so each read returns a distinct
 * object and a change made to one result never reaches another. The properties are declared in a
 * fixed, non-numeric order that mixes three-digit and four-digit numbers, so find one by name
 * rather than by position.
 */
namespace Mivoza.Pdf.Graphics
{
    public partial class PdfPantoneColor : PdfSeparationColor
    {
        /// <summary>
        /// Under the PDF Type 2 definition, output = C0 + t^N × (C1 − C0). At full tint t = 1 that
        /// reduces to C1 whatever N and C0 are, so this color's transform yields about {0, 0.42, 1,
        /// 0.01} there. At t = 0 it yields C0.
        /// </summary>
        public static PdfPantoneColor PANTONE138
        {
            // Runs on every access, so two reads of PANTONE138 produce two separate objects and a
            // reference comparison between them is false.
            get
            {
                // The constructor argument is true in every getter of this file, so all the
                // functions here start from the same setup before C1 is filled in.
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                // Every C1 in this file has four entries and begins with 0. Keep that shape when
                // editing a value so this color stays consistent with the others.
                func.C1 = new double[] { 0, 0.41999998688697815, 1, 0.009999999776482582 };

                // A new color space per call means the colorant and transform of one returned
                // color cannot be altered through another.
                var csp = new PdfSeparationColorSpace();
                // The colorant string is the number followed by " C". It is set independently of
                // the property name, so an edit here changes the separation name without renaming
                // the property.
                csp.Colorant = "PANTONE 138 C";
                // Both Colorant and TintTransform are assigned before the constructor call, so the
                // color is always created from a fully filled space.
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.37, 1, 0.23}. Against PANTONE138 the second entry drops by
        /// 0.05 and the last rises from 0.01 to 0.23.
        /// </summary>
        public static PdfPantoneColor PANTONE139
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.3700000047683716, 1, 0.23000000417232513 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 139 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.27, 1, 0.54}, continuing the 138 to 140 run in which the
        /// second entry falls and the last one grows.
        /// </summary>
        public static PdfPantoneColor PANTONE140
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.27000001072883606, 1, 0.5400000214576721 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 140 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.14, 0.47, 0}. Unlike 138 to 140, the third entry is below 1
        /// and the last is exactly 0.
        /// </summary>
        public static PdfPantoneColor PANTONE1345
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.14000000059604645, 0.46999999880790710, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1345 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.20, 0.56, 0}. Assuming N = 1 and a zero C0, t = 0.5 would
        /// halve each entry to {0, 0.10, 0.28, 0}.
        /// </summary>
        public static PdfPantoneColor PANTONE1355
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.20000000298023224, 0.5600000023841858, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1355 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.29, 0.72, 0}. Both middle entries grow over PANTONE1355
        /// while the outer two stay 0.
        /// </summary>
        public static PdfPantoneColor PANTONE1365
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.28999999165534973, 0.7200000286102295, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1365 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.40, 0.90, 0}, the largest third entry among 1345 to 1375 and
        /// still short of 1.
        /// </summary>
        public static PdfPantoneColor PANTONE1375
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.4000000059604645, 0.8999999761581421, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1375 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.44, 1, 0.07}. This is the first four-digit entry in this
        /// file whose third value reaches 1 and whose last value is nonzero.
        /// </summary>
        public static PdfPantoneColor PANTONE1385
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.4399999976158142, 1, 0.07000000029802322 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1385 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.41, 1, 0.37}. The last entry rises from 0.07 to 0.37
        /// compared with PANTONE1385.
        /// </summary>
        public static PdfPantoneColor PANTONE1395
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.4099999964237213, 1, 0.3700000047683716 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1395 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.36, 1, 0.63}, the largest last entry in the 1385 to 1405
        /// run.
        /// </summary>
        public static PdfPantoneColor PANTONE1405
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.36000001430511475, 1, 0.6299999952316284 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1405 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.19, 0.51, 0}. It is declared after the four-digit 1345 to
        /// 1405 block even though its number is smaller.
        /// </summary>
        public static PdfPantoneColor PANTONE141
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.1899999976158142, 0.5099999904632568, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 141 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.28, 0.76, 0}. Only the middle two entries differ from
        /// PANTONE141.
        /// </summary>
        public static PdfPantoneColor PANTONE142
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.2800000011920929, 0.7599999904632568, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 142 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.35, 0.85, 0}, keeping 0 at both ends like 141 and 142.
        /// </summary>
        public static PdfPantoneColor PANTONE143
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.3499999940395355, 0.8500000238418579, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 143 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.48, 1, 0}. The third entry reaches 1 while the last stays
        /// exactly 0.
        /// </summary>
        public static PdfPantoneColor PANTONE144
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.47999998927116394, 1, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 144 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.47, 1, 0.08}. It differs from PANTONE144 mainly in its
        /// nonzero last entry.
        /// </summary>
        public static PdfPantoneColor PANTONE145
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.4699999988079071, 1, 0.07999999821186066 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 145 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.43, 1, 0.33}. The last entry is roughly four times that of
        /// PANTONE145.
        /// </summary>
        public static PdfPantoneColor PANTONE146
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.4300000071525574, 1, 0.33000001311302185 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 146 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.28, 1, 0.56}. It has the same second literal as PANTONE142,
        /// but here the third entry is 1.
        /// </summary>
        public static PdfPantoneColor PANTONE147
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.2800000011920929, 1, 0.5600000023841858 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 147 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.16, 0.37, 0}. The 0.37 uses the same literal as the second
        /// entry of PANTONE139.
        /// </summary>
        public static PdfPantoneColor PANTONE148
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.1599999964237213, 0.3700000047683716, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 148 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.23, 0.47, 0}. Its third entry is the same literal as
        /// PANTONE1345's third entry.
        /// </summary>
        public static PdfPantoneColor PANTONE149
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.23000000417232513, 0.4699999988079071, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 149 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.35, 0.70, 0}. Its second entry equals PANTONE143's second
        /// entry.
        /// </summary>
        public static PdfPantoneColor PANTONE150
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.3499999940395355, 0.699999988079071, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 150 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.48, 0.95, 0}. The third entry is close to 1 but not 1, so
        /// the last stays 0.
        /// </summary>
        public static PdfPantoneColor PANTONE151
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.47999998927116394, 0.949999988079071, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 151 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.51, 1, 0.01}. Its last entry is the same small literal as
        /// PANTONE138's last entry.
        /// </summary>
        public static PdfPantoneColor PANTONE152
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.5099999904632568, 1, 0.009999999776482582 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 152 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.46, 1, 0.18}. The last entry grows while the second eases
        /// back from PANTONE152.
        /// </summary>
        public static PdfPantoneColor PANTONE153
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.46000000834465027, 1, 0.18000000715255737 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 153 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.46, 1, 0.34}. The second entry is identical to PANTONE153
        /// and only the last entry differs.
        /// </summary>
        public static PdfPantoneColor PANTONE154
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.46000000834465027, 1, 0.3400000035762787 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 154 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.27, 0.54, 0}. It reuses PANTONE140's literals 0.27 and 0.54,
        /// but in the second and third slots.
        /// </summary>
        public static PdfPantoneColor PANTONE1485
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.27000001072883606, 0.5400000214576721, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1485 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.33, 0.67, 0}. Both middle entries rise over PANTONE1485
        /// while keeping roughly a 1 to 2 ratio.
        /// </summary>
        public static PdfPantoneColor PANTONE1495
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.33000001311302185, 0.6700000166893005, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1495 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.42, 0.77, 0}. Its second entry is the same literal as
        /// PANTONE138's second entry.
        /// </summary>
        public static PdfPantoneColor PANTONE1505
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.41999998688697815, 0.7699999809265137, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1505 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.58, 1, 0.10}. The list skips from 1505 to 1525, so no
        /// PANTONE1515 property sits between them in this file.
        /// </summary>
        public static PdfPantoneColor PANTONE1525
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.5799999833106995, 1, 0.10000000149011612 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1525 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.53, 1, 0.38}. The last entry is nearly four times that of
        /// PANTONE1525.
        /// </summary>
        public static PdfPantoneColor PANTONE1535
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.5299999713897705, 1, 0.3799999952316284 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1535 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.53, 1, 0.72}. It shares its second entry with PANTONE1535
        /// and differs only in the last value.
        /// </summary>
        public static PdfPantoneColor PANTONE1545
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.5299999713897705, 1, 0.7200000286102295 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1545 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.12, 0.28, 0}. The 0.12 is the smallest second entry of any
        /// color in this file.
        /// </summary>
        public static PdfPantoneColor PANTONE155
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.11999999731779099, 0.2800000011920929, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 155 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.22, 0.42, 0}. Both middle entries nearly double relative to
        /// PANTONE155.
        /// </summary>
        public static PdfPantoneColor PANTONE156
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.2199999988079071, 0.41999998688697815, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 156 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.43, 0.70, 0}. Its third entry is the same literal as
        /// PANTONE150's third entry.
        /// </summary>
        public static PdfPantoneColor PANTONE157
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.4300000071525574, 0.699999988079071, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 157 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.61, 0.97, 0}. It has the largest third entry below 1 in this
        /// file, and the last entry stays 0.
        /// </summary>
        public static PdfPantoneColor PANTONE158
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.6100000143051147, 0.9700000286102295, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 158 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.66, 1, 0.07}. Its last entry is the same literal as
        /// PANTONE1385's last entry.
        /// </summary>
        public static PdfPantoneColor PANTONE159
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.6600000262260437, 1, 0.07000000029802322 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 159 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.62, 1, 0.32}. The second entry falls slightly while the last
        /// grows over PANTONE159.
        /// </summary>
        public static PdfPantoneColor PANTONE160
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.6200000047683716, 1, 0.3199999928474426 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 160 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.52, 1, 0.64}, the largest last entry among 159 to 161.
        /// </summary>
        public static PdfPantoneColor PANTONE161
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.5199999809265137, 1, 0.6399999856948853 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 161 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.22, 0.34, 0}. The four-digit 1555 to 1615 block follows 161
        /// in declaration order.
        /// </summary>
        public static PdfPantoneColor PANTONE1555
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.2199999988079071, 0.3400000035762787, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1555 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.34, 0.49, 0}. Its second entry matches the last entry of
        /// PANTONE154.
        /// </summary>
        public static PdfPantoneColor PANTONE1565
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.3400000035762787, 0.49000000953674316, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1565 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.45, 0.72, 0}. Its third entry is the same literal as
        /// PANTONE1365's third entry.
        /// </summary>
        public static PdfPantoneColor PANTONE1575
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.44999998807907104, 0.7200000286102295, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1575 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.56, 0.90, 0}. Its third entry matches PANTONE1375's third
        /// entry.
        /// </summary>
        public static PdfPantoneColor PANTONE1585
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.5600000023841858, 0.8999999761581421, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1585 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.59, 1, 0.05}. The third entry reaches 1 and a small last
        /// entry appears.
        /// </summary>
        public static PdfPantoneColor PANTONE1595
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.5899999737739563, 1, 0.05000000074505806 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1595 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.56, 1, 0.30}. The second entry equals PANTONE1585's second
        /// entry.
        /// </summary>
        public static PdfPantoneColor PANTONE1605
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.5600000023841858, 1, 0.30000001192092896 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1605 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.56, 1, 0.43}. It has the same second entry as PANTONE1605,
        /// and only the last entry changes.
        /// </summary>
        public static PdfPantoneColor PANTONE1615
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.5600000023841858, 1, 0.4300000071525574 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1615 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.15, 0.22, 0}. Its middle entries are close together compared
        /// with earlier three-digit colors.
        /// </summary>
        public static PdfPantoneColor PANTONE162
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.15000000596046448, 0.2199999988079071, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 162 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.31, 0.44, 0}. Both middle entries roughly double over
        /// PANTONE162.
        /// </summary>
        public static PdfPantoneColor PANTONE163
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.3100000023841858, 0.4399999976158142, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 163 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.46, 0.73, 0}. Its second entry matches the literal used by
        /// PANTONE153 and PANTONE154.
        /// </summary>
        public static PdfPantoneColor PANTONE164
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.46000000834465027, 0.7300000190734863, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 164 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.59, 0.96, 0}. Its second entry equals PANTONE1595's second
        /// entry.
        /// </summary>
        public static PdfPantoneColor PANTONE165
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.5899999737739563, 0.9599999785423279, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 165 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.64, 1, 0}. Like PANTONE144, the third entry is 1 and the
        /// last is exactly 0.
        /// </summary>
        public static PdfPantoneColor PANTONE166
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.6399999856948853, 1, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 166 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.60, 1, 0.17}. It adds a nonzero last entry relative to
        /// PANTONE166.
        /// </summary>
        public static PdfPantoneColor PANTONE167
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.6000000238418579, 1, 0.17000000178813934 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 167 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.57, 1, 0.59}. The last entry is the same literal as
        /// PANTONE165's second entry.
        /// </summary>
        public static PdfPantoneColor PANTONE168
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.5699999928474426, 1, 0.5899999737739563 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 168 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.31, 0.37, 0}. Its middle entries differ by only 0.06.
        /// </summary>
        public static PdfPantoneColor PANTONE1625
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.3100000023841858, 0.3700000047683716, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1625 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.39, 0.48, 0}. Both middle entries rise by about 0.08 to 0.11
        /// over PANTONE1625.
        /// </summary>
        public static PdfPantoneColor PANTONE1635
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.38999998569488525, 0.47999998927116394, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1635 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.49, 0.66, 0}. Its second entry is the same literal as
        /// PANTONE1565's third entry.
        /// </summary>
        public static PdfPantoneColor PANTONE1645
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.49000000953674316, 0.6600000262260437, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1645 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.63, 0.91, 0}. Its second entry matches the literal that
        /// PANTONE1405 uses last.
        /// </summary>
        public static PdfPantoneColor PANTONE1655
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.6299999952316284, 0.9100000262260437, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1655 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.68, 1, 0}. The third entry reaches 1 with a zero last entry,
        /// as in PANTONE166.
        /// </summary>
        public static PdfPantoneColor PANTONE1665
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.6800000071525574, 1, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1665 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.67, 1, 0.28}. Its last entry is the same literal as
        /// PANTONE142's second entry.
        /// </summary>
        public static PdfPantoneColor PANTONE1675
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.6700000166893005, 1, 0.2800000011920929 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1675 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.68, 1, 0.44}. It shares its second entry with PANTONE1665
        /// and differs only in the last value.
        /// </summary>
        public static PdfPantoneColor PANTONE1685
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.6800000071525574, 1, 0.4399999976158142 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 1685 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.20, 0.20, 0}. The second and third entries are the same
        /// literal, so any tint gives them equal values.
        /// </summary>
        public static PdfPantoneColor PANTONE169
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.20000000298023224, 0.20000000298023224, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 169 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.40, 0.44, 0}. The second entry matches PANTONE1375's second
        /// entry.
        /// </summary>
        public static PdfPantoneColor PANTONE170
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.4000000059604645, 0.4399999976158142, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 170 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.53, 0.68, 0}. The second entry is the same literal used by
        /// PANTONE1535 and PANTONE1545.
        /// </summary>
        public static PdfPantoneColor PANTONE171
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.5299999713897705, 0.6800000071525574, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 171 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.66, 0.88, 0}. Its second entry equals PANTONE159's second
        /// entry.
        /// </summary>
        public static PdfPantoneColor PANTONE172
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.6600000262260437, 0.8799999952316284, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 172 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.69, 1, 0.04}. The third entry reaches 1 with only a small
        /// last entry.
        /// </summary>
        public static PdfPantoneColor PANTONE173
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.6899999976158142, 1, 0.03999999910593033 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 173 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.70, 1, 0.36}. Its second entry is the same literal as the
        /// third entry of PANTONE150 and PANTONE157.
        /// </summary>
        public static PdfPantoneColor PANTONE174
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.699999988079071, 1, 0.36000001430511475 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 174 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.65, 1, 0.60}, the largest last entry among 173 to 175.
        /// </summary>
        public static PdfPantoneColor PANTONE175
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.6499999761581421, 1, 0.6000000238418579 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 175 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.25, 0.18, 0}. This is the first color in this file whose
        /// second entry exceeds its third.
        /// </summary>
        public static PdfPantoneColor PANTONE176
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.25, 0.18000000715255737, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 176 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.45, 0.40, 0}. As in PANTONE176, the second entry is larger
        /// than the third.
        /// </summary>
        public static PdfPantoneColor PANTONE177
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.44999998807907104, 0.4000000059604645, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 177 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.59, 0.56, 0}. Together with 176 and 177, these are the only
        /// colors here where the second entry exceeds the third.
        /// </summary>
        public static PdfPantoneColor PANTONE178
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.5899999737739563, 0.5600000023841858, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 178 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }

        /// <summary>
        /// Full tint gives about {0, 0.79, 1, 0}. The 0.79 is the largest second entry of any color
        /// in this file.
        /// </summary>
        public static PdfPantoneColor PANTONE179
        {
            get
            {
                var func = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction(true);
                func.C1 = new double[] { 0, 0.7900000214576721, 1, 0 };

                var csp = new PdfSeparationColorSpace();
                csp.Colorant = "PANTONE 179 C";
                csp.TintTransform = func;

                return new PdfPantoneColor(csp);
            }
        }
    }
}
