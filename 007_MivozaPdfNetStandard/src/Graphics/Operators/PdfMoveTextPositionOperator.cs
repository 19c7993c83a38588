/*
 * Holds a text-position offset for the "Td" operator and writes tx then ty before the opcode. The
 * values are stored as given, starting at 0 with the parameterless constructor.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfMoveTextPositionOperator : PdfContentStreamOperator
    {
        private double tx;
        private double ty;

        public PdfMoveTextPositionOperator()
            : base(PdfContentStreamOperatorType.MoveTextPosition)
        {
        }

        public PdfMoveTextPositionOperator(double tx, double ty)
            : base(PdfContentStreamOperatorType.MoveTextPosition)
        {
            this.tx = tx;
            this.ty = ty;
        }

        public double TX
        {
            get
            {
                return tx;
            }
            set
            {
                tx = value;
            }
        }

        public double TY
        {
            get
            {
                return ty;
            }
            set
            {
                ty = value;
            }
        }

        internal override void WriteOperator(Stream output)
        {
            // Both offsets go to the shared real-number writer in a single call before the base
            // appends the opcode text.
            PluginSite.WriteReals(output, new[] { tx, ty });
            base.WriteOperator(output);
        }
    }
}
