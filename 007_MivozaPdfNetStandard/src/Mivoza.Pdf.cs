using System;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Represents a list of the PDF versions.
	/// </summary>
	public enum PdfVersion
	{
		/// <summary>
		/// The version is unknown or should be not supported.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// PDF version 1.0
		/// </summary>
		Version10 = 10,

		/// <summary>
		/// PDF version 1.1
		/// </summary>
		Version11 = 11,

		/// <summary>
		/// PDF version 1.2
		/// </summary>
		Version12 = 12,

		/// <summary>
		/// PDF version 1.3
		/// </summary>
		Version13 = 13,

		/// <summary>
		/// PDF version 1.4
		/// </summary>
		Version14 = 14,

		/// <summary>
		/// PDF version 1.5
		/// </summary>
		Version15 = 15,

		/// <summary>
		/// PDF version 1.6
		/// </summary>
		Version16 = 16,

		/// <summary>
		/// PDF version 1.7
		/// </summary>
		Version17 = 17,

		/// <summary>
		/// PDF version 2.0
		/// </summary>
		Version20 = 20,
	}

	/// <summary>
	/// Represents a list of the duplex printing modes.
	/// </summary>
	public enum PdfDuplexPrinting
	{
		/// <summary>
		/// Not specified.
		/// </summary>
		None,

		/// <summary>
		/// Single sided.
		/// </summary>
		Simplex,

		/// <summary>
		/// Duplex - short edge binding.
		/// </summary>
		DuplexFlipShortEdge,

		/// <summary>
		/// Duplex - long edge binding.
		/// </summary>
		DuplexFlipLongEdge,
	}

	/// <summary>
	/// Represents a list of the modes for the document outline.
	/// </summary>
	public enum PdfDisplayMode
	{
		/// <summary>
		/// Neither document outline nor thumbnail images nor optional content group panel is displayed. Default value.
		/// </summary>
		UseNone = 0,

		/// <summary>
		/// Document outline panel is displayed.
		/// </summary>
		UseOutlines = 1,

		/// <summary>
		/// Thumbnail images panel is displayed.
		/// </summary>
		UseThumbs = 2,

		/// <summary>
		/// Document will be opened in full screen mode with no viewer UI elements visible.
		/// </summary>
		FullScreen = 3,

		/// <summary>
		/// Optional Content panel is displayed.
		/// </summary>
		UseOC = 4,

		/// <summary>
		/// Attachments panel is displayed.
		/// </summary>
		UseAttachments = 5,
	}

	/// <summary>
	/// Represents a list of the relationship styles of a PDF file attachment.
	/// </summary>
	public enum PdfFileAttachmentRelationship
	{
		/// <summary>
		/// The source version of the content.
		/// </summary>
		Source,

		/// <summary>
		/// The raw data from which the source or alternative representations were generated.
		/// </summary>
		Data,

		/// <summary>
		/// An alternative representation of the document.
		/// </summary>
		Alternative,

		/// <summary>
		/// Supplemental data.
		/// </summary>
		Supplement,

		/// <summary>
		/// The relationship between the related file and the PDF document is unknown.
		/// </summary>
		Unspecified,
	}

	/// <summary>
	/// Describes the visual appearance of an outline item and its descendants.
	/// </summary>
	[Flags]
	public enum PdfOutlineItemVisualStyle
	{
		/// <summary>
		/// Regular.
		/// </summary>
		Regular = 0,

		/// <summary>
		/// Italic.
		/// </summary>
		Italic = 1,

		/// <summary>
		/// Bold.
		/// </summary>
		Bold = 2,
	}

	/// <summary>
	/// Represents a list of the types of output intent profiles.
	/// </summary>
	public enum PdfOutputIntentType
	{
		/// <summary>
		/// The profile is of a PDF/X output intent.
		/// </summary>
		PdfX = 0,

		/// <summary>
		/// The profile is of a PDF/A-1 output intent.
		/// </summary>
		PdfA1 = 1,

		/// <summary>
		/// The intent is unknown.
		/// </summary>
		Unknown = 2,
	}

	/// <summary>
	/// Represents a list of the page label numbering styles.
	/// </summary>
	public enum PdfPageLabelNumberStyle
	{
		/// <summary>
		/// Uppercase roman numerals.
		/// </summary>
		UppercaseRoman,

		/// <summary>
		/// Lowercase roman numerals.
		/// </summary>
		LowercaseRoman,

		/// <summary>
		/// Uppercase letters.
		/// </summary>
		UppercaseLetter,

		/// <summary>
		/// Lowercase letters.
		/// </summary>
		LowercaseLetter,

		/// <summary>
		/// Decimal arabic numerals.
		/// </summary>
		Arabic,

		/// <summary>
		/// No numbering; the page label shall consist solely of the prefix.
		/// </summary>
		None,
	}

	/// <summary>
	/// Represents a list of the page layouts used when the document is opened.
	/// </summary>
	public enum PdfPageLayout
	{
		/// <summary>
		/// Display one page at a time. Default value.
		/// </summary>
		SinglePage,

		/// <summary>
		/// Display the pages in one column.
		/// </summary>
		OneColumn,

		/// <summary>
		/// Display the pages in two columns, with odd-numbered pages on the left.
		/// </summary>
		TwoColumnLeft,

		/// <summary>
		/// Display the pages in two columns, with odd-numbered pages on the right.
		/// </summary>
		TwoColumnRight,

		/// <summary>
		/// Display the pages two at a time, with odd-numbered pages on the left.
		/// </summary>
		TwoPageLeft,

		/// <summary>
		/// Display the pages two at a time, with odd-numbered pages on the right.
		/// </summary>
		TwoPageRight,
	}

	/// <summary>
	/// Represents a list of the available print scaling modes.
	/// </summary>
	public enum PdfPrintScaling
	{
		/// <summary>
		/// Print with no scaling.
		/// </summary>
		None,

		/// <summary>
		/// Use the viewer application's default print scaling.
		/// </summary>
		AppDefault,
	}
}
