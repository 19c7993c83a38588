using System;
using System.Collections.Generic;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Defines settings for the document outline and the contents page.
	/// </summary>
	public class PdfFlowDocumentTOCSettings
	{
		bool generateDocumentOutline;
		uint maxHeadingLevelForDocumentOutline;
		bool generateContentsPage;
		uint maxHeadingLevelForContentsPage;
		/// <summary>
		/// Not set by the constructor, so it starts at 0.
		/// </summary>
		int contentsPagePosition;
		/// <summary>
		/// Starts null until a caller assigns a dictionary; each page maps to at most one display
		/// string.
		/// </summary>
		Dictionary<PdfPage, string> contentsPageNumbers;
		PdfFont contentsTextFont;
		PdfBrush contentsTextColor;
		double contentsHeadingIndent;
		char contentsEntryFiller;
		/// <summary>
		/// Starts null; the constructor gives no default title.
		/// </summary>
		PdfFlowContent contentsTitle;

		/// <summary>
		/// Initializes new instance of <see cref="PdfFlowDocumentTOCSettings"/> class.
		/// </summary>
		public PdfFlowDocumentTOCSettings()
		{
			generateDocumentOutline = true;
			// Both heading levels start at 0, and their setters accept any uint unchanged.
			maxHeadingLevelForDocumentOutline = 0;
			generateContentsPage = false;
			maxHeadingLevelForContentsPage = 0;
			// Each instance creates its own font and brush, so instances share them only if a
			// caller assigns the same object.
			contentsTextFont = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
			contentsTextColor = new PdfBrush(PdfRgbColor.Black);
			contentsHeadingIndent = 0;
			// Starts as the '\0' character.
			contentsEntryFiller = '\0';
		}

		/// <summary>
		/// Gets or sets a value indicating whether the document outline is generated.
		/// </summary>
		public bool GenerateDocumentOutline
		{
			get { return generateDocumentOutline; }
			set { generateDocumentOutline = value; }
		}

		/// <summary>
		/// Gets or sets the maximum heading level included in the document outline.
		/// </summary>
		public uint MaxHeadingLevelForDocumentOutline
		{
			get { return maxHeadingLevelForDocumentOutline; }
			set { maxHeadingLevelForDocumentOutline = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the contents page is generated.
		/// </summary>
		public bool GenerateContentsPage
		{
			get { return generateContentsPage; }
			set { generateContentsPage = value; }
		}

		/// <summary>
		/// Gets or sets the maximum heading level included in the contents page.
		/// </summary>
		public uint MaxHeadingLevelForContentsPage
		{
			get { return maxHeadingLevelForContentsPage; }
			set { maxHeadingLevelForContentsPage = value; }
		}

		/// <summary>
		/// Gets or sets the position of the contents page.
		/// </summary>
		public int ContentsPagePosition
		{
			get { return contentsPagePosition; }
			set { contentsPagePosition = value; }
		}

		/// <summary>
		/// Gets or sets the page numbers displayed in the contents page.
		/// </summary>
		public Dictionary<PdfPage, string> ContentsPageNumbers
		{
			get { return contentsPageNumbers; }
			// The dictionary is stored as given, so later changes the caller makes to it are seen
			// here.
			set { contentsPageNumbers = value; }
		}

		/// <summary>
		/// Gets or sets the font of the contents page text.
		/// </summary>
		public PdfFont ContentsTextFont
		{
			get { return contentsTextFont; }
			set { contentsTextFont = value; }
		}

		/// <summary>
		/// Gets or sets the color of the contents page text.
		/// </summary>
		public PdfBrush ContentsTextColor
		{
			get { return contentsTextColor; }
			set { contentsTextColor = value; }
		}

		/// <summary>
		/// Gets or sets the indent of the headings in the contents page.
		/// </summary>
		public double ContentsHeadingIndent
		{
			get { return contentsHeadingIndent; }
			set
			{
				// Zero is allowed; a negative indent throws and leaves the previous value in
				// place.
				if (value < 0)
					throw new ArgumentOutOfRangeException("HeadingIndent");
				contentsHeadingIndent = value;
			}
		}

		/// <summary>
		/// Gets or sets the character that fills the space between a contents entry and its page number.
		/// </summary>
		public char ContentsEntryFiller
		{
			get { return contentsEntryFiller; }
			set { contentsEntryFiller = value; }
		}

		/// <summary>
		/// Gets or sets the title of the contents page.
		/// </summary>
		public PdfFlowContent ContentsTitle
		{
			get { return contentsTitle; }
			set { contentsTitle = value; }
		}
	}
}
