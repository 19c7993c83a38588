using System;
using System.Linq;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents document content heading.
	/// </summary>
	/// <remarks>
	/// It is used for rendering document headings. It can be added to the document directly as it inherits from <see cref="PdfFlowContent"/> class.
	/// </remarks>
	public class PdfFlowHeadingContent : PdfFlowTextContent
	{
		int level;
		bool autoNumber;

		int[] headingNumber;
		string headingText;
		PdfFlowHeadingContent headingParent;
		PdfPage page;

		/// <summary>
		/// Initializes new instance of <see cref="PdfFlowHeadingContent"/> class.
		/// </summary>
		/// <param name="content">Formatted content.</param>
		public PdfFlowHeadingContent(PdfFormattedContent content) : base(content)
		{
            level = 1;
            autoNumber = false;
			headingNumber = new int[0];
        }

		internal PdfFlowHeadingContent(PdfFlowHeadingContent source) : base(new PdfFormattedContent(source.FormattedHeadingText))
		{
			level = source.level;
			autoNumber = source.autoNumber;
			headingNumber = source.headingNumber;
			DestinationName = source.DestinationName;
			headingText = source.headingText;
			headingParent = source.headingParent;
			page = source.page;
        }

		/// <summary>
		/// Gets or sets heading level (1-8).
		/// </summary>
		public int Level
		{
			get { return level; }
			set
			{
				if(value < 1 || value > 8)
					throw new ArgumentOutOfRangeException(nameof(Level));
				level = value; 
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether the heading will be auto numbered.
		/// </summary>
		public bool AutoNumber
		{
			get { return autoNumber; } 
			set { autoNumber = value;}
		}

		internal int[] NumberingID
		{
			get { return headingNumber; } 
			set { headingNumber = value;}
		}

		internal string HeadingNumberText
		{
			get
			{
				string headingNumberText = "";
				if (autoNumber)
				{
					for (int i = 0; i < level; i++)
					{
						headingNumberText += headingNumber[i].ToString() + ".";
					}
				}
				return headingNumberText;
			}
		}

		internal string HeadingDestinationName
		{
			get { return headingText; }
			set { headingText = value; }
		}

		internal PdfFlowHeadingContent FormatterHeading
		{
			get { return headingParent; }
			set { headingParent = value; }
		}

		internal PdfPage TargetPage
		{
			get { return page; }
			set { page = value;}
		}
	}
}
