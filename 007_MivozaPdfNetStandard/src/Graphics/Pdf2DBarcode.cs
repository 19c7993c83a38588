/*
 * Base for two-dimensional barcodes whose content is either raw bytes or a string. GetData returns
 * the bytes when they are set, and otherwise passes the string to NetworkToken.Instance.Encode.
 */
using Mivoza.Pdf.NetStandard;
namespace Mivoza.Pdf.Graphics
{
	public abstract class Pdf2DBarcode : PdfBarcode
	{
		protected byte[] binaryData;
		public Pdf2DBarcode()
		{
			this.data = null;
			this.xDimension = 0.86400002241134644;
			this.yDimension = 9.0;
		}
		public byte[] BinaryData
		{
			get
			{
				return this.binaryData;
			}
			set
			{
				this.binaryData = value;
			}
		}
		protected byte[] GetData()
		{
			if (this.binaryData != null)
			{
				return this.binaryData;
			}
			if (this.data != null)
			{
				return NetworkToken.Instance.Encode(this.data);
			}
			return null;
		}
		/// <summary>
		/// Every string passes this check.
		/// </summary>
		protected internal override bool ValidateData(string rawData)
		{
			return true;
		}
	}
}
