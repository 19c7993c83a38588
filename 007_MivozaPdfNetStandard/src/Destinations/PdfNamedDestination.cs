using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Destinations
{
	/// <summary>
	/// Destination referenced by name; the document's /Dests name tree maps the name to a page destination.
	/// </summary>
	public class PdfNamedDestination : PdfDestination
	{
		private PdfCosObject nameObject;
		private PdfCosDictionary destinationDictionary;
		private PdfPageDestination destination;

		/// <summary>
		/// Initializes a new instance of the PdfNamedDestination class.
		/// </summary>
		public PdfNamedDestination()
			: base()
		{
			type = PdfDestinationType.NamedDestination;
			destinationDictionary = new PdfCosDictionary();
		}

		/// <summary>
		/// Initializes a named destination from a /Dests entry: a dictionary whose /D entry is the destination array.
		/// </summary>
		internal PdfNamedDestination(PdfCosDictionary namedDestinationDictionary)
			: base()
		{
			type = PdfDestinationType.NamedDestination;
			destinationDictionary = namedDestinationDictionary ?? new PdfCosDictionary();
			PdfCosArray destinationArray = destinationDictionary[PdfNames.D] as PdfCosArray;
			if (destinationArray != null && destinationArray.Length > 0)
			{
				if (destinationArray[0] is PdfCosNumber)
				{
					destination = new PdfPageNumberDestination(destinationArray);
				}
				else
				{
					destination = new PdfPageDirectDestination(destinationArray);
				}
			}
		}

		/// <summary>
		/// Gets or sets the destination name.
		/// </summary>
		public string Name
		{
			get
			{
				PdfCosString nameString = nameObject as PdfCosString;
				if (nameString != null)
				{
					return nameString.Value;
				}
				PdfCosName nameName = nameObject as PdfCosName;
				if (nameName != null)
				{
					return nameName.Value.Substring(1);
				}
				return null;
			}
			set
			{
				nameObject = value == null ? null : new PdfCosString(value);
			}
		}

		/// <summary>
		/// Gets or sets the page destination this name stands for.
		/// </summary>
		public PdfPageDestination Destination
		{
			get
			{
				return destination;
			}
			set
			{
				destination = value;
				destinationDictionary[PdfNames.D] = value == null ? null : value.DestinationArray;
			}
		}

		/// <summary>
		/// Gets or sets the Cos name object (string or name) written where the destination is referenced.
		/// </summary>
		internal PdfCosObject NameObject
		{
			get { return nameObject; }
			set { nameObject = value; }
		}

		/// <summary>
		/// Gets the value stored in the /Dests name tree: a dictionary whose /D entry is the destination array.
		/// </summary>
		internal PdfCosDictionary DestinationDictionary
		{
			get { return destinationDictionary; }
		}

		/// <summary>
		/// Gets the destination array of the target page destination, or null when it is not known.
		/// Setting it replaces the target with a page destination over the given array.
		/// </summary>
		internal override PdfCosArray DestinationArray
		{
			get
			{
				return destination == null ? null : destination.DestinationArray;
			}
			set
			{
				if (value == null || value.Length == 0)
				{
					Destination = null;
				}
				else if (value[0] is PdfCosNumber)
				{
					Destination = new PdfPageNumberDestination(value);
				}
				else
				{
					Destination = new PdfPageDirectDestination(value);
				}
			}
		}
	}
}
