/*
 * Reads and writes the /D destination of a GoTo action. An array whose first element is a number
 * becomes a page-number destination, and any other array becomes a direct page destination. A
 * string becomes a named destination, and the Destination setter writes the matching form back.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;

namespace Mivoza.Pdf.Actions
{
	public class PdfGoToAction : PdfAction
	{
		private PdfDestination destination;

		public PdfGoToAction()
		{
			base.CosAction [PdfNames.S] = PdfNames.GoTo;
		}

		internal PdfGoToAction(PdfCosDictionary cosAction)
			: base(cosAction)
		{
			PdfCosArray pdfCosArray = cosAction [PdfNames.D] as PdfCosArray;
			if (pdfCosArray != null) {
				// For example, [3 /Fit] gives a page-number destination, while an array starting
				// with a page object gives a direct one.
				if (pdfCosArray [0] is PdfCosNumber) {
					this.destination = new PdfPageNumberDestination (pdfCosArray);
					return;
				}
				this.destination = new PdfPageDirectDestination (pdfCosArray);
				return;
			}
			else {
				PdfCosString pdfCosString = cosAction [PdfNames.D] as PdfCosString;
				if (pdfCosString != null) {
					this.destination = new PdfNamedDestination();
					(this.destination as PdfNamedDestination).NameObject = pdfCosString;
				}
				return;
			}
		}

		public PdfDestination Destination {
			get {
				return this.destination;
			}
			set {
				// Assigning the same instance again does nothing. A named destination stores its
				// name object; any other stores its destination array.
				if (this.destination != value) {
					this.destination = value;
					if (this.destination == null) {
						base.CosAction [PdfNames.D] = null;
						return;
					}
					PdfNamedDestination pdfNamedDestination = this.destination as PdfNamedDestination;
					if (pdfNamedDestination != null) {
						base.CosAction [PdfNames.D] = pdfNamedDestination.NameObject;
						return;
					}
					base.CosAction [PdfNames.D] = this.destination.DestinationArray;
				}
			}
		}
	}
}
