namespace Mivoza.Pdf.Standards
{
    /// <summary>
    /// Specifies one or more errors found in pdf/a document.
    /// </summary>
    public enum PdfAError
    {
        /// <summary>
        /// Specifies that pdf/a document does not satisfy the conformance requirements.
        /// </summary>
        InvalidPdfADocument = 0,

        /// <summary>
        /// Specifies that file attachments are not allowed.
        /// </summary>
        DocumentAttachmentsAreNotAllowed = 1,

        /// <summary>
        /// Specifies that optional content is not allowed.
        /// </summary>
        OptionalContentIsNotAllowed = 2,

        /// <summary>
        /// Specifies that additional actions are not allowed in the document.
        /// </summary>
        DocumentAdditionalActionsAreNotAllowed = 3,

        /// <summary>
        /// Specifies that OpenAction type is not allowed in the document.
        /// </summary>
        DocumentOpenActionTypeIsNotAllowed = 4,

        /// <summary>
        /// Specifies that metadata is missing in the document.
        /// </summary>
        DocumentMetadataIsMissing = 5,

        /// <summary>
        /// Specifies that NeedAppearances key is not allowed in the acroform.
        /// </summary>
        DocumentAcroFormNeedAppearancesKeyIsNotAllowed = 6,

        /// <summary>
        /// Specifies that widget action type is not allowed.
        /// </summary>
        FieldWidgetActionIsNotAllowed = 7,

        /// <summary>
        /// Specifies that additional actions are not allowed for the form field widget.
        /// </summary>
        FieldWidgetAdditionalActionsAreNotAllowed = 8,

        /// <summary>
        /// Specifies that form field widget appearance is missing.
        /// </summary>
        FieldWidgetAppearanceIsMissing = 9,

        /// <summary>
        /// Specifies that additional actions are not allowed for the form field.
        /// </summary>
        FieldAdditionalActionsAreNotAllowed = 10,

        /// <summary>
        /// Specifies that annotation type is not allowed.
        /// </summary>
        AnnotationTypeIsNotAllowed = 11,

        /// <summary>
        /// Specifies that additional actions are not allowed for the annotation.
        /// </summary>
        AnnotationAdditionalActionsAreNotAllowed = 12,

        /// <summary>
        /// Specifies that annotation transparency is not allowed.
        /// </summary>
        AnnotationOpacityIsNotAllowed = 13,

        /// <summary>
        /// Specifies that F key is missing in the annotation.
        /// </summary>
        AnnotationFKeyIsMissing = 14,

        /// <summary>
        /// Specifies that annotation is not visible.
        /// </summary>
        AnnotationIsNotVisible = 15,

        /// <summary>
        /// Specifies that annotation is hidden.
        /// </summary>
        AnnotationIsHidden = 16,

        /// <summary>
        /// Specifies that annotation is not printable.
        /// </summary>
        AnnotationIsNotPrintable = 17,

        /// <summary>
        /// Specifies that text annotation can be zoomed.
        /// </summary>
        TextAnnotationCanBeZoomed = 18,

        /// <summary>
        /// Specifies that text annotation can be rotated.
        /// </summary>
        TextAnnotationCanBeRotated = 19,

        /// <summary>
        /// Specifies that annotation color is not in rgb colorspace.
        /// </summary>
        AnnotationColorIsNotRgb = 20,

        /// <summary>
        /// Specifies that annotation interior color is not in rgb colorspace.
        /// </summary>
        AnnotationInteriorColorIsNotRgb = 21,

        /// <summary>
        /// Specifies that normal appearance is missing in the annotation.
        /// </summary>
        AnnotationNormalAppearanceIsMissing = 22,

        /// <summary>
        /// Specifies that annotation appearances are not allowed.
        /// </summary>
        AnnotationAppearancesAreNotAllowed = 23,

        /// <summary>
        /// Specifies that annotation appearance is invalid.
        /// </summary>
        AnnotationAppearanceIsInvalid = 24,

        /// <summary>
        /// Specifies that annotation action type is not allowed.
        /// </summary>
        AnnotationActionTypeIsNotAllowed = 25,

        /// <summary>
        /// Specifies that SMask enry is not allowed on the xobject.
        /// </summary>
        XObjectSoftMaskIsNotAllowed = 26,

        /// <summary>
        /// Specifies that Group entry for transparency group is not allowed on the xobject.
        /// </summary>
        XObjectTransparencyGroupIsNotAllowed = 27,

        /// <summary>
        /// Specifies that SMask entry is not allowed in the extended graphic state.
        /// </summary>
        ExtendedGraphicStateSoftMaskIsNotAllowed = 28,

        /// <summary>
        /// Specifies that BM entry is not allowed in the extended graphic state.
        /// </summary>
        ExtendedGraphicStateBlendModeIsNotAllowed = 29,

        /// <summary>
        /// Specifies that CA entry is not allowed in the extended graphic state.
        /// </summary>
        ExtendedGraphicStateAlphaChannelIsNotAllowed = 30,

        /// <summary>
        /// Specifies that TR entry is not allowed in the extended graphic state.
        /// </summary>
        ExtendedGraphicStateTRKeyIsNotAllowed = 31,

        /// <summary>
        /// Specifies that TR2 entry is not allowed in the extended graphic state.
        /// </summary>
        ExtendedGraphicStateTR2KeyIsNotAllowed = 32,

        /// <summary>
        /// Specifies that RI entry is not allowed in the extended graphic state.
        /// </summary>
        ExtendedGraphicStateRenderingIntentIsNotAllowed = 33,

        /// <summary>
        /// Specifies that Alternates entry is not allowed in image xobject.
        /// </summary>
        ImageAlternatesKeyIsNotAllowed = 34,

        /// <summary>
        /// Specifies that OPI entry is not allowed in image xobject.
        /// </summary>
        ImageOPIKeyIsNotAllowed = 35,

        /// <summary>
        /// Specifies that Interpolate entry is not allowed in image xobject.
        /// </summary>
        ImageInterpolateKeyIsNotAllowed = 36,

        /// <summary>
        /// Specifies that rendering intent is not allowed in image xobject.
        /// </summary>
        ImageRenderingIntentIsNotAllowed = 37,

        /// <summary>
        /// Specifies that OPI entry is not allowed in xobject.
        /// </summary>
        XObjectOPIKeyIsNotAllowed = 38,

        /// <summary>
        /// Specifies that Subtype2 entry is not allowed in xobject.
        /// </summary>
        XObjectSubtype2KeyIsNotAllowed = 39,

        /// <summary>
        /// Specifies that PS entry is not allowed in xobject.
        /// </summary>
        XObjectPSKeyIsNotAllowed = 40,

        /// <summary>
        /// Specifies that Ref entry is not allowed in xobject.
        /// </summary>
        XObjectRefKeyIsNotAllowed = 41,

        /// <summary>
        /// Specifies that postscript form xobject is not allowed.
        /// </summary>
        PostScriptFormXObjectIsNotAllowed = 42,

        /// <summary>
        /// Specifies that standard pdf font is not allowed.
        /// </summary>
        StandardPdfFontIsNotAllowed = 43,

        /// <summary>
        /// Specifies that type1 font is not embedded.
        /// </summary>
        Type1FontIsNotEmbedded = 44,

        /// <summary>
        /// Specifies that true type font is not embedded.
        /// </summary>
        TrueTypeFontIsNotEmbedded = 45,

        /// <summary>
        /// Specifies that type0 font is not embedded.
        /// </summary>
        Type0FontIsNotEmbedded = 46,

        /// <summary>
        /// Specifies that rgb and cmyk color can't be used together.
        /// </summary>
        RgbCmykMixIsNotAllowed = 47,

        /// <summary>
        /// Specifies that rgb output intent profile does not match document content colorspace.
        /// </summary>
        RgbOutputProfileDoesNotMatchDocumentContent = 48,

        /// <summary>
        /// Specifies that cmyk output intent profile does not match document content colorspace.
        /// </summary>
        CmykOutputProfileDoesNotMatchDocumentContent = 49
    }
}
