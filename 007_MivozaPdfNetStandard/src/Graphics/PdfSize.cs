/*
 * A mutable width and height pair of doubles with no range checks, so negative values are stored
 * as given.
 */
namespace Mivoza.Pdf.Graphics
{
	public class PdfSize
	{
		public PdfSize()
		{
			this.width = 0.0;
			this.height = 0.0;
		}

		public PdfSize(double width, double height)
		{
			this.width = width;
			this.height = height;
		}

		public double Width
		{
			get
			{
				return this.width;
			}
			set
			{
				this.width = value;
			}
		}

		public double Height
		{
			get
			{
				return this.height;
			}
			set
			{
				this.height = value;
			}
		}

		public override string ToString()
		{
			// Shows up to eight decimals and drops trailing zeros, so 10 and 2.5 give "[10, 2.5]"
			// in a culture that uses a dot as the decimal separator.
			return string.Format("[{0:0.########}, {1:0.########}]", this.width, this.height);
		}

		private double width;

		private double height;
	}
}
