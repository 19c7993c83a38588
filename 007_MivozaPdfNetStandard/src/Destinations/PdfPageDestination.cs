/*
 * Reads and writes the view parameters of a PDF page destination array, where slot 0 is the page
 * and slot 1 is the fit-mode name. ZoomMode decodes that name and selects which numeric slots Top,
 * Left, Bottom, Right and Zoom use. A property that does not apply to the current mode returns 0
 * on get and ignores a set. Changing the mode resizes the array through rebuildArray, so set
 * ZoomMode before writing the coordinates it uses.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Destinations
{
	/// <summary>
	/// Provides access to Mivoza.Pdf.Destinations.PdfPageDestination class functionality.
	/// </summary>
	public abstract class PdfPageDestination : PdfDestination
	{
		/// <summary>
		/// Initializes a new instance of the PdfPageDestination class.
		/// </summary>
		public PdfPageDestination()
			: base()
		{
		}

		/// <summary>
		/// Gets or sets page destination zoom mode.
		/// </summary>
		public PdfDestinationZoomMode ZoomMode
		{
			get
			{
				// A missing mode name, or one not listed below, reads as XYZ.
				PdfDestinationZoomMode zoomMode = PdfDestinationZoomMode.XYZ;
				PdfCosName nameObject = DestinationArray[1] as PdfCosName;
				if (nameObject != null)
				{
					string name = nameObject.Value;
					// Mode names are compared with their leading slash included.
					if (name == "/XYZ")
					{
						zoomMode = PdfDestinationZoomMode.XYZ;
					}
					else if (name == "/Fit")
					{
						zoomMode = PdfDestinationZoomMode.Fit;
					}
					else if (name == "/FitH")
					{
						zoomMode = PdfDestinationZoomMode.FitH;
					}
					else if (name == "/FitV")
					{
						zoomMode = PdfDestinationZoomMode.FitV;
					}
					else if (name == "/FitB")
					{
						zoomMode = PdfDestinationZoomMode.FitB;
					}
					else if (name == "/FitR")
					{
						zoomMode = PdfDestinationZoomMode.FitR;
					}
					else if (name == "/FitBH")
					{
						zoomMode = PdfDestinationZoomMode.FitBH;
					}
					else if (name == "/FitBV")
					{
						zoomMode = PdfDestinationZoomMode.FitBV;
					}
				}
				return zoomMode;
			}
			set
			{
				// Setting the current mode changes nothing; otherwise the name becomes a slash
				// plus the enum name, for example FitH gives "/FitH".
				if (value != ZoomMode)
				{
					(DestinationArray[1] as PdfCosName).Value = "/" + value.ToString();
					// Resizes the array to fit the new mode; switching [page, /Fit] to XYZ gives
					// [page, /XYZ, 0, 0, 0].
					rebuildArray();
				}
			}
		}

		/// <summary>
		/// Gets or sets page destination top.
		/// </summary>
		public virtual double Top
		{
			get
			{
				double top = 0;
				// Top is in slot 3 for XYZ, slot 2 for FitH and FitBH, and slot 5 for FitR.
				switch (ZoomMode)
				{
					case PdfDestinationZoomMode.XYZ:
						top = DestinationArray.GetElementAsNumber(3);
						break;
					case PdfDestinationZoomMode.FitH:
					case PdfDestinationZoomMode.FitBH:
						top = DestinationArray.GetElementAsNumber(2);
						break;
					case PdfDestinationZoomMode.FitR:
						top = DestinationArray.GetElementAsNumber(5);
						break;
				}
				return top;
			}
			set
			{
				switch (ZoomMode)
				{
					case PdfDestinationZoomMode.XYZ:
						DestinationArray[3] = new PdfCosNumber(value);
						break;
					case PdfDestinationZoomMode.FitH:
					case PdfDestinationZoomMode.FitBH:
						DestinationArray[2] = new PdfCosNumber(value);
						break;
					case PdfDestinationZoomMode.FitR:
						DestinationArray[5] = new PdfCosNumber(value);
						break;
				}
			}
		}

		/// <summary>
		/// Gets or sets page destination left;
		/// </summary>
		public double Left
		{
			get
			{
				double left = 0;
				// Left shares slot 2 across every mode that has a left coordinate.
				switch (ZoomMode)
				{
					case PdfDestinationZoomMode.XYZ:
					case PdfDestinationZoomMode.FitV:
					case PdfDestinationZoomMode.FitBV:
					case PdfDestinationZoomMode.FitR:
						left = DestinationArray.GetElementAsNumber(2);
						break;
				}
				return left;
			}
			set
			{
				switch (ZoomMode)
				{
					case PdfDestinationZoomMode.XYZ:
					case PdfDestinationZoomMode.FitV:
					case PdfDestinationZoomMode.FitBV:
					case PdfDestinationZoomMode.FitR:
						DestinationArray[2] = new PdfCosNumber(value);
						break;
				}
			}
		}

		/// <summary>
		/// Gets or sets page destination bottom.
		/// </summary>
		public double Bottom
		{
			get
			{
				double bottom = 0;
				// Bottom and Right exist only for FitR, in slots 3 and 4.
				switch (ZoomMode)
				{
					case PdfDestinationZoomMode.FitR:
						bottom = DestinationArray.GetElementAsNumber(3);
						break;
				}
				return bottom;
			}
			set
			{
				switch (ZoomMode)
				{
					case PdfDestinationZoomMode.FitR:
						DestinationArray[3] = new PdfCosNumber(value);
						break;
				}
			}
		}

		/// <summary>
		/// Gets or sets page destination right.
		/// </summary>
		public double Right
		{
			get
			{
				double right = 0;
				switch (ZoomMode)
				{
					case PdfDestinationZoomMode.FitR:
						right = DestinationArray.GetElementAsNumber(4);
						break;
				}
				return right;
			}
			set
			{
				switch (ZoomMode)
				{
					case PdfDestinationZoomMode.FitR:
						DestinationArray[4] = new PdfCosNumber(value);
						break;
				}
			}
		}

		/// <summary>
		/// Gets or sets page destination zoom value. Negative values are set to 0.
		/// </summary>
		public double Zoom
		{
			get
			{
				double zoom = 0;
				switch (ZoomMode)
				{
					case PdfDestinationZoomMode.XYZ:
						zoom = DestinationArray.GetElementAsNumber(4);
						break;
				}
				// The stored value is a factor shown as a percentage, so a stored 1.5 reads as
				// 150.
				return zoom * 100;
			}
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				
				switch (ZoomMode)
				{
					case PdfDestinationZoomMode.XYZ:
						// Converts back to a factor: setting 200 stores 2, and a negative input
						// stores 0.
						DestinationArray[4] = new PdfCosNumber(value / 100);
						break;
				}
			}
		}

		/// <summary>
		/// Pads with zero numbers or trims from the end to the operand count of the current mode;
		/// slots 0 and 1 are kept.
		/// </summary>
		private void rebuildArray()
		{
			switch (ZoomMode)
			{
				case PdfDestinationZoomMode.XYZ:
					while (DestinationArray.Length > 5)
					{
						DestinationArray.RemoveAt(DestinationArray.Length - 1);
					}
					while (DestinationArray.Length < 5)
					{
						DestinationArray.Add(new PdfCosNumber(0));
					}
					break;
				// Fit and FitB take no operands, so only the page and mode remain.
				case PdfDestinationZoomMode.Fit:
				case PdfDestinationZoomMode.FitB:
					while (DestinationArray.Length > 2)
					{
						DestinationArray.RemoveAt(DestinationArray.Length - 1);
					}
					break;
				case PdfDestinationZoomMode.FitH:
				case PdfDestinationZoomMode.FitV:
				case PdfDestinationZoomMode.FitBH:
				case PdfDestinationZoomMode.FitBV:
					while (DestinationArray.Length > 3)
					{
						DestinationArray.RemoveAt(DestinationArray.Length - 1);
					}
					while (DestinationArray.Length < 3)
					{
						DestinationArray.Add(new PdfCosNumber(0));
					}
					break;
				// FitR is only padded to six entries and is never trimmed.
				case PdfDestinationZoomMode.FitR:
					while (DestinationArray.Length < 6)
					{
						DestinationArray.Add(new PdfCosNumber(0));
					}
					break;
			}
		}
	}
}
