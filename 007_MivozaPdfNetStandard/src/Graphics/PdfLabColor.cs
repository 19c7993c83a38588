/*
 * Holds one colour in a Lab colour space as three values: L, a and b. L must lie from 0 to 100. A
 * and B are checked against the space's Range array only while that array is present. Equality
 * needs the same colour space and the same three values. Copying passes each value through the
 * same checked setters.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System;

namespace Mivoza.Pdf.Graphics
{
    public class PdfLabColor : PdfColor
    {
        double lValue;
        double aValue;
        double bValue;

        public PdfLabColor(PdfLabColorSpace colorSpace) : base(colorSpace) { }

        public double L
        {
            get { return lValue; }
            set
            {
                // The L limit is fixed here and does not depend on the colour space.
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException("L", "L cannot be less than 0 or greater than 100");
                }

                this.lValue = value;
            }
        }

        public double A
        {
            get { return aValue; }
            set
            {
                PdfLabColorSpace cs = this.ColorSpace as PdfLabColorSpace;

                // With no /Range entry in the space, A is unrestricted. When /Range is present,
                // elements 0 and 1 give A's minimum and maximum.
                if (cs.Range != null)
                {
                    if (value < cs.Range[0] || value > cs.Range[1])
                    {
                        throw new ArgumentOutOfRangeException("A", "A cannot be outside the Lab colorspace range.");
                    }
                }
                this.aValue = value;
            }
        }

        public double B
        {
            get { return bValue; }
            set
            {
                PdfLabColorSpace cs = this.ColorSpace as PdfLabColorSpace;

                // B uses elements 2 and 3 of the same Range array.
                if (cs.Range != null)
                {
                    if (value < cs.Range[2] || value > cs.Range[3])
                    {
                        throw new ArgumentOutOfRangeException("B", "B cannot be outside the Lab colorspace range.");
                    }
                }
                this.bValue = value;
            }
        }

        public override bool Equals(Object obj)
        {
            PdfLabColor other = obj as PdfLabColor;

            if (other == null)
            {
                return (false);
            }

            if (!(this.ColorSpace.Equals(other.ColorSpace)))
            {
                return (false);
            }

            // Compares exact double values, so values that differ only by rounding are unequal.
            return (other.L == this.lValue && other.A == this.aValue && other.B == this.bValue);
        }

        public override int GetHashCode()
        {
            // Mixes the three values into one double before hashing. L 50, a 0 and b 0 hash as
            // 5000. Equal colours always share a hash, but different colours may collide.
            return ((this.lValue * 100d + this.aValue * 10d + this.bValue).GetHashCode());
        }

        public override PdfColor Copy()
        {
            // The setters run again, so a copy throws if the space's Range has narrowed since the
            // original was set.
            return (new PdfLabColor(this.ColorSpace as PdfLabColorSpace) { L = this.lValue, A = this.aValue, B = this.bValue });
        }

        internal override int CopyComponents(double[] components, int offset)
        {
            // Writes L, a and b in that order and returns 3, the number of slots filled.
            components[offset] = this.lValue;
            components[offset + 1] = this.aValue;
            components[offset + 2] = this.bValue;
            return (3);
        }
    }
}
