using System;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Destinations
{
	/// <summary>
	/// Provides access to Mivoza.Pdf.Destinations.PdfPageNumberDestination class functionality.
	/// </summary>
	public class PdfPageNumberDestination : PdfPageDestination
	{
		/// <summary>
		/// Initializes a new instance of the PdfPageNumberDestination class.
		/// </summary>
		public PdfPageNumberDestination()
			: base()
		{
			type = PdfDestinationType.PageNumberDestination;
		}

		internal PdfPageNumberDestination(PdfCosArray destinationArray)
			: base()
		{
			DestinationArray = destinationArray;
			type = PdfDestinationType.PageNumberDestination;
		}

		/// <summary>
		/// Gets or sets page destination page number.
		/// </summary>
		public int PageNumber
		{
			get
			{
				return (int)((DestinationArray[0] as PdfCosNumber).Value);
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("PageNumber", "PageNumber cannot be less than 0.");
				}
				PdfCosNumber pageNumber = DestinationArray[0] as PdfCosNumber;
				if (pageNumber == null)
				{
					pageNumber = new PdfCosNumber();
					DestinationArray[0] = pageNumber;
				}
				pageNumber.Value = value;
			}
		}
	}
}
