/*
 * Holds the start point of a new subpath and writes x then y before the "m" opcode. Coordinates
 * default to 0 and are stored without checks.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfMoveToOperator : PdfContentStreamOperator
    {
        private double x;
        private double y;

        public PdfMoveToOperator()
            : base(PdfContentStreamOperatorType.MoveTo)
        {
        }

        public PdfMoveToOperator(double x, double y)
            : base(PdfContentStreamOperatorType.MoveTo)
        {
            this.x = x;
            this.y = y;
        }

        public double X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }

        public double Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }

        internal override void WriteOperator(Stream output)
        {
            // The operands go first because the base appends only the opcode.
            PluginSite.WriteReals(output, new[] { x, y });
            base.WriteOperator(output);
        }
    }
}
