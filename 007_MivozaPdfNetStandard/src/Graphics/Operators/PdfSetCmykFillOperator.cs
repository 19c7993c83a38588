/*
 * Holds a CMYK fill color for the "k" operator. Each component is clamped to the range 0 to 1 on
 * every assignment. The constructor assigns through the properties rather than the fields, so its
 * arguments are clamped too. WriteOperator writes the four components in C, M, Y, K order and then
 * the base opcode.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfSetCmykFillOperator : PdfContentStreamOperator
    {
        private double cyan;
        private double magenta;
        private double yellow;
        private double black;

        public PdfSetCmykFillOperator()
            : base(PdfContentStreamOperatorType.SetCmykFill)
        {
        }

        public PdfSetCmykFillOperator(double c, double m, double y, double k)
            : base(PdfContentStreamOperatorType.SetCmykFill)
        {
            // Going through the setters means a value such as 1.5 is stored as 1 even when passed
            // at construction.
            C = c;
            M = m;
            Y = y;
            K = k;
        }

        public double C
        {
            get
            {
                return cyan;
            }
            set
            {
                // The value is clamped into the range: -0.2 becomes 0, 1.5 becomes 1 and 0.4 stays
                // 0.4. NaN fails both comparisons and is stored unchanged.
                cyan = (value < 0) ? 0 : (value > 1) ? 1 : value;
            }
        }

        public double M
        {
            get
            {
                return magenta;
            }
            set
            {
                magenta = (value < 0) ? 0 : (value > 1) ? 1 : value;
            }
        }

        public double Y
        {
            get
            {
                return yellow;
            }
            set
            {
                yellow = (value < 0) ? 0 : (value > 1) ? 1 : value;
            }
        }

        public double K
        {
            get
            {
                return black;
            }
            set
            {
                black = (value < 0) ? 0 : (value > 1) ? 1 : value;
            }
        }

        internal override void WriteOperator(Stream output)
        {
            PluginSite.WriteReals(output, new[] { cyan, magenta, yellow, black });
            base.WriteOperator(output);
        }
    }
}
