/*
 * Checks a fixed PDF document's object graph against PDF/A rules and writes the matching PDF/A
 * part and conformance into its XMP metadata. Verification walks the catalog. It checks
 * document-level entries first, then the output intents, then every page in page-tree order with
 * its annotations, content streams and resources, recursing into XObjects and patterns. Each
 * broken rule adds a PdfAException to one shared list instead of throwing, so a single pass
 * gathers every problem, and the list is then thrown as one PdfAAggregateException. The
 * output-profile flags read from the catalog must be set before pages are checked, because the
 * colour checks depend on them.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Standards
{
    /// <summary>
    /// Formatter for the PDF/A family. One instance keeps its error list and profile flags between
    /// calls, so the order of calls on an instance matters.
    /// </summary>
    public class PdfAFormatter : PdfStandardFormatter
    {
        /// <summary>
        /// Target PDF/A variant. It picks which optional checks run (several run only for PdfA1b)
        /// and which part/conformance values Format writes.
        /// </summary>
        PdfAFormat m_format;
        /// <summary>
        /// Standard label used at the end of every error message. The constructor sets it, for
        /// example to "PDF/A-2" for any PdfA2 variant.
        /// </summary>
        string m_keywordslist;
        /// <summary>
        /// Errors gathered by the Verify* methods. Nothing is thrown until a whole pass has
        /// finished. Verify clears this list, while Save relies on a new instance starting empty.
        /// </summary>
        List<PdfAException> m_exceptions;
        /// <summary>
        /// Set by DetectOutputProfiles when a /GTS_PDFA1 output intent has a 4-component (/N 4)
        /// destination profile. Nothing in this class resets it to false, so on a reused instance
        /// it stays true from an earlier pass.
        /// </summary>
        bool m_cmykoutputprofile;
        /// <summary>
        /// Set by DetectOutputProfiles when a /GTS_PDFA1 output intent has a 3-component (/N 3)
        /// destination profile. It is read by the annotation colour, colour space, shading and page
        /// content checks.
        /// </summary>
        bool m_rgboutputprofile;
        /// <summary>
        /// XObject streams whose resources are being verified right now. It stops the recursion in
        /// VerifyXObjectResources from re-entering an XObject that is reachable from its own
        /// resources.
        /// </summary>
        HashSet<PdfCosStream> m_xobjectsinprogress;

        /// <summary>
        /// Only creates the collections. Public construction always goes through the format
        /// constructor, which chains here first.
        /// </summary>
        private PdfAFormatter()
        {
            m_exceptions = new List<PdfAException>();
            m_xobjectsinprogress = new HashSet<PdfCosStream>();
        }

        /// <summary>
        /// Stores the format and derives the keyword label. For example, PdfA3u gives "PDF/A-3".
        /// Any value that the switch does not list keeps the generic "PDF/A" label.
        /// </summary>
        public PdfAFormatter(PdfAFormat format) : this()
        {
            m_format = format;
            m_keywordslist = "PDF/A";
            switch (format)
            {
                case PdfAFormat.PdfA1b:
                    m_keywordslist = "PDF/A-1";
                    break;
                case PdfAFormat.PdfA2a:
                case PdfAFormat.PdfA2b:
                case PdfAFormat.PdfA2u:
                    m_keywordslist = "PDF/A-2";
                    break;
                case PdfAFormat.PdfA3a:
                case PdfAFormat.PdfA3b:
                case PdfAFormat.PdfA3u:
                    m_keywordslist = "PDF/A-3";
                    break;
            }
        }

        /// <summary>
        /// One-shot helper: verify, then stamp the metadata, then write. A new formatter is used,
        /// so the error list starts empty. If any rule fails, the aggregate exception is thrown
        /// before Format or document.Save run, so nothing reaches the stream.
        /// </summary>
        public static void Save(PdfFixedDocument document, System.IO.Stream stream, PdfAFormat format)
        {
            PdfAFormatter formatter = new PdfAFormatter(format);
            // Verification reads document.CosDictionary only after PrepareForSave, so it sees
            // whatever objects that call builds.
            document.PrepareForSave();
            // Save always asks for the consistency checks, which include the TrueType embedding
            // check in VerifyFont.
            formatter.VerifyDocument(document.CosDictionary, true);
            if (formatter.m_exceptions.Count > 0)
            {
                throw new PdfAAggregateException(PdfAError.InvalidPdfADocument, "One or more errors have occured.", formatter.m_exceptions);
            }
            formatter.Format(document);
            document.Save(stream);
        }

        /// <summary>
        /// Re-entrant entry point. It clears earlier errors first, so only the current pass is
        /// reported. The output-profile flags are not cleared, so a profile found in an earlier
        /// pass on this instance still counts.
        /// </summary>
        internal override void Verify(PdfFixedDocument document, bool checkConsistency)
        {
            m_exceptions.Clear();
            VerifyDocument(document.CosDictionary, checkConsistency);
            if (m_exceptions.Count > 0)
            {
                throw new PdfAAggregateException(PdfAError.InvalidPdfADocument, "One or more errors have occured.", m_exceptions);
            }
        }

        /// <summary>
        /// Writes only XMP metadata properties. It does not check or change page content, so a
        /// document is only conformant if it was verified first. For a format outside the switch,
        /// only the extension flag is set.
        /// </summary>
        internal override void Format(PdfFixedDocument document)
        {
            document.XmpMetadata.EnablePdfAExtension = true;
            switch (m_format)
            {
                case PdfAFormat.PdfA1b:
                    document.XmpMetadata.PdfAPart = "1";
                    document.XmpMetadata.PdfAConformance = "B";
                    break;
                case PdfAFormat.PdfA2a:
                    document.XmpMetadata.PdfAPart = "2";
                    document.XmpMetadata.PdfAConformance = "A";
                    break;
                case PdfAFormat.PdfA2b:
                    document.XmpMetadata.PdfAPart = "2";
                    document.XmpMetadata.PdfAConformance = "B";
                    break;
                case PdfAFormat.PdfA2u:
                    document.XmpMetadata.PdfAPart = "2";
                    document.XmpMetadata.PdfAConformance = "U";
                    break;
                case PdfAFormat.PdfA3a:
                    document.XmpMetadata.PdfAPart = "3";
                    document.XmpMetadata.PdfAConformance = "A";
                    break;
                case PdfAFormat.PdfA3b:
                    document.XmpMetadata.PdfAPart = "3";
                    document.XmpMetadata.PdfAConformance = "B";
                    break;
                case PdfAFormat.PdfA3u:
                    document.XmpMetadata.PdfAPart = "3";
                    document.XmpMetadata.PdfAConformance = "U";
                    break;
            }
        }

        /// <summary>
        /// The order matters. DetectOutputProfiles must run before VerifyPages, because the page,
        /// annotation, shading and colour space checks read m_rgboutputprofile and
        /// m_cmykoutputprofile.
        /// </summary>
        private void VerifyDocument(PdfCosDictionary documentCatalog, bool checkConsistency)
        {
            // The attachment and optional content bans are only enforced for PdfA1b; the other
            // variants skip both checks.
            if(m_format == PdfAFormat.PdfA1b)
            {
                VerifyAttachments(documentCatalog, m_keywordslist);
            }
            if (m_format == PdfAFormat.PdfA1b)
            {
                VerifyOptionalContent(documentCatalog, m_keywordslist);
            }
            VerifyDocumentActions(documentCatalog, m_keywordslist);
            VerifyMetadata(documentCatalog, m_keywordslist);
            VerifyAcroForm(documentCatalog, m_keywordslist);
            DetectOutputProfiles(documentCatalog);
            VerifyPages(documentCatalog, checkConsistency, m_format, m_keywordslist);
        }

        /// <summary>
        /// Reports an error when the catalog's /Names dictionary holds an /EmbeddedFiles
        /// dictionary. A missing /Names, or an /EmbeddedFiles of another type, passes.
        /// </summary>
        private void VerifyAttachments(PdfCosDictionary documentCatalog, string standardListKeyWords)
        {
            PdfCosDictionary names = documentCatalog[PdfNames.Names] as PdfCosDictionary;
            if (names != null)
            {
                if (names[PdfNames.EmbeddedFiles] is PdfCosDictionary)
                {
                    m_exceptions.Add(new PdfAException(PdfAError.DocumentAttachmentsAreNotAllowed, "Document: File attachments are not allowed in a " + standardListKeyWords + " document."));
                }
            }
        }

        /// <summary>
        /// Reports an error when /OCProperties is a dictionary; any other kind of value is not
        /// caught here.
        /// </summary>
        private void VerifyOptionalContent(PdfCosDictionary documentCatalog, string standardListKeyWords)
        {
            if (documentCatalog[PdfNames.OCProperties] is PdfCosDictionary)
            {
                m_exceptions.Add(new PdfAException(PdfAError.OptionalContentIsNotAllowed, "Document: Optional content is not allowed in a " + standardListKeyWords + " document."));
            }
        }

        /// <summary>
        /// Document-level /AA is banned outright. /OpenAction is only rejected when its /S type is
        /// one that IsInValidAction lists.
        /// </summary>
        private void VerifyDocumentActions(PdfCosDictionary documentCatalog, string standardListKeyWords)
        {
            if (documentCatalog[PdfNames.AA] is PdfCosDictionary)
            {
                m_exceptions.Add(new PdfAException(PdfAError.DocumentAdditionalActionsAreNotAllowed, "Document: Document additional actions are not allowed in a " + standardListKeyWords + " document."));
            }
            // An /OpenAction that is an array (a destination rather than an action dictionary)
            // yields null here and is not checked.
            PdfCosDictionary openAction = documentCatalog[PdfNames.OpenAction] as PdfCosDictionary;
            if(openAction != null)
            {
                // A missing /S gives "", which IsInValidAction treats as allowed.
                string name = openAction.GetKeyValueAsString("/S", "");
                if (IsInValidAction(name))
                {
                    m_exceptions.Add(new PdfAException(PdfAError.DocumentOpenActionTypeIsNotAllowed, "Document: The type of the document's open action is not allowed in a " + standardListKeyWords + " document."));
                }
            }
        }

        /// <summary>
        /// Requires the catalog's /Metadata entry to be a stream. Its XMP content is not parsed
        /// here.
        /// </summary>
        private void VerifyMetadata(PdfCosDictionary documentCatalog, string standardListKeyWords)
        {
            PdfCosStream metadata = documentCatalog[PdfNames.Metadata] as PdfCosStream;
            if(metadata == null)
            {
                m_exceptions.Add(new PdfAException(PdfAError.DocumentMetadataIsMissing, "Document: Document metadata is mandatory in a " + standardListKeyWords + " document."));
            }
        }

        /// <summary>
        /// Only a /NeedAppearances value of true fails. A missing key, or false, passes because the
        /// default is false.
        /// </summary>
        private void VerifyAcroForm(PdfCosDictionary documentCatalog, string standardListKeyWords)
        {
            PdfCosDictionary acroForm = documentCatalog[PdfNames.AcroForm] as PdfCosDictionary;
            if(acroForm != null)
            {
                if(acroForm.GetKeyValueAsBool("/NeedAppearances", false))
                {
                    m_exceptions.Add(new PdfAException(PdfAError.DocumentAcroFormNeedAppearancesKeyIsNotAllowed, "Document: The /NeedAppearances key in document's AcroForm cannot be set to true in a " + standardListKeyWords + " document."));
                }
            }
        }

        /// <summary>
        /// Sets the profile flags from the catalog's /OutputIntents array. Only dictionaries whose
        /// /S is /GTS_PDFA1 count, and only their /DestOutputProfile stream's /N is read. For
        /// example, /N 3 sets the RGB flag, /N 4 sets CMYK, and /N 1 or a missing /N sets neither.
        /// Several intents can set both flags.
        /// </summary>
        private void DetectOutputProfiles(PdfCosDictionary documentCatalog)
        {
            PdfCosArray outputIntents = documentCatalog[PdfNames.OutputIntents] as PdfCosArray;
            if(outputIntents != null)
            {
                for(int i = 0; i < outputIntents.Length; i++)
                {
                    PdfCosDictionary outputIntent = outputIntents[i] as PdfCosDictionary;
                    if (outputIntent != null)
                    {
                        string s = outputIntent.GetKeyValueAsString("/S", "");
                        if (s == "/GTS_PDFA1")
                        {
                            PdfCosStream destOutputProfile = outputIntent[PdfNames.DestOutputProfile] as PdfCosStream;
                            if(destOutputProfile != null)
                            {
                                int n = destOutputProfile.GetKeyValueAsInt("/N", 0);
                                if(n == 3)
                                {
                                    m_rgboutputprofile = true;
                                }
                                if(n == 4)
                                {
                                    m_cmykoutputprofile = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the page tree from /Pages in depth-first order and gives each leaf a zero-based
        /// index for error messages. A kid that has its own /Kids array is treated as an
        /// intermediate node and does not take up an index.
        /// </summary>
        private void VerifyPages(PdfCosDictionary documentCatalog, bool checkConsistency, PdfAFormat format, string standardListKeyWords)
        {
            PdfCosDictionary pages = documentCatalog[PdfNames.Pages] as PdfCosDictionary;
            if (pages != null)
            {
                int pageIndex = 0;
                PdfCosArray kids = pages[PdfNames.Kids] as PdfCosArray;
                if (kids != null)
                {
                    for (int i = 0; i < kids.Length; i++)
                    {
                        PdfCosDictionary kid = kids[i] as PdfCosDictionary;
                        if (kid != null && kid[PdfNames.Kids] is PdfCosArray)
                        {
                            // The recursive call returns the next free index. For example, Kids
                            // [node(pageA, pageB), pageC] gives pageA 0, pageB 1 and pageC 2.
                            pageIndex = VerifyPageTreeNode(kid, pageIndex, checkConsistency, format, standardListKeyWords);
                            continue;
                        }
                        if (kid != null)
                        {
                            VerifyPage(kid, pageIndex, checkConsistency, format, standardListKeyWords);
                        }
                        // This also runs for a kid that is not a dictionary, so that entry still
                        // uses up an index and later pages keep their positions.
                        pageIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as the loop in VerifyPages, applied to one intermediate node. It returns the
        /// index after the last leaf it counted, so the caller can continue numbering from there.
        /// The caller only calls it once it has confirmed that /Kids is an array.
        /// </summary>
        private int VerifyPageTreeNode(PdfCosDictionary node, int pageIndex, bool checkConsistency, PdfAFormat format, string standardListKeyWords)
        {
            PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;
            for (int i = 0; i < kids.Length; i++)
            {
                PdfCosDictionary kid = kids[i] as PdfCosDictionary;
                if (kid != null && kid[PdfNames.Kids] is PdfCosArray)
                {
                    pageIndex = VerifyPageTreeNode(kid, pageIndex, checkConsistency, format, standardListKeyWords);
                    continue;
                }
                if (kid != null)
                {
                    VerifyPage(kid, pageIndex, checkConsistency, format, standardListKeyWords);
                }
                pageIndex++;
            }
            return pageIndex;
        }

        /// <summary>
        /// Checks a single page leaf: annotations first, then content streams, then the page's own
        /// /Resources entry, labelled "Page N". Only that entry is read; resources from parent
        /// nodes are not looked up.
        /// </summary>
        private void VerifyPage(PdfCosDictionary page, int pageIndex, bool checkConsistency, PdfAFormat format, string standardListKeyWords)
        {
            VerifyAnnotations(page, pageIndex, checkConsistency, format, standardListKeyWords);
            VerifyPageContent(page, pageIndex, standardListKeyWords);
            PdfCosDictionary resources = page[PdfNames.Resources] as PdfCosDictionary;
            VerifyResources(resources, "Page " + pageIndex, checkConsistency, format, standardListKeyWords);
        }

        /// <summary>
        /// Scans the page's content streams for device colour operators. It reports an error when
        /// RGB or CMYK is used and the document has neither an RGB nor a CMYK output profile; when
        /// either profile exists, the check passes.
        /// </summary>
        private void VerifyPageContent(PdfCosDictionary page, int pageIndex, string standardListKeyWords)
        {
            // /Contents can be a single stream or an array of streams. A single stream is wrapped
            // in a new one-item array so the loop below handles both. If /Contents is missing, the
            // array stays empty.
            PdfCosArray contents = page[PdfNames.Contents] as PdfCosArray;
            if(contents == null)
            {
                contents = new PdfCosArray();
                PdfCosStream content = page[PdfNames.Contents] as PdfCosStream;
                if(content != null)
                {
                    contents.Add(content);
                }
            }
            bool colorTracked = false;
            bool cmykTracked = false;
            bool rgbTracked = false;
            // A single scanner is reused for all of the page's streams, and its Context is set to
            // the page dictionary.
            DeviceColorSpaceScanner parser = new DeviceColorSpaceScanner();
            parser.Context = page;
            for (int i = 0; i < contents.Length; i++)
            {
                PdfCosStream content = contents[i] as PdfCosStream;
                if (content != null)
                {
                    // The raw stream position is saved and restored, so that decoding for the scan
                    // does not move the stream's position for later readers.
                    long basePos = content.InternalStream.Position;
                    parser.ParseContent(content.DecodedStream, false, false);
                    content.InternalStream.Position = basePos;
                }
                // The scanner results are OR-ed after each stream, so use in any one stream counts
                // for the whole page. Of the three accumulators, only the RGB and CMYK ones feed
                // the check below.
                colorTracked = colorTracked || parser.UsesDeviceRgb;
                cmykTracked = cmykTracked || parser.UsesDeviceCmyk;
                rgbTracked = rgbTracked || parser.UsesDeviceGray;
            }
            // Called once, after all of the page's streams have been passed to the scanner.
            parser.HandleEndParsing();
            if ((colorTracked || cmykTracked) && !m_rgboutputprofile && !m_cmykoutputprofile)
            {
                m_exceptions.Add(new PdfAException(PdfAError.RgbCmykMixIsNotAllowed, "Page " + pageIndex + ": RGB and/or CMYK colors cannot be used if the document does not include an output profile."));
            }
        }

        /// <summary>
        /// Visits each entry of /Annots with its index. Every annotation gets the general checks,
        /// and /Widget annotations also get the form-field checks. A missing /Annots array means
        /// there is nothing to check.
        /// </summary>
        private void VerifyAnnotations(PdfCosDictionary page, int pageIndex, bool checkConsistency, PdfAFormat format, string standardListKeyWords)
        {
            PdfCosArray annots = page.GetKeyValueAsArray("/Annots", null);
            if (annots != null)
            {
                for (int i = 0; i < annots.Length; i++)
                {
                    PdfCosDictionary annotation = annots[i] as PdfCosDictionary;
                    string subtype = annotation.GetKeyValueAsString("/Subtype", "");
                    VerifyAnnotation(annotation, pageIndex, i, checkConsistency, format, standardListKeyWords);
                    if (subtype == "/Widget")
                    {
                        VerifyAnnotationField(annotation, pageIndex, i, format, standardListKeyWords);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the per-annotation rules. These cover the subtype whitelist, actions, opacity
        /// (PdfA1b only), flags, colour arrays, and the normal appearance along with its resources.
        /// Errors name the page and annotation index. Some appearance failures return early, so the
        /// checks after them do not run for that annotation.
        /// </summary>
        private void VerifyAnnotation(PdfCosDictionary annotation, int pageIndex, int annotationIndex, bool checkConsistency, PdfAFormat format, string standardListKeyWords)
        {
            string subType = annotation.GetKeyValueAsString("/Subtype", "");
            // Any subtype outside this list is rejected, including a missing /Subtype, which reads
            // as "".
            switch (subType)
            {
                case "/Text":
                case "/Link":
                case "/FreeText":
                case "/Line":
                case "/Square":
                case "/Circle":
                case "/Highlight":
                case "/Underline":
                case "/Squiggly":
                case "/StrikeOut":
                case "/Stamp":
                case "/Ink":
                case "/Popup":
                case "/Widget":
                case "/PrinterMark":
                case "/TrapNet":
                    break;
                default:
                    m_exceptions.Add(new PdfAException(PdfAError.AnnotationTypeIsNotAllowed, "Page " + pageIndex + " Annotation " + annotationIndex + ": Annotation type \"" + subType + "\" is not allowed in a " + standardListKeyWords + " document."));
                    break;
            }
            // Annotation /AA is banned regardless of what it holds.
            if (annotation[PdfNames.AA] is PdfCosDictionary)
            {
                m_exceptions.Add(new PdfAException(PdfAError.AnnotationAdditionalActionsAreNotAllowed, ""));
            }
            // The /A action is only rejected when IsInValidAction lists its /S type, the same rule
            // that applies to the document open action.
            PdfCosDictionary actiom = annotation[PdfNames.A] as PdfCosDictionary;
            if (actiom != null)
            {
                string type = actiom.GetKeyValueAsString("/S", "");
                if (IsInValidAction(type))
                {
                    m_exceptions.Add(new PdfAException(PdfAError.AnnotationActionTypeIsNotAllowed, "Page " + pageIndex + " Annotation " + annotationIndex + ": Annotation action type \"" + type + "\" is not allowed in a " + standardListKeyWords + " document."));
                }
            }
            if (format == PdfAFormat.PdfA1b)
            {
                // /CA defaults to 1.0, so a missing key passes. Any value below 1, such as 0.5,
                // fails.
                if (annotation.GetKeyValueAsNumber("/CA", 1.0) < 1.0)
                {
                    m_exceptions.Add(new PdfAException(PdfAError.AnnotationOpacityIsNotAllowed, "Page " + pageIndex + " Annotation " + annotationIndex + ": Annotation opacity cannot be less than 1 in a " + standardListKeyWords + " document."));
                }
            }
            // A missing /F is an error of its own, and the bit checks below only run when /F is
            // present.
            if (annotation[PdfNames.F] == null)
            {
                m_exceptions.Add(new PdfAException(PdfAError.AnnotationFKeyIsMissing, "Page " + pageIndex + " Annotation " + annotationIndex + ": Annotation F (Flags) key is mandatory in a " + standardListKeyWords + " document."));
            }
            else
            {
                // Bit 1 is Invisible and bit 2 is Hidden, and both must be clear. Bit 4 is Print
                // and must be set. For example, F=4 passes, while F=6 fails as hidden.
                int flags = annotation.GetKeyValueAsInt("/F", 0);
                if ((flags & 1) == 1)
                {
                    m_exceptions.Add(new PdfAException(PdfAError.AnnotationIsNotVisible, "Page " + pageIndex + " Annotation " + annotationIndex + ": Invisible annotation is not allowed in a " + standardListKeyWords + " document."));
                }
                if ((flags & 2) == 2)
                {
                    m_exceptions.Add(new PdfAException(PdfAError.AnnotationIsHidden, "Page " + pageIndex + " Annotation " + annotationIndex + ": Annotation cannot be hidden in a " + standardListKeyWords + " document."));
                }
                if ((flags & 4) == 0)
                {
                    m_exceptions.Add(new PdfAException(PdfAError.AnnotationIsNotPrintable, "Page " + pageIndex + " Annotation " + annotationIndex + ": Unprintable annotation is not allowed in a " + standardListKeyWords + " document."));
                }
                // For /Text annotations, NoZoom (8) and NoRotate (16) must also be set, so the
                // smallest value that passes is 4+8+16=28.
                if (subType == "/Text")
                {
                    if ((flags & 8) == 0)
                    {
                        m_exceptions.Add(new PdfAException(PdfAError.TextAnnotationCanBeZoomed, "Page " + pageIndex + " Annotation " + annotationIndex + ": Text annotation with NoZoom flag set to false is not allowed in a " + standardListKeyWords + " document."));
                    }
                    if ((flags & 16) == 0)
                    {
                        m_exceptions.Add(new PdfAException(PdfAError.TextAnnotationCanBeRotated, "Page " + pageIndex + " Annotation " + annotationIndex + ": Text annotation with NoRotate flag set to false is not allowed in a " + standardListKeyWords + " document."));
                    }
                }
            }
            // An error is reported only when /C is an array whose length is not 3, or a 3-element
            // array in a document with no RGB output profile. For example, [1 0 0] without an RGB
            // profile fails, and [] always fails. A /C value that is not an array passes, because
            // isArrayValid stays true.
            if (annotation[PdfNames.C] != null)
            {
                bool isArrayValid = true;
                PdfCosArray iconColors = annotation[PdfNames.C] as PdfCosArray;
                if(iconColors != null)
                {
                    if (iconColors.Length != 3 || (iconColors.Length == 3 && m_rgboutputprofile == false))
                    {
                        isArrayValid = false;
                    }
                }
                if (isArrayValid == false)
                {
                    m_exceptions.Add(new PdfAException(PdfAError.AnnotationColorIsNotRgb, "Page " + pageIndex + " Annotation " + annotationIndex + ": Annotation color must be RGB and document Output Profile must be RGB in a " + standardListKeyWords + " document."));
                }
            }
            // Same rule as /C, applied to the interior colour /IC.
            if (annotation[PdfNames.IC] != null)
            {
                bool isArrayValid = true;
                PdfCosArray interiorColor = annotation[PdfNames.IC] as PdfCosArray;
                if(interiorColor != null)
                {
                    if (interiorColor.Length != 3 || (interiorColor.Length == 3 && m_rgboutputprofile == false))
                    {
                        isArrayValid = false;
                    }
                }
                if (isArrayValid == false)
                {
                    m_exceptions.Add(new PdfAException(PdfAError.AnnotationInteriorColorIsNotRgb, "Page " + pageIndex + " Annotation " + annotationIndex + ": Annotation interior color must be RGB and document Output Profile must be RGB in a " + standardListKeyWords + " document."));
                }
            }
            PdfCosDictionary appearanceDictionary = annotation[PdfNames.AP] as PdfCosDictionary;
            if (appearanceDictionary != null)
            {
                // Without /N, nothing else about the appearance is checked for this annotation.
                if (appearanceDictionary[PdfNames.N] == null)
                {
                    m_exceptions.Add(new PdfAException(PdfAError.AnnotationNormalAppearanceIsMissing, "Page " + pageIndex + " Annotation " + annotationIndex + ": Annotation normal appearance is mandatory in a " + standardListKeyWords + " document."));
                    return;
                }
                // Any entry other than /N (a down or rollover appearance) makes the count larger
                // than 1. The check still goes on to /N afterwards.
                if (appearanceDictionary.Count != 1)
                {
                    m_exceptions.Add(new PdfAException(PdfAError.AnnotationAppearancesAreNotAllowed, "Page " + pageIndex + " Annotation " + annotationIndex + ": Annotation down and rollover appearances are not allowed in a " + standardListKeyWords + " document."));
                }
                PdfCosDictionary normalAppearance = appearanceDictionary[PdfNames.N] as PdfCosDictionary;
                if (normalAppearance == null)
                {
                    m_exceptions.Add(new PdfAException(PdfAError.AnnotationNormalAppearanceIsMissing, "Page " + pageIndex + " Annotation " + annotationIndex + ": Annotation normal appearance is mandatory in a " + standardListKeyWords + " document."));
                    return;
                }
                // A /BBox shows that /N is itself the form XObject, so only its resources are
                // verified. Without it, /N is treated as a dictionary of appearance states,
                // handled by the loop below.
                if (normalAppearance[PdfNames.BBox] != null)
                {
                    PdfCosDictionary appearanceResources = normalAppearance[PdfNames.Resources] as PdfCosDictionary;
                    VerifyResources(appearanceResources, "Page " + pageIndex + " Annotation " + annotationIndex, checkConsistency, format, standardListKeyWords);
                    return;
                }
                // Each appearance state must be a stream, and each state's resources are verified
                // under the same page and annotation context.
                foreach (string key in normalAppearance.Keys)
                {
                    PdfCosStream stream = normalAppearance[key] as PdfCosStream;
                    if(stream == null)
                    {
                        m_exceptions.Add(new PdfAException(PdfAError.AnnotationAppearanceIsInvalid, "Page " + pageIndex + " Annotation " + annotationIndex + ": Annotation normal appearance must be a form XObject in a " + standardListKeyWords + " document."));
                    }
                    else
                    {
                        PdfCosDictionary resources = stream[PdfNames.Resources] as PdfCosDictionary;
                        VerifyResources(resources, "Page " + pageIndex + " Annotation " + annotationIndex, checkConsistency, format, standardListKeyWords);
                    }
                }
            }
        }

        /// <summary>
        /// Extra rules for /Widget annotations. A widget may not carry any /A action dictionary,
        /// whatever its type. It must have a non-empty /AP dictionary. None of its field ancestors
        /// may have /AA.
        /// </summary>
        private void VerifyAnnotationField(PdfCosDictionary annotation, int pageIndex, int annotationIndex, PdfAFormat format, string standardListKeyWords)
        {
            PdfCosDictionary action = annotation[PdfNames.A] as PdfCosDictionary;
            if (action != null)
            {
                m_exceptions.Add(new PdfAException(PdfAError.FieldWidgetActionIsNotAllowed, "Page " + pageIndex + " Widget annotation " + annotationIndex + ": Widget action is not allowed in a " + standardListKeyWords + " document."));
            }
            PdfCosDictionary form = annotation[PdfNames.AP] as PdfCosDictionary;
            if (form == null || form.Count == 0)
            {
                m_exceptions.Add(new PdfAException(PdfAError.FieldWidgetAppearanceIsMissing, "Page " + pageIndex + " Widget annotation " + annotationIndex + ": Widget normal appearance is mandatory in a " + standardListKeyWords + " document."));
            }
            PdfCosDictionary parent = annotation[PdfNames.Parent] as PdfCosDictionary;
            // Follows the /Parent chain up to the root field. Each ancestor that has /AA adds its
            // own error, so two such ancestors give two errors for the same widget.
            while (parent != null)
            {
                if (parent[PdfNames.AA] is PdfCosDictionary)
                {
                    m_exceptions.Add(new PdfAException(PdfAError.FieldAdditionalActionsAreNotAllowed, "Page " + pageIndex + " Widget annotation " + annotationIndex + ": Widget additional actions are not allowed in a " + standardListKeyWords + " document."));
                }
                parent = parent[PdfNames.Parent] as PdfCosDictionary;
            }
        }

        /// <summary>
        /// Shared by pages, appearance streams, XObjects and tiling patterns. A null resources
        /// dictionary is skipped. Each known category goes to its own checker, and the same context
        /// string labels every error found beneath it.
        /// </summary>
        private void VerifyResources(PdfCosDictionary resources, string context, bool checkConsistency, PdfAFormat format, string standardListKeyWords)
        {
            if (resources == null)
            {
                return;
            }
            PdfCosDictionary xobjectResources = resources[PdfNames.XObject] as PdfCosDictionary;
            if (xobjectResources != null)
            {
                VerifyXObjectResources(xobjectResources, context, checkConsistency, format, standardListKeyWords);
            }
            PdfCosDictionary fontResources = resources[PdfNames.Font] as PdfCosDictionary;
            if (fontResources != null)
            {
                VerifyFontResources(fontResources, context, checkConsistency, standardListKeyWords);
            }
            PdfCosDictionary extGState = resources[PdfNames.ExtGState] as PdfCosDictionary;
            if (extGState != null)
            {
                VerifyExtGStateResources(extGState, context, format, standardListKeyWords);
            }
            PdfCosDictionary colorSpaceResources = resources[PdfNames.ColorSpace] as PdfCosDictionary;
            if (colorSpaceResources != null)
            {
                VerifyColorSpaceResources(colorSpaceResources, context, standardListKeyWords);
            }
            PdfCosDictionary patternResources = resources[PdfNames.Pattern] as PdfCosDictionary;
            if (patternResources != null)
            {
                VerifyPatternResources(patternResources, context, checkConsistency, format, standardListKeyWords);
            }
            PdfCosDictionary shadingResources = resources[PdfNames.Shading] as PdfCosDictionary;
            if (shadingResources != null)
            {
                VerifyShadingResources(shadingResources, context);
            }
        }

        /// <summary>
        /// Checks each named XObject. PdfA1b adds the soft-mask and transparency-group ban, and
        /// each subtype gets its own checks (image, form, or a PostScript rejection). The XObject's
        /// own /Resources are then verified recursively.
        /// </summary>
        private void VerifyXObjectResources(PdfCosDictionary xobjectResources, string context, bool checkConsistency, PdfAFormat format, string standardListKeyWords)
        {
            foreach (string key in xobjectResources.Keys)
            {
                PdfCosStream xobject = xobjectResources[key] as PdfCosStream;
                if (format == PdfAFormat.PdfA1b)
                {
                    VerifyGeneralXObject(xobject, context + " " + key, standardListKeyWords);
                }
                string subType = xobject.GetKeyValueAsString("/Subtype", "");
                if(subType == "/Image")
                {
                    VerifyImage(xobject, context + " " + key, standardListKeyWords);
                }
                if(subType == "/Form")
                {
                    VerifyFormXObject(xobject, context + " " + key, standardListKeyWords);
                }
                if (subType == "/PS")
                {
                    m_exceptions.Add(new PdfAException(PdfAError.PostScriptFormXObjectIsNotAllowed, context + " " + key + " XObject resource: PostScript form XObject is not allowed in a " + standardListKeyWords + " document."));
                }
                PdfCosDictionary resources = xobject[PdfNames.Resources] as PdfCosDictionary;
                // HashSet.Add returns false when the XObject is already on the current recursion
                // path, which stops a cycle. It is removed afterwards, so the same XObject reached
                // through another branch is checked again. The nested resources keep the outer
                // context, without the key.
                if(resources != null && m_xobjectsinprogress.Add(xobject))
                {
                    VerifyResources(resources, context, checkConsistency, format, standardListKeyWords);
                    m_xobjectsinprogress.Remove(xobject);
                }
            }
        }

        /// <summary>
        /// Applied only for PdfA1b. Any /SMask other than /None is rejected, as is a /Group
        /// dictionary whose /S is /Transparency.
        /// </summary>
        private void VerifyGeneralXObject(PdfCosStream xObject, string context, string standardListKeyWords)
        {
            if (xObject.GetKeyValueAsString("/SMask", "/None") != "/None")
            {
                m_exceptions.Add(new PdfAException(PdfAError.XObjectSoftMaskIsNotAllowed, context + " XObject Resource: XObject softmask is not allowed in a " + standardListKeyWords + " document."));
            }
            PdfCosDictionary group = xObject[PdfNames.Group] as PdfCosDictionary;
            if(group != null)
            {
                if(group.GetKeyValueAsString("/S", "") == "/Transparency")
                {
                    m_exceptions.Add(new PdfAException(PdfAError.XObjectTransparencyGroupIsNotAllowed, context + " XObject Resource: XObject transparency group is not allowed in a " + standardListKeyWords + " document."));
                }
            }
        }

        /// <summary>
        /// Rejects the /Alternates and /OPI keys whenever they are present, and /Interpolate only
        /// when it is true. A missing /Intent counts as /RelativeColorimetric; any value outside
        /// the four listed intents fails.
        /// </summary>
        private void VerifyImage(PdfCosStream xObject, string context, string standardListKeyWords)
        {
            if(xObject[PdfNames.Alternates] != null)
            {
                m_exceptions.Add(new PdfAException(PdfAError.ImageAlternatesKeyIsNotAllowed, context + " XObject Resource: /Alternates key in image XObject is not allowed in a " + standardListKeyWords + " document."));
            }
            if(xObject[PdfNames.OPI] != null)
            {
                m_exceptions.Add(new PdfAException(PdfAError.ImageOPIKeyIsNotAllowed, context + " XObject Resource: /OPI key in image XObject is not allowed in a " + standardListKeyWords + " document."));
            }
            if(xObject.GetKeyValueAsBool("/Interpolate", false))
            {
                m_exceptions.Add(new PdfAException(PdfAError.ImageInterpolateKeyIsNotAllowed, context + " XObject Resource: /Interpolate key in image XObject is not allowed in a " + standardListKeyWords + " document."));
            }
            string intent = xObject.GetKeyValueAsString("/Intent", "/RelativeColorimetric");
            switch (intent)
            {
                case "/RelativeColorimetric":
                case "/AbsoluteColorimetric":
                case "/Perceptual":
                case "/Saturation":
                    break;
                default:
                    m_exceptions.Add(new PdfAException(PdfAError.ImageRenderingIntentIsNotAllowed, context + " XObject Resource: /Intent key in image XObject has a value that is not allowed in a " + standardListKeyWords + " document."));
                    break;
            }
        }

        /// <summary>
        /// Rejects the /OPI, /Subtype2, /PS and /Ref keys on a form XObject whenever they are
        /// present, whatever their value.
        /// </summary>
        private void VerifyFormXObject(PdfCosStream form, string context, string standardListKeyWords)
        {
            if (form[PdfNames.OPI] != null)
            {
                m_exceptions.Add(new PdfAException(PdfAError.XObjectOPIKeyIsNotAllowed, context + " XObject Resource: /OPI key in form XObject is not allowed in a " + standardListKeyWords + " document."));
            }
            if (form[PdfNames.Subtype2] != null)
            {
                m_exceptions.Add(new PdfAException(PdfAError.XObjectSubtype2KeyIsNotAllowed, context + " XObject Resource: /Subtype2 key in form XObject is not allowed in a " + standardListKeyWords + " document."));
            }
            if (form[PdfNames.PS] != null)
            {
                m_exceptions.Add(new PdfAException(PdfAError.XObjectPSKeyIsNotAllowed, context + " XObject Resource: /PS key in form XObject is not allowed in a " + standardListKeyWords + " document."));
            }
            if (form[PdfNames.Ref] != null)
            {
                m_exceptions.Add(new PdfAException(PdfAError.XObjectRefKeyIsNotAllowed, context + " XObject Resource: /Ref key in form XObject is not allowed in a " + standardListKeyWords + " document."));
            }
        }

        /// <summary>
        /// Each font is checked under a context extended with its resource key.
        /// </summary>
        private void VerifyFontResources(PdfCosDictionary fontResources, string context, bool checkConsistency, string standardListKeyWords)
        {
            foreach (string key in fontResources.Keys)
            {
                PdfCosDictionary font = fontResources[key] as PdfCosDictionary;
                VerifyFont(font, context + " " + key, checkConsistency, standardListKeyWords);
            }
        }

        /// <summary>
        /// Requires fonts to be embedded. It checks the font's own /FontDescriptor first, and for
        /// composite fonts the descriptor of the first entry in /DescendantFonts. Type3 fonts
        /// without a descriptor are exempt. Any other font without a descriptor is reported as a
        /// standard base-14 font.
        /// </summary>
        private void VerifyFont(PdfCosDictionary font, string context, bool checkConsistency, string standardListKeyWords)
        {
            PdfCosDictionary descriptor = font[PdfNames.FontDescriptor] as PdfCosDictionary;
            if (descriptor == null)
            {
                PdfCosArray descendants = font[PdfNames.DescendantFonts] as PdfCosArray;
                if (descendants != null)
                {
                    // From here on, font refers to the descendant, so the subtype tests below see
                    // /CIDFontType0 or /CIDFontType2 rather than /Type0.
                    font = descendants[0] as PdfCosDictionary;
                    if (font != null)
                    {
                        descriptor = font[PdfNames.FontDescriptor] as PdfCosDictionary;
                    }
                }
            }
            if (descriptor == null)
            {
                if (font != null && font.GetKeyValueAsString("/Subtype", "") == "/Type3")
                {
                    return;
                }
                m_exceptions.Add(new PdfAException(PdfAError.StandardPdfFontIsNotAllowed, context + " Font Resource: Standard base 14 PDF fonts are not allowed in a " + standardListKeyWords + " document."));
                return;
            }
            // Which embedded file a font needs depends on its subtype: /FontFile or /FontFile3 for
            // /Type1, /FontFile2 for /TrueType and /CIDFontType2, and /FontFile3 for
            // /CIDFontType0.
            bool hasFontFile = descriptor[PdfNames.FontFile] is PdfCosStream;
            bool hasFontFile2 = descriptor[PdfNames.FontFile2] is PdfCosStream;
            bool hasFontFile3 = descriptor[PdfNames.FontFile3] is PdfCosStream;
            string subtype = font.GetKeyValueAsString("/Subtype", "");
            if (subtype == "/Type1")
            {
                if (hasFontFile3 == false && hasFontFile == false)
                {
                    m_exceptions.Add(new PdfAException(PdfAError.Type1FontIsNotEmbedded, context + " Font Resource: Type1 font must be embedded in a " + standardListKeyWords + " document."));
                }
            }
            // The TrueType embedding check only runs when checkConsistency is true; Save always
            // passes true.
            if ((subtype == "/TrueType" || subtype == "/CIDFontType2") && hasFontFile2 == false && checkConsistency)
            {
                m_exceptions.Add(new PdfAException(PdfAError.TrueTypeFontIsNotEmbedded, context + " Font Resource: TrueType font must be embedded in a " + standardListKeyWords + " document."));
            }
            if ((subtype == "/CIDFontType0") && hasFontFile3 == false)
            {
                m_exceptions.Add(new PdfAException(PdfAError.Type0FontIsNotEmbedded, context + " Font Resource: Type0 font must be embedded in a " + standardListKeyWords + " document."));
            }
        }

        /// <summary>
        /// Each ExtGState entry is checked under a context extended with its resource key.
        /// </summary>
        private void VerifyExtGStateResources(PdfCosDictionary extGState, string context, PdfAFormat format, string standardListKeyWords)
        {
            foreach (string key in extGState.Keys)
            {
                PdfCosDictionary gs = extGState[key] as PdfCosDictionary;
                VerifyGraphicState(gs, context + " " + key, format, standardListKeyWords);
            }
        }

        /// <summary>
        /// Checks one graphics state dictionary, also used for a shading pattern's /ExtGState. /TR
        /// is banned whenever present, and /TR2 is allowed only as /Default or when absent. /RI
        /// follows the same whitelist as image /Intent. The soft-mask, blend-mode and alpha rules
        /// apply only to PdfA1b.
        /// </summary>
        private void VerifyGraphicState(PdfCosDictionary gs, string context, PdfAFormat format, string standardListKeyWords)
        {
            if (gs[PdfNames.TR] != null)
            {
                m_exceptions.Add(new PdfAException(PdfAError.ExtendedGraphicStateTRKeyIsNotAllowed, context + " Extended Graphic State Resource: /TR key is not allowed in an extended graphic state in a " + standardListKeyWords + " document."));
            }
            if (gs.GetKeyValueAsString("/TR2", "/Default") != "/Default")
            {
                m_exceptions.Add(new PdfAException(PdfAError.ExtendedGraphicStateTR2KeyIsNotAllowed, context + " Extended Graphic State Resource: /TR2 key with a value other than \"Default\" is not allowed in an extended graphic state in a " + standardListKeyWords + " document."));
            }
            string ri = gs.GetKeyValueAsString("/RI", "/RelativeColorimetric");
            switch (ri)
            {
                case "/RelativeColorimetric":
                case "/AbsoluteColorimetric":
                case "/Perceptual":
                case "/Saturation":
                    break;
                default:
                    m_exceptions.Add(new PdfAException(PdfAError.ExtendedGraphicStateRenderingIntentIsNotAllowed, context + " Extended Graphic State Resource: Rendering intent \"" + ri + "\" is not allowed in an extended graphic state in a " + standardListKeyWords + " document."));
                    break;
            }
            if (format == PdfAFormat.PdfA1b)
            {
                if (gs.GetKeyValueAsString("/SMask", "/None") != "/None")
                {
                    m_exceptions.Add(new PdfAException(PdfAError.ExtendedGraphicStateSoftMaskIsNotAllowed, context + " Extended Graphic State Resource: Softmask is not allowed in an extended graphic state in a " + standardListKeyWords + " document."));
                }
                string bm = gs.GetKeyValueAsString("/BM", "/Normal");
                switch (bm)
                {
                    case "/Normal":
                    case "/Compatible":
                        break;
                    default:
                        m_exceptions.Add(new PdfAException(PdfAError.ExtendedGraphicStateBlendModeIsNotAllowed, context + " Extended Graphic State Resource: Blend mode \"" + bm + "\" is not allowed in an extended graphic state in a " + standardListKeyWords + " document."));
                        break;
                }
                // Stroke (/CA) and fill (/ca) alpha must both be exactly 1.0. For example, 0.5 and
                // 1.2 are both reported, and a missing key passes because the default is 1.0.
                double alpha = gs.GetKeyValueAsNumber("/CA", 1.0);
                if (alpha < 1.0 || alpha > 1.0)
                {
                    m_exceptions.Add(new PdfAException(PdfAError.ExtendedGraphicStateAlphaChannelIsNotAllowed, context + " Extended Graphic State Resource: Stroke alpha with a value less than 1 is not allowed in an extended graphic state in a " + standardListKeyWords + " document."));
                }
                alpha = gs.GetKeyValueAsNumber("/ca", 1.0);
                if (alpha < 1.0 || alpha > 1.0)
                {
                    m_exceptions.Add(new PdfAException(PdfAError.ExtendedGraphicStateAlphaChannelIsNotAllowed, context + " Extended Graphic State Resource: Fill alpha with a value less than 1 is not allowed in an extended graphic state in a " + standardListKeyWords + " document."));
                }
            }
        }

        /// <summary>
        /// Checks the /Separation and /DeviceN colour spaces in a resource dictionary by their
        /// alternate space at array index 2. It reports RGB and CMYK alternates that appear
        /// together, and alternates that lack a matching output profile. Entries that are not
        /// arrays, or whose first element is not a name, are skipped.
        /// </summary>
        private void VerifyColorSpaceResources(PdfCosDictionary colorSpaceResources, string context, string standardListKeyWords)
        {
            bool rgbTracked = false;
            bool cmykTracked = false;
            bool colorTracked = false;
            foreach(string key in colorSpaceResources.Keys)
            {
                PdfCosArray colorSpace = colorSpaceResources.GetKeyValueAsArray(key, null);
                if(colorSpace != null)
                {
                    PdfCosName type = colorSpace[0] as PdfCosName;
                    if (type != null)
                    {
                        if (type.Value == "/Separation")
                        {
                            PdfCosName alternateType = colorSpace[2] as PdfCosName;
                            if (alternateType != null)
                            {
                                if (alternateType.Value == "/DeviceRGB")
                                {
                                    rgbTracked = true;
                                }
                                if (alternateType.Value == "/DeviceCMYK")
                                {
                                    cmykTracked = true;
                                }
                            }
                        }
                        if (type.Value == "/DeviceN")
                        {
                            PdfCosName alternateType = colorSpace[2] as PdfCosName;
                            if (alternateType != null)
                            {
                                if (alternateType.Value == "/DeviceRGB")
                                {
                                    rgbTracked = true;
                                }
                                if (alternateType.Value == "/DeviceCMYK")
                                {
                                    cmykTracked = true;
                                }
                            }
                        }
                    }
                }
            }
            // The mix check applies across every colour space in this one dictionary. For example,
            // one /Separation with a /DeviceRGB alternate and one /DeviceN with a /DeviceCMYK
            // alternate together fail.
            if (rgbTracked && cmykTracked)
            {
                m_exceptions.Add(new PdfAException(PdfAError.RgbCmykMixIsNotAllowed, context + " ColorSpace Resource: RGB and CMYK colors cannot be used in the same time in a " + standardListKeyWords + " document."));
            }
            if (colorTracked || rgbTracked)
            {
                if (m_rgboutputprofile == false)
                {
                    m_exceptions.Add(new PdfAException(PdfAError.RgbOutputProfileDoesNotMatchDocumentContent, context + " ColorSpace Resource: ColorSpace uses RGB colors but the document Output Profile is not set to RGB."));
                }
            }
            if (colorTracked || cmykTracked)
            {
                if (m_cmykoutputprofile == false)
                {
                    m_exceptions.Add(new PdfAException(PdfAError.CmykOutputProfileDoesNotMatchDocumentContent, context + " ColorSpace Resource: ColorSpace uses CMYK colors but the document Output Profile is not set to CMYK."));
                }
            }
        }

        /// <summary>
        /// Dispatches on /PatternType, which is 1 when missing. Type 1 (tiling) verifies its
        /// /Resources recursively under a "Pattern Resource" context. Type 2 (shading) checks its
        /// /ExtGState and /Shading. Any other type is not checked.
        /// </summary>
        private void VerifyPatternResources(PdfCosDictionary patternResources, string context, bool checkConsistency, PdfAFormat format, string standardListKeyWords)
        {
            foreach(string key in patternResources.Keys)
            {
                // The pattern is fetched through the PdfCosName that PdfNames.GetMatchingName
                // returns for the key, not through the raw key string.
                PdfCosName name = PdfNames.GetMatchingName(key);
                PdfCosDictionary pattern = patternResources[name] as PdfCosDictionary;
                int patternType = pattern.GetKeyValueAsInt("/PatternType", 1);
                switch (patternType)
                {
                    case 1:
                        PdfCosDictionary resources = pattern[PdfNames.Resources] as PdfCosDictionary;
                        if (resources == null)
                        {
                            break;
                        }
                        VerifyResources(resources, context + " " + key + " Pattern Resource", checkConsistency, format, standardListKeyWords);
                        break;
                    case 2:
                        PdfCosDictionary extGState = pattern[PdfNames.ExtGState] as PdfCosDictionary;
                        if (extGState != null)
                        {
                            VerifyGraphicState(extGState, context + " " + key, format, standardListKeyWords);
                        }
                        PdfCosDictionary shading = pattern[PdfNames.Shading] as PdfCosDictionary;
                        if (shading != null)
                        {
                            VerifyShading(shading, context + " " + key);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Each shading is checked under a context extended with its resource key.
        /// </summary>
        private void VerifyShadingResources(PdfCosDictionary shadingResources, string context)
        {
            foreach (string key in shadingResources.Keys)
            {
                PdfCosDictionary shading = shadingResources[key] as PdfCosDictionary;
                VerifyShading(shading, context + " " + key);
            }
        }

        /// <summary>
        /// Compares a shading's device colour space with the output profiles. /DeviceRGB needs an
        /// RGB profile and /DeviceCMYK needs a CMYK profile. /DeviceGray passes if either profile
        /// exists; with neither profile it is reported twice, once as RGB and once as CMYK.
        /// </summary>
        private void VerifyShading(PdfCosDictionary shading, string context)
        {
            string colorSpace = shading.GetKeyValueAsString(PdfNames.ColorSpace, "");
            if ((colorSpace == "/DeviceGray" && m_cmykoutputprofile == false) || colorSpace == "/DeviceRGB")
            {
                if (m_rgboutputprofile == false)
                {
                    m_exceptions.Add(new PdfAException(PdfAError.RgbOutputProfileDoesNotMatchDocumentContent, context + " Shading Resource: Shading content uses RGB colors but the document Output Profile is not set to RGB."));
                }
            }
            if ((colorSpace == "/DeviceGray" && m_rgboutputprofile == false) || colorSpace == "/DeviceCMYK")
            {
                if (m_cmykoutputprofile == false)
                {
                    m_exceptions.Add(new PdfAException(PdfAError.CmykOutputProfileDoesNotMatchDocumentContent, context + " Shading Resource: Shading content uses CMYK colors but the document Output Profile is not set to CMYK."));
                }
            }
        }

        /// <summary>
        /// Returns true for the action types that the document open action and annotation actions
        /// may not use. Any other name, including "" for a missing /S, is allowed.
        /// </summary>
        private bool IsInValidAction(string actionName)
        {
            switch (actionName)
            {
                case "/Launch":
                case "/Sound":
                case "/Movie":
                case "/ResetForm":
                case "/ImportData":
                case "/JavaScript":
                    return true;
                default:
                    return false;
            }
        }
    }
}
