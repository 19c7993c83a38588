using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Destinations
{
	/// <summary>
	/// Base class for the destinations (a view of a page) targeted by outlines, links and go-to actions.
	/// </summary>
	public abstract class PdfDestination
	{
		/// <summary>
		/// Destination type, set by the derived classes.
		/// </summary>
		protected PdfDestinationType type;

		private PdfCosArray destinationArray;

		/// <summary>
		/// Initializes a new instance of the PdfDestination class.
		/// The destination array starts as [null /XYZ null null null]: no page, keep position and zoom.
		/// </summary>
		protected PdfDestination()
		{
			destinationArray = new PdfCosArray();
			destinationArray.Add(new PdfCosNull());
			destinationArray.Add(new PdfCosName("/XYZ"));
			destinationArray.Add(new PdfCosNull());
			destinationArray.Add(new PdfCosNull());
			destinationArray.Add(new PdfCosNull());
		}

		/// <summary>
		/// Gets the destination type.
		/// </summary>
		public PdfDestinationType Type
		{
			get { return type; }
		}

		/// <summary>
		/// Gets or sets the destination array: [page /Mode parameters...].
		/// </summary>
		internal virtual PdfCosArray DestinationArray
		{
			get { return destinationArray; }
			set { destinationArray = value; }
		}
	}
}
