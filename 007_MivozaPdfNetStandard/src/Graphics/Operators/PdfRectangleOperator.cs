/*
 * Holds a rectangle as a corner point plus width and height, and writes the four values before the
 * "re" opcode. The properties store any double, including negative sizes, without checks.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfRectangleOperator : PdfContentStreamOperator
    {
        private double x;
        private double y;
        private double width;
        private double height;

        public PdfRectangleOperator()
            : base(PdfContentStreamOperatorType.Rectangle)
        {
        }

        /// <summary>
        /// The values are stored as given, with no normalization. For example, width -10 stays -10
        /// rather than moving x left by 10.
        /// </summary>
        public PdfRectangleOperator(double x, double y, double width, double height)
            : base(PdfContentStreamOperatorType.Rectangle)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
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

        public double Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        public double Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }

        internal override void WriteOperator(Stream output)
        {
            // The order is x, y, width, height. Swapping width and height here would change the
            // rectangle's shape without any error.
            PluginSite.WriteReals(output, new[] { x, y, width, height });
            base.WriteOperator(output);
        }
    }
}
