namespace Mivoza.Pdf.Annotations
{
	/// <summary>Represents flags used to indicate how a 3D annotation is rendered.</summary>
	public enum Pdf3DRenderingMode
	{
		/// <summary>The object is rendered as a solid object.</summary>
		Solid,
		/// <summary>The object is rendered as a solid object with any polygon edges also drawn using collapsible lines with opaque 50% red color and 0.0 line width.</summary>
		SolidWireframe,
		/// <summary>The object is rendered as a transparent object.</summary>
		Transparent,
		/// <summary>The object is rendered as a transparent wireframe.</summary>
		TransparentWireframe,
		/// <summary>The object is rendered as a bounding box.</summary>
		BoundingBox,
		/// <summary>The object is rendered as a transparent bounding box.</summary>
		TransparentBoundingBox,
		/// <summary>The object is rendered as a transparent bounding box outline.</summary>
		TransparentBoundingBoxOutline,
		/// <summary>The object is rendered as a wireframe.</summary>
		Wireframe,
		/// <summary>The object is rendered as a shaded wireframe.</summary>
		ShadedWireframe,
		/// <summary>The object is rendered as a hidden wireframe.</summary>
		HiddenWireframe,
		/// <summary>The object is rendered as a vertices.</summary>
		Vertices,
		/// <summary>The object is rendered as a shaded vertices.</summary>
		ShadedVertices,
		/// <summary>The object is rendered as a illustration.</summary>
		Illustration,
		/// <summary>The object is rendered as a solid object with any polygon edges also drawn using collapsible lines with opaque 100% blue color and 0.5 line width.</summary>
		SolidOutline,
		/// <summary>The object is rendered as a shaded illustration.</summary>
		ShadedIllustration
	}
	/// <summary>Represents annotation type.</summary>
	public enum PdfAnnotationType
	{
		/// <summary>Annotation has an unknown type.</summary>
		Unknown,
		/// <summary>Annotation is a text annotation.</summary>
		Text,
		/// <summary>Annotation is a free text annotation.</summary>
		FreeText,
		/// <summary>Annotation is a rubber stamp annotation.</summary>
		RubberStamp,
		/// <summary>Annotation is a file attachment annotation.</summary>
		FileAttachment,
		/// <summary>Annotation is a square annotation.</summary>
		Square,
		/// <summary>Annotation is a circle annotation.</summary>
		Circle,
		/// <summary>Annotation is a line annotation.</summary>
		Line,
		/// <summary>Annotation is a link annotation.</summary>
		Link,
		/// <summary>Annotation is a ink annotation.</summary>
		Ink,
		/// <summary>Annotation is a text markup annotation.</summary>
		TextMarkup,
		/// <summary>Annotation is a widget annotation.</summary>
		Widget,
		/// <summary>Annotation is a 3d annotation.</summary>
		_3D,
		/// <summary>Annotation is a screen annotation.</summary>
		Screen,
		/// <summary>Annotation is a rich media annotation.</summary>
		RichMedia,
		/// <summary>Annotation is a polyline annotation.</summary>
		Polyline,
		/// <summary>Annotation is a polygon annotation.</summary>
		Polygon,
		/// <summary>Annotation is a sound annotation.</summary>
		Sound,
		/// <summary>Annotation is a redaction annotation.</summary>
		Redaction
	}
	/// <summary>Represents line end symbol.</summary>
	public enum PdfLineEndSymbol
	{
		/// <summary>The line end symbol is a circle.</summary>
		Circle,
		/// <summary>The line end symbol is an open arrow.</summary>
		OpenArrow,
		/// <summary>The line end symbol is a closed arrow.</summary>
		ClosedArrow,
		/// <summary>The line end is symbol is empty.</summary>
		None
	}
	/// <summary>Represents link annotation highlight style.</summary>
	public enum PdfLinkAnnotationHighlightStyle
	{
		/// <summary>Do not animate link appearance.</summary>
		None,
		/// <summary>Invert the contents of the annotation rectangle.</summary>
		Invert,
		/// <summary>Invert the annotation's border.</summary>
		Outline,
		/// <summary>Display the annotation's down appearance.</summary>
		Push
	}
	/// <summary>Represents rich media annotation activation condition.</summary>
	public enum PdfRichMediaActivationCondition
	{
		/// <summary>The rich media annotation only be activated explicitly.</summary>
		ExplicitActivation,
		/// <summary>The rich media annotation will be activated automatically when the annotation's page is opened.</summary>
		PageOpen,
		/// <summary>The rich media annotation will be activated automatically when the annotation's page is visible.</summary>
		PageVisible
	}
	/// <summary>Specifies how the rich media annotation can be deactivated.</summary>
	public enum PdfRichMediaDeactivationCondition
	{
		/// <summary>The rich media annotation only be deactivated explicitly.</summary>
		ExplicitDeactivation,
		/// <summary>The rich media annotation will be deactivated automatically when the annotation's page is closed.</summary>
		PageClose,
		/// <summary>The rich media annotation will be deactivated automatically when the annotation's page is invisible.</summary>
		PageInvisible
	}
	/// <summary>
	/// <para>Specifies the content type for rich media annotation content.</para>
	/// </summary>
	public enum PdfRichMediaType
	{
		/// <summary>The rich media content is 3D content.</summary>
		ThreeD,
		/// <summary>The rich media content is flash content.</summary>
		Flash,
		/// <summary>The rich media content is sound content.</summary>
		Sound,
		/// <summary>The rich media content is video content.</summary>
		Video,
		/// <summary>The rich media content is unknown content.</summary>
		Unknown
	}
	/// <summary>Represents sound annotation data encoding.</summary>
	public enum PdfSoundAnnotationDataEncoding
	{
		/// <summary>Raw uncompressed data.</summary>
		Raw,
		/// <summary>Signed twos-complement values.</summary>
		Signed,
		/// <summary>μ-law</summary>
		MuLaw,
		/// <summary>A-law</summary>
		ALaw
	}
	/// <summary>Represents text annotation state.</summary>
	public enum PdfTextAnnotationState
	{
		/// <summary>Default value.</summary>
		NoState,
		/// <summary>The annotation is marked.</summary>
		Marked,
		/// <summary>The annotation is unmarked.</summary>
		Unmarked,
		/// <summary>The annotation is accepted.</summary>
		Accepted,
		/// <summary>The annotation is rejected.</summary>
		Rejected,
		/// <summary>The annotation is cancelled.</summary>
		Cancelled,
		/// <summary>The annotation is completed.</summary>
		Completed,
		/// <summary>The annotation has no state.</summary>
		None
	}
	/// <summary>Represents text markup annotation type.</summary>
	public enum PdfTextMarkupAnnotationType
	{
		/// <summary>The highlight text markup annotation.</summary>
		Highlight,
		/// <summary>The underline text markup annotation.</summary>
		Underline,
		/// <summary>The squiggly text markup annotation.</summary>
		Squiggly,
		/// <summary>The strike out text markup annotation.</summary>
		StrikeOut
	}
}
namespace Mivoza.Pdf.Content
{
	/// <summary>Represents path item type.</summary>
	public enum PdfPathItemType
	{
		/// <summary>The m.</summary>
		MoveTo,
		/// <summary>The l.</summary>
		LineTo,
		/// <summary>The re.</summary>
		Rectangle,
		/// <summary>The c.</summary>
		CCurveTo,
		/// <summary>The v.</summary>
		VCurveTo,
		/// <summary>The y.</summary>
		YCurveTo,
		/// <summary>The h.</summary>
		CloseSubpath
	}
	/// <summary>Represents text search options.</summary>
	[System.Flags]
	public enum PdfTextSearchOptions
	{
		/// <summary>Matches are case insensitive.</summary>
		CaseInsensitiveSearch = 0,
		/// <summary>Matches are case sensitive.</summary>
		CaseSensitiveSearch = 1,
		/// <summary>The pattern specified matches whole words only. This is equivalent to wrapping the pattern inside \b pattern \b if RegEx option enabled.</summary>
		WholeWordSearch = 2,
		/// <summary>The pattern is considered to be a regular expression.</summary>
		RegExSearch = 4,
		/// <summary>Ignore the pattern space or new line when considering when the text matches '"The quick brown fox" '.</summary>
		IgnoreNewLineSpace = 8
	}
	/// <summary>Represents image and file formats for extracted page images.</summary>
	public enum PdfVisualImageFormat
	{
		/// <summary>Raw uncompressed data.</summary>
		Raw,
		/// <summary>JPEG (Joint Photographers Expert Group) image.</summary>
		Jpeg,
		/// <summary>JPEG2000 image.</summary>
		Jpeg2000
	}
	/// <summary>Represents image and file formats for save and stream images to. </summary>
	public enum PdfVisualImageSaveFormat
	{
		/// <summary>Native image or file format. </summary>
		Native,
		/// <summary>Raw uncompressed data image or file format. </summary>
		Raw,
		/// <summary>TIFF image or file format.</summary>
		Tiff,
		/// <summary>PNG image or file format.</summary>
		Png
	}
	/// <summary>
	/// <para>Specifies type of visuals object.</para>
	/// </summary>
	public enum PdfVisualObjectType
	{
		/// <summary>Path visual object.</summary>
		Path,
		/// <summary>Text visual object.</summary>
		Text,
		/// <summary>Image visual object.</summary>
		Image,
		/// <summary>FormXObject visual object.</summary>
		FormXObject,
		/// <summary>Shading visual object.</summary>
		Shading
	}
}
namespace Mivoza.Pdf.Core.Cos
{
#pragma warning disable CS1591
	public enum PdfCosObjectType
	{
		IndirectReference,
		CosContainer,
		Cos,
		Dictionary,
		Array,
		Number,
		String,
		Name,
		Bool,
		Stream,
		Null
	}
#pragma warning restore CS1591
}
namespace Mivoza.Pdf.Core.Encodings
{
	/// <summary>Represents font encoding vectors.</summary>
	public enum PdfFontEncoding
	{
		/// <summary>Font does not have an encoding.</summary>
		None,
		/// <summary>Standard TrueType font encoding.</summary>
		MicrosoftSymbol,
		/// <summary>Unicode encoding - double-byte encoding vector.</summary>
		Unicode,
		/// <summary>Font encoding vector is Shift JIS for Japanese fonts.</summary>
		ShiftJis,
		/// <summary>Font encoding vector is GB 2312 for Chinese simplified fonts.</summary>
		GB2312,
		/// <summary>Font encoding vector is Big5 for Chinese traditional fonts.</summary>
		Big5,
		/// <summary>Font encoding vector is Wansung for Korean fonts.</summary>
		Wansung,
		/// <summary>Font encoding vector is Johab for Korean fonts.</summary>
		Johab,
		/// <summary>Adobe Standard encoding vector.</summary>
		AdobeStandard,
		/// <summary>Adobe Expert encoding vector.</summary>
		AdobeExpert,
		/// <summary>Adobe Custom encoding vector.</summary>
		AdobeCustom,
		/// <summary>Adobe Latin1 encoding vector.</summary>
		AdobeLatin1,
		/// <summary>Adobe Latin2 encoding vector.</summary>
		AdobeLatin2,
		/// <summary>Macintosh Roman encoding vector.</summary>
		MacRoman
	}
}
namespace Mivoza.Pdf.Core.Security
{
	/// <summary>Represents document encryption algorithm. </summary>
	public enum PdfEncryptionAlgorithm
	{
		/// <summary>No encryption algorithm.</summary>
		None,
		/// <summary>RC4 encryption algorithm.</summary>
		RC4,
		/// <summary>AES encryption algorithm.</summary>
		AES,
		/// <summary>Unknown encryption algorithm.</summary>
		Unknown
	}
}
namespace Mivoza.Pdf.Core.Xml
{
	internal enum XmlNodeType
	{
		Element,
		Text
	}
}
namespace Mivoza.Pdf.Destinations
{
	/// <summary>Represents destination type.</summary>
	public enum PdfDestinationType
	{
		/// <summary>Page PdfPage type destination.</summary>
		PageDestination,
		/// <summary>Page number (integer) type destination.</summary>
		PageNumberDestination,
		/// <summary>Named destination.</summary>
		NamedDestination
	}
	/// <summary>Represents destination zoom mode.</summary>
	public enum PdfDestinationZoomMode
	{
		/// <summary>The XYZ.</summary>
		XYZ,
		/// <summary>The fit.</summary>
		Fit,
		/// <summary>The fit h.</summary>
		FitH,
		/// <summary>The fit v.</summary>
		FitV,
		/// <summary>The fit r.</summary>
		FitR,
		/// <summary>The fit b.</summary>
		FitB,
		/// <summary>The fit bh.</summary>
		FitBH,
		/// <summary>The fit bv.</summary>
		FitBV
	}
}
namespace Mivoza.Pdf.DigitalSignatures
{
	/// <summary>Represents a method that will be called when signature is computed.</summary>
	public delegate void ComputeSignature(PdfCmsDigitalSignature digitalSignature, PdfComputeSignatureEventData eventData);
	/// <summary>Represents a method that will be called when CRL information is needed.</summary>
	public delegate void CrlInformationNeeded(PdfCrlEventData eventData);
	/// <summary>Represents a method that will be called when OCSP information is needed.</summary>
	public delegate void OcspInformationNeeded(PdfOcspEventData eventData);
	/// <summary>Represents a digital signature allowed changes after signature is applied.</summary>
	public enum PdfDigitalSignatureAllowedChanges
	{
		/// <summary>No changes allowed after signature is applied. Any changes invalidate signature.</summary>
		NoChangesAllowed = 1,
		/// <summary>Form filling and signing changes are allowed after signature is applied.</summary>
		AllowFormFilling,
		/// <summary>Form filling, annotating and signing changes are allowed after signature is applied.</summary>
		AllowFormFillingAndAnnotations
	}
	/// <summary>Represents a digest algorithm that will be used when signing the document.</summary>
	public enum PdfDigitalSignatureDigestAlgorithm
	{
		/// <summary>The digest algorithm is unknown.</summary>
		Unknown,
		/// <summary>The SHA-1 digest algorithm is used.</summary>
		Sha1,
		/// <summary>The SHA-256 digest algorithm is used.</summary>
		Sha256,
		/// <summary>The SHA-384 digest algorithm is used.</summary>
		Sha384,
		/// <summary>The SHA-512 digest algorithm is used.</summary>
		Sha512
	}
	/// <summary>Represents certificate inclusion options in digital signature.</summary>
	public enum PdfX509CertificateIncludeOption
	{
		/// <summary>The only end certificate is included in the chain.</summary>
		EndCertOnly,
		/// <summary>The whole certificate chain, excluding the root is included.</summary>
		ExcludeRoot,
		/// <summary>The whole chain is included.</summary>
		WholeChain
	}
	/// <summary>Represents a method that will be called when timestamp information is needed.</summary>
	public delegate void SignatureTimestampNeeded(PdfTimeStampEventData eventData);
}
namespace Mivoza.Pdf.Forms
{
	/// <summary>Represents form field check style type.</summary>
	public enum PdfCheckStyle
	{
		/// <summary>Check style is unknown.</summary>
		Unknown,
		/// <summary>Check style is check mark.</summary>
		Check,
		/// <summary>Check style is circle mark.</summary>
		Circle,
		/// <summary>Check style is cross mark.</summary>
		Cross,
		/// <summary>Check style is diamond mark.</summary>
		Diamond,
		/// <summary>Check style is square mark.</summary>
		Square,
		/// <summary>Check style is star mark.</summary>
		Star
	}
	/// <summary>Represents form field type.</summary>
	public enum PdfFieldType
	{
		/// <summary>TextBox field type.</summary>
		TextBox,
		/// <summary>PushButton field type.</summary>
		PushButton,
		/// <summary>CheckBox field type.</summary>
		CheckBox,
		/// <summary>RadioButton field type.</summary>
		RadioButton,
		/// <summary>ComboBox field type.</summary>
		ComboBox,
		/// <summary>ListBox field type.</summary>
		ListBox,
		/// <summary>Signature field type.</summary>
		Signature,
		/// <summary>Unknown field type.</summary>
		Unknown
	}
	/// <summary>Represents form field widget visibility.</summary>
	public enum PdfFieldWidgetVisibility
	{
		/// <summary>Field is visible on the page and it is printable.</summary>
		Visible = 4,
			/// <summary>Field is invisible on the page and it not printable.</summary>
		Hidden = 6,
			/// <summary>The field is visible on the page but it is not printable.</summary>
		VisibleNonPrintable = 0,
			/// <summary>The field is not visible on the page but it is printable.</summary>
		HiddenPrintable = 36
	}
	/// <summary>Represents form data format.</summary>
	public enum PdfFormDataFormat
	{
		/// <summary>Form data format is FDF.</summary>
		FDF,
		/// <summary>Form data format is XFDF.</summary>
		XFDF,
		/// <summary>Form data format is XML.</summary>
		XML
	}
	/// <summary>Represents push button field highlight mode.</summary>
	public enum PdfPushButtonHighlightMode
	{
		/// <summary>Do not animate push button appearance.</summary>
		None,
		/// <summary>Invert the contents of the push button rectangle.</summary>
		Invert,
		/// <summary>Invert the push button's border.</summary>
		Outline,
		/// <summary>Display the push button's down appearance.</summary>
		Push
	}
	/// <summary>
	/// <para>Specifies the icon and text layout options for the push-button field.</para>
	/// </summary>
	public enum PdfPushButtonIconLayout
	{
		/// <summary>The button displays text, no icons.</summary>
		NoIcon,
		/// <summary>The button displays an icon, no text.</summary>
		IconOnly,
		/// <summary>The button displays an icon with text below.</summary>
		IconTop,
		/// <summary>The button displays an icon with text above.</summary>
		IconBottom,
		/// <summary>The button displays an icon with text to the right.</summary>
		IconLeft,
		/// <summary>The button displays an icon with text to the left.</summary>
		IconRight,
		/// <summary>The button displays an icon with text overlaid directly on top of it.</summary>
		IconOverlay
	}
	/// <summary>Represents signature lock field type.</summary>
	public enum PdfSignatureLockType
	{
		/// <summary>The signature field locks all form fields in the document.</summary>
		All,
		/// <summary>The signature field locks only form fields in the subset specified in Fields attribute.</summary>
		Include,
		/// <summary>The signature field locks all fields form fields in the document except those in the subset specified in Fields attribute.</summary>
		Exclude
	}
}
namespace Mivoza.Pdf.Graphics
{
	/// <summary>Represents data matrix barcode size provider.</summary>
	public enum DataMatrixBarcodeSize
	{
		/// <summary>Barcode size is calculated automatically.</summary>
		Auto = -1,
		/// <summary>10 x 10 (square).</summary>
		Rows10Columns10,
		/// <summary>12 x 12 (square).</summary>
		Rows12Columns12,
		/// <summary>14 x 14 (square).</summary>
		Rows14Columns14,
		/// <summary>16 x 16 (square).</summary>
		Rows16Columns16,
		/// <summary>18 x 18 (square).</summary>
		Rows18Columns18,
		/// <summary>20 x 20 (square).</summary>
		Rows20Columns20,
		/// <summary>22 x 22 (square).</summary>
		Rows22Columns22,
		/// <summary>24 x 24 (square).</summary>
		Rows24Columns24,
		/// <summary>26 x 26 (square).</summary>
		Rows26Columns26,
		/// <summary>32 x 32 (square).</summary>
		Rows32Columns32,
		/// <summary>36 x 36 (square).</summary>
		Rows36Columns36,
		/// <summary>40 x 40 (square).</summary>
		Rows40Columns40,
		/// <summary>44 x 44 (square).</summary>
		Rows44Columns44,
		/// <summary>48 x 48 (square).</summary>
		Rows48Columns48,
		/// <summary>52 x 52 (square).</summary>
		Rows52Columns52,
		/// <summary>64 x 64 (square).</summary>
		Rows64Columns64,
		/// <summary>72 x 72 (square).</summary>
		Rows72Columns72,
		/// <summary>80 x 80 (square).</summary>
		Rows80Columns80,
		/// <summary>88 x 88 (square).</summary>
		Rows88Columns88,
		/// <summary>96 x 96 (square).</summary>
		Rows96Columns96,
		/// <summary>104 x 104 (square).</summary>
		Rows104Columns104,
		/// <summary>120 x 120 (square).</summary>
		Rows120Columns120,
		/// <summary>132 x 132 (square).</summary>
		Rows132Columns132,
		/// <summary>144 x 144 (square).</summary>
		Rows144Columns144,
		/// <summary>8 x 18 (rectangle).</summary>
		Rows8Columns18,
		/// <summary>8 x 32 (rectangle).</summary>
		Rows8Columns32,
		/// <summary>12 x 26 (rectangle).</summary>
		Rows12Columns26,
		/// <summary>12 x 36 (rectangle).</summary>
		Rows12Columns36,
		/// <summary>16 x 36 (rectangle).</summary>
		Rows16Columns36,
		/// <summary>16 x 48 (rectangle).</summary>
		Rows16Columns48
	}
	/// <summary>Represents data matrix barcode encoding method.</summary>
	public enum DataMatrixEncoding
	{
		/// <summary>Automatic (Recommended) - ASCII encodation is used for charcters that are part of a 2-digit sequence of consecutive digits in the input data stream; numeric data and ASCII encodation are used for all other charcters.</summary>
		Auto,
		/// <summary>ASCII encodation is used for text in English and does not use any extended ASCII characters.</summary>
		ASCII,
		/// <summary>Base256 — another encodation scheme that can be used instead of either Numeric or ASCII encodation to represent arbitrary data in binary form.</summary>
		Base256,
		/// <summary>Numeric encodation represents data compactly to handle large numbers passed to the barcode from financial institutions.</summary>
		Numeric
	}
	/// <summary>Represents a PDF417 barcode data compaction mode.</summary>
	public enum Pdf417DataCompactionMode
	{
		/// <summary>Regular text.</summary>
		Text,
		/// <summary>Numeric text.</summary>
		Numeric,
		/// <summary>Array of bytes.</summary>
		Byte
	}
	/// <summary>Represents a PDF417 barcode error correction level.</summary>
	public enum Pdf417ErrorCorrectionLevel
	{
		/// <summary>Error correction level 0.</summary>
		Level0,
		/// <summary>Error correction level 1.</summary>
		Level1,
		/// <summary>Error correction level 2.</summary>
		Level2,
		/// <summary>Error correction level 3.</summary>
		Level3,
		/// <summary>Error correction level 4.</summary>
		Level4,
		/// <summary>Error correction level 5.</summary>
		Level5,
		/// <summary>Error correction level 6.</summary>
		Level6,
		/// <summary>Error correction level 7.</summary>
		Level7,
		/// <summary>Error correction level 8.</summary>
		Level8
	}
	/// <summary>Represents PDF417 Micro barcode size.</summary>
	public enum Pdf417MicroBarcodeSize
	{
		/// <summary>Barcode size is calculated automatically.</summary>
		Auto = -1,
		/// <summary>11 x 1.</summary>
		Rows11Columns1,
		/// <summary>14 x 1.</summary>
		Rows14Columns1,
		/// <summary>17 x 1.</summary>
		Rows17Columns1,
		/// <summary>20 x 1.</summary>
		Rows20Columns1,
		/// <summary>24 x 1.</summary>
		Rows24Columns1,
		/// <summary>28 x 1.</summary>
		Rows28Columns1,
		/// <summary>8 x 2.</summary>
		Rows8Columns2,
		/// <summary>11 x 2.</summary>
		Rows11Columns2,
		/// <summary>14 x 2.</summary>
		Rows14Columns2,
		/// <summary>17 x 2.</summary>
		Rows17Columns2,
		/// <summary>20 x 2.</summary>
		Rows20Columns2,
		/// <summary>23 x 2.</summary>
		Rows23Columns2,
		/// <summary>26 x 2.</summary>
		Rows26Columns2,
		/// <summary>6 x 3.</summary>
		Rows6Columns3,
		/// <summary>8 x 3.</summary>
		Rows8Columns3,
		/// <summary>10 x 3.</summary>
		Rows10Columns3,
		/// <summary>12 x 3.</summary>
		Rows12Columns3,
		/// <summary>15 x 3.</summary>
		Rows15Columns3,
		/// <summary>20 x 3.</summary>
		Rows20Columns3,
		/// <summary>26 x 3.</summary>
		Rows26Columns3,
		/// <summary>32 x 3.</summary>
		Rows32Columns3,
		/// <summary>38 x 3.</summary>
		Rows38Columns3,
		/// <summary>44 x 3.</summary>
		Rows44Columns3,
		/// <summary>4 x 4.</summary>
		Rows4Columns4,
		/// <summary>6 x 4.</summary>
		Rows6Columns4,
		/// <summary>8 x 4.</summary>
		Rows8Columns4,
		/// <summary>10 x 4.</summary>
		Rows10Columns4,
		/// <summary>12 x 4.</summary>
		Rows12Columns4,
		/// <summary>15 x 4.</summary>
		Rows15Columns4,
		/// <summary>20 x 4.</summary>
		Rows20Columns4,
		/// <summary>26 x 4.</summary>
		Rows26Columns4,
		/// <summary>32 x 4.</summary>
		Rows32Columns4,
		/// <summary>38 x 4.</summary>
		Rows38Columns4,
		/// <summary>44 x 4.</summary>
		Rows44Columns4
	}
	/// <summary>Barcode text position options.</summary>
	public enum PdfBarcodeTextPosition
	{
		/// <summary>None.</summary>
		None,
		/// <summary>Barcode text will be displayed on top.</summary>
		Top,
		/// <summary>Barcode text will be displayed embedded above barcode - embedded means text will displayed within barcode bounds.</summary>
		TopEmbedded,
		/// <summary>Barcode text will be displayed on bottom.</summary>
		Bottom,
		/// <summary>Barcode text will be displayed embedded below barcode - embedded means text will displayed within barcode bounds.</summary>
		BottomEmbedded
	}
	/// <summary>
	/// <para>Represents PDF blend mode.</para>
	/// </summary>
	public enum PdfBlendMode
	{
		/// <summary>None blend mode.</summary>
		None,
		/// <summary>Normal blend mode.</summary>
		Normal,
		/// <summary>Multiply blend mode.</summary>
		Multiply,
		/// <summary>Screen blend mode.</summary>
		Screen,
		/// <summary>Overlay blend mode.</summary>
		Overlay,
		/// <summary>Darken blend mode.</summary>
		Darken,
		/// <summary>Lighten blend mode.</summary>
		Lighten,
		/// <summary>Color dodge blend mode.</summary>
		ColorDodge,
		/// <summary>Color burn blend mode.</summary>
		ColorBurn,
		/// <summary>Hard light blend mode.</summary>
		HardLight,
		/// <summary>Soft light blend mode.</summary>
		SoftLight,
		/// <summary>Difference blend mode.</summary>
		Difference,
		/// <summary>Exclusion blend mode.</summary>
		Exclusion,
		/// <summary>Hue blend mode.</summary>
		Hue,
		/// <summary>Saturation blend mode.</summary>
		Saturation,
		/// <summary>Color blend mode.</summary>
		Color,
		/// <summary>Luminosity blend mode.</summary>
		Luminosity
	}
	/// <summary>Represents PDF color space type.</summary>
	public enum PdfColorSpaceType
	{
		/// <summary>Unknown color space.</summary>
		Unknown,
		/// <summary>Rgb color space.</summary>
		Rgb,
		/// <summary>Cmyk color space.</summary>
		Cmyk,
		/// <summary>Gray color space.</summary>
		Gray,
		/// <summary>Calibrated Gray color space.</summary>
		CalGray,
		/// <summary>Calibrated Rgb color space.</summary>
		CalRgb,
		/// <summary>Lab color space.</summary>
		Lab,
		/// <summary>Icc color space.</summary>
		IccBased,
		/// <summary>Indexed color space.</summary>
		Indexed,
		/// <summary>Separation color space.</summary>
		Separation,
		/// <summary>DeviceN color space.</summary>
		DeviceN,
		/// <summary>Pattern color space.</summary>
		Pattern
	}
	/// <summary>Represents fill mode.</summary>
	public enum PdfFillMode
	{
		/// <summary>The fill area is non-zero.</summary>
		NonZeroWinding = 2,
			/// <summary>The fill area is even-odd.</summary>
		EvenOdd = 1
	}
	/// <summary>
	/// <para>Flip direction for transformation or drawing mirror image.</para>
	/// </summary>
	[System.Flags]
	public enum PdfFlipDirection
	{
		/// <summary>No flips.</summary>
		NoFlip = 0,
			/// <summary>Flip image vertically.</summary>
		VerticalFlip = 1,
			/// <summary>Flip image horizontally.</summary>
		HorizontalFlip = 2
	}
	/// <summary>Enum GraphicAlign defines type alignment.</summary>
	public enum PdfGraphicAlign
	{
		/// <summary>The little align type.</summary>
		Near,
		/// <summary>The center align type.</summary>
		Center,
		/// <summary>The large align type.</summary>
		Far
	}
	/// <summary>Represents hatch brush style.</summary>
	public enum PdfHatchBrushStyle
	{
		/// <summary>Brush style is backward diagonal.</summary>
		BackwardDiagonal,
		/// <summary>Brush style is forward diagonal.</summary>
		ForwardDiagonal,
		/// <summary>Brush style is horizontal.</summary>
		Horizontal,
		/// <summary>Brush style is vertical.</summary>
		Vertical,
		/// <summary>Brush style is cross.</summary>
		Cross,
		/// <summary>Brush style is diagonal cross.</summary>
		DiagonalCross,
		/// <summary>Brush style is check board.</summary>
		CheckerBoard,
		/// <summary>Brush style is large diamond.</summary>
		LargeDiamond,
		/// <summary>Brush style is small diamond.</summary>
		SmallDiamond,
		/// <summary>Brush style is large disc.</summary>
		LargeDisc,
		/// <summary>Brush style is small disc.</summary>
		SmallDisc,
		/// <summary>Brush style is large circle.</summary>
		LargeCircle,
		/// <summary>Brush style is small circle.</summary>
		SmallCircle
	}
	/// <summary>
	/// <para>Specifies the shape that are used at the ends of the dashes that make up a dashed line.</para>
	/// </summary>
#pragma warning disable CS1591
	public enum PdfLineCap
	{
		Flat,
		Round,
		Square
	}
	/// <summary>
	/// <para>Specifies the shape that is used at the corners where path segments join.</para>
	/// </summary>
	public enum PdfLineJoin
	{
		Miter,
		Round,
		Bevel
#pragma warning restore CS1591
	}

	/// <summary>Specifies position of additional page graphics relative to existing page content.</summary>
	public enum PdfPageGraphicsPosition
	{
		/// <summary>Draw new page content under existing page content.</summary>
		UnderExistingPageContent,
		/// <summary>Draw new page content over existing page content.</summary>
		OverExistingPageContent
	}
	/// <summary>Barcode QR character set options.</summary>
	public enum PdfQrBarcodeCharacterSet
	{
		/// <summary><para>Extended Channel Interpretation – Code page 437 - American, native to MS-DOS.</para></summary>
		Cp437,
		/// <summary>Japanese Industrial Standard - widespread in Japan.</summary>
		KanjiShiftJis,
		/// <summary>8-bit ISO / IEC 8859-1 Latin alphabet No. 1 native to DEC VT-x terminals and ISO-/IEC-part 8859 compatible OSes and applications.</summary>
		ISO88591,
		/// <summary>UTF-8 (Unicode) – an ISO/IEC 10646 compatible 8-bit code that can encode the complete set of UNICODE characters using a variable length representation.</summary>
		UTF8
	}
	/// <summary>Barcode QR error correction level options.</summary>
	public enum PdfQrBarcodeErrorCorrectionLevel
	{
		/// <summary>Low - QR Level L (7% damage).</summary>
		L,
		/// <summary>Medium - QR Level M (15% damage).</summary>
		M,
		/// <summary>Quartile - QR Level Q (25% damage).</summary>
		Q,
		/// <summary>High - QR Level H (30% damage).</summary>
		H
	}
	/// <summary>Standard fonts face which are guaranteed in PDF file.</summary>
	public enum PdfStandardFontFace
	{
		/// <summary>Standard font Helvetica.</summary>
		Helvetica,
		/// <summary>Standard font Helvetica Bold.</summary>
		HelveticaBold,
		/// <summary>Standard font Helvetica Oblique.</summary>
		HelveticaItalic,
		/// <summary>Standard font Helvetica Bold Oblique.</summary>
		HelveticaBoldItalic,
		/// <summary>Standard font Times Roman.</summary>
		TimesRoman,
		/// <summary>Standard font Times Bold.</summary>
		TimesRomanBold,
		/// <summary>Standard font Times Italic.</summary>
		TimesRomanItalic,
		/// <summary>Standard font Times Bold Italic.</summary>
		TimesRomanBoldItalic,
		/// <summary>Standard font Courier.</summary>
		Courier,
		/// <summary>Standard font Courier Bold.</summary>
		CourierBold,
		/// <summary>Standard font Courier Oblique.</summary>
		CourierItalic,
		/// <summary>Standard font Courier Bold Oblique.</summary>
		CourierBoldItalic,
		/// <summary>Standard font Symbol.</summary>
		Symbol,
		/// <summary>Standard font ZapfDingbats.</summary>
		ZapfDingbats,
		/// <summary>Heisei Kaku Gothic W5 Japanese font.</summary>
		HeiseiKakuGothicW5 = 100,
		/// <summary>Heisei Kaku Gothic W5 Bold Japanese font.</summary>
		HeiseiKakuGothicW5Bold,
		/// <summary>Heisei Kaku Gothic W5 Oblique Japanese font.</summary>
		HeiseiKakuGothicW5Italic,
		/// <summary>Heisei Kaku Gothic W5 Bold Oblique Japanese font.</summary>
		HeiseiKakuGothicW5BoldItalic,
		/// <summary>Heisei Mincho W3 Japanese font.</summary>
		HeiseiMinchoW3,
		/// <summary>Heisei Mincho W3 Bold Japanese font.</summary>
		HeiseiMinchoW3Bold,
		/// <summary>Heisei Mincho W3 Oblique Japanese font.</summary>
		HeiseiMinchoW3Italic,
		/// <summary>Heisei Mincho W3 Bold Oblique Japanese font.</summary>
		HeiseiMinchoW3BoldItalic,
		/// <summary>Kozuka Mincho Pro VI Regular Japanese font.</summary>
		KozMinProVIRegular,
		/// <summary>Kozuka Mincho Pro VI Regular Bold Japanese font.</summary>
		KozMinProVIRegularBold,
		/// <summary>Kozuka Mincho Pro VI Regular Oblique Japanese font.</summary>
		KozMinProVIRegularItalic,
		/// <summary>Kozuka Mincho Pro VI Regular Bold Oblique Japanese font.</summary>
		KozMinProVIRegularBoldItalic,
		/// <summary>HYSGothic-Medium Korean font.</summary>
		HanyangSystemsGothicMedium,
		/// <summary>HYSGothic-Medium Bold Korean font.</summary>
		HanyangSystemsGothicMediumBold,
		/// <summary>HYSGothic-Medium Oblique Korean font.</summary>
		HanyangSystemsGothicMediumItalic,
		/// <summary>HYSGothic-Medium Bold Oblique Korean font.</summary>
		HanyangSystemsGothicMediumBoldItalic,
		/// <summary>HYSMyeongJo-Medium Korean font.</summary>
		HanyangSystemsShinMyeongJoMedium,
		/// <summary>HYSMyeongJo-Medium Bold Korean font.</summary>
		HanyangSystemsShinMyeongJoMediumBold,
		/// <summary>HYSMyeongJo-Medium Oblique Korean font.</summary>
		HanyangSystemsShinMyeongJoMediumItalic,
		/// <summary>HYSMyeongJo-Medium Bold Oblique Korean font.</summary>
		HanyangSystemsShinMyeongJoMediumBoldItalic,
		/// <summary>MHei-Medium Chinese traditional font.</summary>
		MonotypeHeiMedium,
		/// <summary>MHei-Medium Bold Chinese traditional font.</summary>
		MonotypeHeiMediumBold,
		/// <summary>MHei-Medium Oblique Chinese traditional font.</summary>
		MonotypeHeiMediumItalic,
		/// <summary>MHei-Medium Bold Oblique Chinese traditional font.</summary>
		MonotypeHeiMediumBoldItalic,
		/// <summary>MSung-Light Chinese traditional font.</summary>
		MonotypeSungLight,
		/// <summary>MSung-Light Bold Chinese traditional font.</summary>
		MonotypeSungLightBold,
		/// <summary>MSung-Light Oblique Chinese traditional font.</summary>
		MonotypeSungLightItalic,
		/// <summary>MSung-Light Bold Oblique Chinese traditional font.</summary>
		MonotypeSungLightBoldItalic,
		/// <summary>STSong-Light Chinese simplified font.</summary>
		SinoTypeSongLight,
		/// <summary>STSong-Light Bold Chinese simplified font.</summary>
		SinoTypeSongLightBold,
		/// <summary>STSong-Light Oblique Chinese simplified font.</summary>
		SinoTypeSongLightItalic,
		/// <summary>STSong-Light Bold Oblique Chinese simplified font.</summary>
		SinoTypeSongLightBoldItalic
	}
	/// <summary>Text or string horizontal align options. Enum StringAlign.</summary>
	public enum PdfStringHorizontalAlign
	{
		/// <summary>String/text will be aligned to left.</summary>
		Left,
		/// <summary>String/text will be aligned to center.</summary>
		Center,
		/// <summary>String/text will be aligned to right.</summary>
		Right,
		/// <summary>String/text will be justified.</summary>
		Justified
	}
	/// <summary>Text or string vertical align options.</summary>
	public enum PdfStringVerticalAlign
	{
		/// <summary>String/text will be aligned to top.</summary>
		Top,
		/// <summary>String/text will be aligned to middle.</summary>
		Middle,
		/// <summary>String/text will be aligned to bottom.</summary>
		Bottom
	}
}
namespace Mivoza.Pdf.Graphics.FormattedContent
{
	/// <summary>Represents PdfFormattedParagraph line spacing.</summary>
	public enum PdfFormattedParagraphLineSpacing
	{
		/// <summary>Single line spacing.</summary>
		Single,
		/// <summary>Fixed line spacing.</summary>
		Exact,
		/// <summary>Multiple line spacing.</summary>
		Multiple
	}
}
namespace Mivoza.Pdf.Graphics.OptionalContent
{
	/// <summary>Represents the visibility state to be used when the document is opened for screen or printing.</summary>
	public enum PdfOptionalContentGroupDefaultState
	{
		/// <summary>The state of content belonging to optional content group is on.</summary>
		On,
		/// <summary>The state of content belonging to optional content group is off.</summary>
		Off,
		/// <summary>The optional content group's visibility state depend on Visibility property only.</summary>
		None
	}
	/// <summary>Represents the states which determine whether to include or exclude optional content when exporting.</summary>
	public enum PdfOptionalContentGroupExportState
	{
		/// <summary>Export optional content group when it is visible.</summary>
		ExportWhenVisible,
		/// <summary>Always export optional content group;</summary>
		AlwaysExport,
		/// <summary>Never export optional content group.</summary>
		NeverExport
	}
	/// <summary>Represents the states which determine whether to print optional content.</summary>
	public enum PdfOptionalContentGroupPrintState
	{
		/// <summary>Print optional content group only when it is visible.</summary>
		PrintWhenVisible,
		/// <summary>Always print optional content group.</summary>
		AlwaysPrint,
		/// <summary>Never print optional content group.</summary>
		NeverPrint
	}
	/// <summary>Represents the the rule which combines the visibility of all optional content groups. </summary>
	public enum PdfOptionalContentGroupVisibilityState
	{
		/// <summary>Optional content group is visible when its state is on.</summary>
		VisibleWhenOn,
		/// <summary>Optional content group is always visible.</summary>
		AlwaysVisible,
		/// <summary>Optional content group is never visible.</summary>
		NeverVisible
	}
}
namespace Mivoza.Pdf.Graphics.Text
{
	/// <summary>Represents text rendering mode options.</summary>
	public enum PdfTextRenderingMode
	{
		/// <summary>Default text rendering mode.</summary>
		Default = -1,
		/// <summary>Fill text.</summary>
		FillText,
		/// <summary>Stroke text.</summary>
		StrokeText,
		/// <summary>Fill and stroke text.</summary>
		FillStrokeText,
		/// <summary>Invisible text.</summary>
		NoFillNoStrokeText,
		/// <summary>Fill and stroke text.</summary>
		FillAndClipText,
		/// <summary>Stroke text and add to path for clipping.</summary>
		StrokeAndClipText,
		/// <summary>Fill and stroke text and add to path for clipping.</summary>
		FillStrokeAndClipText,
		/// <summary>Add text to path for clipping.</summary>
		ClipText
	}
}
namespace Mivoza.Pdf.Graphics.Fonts.TrueType
{
	/// <summary>Represents true type font tags.</summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public enum PdfTrueTypeTags
	{
		/// <summary>Collection of true type fonts.</summary>
		Ttcf = 1953784678,
		/// <summary>True type font with compact font format table.</summary>
		Otto = 1330926671,
		/// <summary>Apple true type font.</summary>
		True = 1953658213,
		/// <summary>Apple Type 1 font in a SFNT container.</summary>
		Typ1 = 1954115633,
		/// <summary>'head'.</summary>
		Head = 1751474532,
		/// <summary>'maxp'.</summary>
		Maxp = 1835104368,
		/// <summary>'cmap'.</summary>
		Cmap = 1668112752,
		/// <summary>'name'.</summary>
		Name = 1851878757,
		/// <summary>'post'.</summary>
		Post = 1886352244,
		/// <summary>'hhea'.</summary>
		Hhea = 1751672161,
		/// <summary>'hmtx'.</summary>
		Hmtx = 1752003704,
		/// <summary>'OS/2'.</summary>
		Os2 = 1330851634,
		/// <summary>'loca'.</summary>
		Loca = 1819239265,
		/// <summary>'glyf'.</summary>
		Glyf = 1735162214,
		/// <summary>'cff'.</summary>
		Cff = 1128678944
	}
}
namespace Mivoza.Pdf.Graphics.Operators
{
	/// <summary>Type of PdfContentStreamOperator.</summary>
	public enum PdfContentStreamOperatorType
	{
		/// <summary>Close, fill, and stroke path using non-zero winding number rule.</summary>
		CloseFillNonZeroStroke = 98,
		/// <summary>Fill and stroke path using non-zero winding number rule.</summary>
		FillNonZeroStroke = 66,
		/// <summary>Close, fill, and stroke path using even-odd rule.</summary>
		CloseFillEvenOddStroke = 25130,
		/// <summary>Fill and stroke path using even-odd rule.</summary>
		FillEvenOddStroke = 16938,
		/// <summary>Begin marked-content sequence with property list.</summary>
		BeginMarkedContentPropertyList = 4342851,
		/// <summary>Begin inline image object.</summary>
		BeginImage = 16969,
		/// <summary>Begin marked-content sequence.</summary>
		BeginMarkedContent = 4345155,
		/// <summary>Begin text object.</summary>
		BeginText = 16980,
		/// <summary>Begin compatibility section.</summary>
		BeginCompatibilitySection = 16984,
		/// <summary>Append curved segment to path (three control points).</summary>
		CCurveTo = 99,
		/// <summary>Concatenate matrix to current transformation matrix.</summary>
		ConcatenateMatrix = 25453,
		/// <summary>(PDF 1.1) Set color space for non stroking operations.</summary>
		SetFillColorSpace = 25459,
		/// <summary>(PDF 1.1) Set color space for stroking operations.</summary>
		SetStrokeColorSpace = 17235,
		/// <summary>Set line dash pattern.</summary>
		SetLineDashPattern = 100,
		/// <summary>Set glyph widths of a type 3 font.</summary>
		SetType3GlyphWidth = 25648,
		/// <summary>Set glyph width and bounding box of a type 3 font.</summary>
		SetType3GlyphWidthAndBoundingBox = 25649,
		/// <summary>Paint the specified XObject.</summary>
		DisplayXObject = 17519,
		/// <summary>(PDF 1.2) Define marked-content point with property list.</summary>
		DefineMarkedContentPropertyList = 17488,
		/// <summary>End inline image object.</summary>
		EndImage = 17737,
		/// <summary>End marked-content sequence.</summary>
		EndMarkedContent = 4541763,
		/// <summary>End text object.</summary>
		EndText = 17748,
		/// <summary>End compatibility section.</summary>
		EndCompatibilitySection = 17752,
		/// <summary>Fill path using non-zero winding number rule; obsolete no earlier than PDF 2.0.</summary>
		FillNonZero = 102,
		/// <summary>Equivalent to f.</summary>
		FillNonZero2 = 70,
		/// <summary>Fill path using even-odd rule;</summary>
		FillOddEven = 26154,
		/// <summary>(PDF 1.1) Set gray level for non-stroking operations.</summary>
		SetGrayFill = 103,
		/// <summary>(PDF 1.1) Set gray level for stroking operations.</summary>
		SetGrayStroke = 71,
		/// <summary>Set parameters from graphics state parameter dictionary.</summary>
		SetGraphicsState = 26483,
		/// <summary>Close subpath.</summary>
		CloseSubpath = 104,
		/// <summary>(PDF 1.3) Set flatness tolerance.</summary>
		SetFlatnessTolerance = 105,
		/// <summary>Begin inline image data.</summary>
		BeginImageData = 18756,
		/// <summary>(PDF 1.1) Set line join style.</summary>
		SetLineJoin = 106,
		/// <summary>(PDF 1.1) Set line cap style.</summary>
		SetLineCap = 74,
		/// <summary>(PDF 1.1) Set CMYK color for non-stroking operations.</summary>
		SetCmykFill = 107,
		/// <summary>(PDF 1.1) Set CMYK color for stroking operations.</summary>
		SetCmykStroke = 75,
		/// <summary>Append straight line segment to path.</summary>
		LineTo = 108,
		/// <summary>Begin new subpath.</summary>
		MoveTo = 109,
		/// <summary>(PDF 1.1) Set miter limit.</summary>
		SetMiterLimit = 77,
		/// <summary>(PDF 1.2) Define marked-content point.</summary>
		DefineMarkedContent = 19792,
		/// <summary>End path without filling or stroking.</summary>
		EndPath = 110,
		/// <summary>Save graphics state.</summary>
		SaveGraphicsState = 113,
		/// <summary>Restore graphics state.</summary>
		RestoreGraphicsState = 81,
		/// <summary>Append rectangle to path.</summary>
		Rectangle = 29285,
		/// <summary>(PDF 1.1) Set RGB color for non-stroking operations.</summary>
		SetRgbFill = 29287,
		/// <summary>(PDF 1.1) Set RGB color for stroking operations.</summary>
		SetRgbStroke = 21063,
		/// <summary>(PDF 1.1) Set color rendering intent.</summary>
		SetRenderingIntent = 29289,
		/// <summary>Close and stroke path.</summary>
		CloseStroke = 115,
		/// <summary>Stroke path.</summary>
		Stroke = 83,
		/// <summary>Set color for non-stroking operations.</summary>
		SetFillColor = 29539,
		/// <summary>Set color for stroking operations.</summary>
		SetStrokeColor = 21315,
		/// <summary>(PDF 1.2) Set color for non-stroking operations (ICCBased and special color spaces).</summary>
		SetFillColorN = 7562094,
		/// <summary>(PDF 1.2) Same as SC but also supports Pattern color spaces.</summary>
		SetStrokeColorN = 5456718,
		/// <summary>(PDF 1.3) Paint area defined by shading pattern.</summary>
		SetShading = 29544,
		/// <summary>Move to start of next text line.</summary>
		MoveStartNextTextLine = 21546,
		/// <summary>Set character spacing.</summary>
		SetCharacterSpacing = 21603,
		/// <summary>Move text position.</summary>
		MoveTextPosition = 21604,
		/// <summary>Move text position and set leading.</summary>
		MoveTextPositionSetLeading = 21572,
		/// <summary>Set text font and size.</summary>
		SetTextFontAndSize = 21606,
		/// <summary>Show text.</summary>
		ShowText = 21610,
		/// <summary>Move to next line and show text.</summary>
		ShowText2 = 21578,
		/// <summary>Set text leading.</summary>
		SetTextLeading = 21580,
		/// <summary>Set text matrix and text line matrix.</summary>
		SetTextMatrix = 21613,
		/// <summary>Set text rendering mode.</summary>
		SetTextRendering = 21618,
		/// <summary>Set text rise.</summary>
		SetTextRise = 21619,
		/// <summary>Set word spacing.</summary>
		SetWordSpacing = 21623,
		/// <summary>Set horizontal scaling.</summary>
		SetTextHorizontalScaling = 21626,
		/// <summary>Append curved segment to path (initial point replicated).</summary>
		VCurveTo = 118,
		/// <summary>Set line width.</summary>
		SetLineWidth = 119,
		/// <summary>Set clip path using winding number rule.</summary>
		SetClipNonZero = 87,
		/// <summary>Set clip path using even-odd rule.</summary>
		SetClipEvenOdd = 22314,
		/// <summary>Append curved segment to path (final point replicated).</summary>
		YCurveTo = 121,
		/// <summary>Move to next line and show text using parentheses.</summary>
		ShowText3 = 39,
		/// <summary>Move to next line and show text using brackets.</summary>
		ShowText4 = 34
	}
}
namespace Mivoza.Pdf.NetStandard
{
	internal enum ActivityCollection
	{
		propStoreID = 2,
		keywordsList,
		colorLength,
		filterDisposed
	}
	internal enum BookmarkInvoker
	{
		propStoreID = 9,
		keywordsList = 12,
		colorLength = 0x1000,
		filterDisposed = 256,
		childData = 257,
		windowEnabled = 258,
		propStoreInitialized = 4097
	}
	internal enum BookmarkQueue
	{
		propStoreID,
		keywordsList,
		colorLength,
		filterDisposed,
		childData
	}
	internal enum ClientHelper
	{
		propStoreID,
		keywordsList,
		colorLength,
		filterDisposed,
		childData,
		windowEnabled,
		propStoreInitialized,
		dataAvailable = 8
	}
	internal enum ComponentScope
	{
		propStoreID,
		keywordsList,
		colorLength,
		filterDisposed,
		childData,
		windowEnabled
	}
	internal enum ConditionFactory
	{
		propStoreID,
		keywordsList,
		colorLength,
		filterDisposed,
		childData,
		windowEnabled,
		propStoreInitialized,
		dataAvailable = 12,
		childAddress = 16,
		managerLength,
		nextValues = 19,
		nextVersion = 22,
		containerCollection,
		currentReason
	}
	internal enum ConfigSettings
	{
		propStoreID,
		keywordsList,
		colorLength
	}
	[System.Flags]
	internal enum ConnectionTable
	{
		propStoreID = 0,
		keywordsList = 1,
		colorLength = 2,
		filterDisposed = 4,
		childData = 8,
		windowEnabled = 0x10,
		propStoreInitialized = 0x1F
	}
	internal enum DatabaseScope
	{
		propStoreID = 254,
		keywordsList,
		colorLength,
		filterDisposed,
		childData,
		windowEnabled,
		propStoreInitialized = 262,
		dataAvailable,
		childAddress,
		managerLength,
		nextValues,
		nextVersion = 269,
		containerCollection,
		currentReason,
		keywords,
		urlHandle,
		captionPosition,
		sessionSet = 277,
		addressCache,
		childVersion,
		messageHandle,
		windowCount,
		valuesLength,
		versionSet,
		reasonInitialized,
		lastWrapper,
		outputMap,
		idCount,
		uriHandle,
		url,
		keywordsCollection,
		timerHeader,
		reasonToken,
		userDataInitialized,
		logCount = 296,
		keywordsHeader = 297,
		outputAvailable = 301,
		previousHandler = 305,
		rootManager,
		previousGenerator = 315,
		logInstance,
		nameList,
		cancelAvailable,
		previousWrapper,
		activeContainer,
		messageID,
		uriToken,
		currentVersion,
		colorHeader,
		keywordsMap,
		messageDisposed = 332,
		filterCache,
		pathInitialized,
		handlerSet = 336,
		activeColor,
		reasonInstance,
		userDataCount,
		colorID,
		reasonAvailable,
		previousUrl,
		lastCancel = 512,
		generatorHandle = 513,
		versionInstance,
		wrapperCollection,
		activeLog = 517,
		firstSession,
		wrapperMap,
		messageCache,
		urlPosition,
		lastNode = 529,
		fontHandle = 530,
		reasonID,
		previousColor,
		sessionHeader = 33432
	}
	internal enum DatabaseTree
	{
		propStoreID,
		keywordsList,
		colorLength,
		filterDisposed,
		childData,
		windowEnabled,
		propStoreInitialized,
		dataAvailable,
		childAddress,
		managerLength,
		nextValues,
		nextVersion,
		containerCollection,
		currentReason,
		keywords,
		urlHandle,
		captionPosition,
		sessionSet,
		addressCache,
		childVersion,
		messageHandle,
		windowCount,
		valuesLength,
		versionSet
	}
	internal interface DirectoryHelper
	{
		int BuildBookmark { get; }
		int DisposeEditor { get; }

		byte GenerateDisk();

		byte ShowSolution();

		short FindProcess();

		int ClearContext();

		int InsertCondition();

		long SortControl();

		long ProcessImage();

		double ChangeNetwork();

		double ChangeDrive();

		int IncreaseFunction(int propStoreID);

		void JoinTreeNode(int propStoreID);

		void RebuildToolbar(int propStoreID);

		void HideReference(int propStoreID);

		void NavigateControl(long propStoreID);

		void PrintDeployment(double propStoreID);

		void AddDisk(double propStoreID);

		void SelectPath();

		void CleanSolution();

		int ShowControl();

		void SortFunction(int propStoreID);

		byte ConnectDatabase();

		void UpdateFile(byte[] propStoreID, int keywordsList, int colorLength);

		void TestQueue(byte propStoreID);
	}
	internal struct DomainList
	{
		internal const int propStoreID = 1651532643;
		internal const int keywordsList = 1919251299;
		internal const int colorLength = 1667523942;
		internal const int filterDisposed = 1668246642;
		internal const int childData = 1668112752;
		internal const int windowEnabled = 1785737827;
		internal const int propStoreInitialized = 0;
		internal const int dataAvailable = 17;
		internal const int childAddress = 16;
		internal const int managerLength = 1;
		internal const int nextValues = 0;
		internal const int nextVersion = 1919251300;
		internal const int containerCollection = 1718909296;
		internal const int currentReason = 1785737760;
		internal const int keywords = 1768449138;
		internal const int urlHandle = 7;
		internal const int captionPosition = 0;
		internal const int sessionSet = 1;
		internal const int addressCache = 256;
		internal const int childVersion = 1685074537;
		internal const int messageHandle = 1785737832;
		internal const int windowCount = 1783636000;
		internal const int valuesLength = 1885564018;
		internal const int versionSet = 1920099697;
		internal const int reasonInitialized = 1919251232;
		internal const int lastWrapper = 1970433056;
		internal const int outputMap = 1970628964;
		internal const int idCount = 1969843814;
		internal const int uriHandle = 1969451892;
		internal const int url = 2020437024;
	}
	internal interface FileInfo
	{
		int EnableClient { get; }
		int RemoveMenuItem { get; }
		int ListComponent { get; }
		int ProcessPage { get; }
		int SortBuilder { get; }
		int UpdateClient { get; }

		int ToggleMethod(int propStoreID);

		int RegisterStub(int propStoreID);

		int OrderDialog(int propStoreID);

		int SelectMenu(int propStoreID);

		int ToggleNetwork(int propStoreID);

		int BuildBuilder(int propStoreID);

		int SavePage(int propStoreID, int keywordsList, int colorLength);

		int ViewAspect(int propStoreID, int keywordsList, int colorLength);

		int ShowAddin(int propStoreID, int keywordsList);

		int UnregisterConnection(int propStoreID, int keywordsList);

		void UnregisterQueue(int propStoreID, int keywordsList);

		void RemoveQueue();

		ResourceSet ExtractDrive(ResourceSet propStoreID);

		int RemoveView(int propStoreID, int keywordsList);

		int NavigateRegistry(int propStoreID, int keywordsList);

		int TestRegistry(int propStoreID);

		int BuildBitmap(int propStoreID);

		ResourceSet ChangeComponent(ResourceSet propStoreID);

		int ChangeComponent();

		ImageContext HidePlugin(int propStoreID, int keywordsList);
	}
	internal enum FormStack
	{
		propStoreID,
		keywordsList
	}
	internal enum IconQueue
	{
		propStoreID,
		keywordsList,
		colorLength,
		filterDisposed,
		childData,
		windowEnabled
	}
	internal static class LineProvider
	{
		internal const int propStoreID = 15;
		internal const int keywordsList = 15;
		internal const int colorLength = 0;
		internal const int filterDisposed = 1;
		internal const int childData = 2;
		internal const int windowEnabled = -2;
		internal const int propStoreInitialized = -3;
		internal const int dataAvailable = -5;
		internal const int childAddress = 16384;
		internal const int managerLength = 1024;
	}
	internal enum MenuHelper
	{
		propStoreID,
		keywordsList,
		colorLength,
		filterDisposed,
		childData
	}
	internal interface NodeAttribute : FileInfo
	{
		int QuoteDeployment { get; }
		int TestConnection { get; }

		ImageContext HidePlugin(int propStoreID, int keywordsList);

		ToolbarStack SortMethod(int propStoreID, int keywordsList, int colorLength, ImageContext filterDisposed, ToolbarStack childData);

		ToolbarStack EnableAspect(int propStoreID, int keywordsList, int colorLength, ImageContext filterDisposed, ToolbarStack childData);
	}
	internal enum NodeCollection
	{
		propStoreID = -1,
		keywordsList,
		colorLength,
		filterDisposed,
		childData,
		windowEnabled,
		propStoreInitialized,
		dataAvailable
	}
	internal enum NodeSet
	{
		propStoreID = 1,
		keywordsList,
		colorLength,
		filterDisposed,
		childData,
		windowEnabled,
		propStoreInitialized,
		dataAvailable,
		childAddress = 32946,
		managerLength = 32773
	}
	internal delegate void OptionsLoader(System.IO.Stream sourceStream, ControlResolver saveContext, long objectNumber);
	internal enum PageDictionary
	{
		propStoreID,
		keywordsList
	}
	internal enum PartitionEditor
	{
		propStoreID,
		keywordsList,
		colorLength,
		filterDisposed,
		childData
	}
	internal interface PcitureEditor
	{
		int AllocateQueue { get; }
		int ExtractGroup { get; }
		int EnableLine { get; }
		int ViewBookmark { get; }
		int ConnectActivator { get; }
		int DisposeIcon { get; }
		int ChangeActivator { get; }
		int DeleteRegistry { get; }
		int RegisterNode { get; }
		int ResolveActivator { get; }
		int CheckOptions { get; }
		int BuildStore { get; }

		int FindPage(int propStoreID);

		int SearchImage(int propStoreID);

		int AllocateView(int propStoreID, int keywordsList);

		int EnableAction(int propStoreID, int keywordsList);

		int DisposePciture(int propStoreID);

		int CleanResource(int propStoreID);

		int EnableOutline(int propStoreID);

		void CloneAssembly(int propStoreID, int keywordsList);

		void TestPath();

		ResourceSet ShowDevice(ResourceSet propStoreID);

		int SortCommand(int propStoreID);

		int RebuildCommand(int propStoreID);

		ResourceSet ProcessActivity(ResourceSet propStoreID);

		int ProcessActivity();

		int InsertAssembly(int propStoreID);

		ToolbarStack PublishSolution(ToolbarStack propStoreID, int keywordsList);

		ToolbarStack CleanDevice(ToolbarStack propStoreID, int keywordsList);
	}
}
