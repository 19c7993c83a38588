using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Destinations
{
	/// <summary>
	/// Provides access to Mivoza.Pdf.Destinations.PdfPageDirectDestination class functionality.
	/// </summary>
	public class PdfPageDirectDestination : PdfPageDestination
	{
		private PdfPage m_page;

		/// <summary>
		/// Initializes a new instance of the PdfPageDirectDestination class.
		/// </summary>
		public PdfPageDirectDestination()
			: base()
		{
			type = PdfDestinationType.PageDestination;
		}

		internal PdfPageDirectDestination(PdfCosArray destinationArray)
			: base()
		{
			DestinationArray = destinationArray;
			type = PdfDestinationType.PageDestination;
		}

		/// <summary>
		/// Gets or sets destination page object.
		/// </summary>
		public PdfPage Page
		{
			get
			{
				return m_page;
			}
			set
			{
				if (m_page != value)
				{
					m_page = value;
					if (m_page == null)
					{
						DestinationArray[0] = new PdfCosNull();
					}
					else
					{
						DestinationArray[0] = m_page.ContentStreamContainer;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets page destination top.
		/// </summary>
		public override double Top
		{
			get
			{
				double top = base.Top;
				if (Page != null)
				{
					top = Page.Height - top;
				}
				return top;
			}
			set
			{
				double top = 0;
				double left = Left;

				if (Page != null)
				{
					switch (Page.Rotation)
					{
						case 0:
							top = Page.Height - value;
							break;
						case 90:
							left = value;
							top = 0;
							break;
						case 180:
							left = Page.Width;
							top = value;
							break;
						case 270:
							top = Page.Width;
							left = Page.Height - value;
							break;
					}
				}
				else
				{
					top = value;
				}
				base.Top = top;
				Left = left;
			}
		}
	}
}
