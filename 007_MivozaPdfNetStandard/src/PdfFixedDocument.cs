using System;
using System.Globalization;
using System.IO;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.DigitalSignatures;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.NetStandard;
using Mivoza.Pdf.Standards;

namespace Mivoza.Pdf
{
    /// <summary>
    /// Represents a document with a fixed layout. This class provides functionality for manipulation and editing of existing PDF documents.
    /// </summary>
    /// <seealso cref="Mivoza.Pdf.PdfDocument" />
    public class PdfFixedDocument : PdfDocument
    {
        private ControlResolver context;
        private PdfDocumentFeatures documentFeatures;
        private long savesSinceModified;
        private PdfCosObject[] objects;
        private PdfVersionExtension adbeExtension;
        private PdfPageCollection pages;
        private PdfOutlineItemCollection outline;
        private PdfForm form;
        private PdfNamedDestinationCollection namedDestinations;
        private PdfJavaScriptBlockCollection javaScriptBlocks;
        private PdfDocumentFileAttachmentCollection fileAttachments;
        private PdfOutputIntentCollection outputIntents;
        private PdfPageLabelingRangeCollection pageLabelingRanges;
        private PdfOptionalContentProperties optionalContentProperties;
        private PdfXmpMetadata xmpMetadata;
        private PdfAction openAction;
        private PdfJavaScriptAction onBeforeCloseAction;
        private PdfJavaScriptAction onBeforeSaveAction;
        private PdfJavaScriptAction onAfterSaveAction;
        private PdfJavaScriptAction onBeforePrintAction;
        private PdfJavaScriptAction onAfterPrintAction;
        private PdfDocumentInformation documentInformation;
        private PdfViewerPreferences viewerPreferences;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFixedDocument"/> class.
        /// Creates an empty PDF document.
        /// </summary>
        public PdfFixedDocument()
        {
            this.pdfFile = new PdfFile();
            this.InitDocument(this.pdfFile);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFixedDocument"/> class.
        /// </summary>
        /// <param name="stream">The stream that contains PDF document.</param>
        public PdfFixedDocument(Stream stream) : this(stream, (string)null, (PdfDocumentFeatures)null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFixedDocument"/> class.
        /// </summary>
        /// <param name="stream">The stream that contains PDF document.</param>
        /// <param name="documentFeatures">The PDF document features.</param>
        public PdfFixedDocument(Stream stream, PdfDocumentFeatures documentFeatures) : this(stream, (string)null, documentFeatures) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFixedDocument"/> class.
        /// </summary>
        /// <param name="stream">The stream that contains PDF document.</param>
        /// <param name="password">Password unlocks PDF document if protected.</param>
        public PdfFixedDocument(Stream stream, string password) : this(stream, password, (PdfDocumentFeatures)null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFixedDocument"/> class.
        /// </summary>
        /// <param name="stream">The stream that contains PDF document.</param>
        /// <param name="password">Password unlocks PDF document if protected.</param>
        /// <param name="documentFeatures">The PDF document features.</param>
        public PdfFixedDocument(Stream stream, string password, PdfDocumentFeatures documentFeatures)
        {
            // Storing documentFeatures is what later switches Save to an appended update. The
            // parameterless constructor leaves it null.
            this.pdfFile = new PdfFile(stream, password, documentFeatures);
            this.documentFeatures = documentFeatures;
            this.InitDocument(this.pdfFile);
        }

        /// <summary>
        /// Appends the file at the end of this document.
        /// </summary>
        /// <param name="stream">The stream containing the PDF document to append.</param>
        /// <remarks>
        /// <para><b>Important: </b>The source document has to be unlocked. Otherwise exception will be thrown.</para>
        /// </remarks>
        public void AppendFile(Stream stream)
        {
            // Inserts after the last page and after the last outline item.
            this.InsertFile(this.Pages.Count, this.Outline.Count, stream);
        }

        /// <summary>
        /// Inserts the file at the specified location in this document.
        /// </summary>
        /// <param name="pageIndex">The page index in this document at which to insert the source document.</param>
        /// <param name="outlineIndex">The outline index in this document at which to insert the source document outline.</param>
        /// <param name="stream">The stream containing the PDF document to insert.</param>
        /// <remarks>
        /// <para><b>Important: </b>The source document has to be unlocked. Otherwise exception will be thrown.</para>
        /// </remarks>
        public void InsertFile(int pageIndex, int outlineIndex, Stream stream)
        {
            // The source is opened without a password, so it has to be readable as is.
            PdfFile sourceFile = new PdfFile(stream);

            PdfPage srcPage = null;

            // Pages are inserted first, because the clean-up below indexes this.Pages at pageIndex
            // plus a source page number. Source page i lands at pageIndex + i, so three pages
            // inserted at 5 occupy 5, 6 and 7.
            for (int i = 0; i < sourceFile.PageCount; ++i)
            {
                srcPage = sourceFile.ExtractPage(i, true);
                this.Pages.Insert(pageIndex + i, srcPage);
            }

            PdfOutlineItemCollection outline = sourceFile.ExtractOutlines();
            PdfNamedDestinationCollection namedDest = sourceFile.ExtractNamedDestinations(true);

            // Page-number named destinations are shifted into this document's numbering: source
            // page 2 inserted at 5 becomes 7. The collection is used only to resolve links and
            // outline items below; it is not added to NamedDestinations here.
            for (int i = 0; i < namedDest.Count; ++i)
            {
                PdfPageNumberDestination pnDest = namedDest[i].Destination as PdfPageNumberDestination;

                if (pnDest != null)
                {
                    pnDest.PageNumber = pnDest.PageNumber + pageIndex;
                }
            }

            // This covers only the inserted page range. Links on pages that were already in this
            // document are left unchanged.
            this.CleanUpNamedDestinations(this, pageIndex, sourceFile.PageCount, namedDest);
            // Outline items are resolved before they are inserted, with pageIndex added to their
            // source page numbers.
            this.CleanUpOutline(this, pageIndex, outline, namedDest);

            for (int i = 0; i < outline.Count; ++i)
            {
                this.Outline.Insert(i + outlineIndex, outline[i]);
            }

            PdfJavaScriptBlockCollection jsBlocks = sourceFile.ExtractJavaScriptFragments();
            int j = 0;
            for (int i = 0; i < jsBlocks.Count; ++i)
            {
                j = 0;

                // Clashing names get suffixes appended to the already suffixed name. With "init"
                // and "init_0" present, an incoming "init" becomes "init_0" and then "init_0_1". j
                // restarts at 0 for each block.
                if (this.JavaScriptBlocks[jsBlocks[i].Name] != null)
                {
                    jsBlocks[i].Name = jsBlocks[i].Name + "_" + j.ToString();
                    while (this.JavaScriptBlocks[jsBlocks[i].Name] != null)
                    {
                        ++j;
                        jsBlocks[i].Name = jsBlocks[i].Name + "_" + j.ToString();
                    }
                }

                this.JavaScriptBlocks.Add(jsBlocks[i]);
            }

            PdfDocumentFileAttachmentCollection fileAttachments = sourceFile.ExtractFileAttachments();
            for (int i = 0; i < fileAttachments.Count; ++i)
            {
                j = 0;

                // Attachments use the same renaming scheme, keyed by the embedded name.
                if (this.FileAttachments[fileAttachments[i].EmbeddedName.Value] != null)
                {
                    fileAttachments[i].EmbeddedName.Value = fileAttachments[i].EmbeddedName.Value + "_" + j.ToString();
                    while (this.FileAttachments[fileAttachments[i].EmbeddedName.Value] != null)
                    {
                        ++j;
                        fileAttachments[i].EmbeddedName.Value = fileAttachments[i].EmbeddedName.Value + "_" + j.ToString();
                    }
                }

                this.FileAttachments.Add(fileAttachments[i]);
            }

            // The source layer order is merged only when this document already has optional
            // content properties and the source has them too. Otherwise it is dropped.
            if ((this.optionalContentProperties != null) && (sourceFile.ObjectStore.OCProperties != null))
            {
                PdfCosDictionary srcOptionalPropeties = sourceFile.ObjectStore.OCProperties[PdfNames.D] as PdfCosDictionary;

                if (srcOptionalPropeties != null)
                {
                    PdfCosArray srcOrder = srcOptionalPropeties[PdfNames.Order] as PdfCosArray;

                    if (srcOrder != null)
                    {
                        // The dummy node gathers the rebuilt top level, so its children can be
                        // appended after the existing display tree entries.
                        PdfOptionalContentDisplayTreeNode dummyNode = new PdfOptionalContentDisplayTreeNode("dummy");
                        this.PerformOrderQueue(dummyNode, srcOrder);

                        for (int i = 0; i < dummyNode.Nodes.Count; ++i)
                        {
                            this.optionalContentProperties.DisplayTree.Nodes.Add(dummyNode.Nodes[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds an optional content /Order array as display tree nodes under parentNode.
        /// References are matched to this document's groups through the group's original object
        /// number. Strings become label nodes. A nested array becomes the children of the node
        /// created just before it at the same level, or of parentNode if none was created yet.
        /// </summary>
        private void PerformOrderQueue(PdfOptionalContentDisplayTreeNode parentNode, PdfCosArray srcOrder)
        {
            PdfOptionalContentDisplayTreeNode displayNode = parentNode;

            for (int j = 0; j < srcOrder.Length; ++j)
            {
                ProjectAttribute pdfRef = srcOrder[j] as ProjectAttribute;
                
                if (pdfRef != null)
                {
                    for (int i = 0; i < this.optionalContentProperties.OptionalContentGroups.Count; ++i)
                    {
                        // A reference with no matching group adds no node, and displayNode keeps
                        // the previous node. If several groups share the object number, each gets
                        // a node and the last one becomes displayNode.
                        if ((this.optionalContentProperties.OptionalContentGroups[i].CosObject as PdfCosDictionaryContainer).OriginalObjectNumber == pdfRef.ObjectNumber)
                        {
                            displayNode = new PdfOptionalContentDisplayTreeNode(this.optionalContentProperties.OptionalContentGroups[i]);
                            parentNode.Nodes.Add(displayNode);
                        }
                    }

                    continue;
                }

                PdfCosString groupName = srcOrder[j] as PdfCosString;

                if (groupName != null)
                {
                    displayNode = new PdfOptionalContentDisplayTreeNode(groupName.Value);
                    parentNode.Nodes.Add(displayNode);

                    continue;
                }

                PdfCosArray subNode = srcOrder[j] as PdfCosArray;

                if (subNode != null)
                {
                    // The recursion depth follows the nesting of the source array.
                    this.PerformOrderQueue(displayNode, subNode);
                }
            }
        }

        /// <summary>
        /// For each inserted page, rewrites link destinations into this document's pages, whether
        /// the destination sits on the annotation or in its GoTo action. The only call shown passes
        /// this as doc. A name found in the cache is replaced by the cached destination, which is
        /// already shifted. A name not in the cache stays a named destination.
        /// </summary>
        private void CleanUpNamedDestinations(PdfFixedDocument doc, int pageIndex, int pageCount, PdfNamedDestinationCollection nameDestCache)
        {
            PdfPageNumberDestination pnDest;
            PdfNamedDestination namedDest;
            PdfGoToAction gotoAction;

            for (int i = 0; i < pageCount; ++i)
            {
                PdfAnnotationCollection annotations = this.Pages[i + pageIndex].Annotations;

                for (int j = 0; j < annotations.Count; ++j)
                {
                    PdfLinkAnnotation ann = annotations[j] as PdfLinkAnnotation;

                    if (ann != null)
                    {
                        if (ann.Destination != null)
                        {
                            if (ann.Destination.Type == PdfDestinationType.NamedDestination)
                            {
                                namedDest = nameDestCache[(ann.Destination as PdfNamedDestination).Name];
                                if (namedDest != null)
                                {
                                    ann.Destination = namedDest.Destination;
                                }
                            }
                            else if (ann.Destination.Type == PdfDestinationType.PageNumberDestination)
                            {
                                pnDest = ann.Destination as PdfPageNumberDestination;
                                // Elements are copied by reference into a new array, so the new
                                // direct destination does not share the array object of the old
                                // one.
                                PdfCosArray dArray = new PdfCosArray();
                                for (int k = 0; k < pnDest.DestinationArray.Length; ++k)
                                {
                                    dArray.Add(pnDest.DestinationArray[k]);
                                }

                                PdfPageDirectDestination dest = null;

                                // A target past the end of this document's pages drops the
                                // destination. The link is left with a null destination instead of
                                // pointing at another page.
                                if (pageIndex + pnDest.PageNumber < doc.Pages.Count)
                                {
                                    dest = new PdfPageDirectDestination(dArray);
                                    dest.Page = doc.Pages[pageIndex + pnDest.PageNumber];
                                }

                                ann.Destination = dest;
                            }
                        }
                        else if ((gotoAction = ann.Action as PdfGoToAction) != null)
                        {
                            if (gotoAction.Destination != null)
                            {
                                if (gotoAction.Destination.Type == PdfDestinationType.NamedDestination)
                                {
                                    namedDest = nameDestCache[(gotoAction.Destination as PdfNamedDestination).Name];
                                    if (namedDest != null)
                                    {
                                        gotoAction.Destination = namedDest.Destination;
                                    }
                                }
                                else if (gotoAction.Destination.Type == PdfDestinationType.PageNumberDestination)
                                {
                                    pnDest = gotoAction.Destination as PdfPageNumberDestination;
                                    PdfCosArray dArray = new PdfCosArray();
                                    for (int k = 0; k < pnDest.DestinationArray.Length; ++k)
                                    {
                                        dArray.Add(pnDest.DestinationArray[k]);
                                    }

                                    PdfPageDirectDestination dest = null;

                                    // The same bound applies as for direct link destinations: an
                                    // out-of-range target becomes null.
                                    if (pageIndex + pnDest.PageNumber < doc.Pages.Count)
                                    {
                                        dest = new PdfPageDirectDestination(dArray);
                                        dest.Page = doc.Pages[pageIndex + pnDest.PageNumber];
                                    }

                                    gotoAction.Destination = dest;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Performs the same conversion for outline items and their GoTo actions, recursing into
        /// child items. There is no range check here, so every page-number target must fall within
        /// this document's pages.
        /// </summary>
        private void CleanUpOutline(PdfFixedDocument doc, int pageIndex, PdfOutlineItemCollection outlineCache, PdfNamedDestinationCollection nameDestCache)
        {
            for (int i = 0; i < outlineCache.Count; ++i)
            {
                if (outlineCache[i].Destination != null)
                {
                    if (outlineCache[i].Destination.Type == PdfDestinationType.NamedDestination)
                    {
                        PdfNamedDestination namedDest = nameDestCache[(outlineCache[i].Destination as PdfNamedDestination).Name];
                        if (namedDest != null)
                        {
                            outlineCache[i].Destination = namedDest.Destination;
                        }
                    }
                    else if (outlineCache[i].Destination.Type == PdfDestinationType.PageNumberDestination)
                    {
                        PdfPageNumberDestination pnDest = outlineCache[i].Destination as PdfPageNumberDestination;
                        PdfCosArray dArray = new PdfCosArray();
                        for (int k = 0; k < pnDest.DestinationArray.Length; ++k)
                        {
                            dArray.Add(pnDest.DestinationArray[k]);
                        }

                        PdfPageDirectDestination dest = new PdfPageDirectDestination(dArray);
                        dest.Page = doc.Pages[pageIndex + pnDest.PageNumber];
                        outlineCache[i].Destination = dest;
                    }
                }
                else
                {
                    PdfGoToAction gotoAction = outlineCache[i].Action as PdfGoToAction;
                    if (gotoAction != null)
                    {
                        if (gotoAction.Destination != null)
                        {
                            if (gotoAction.Destination.Type == PdfDestinationType.NamedDestination)
                            {
                                PdfNamedDestination namedDest = nameDestCache[(gotoAction.Destination as PdfNamedDestination).Name];
                                if (namedDest != null)
                                {
                                    gotoAction.Destination = namedDest.Destination;
                                }
                            }
                            else if (gotoAction.Destination.Type == PdfDestinationType.PageNumberDestination)
                            {
                                PdfPageNumberDestination pnDest = gotoAction.Destination as PdfPageNumberDestination;
                                PdfCosArray dArray = new PdfCosArray();
                                for (int k = 0; k < pnDest.DestinationArray.Length; ++k)
                                {
                                    dArray.Add(pnDest.DestinationArray[k]);
                                }

                                PdfPageDirectDestination dest = new PdfPageDirectDestination(dArray);
                                dest.Page = doc.Pages[pageIndex + pnDest.PageNumber];
                                gotoAction.Destination = dest;
                            }
                        }
                    }
                }

                if (outlineCache[i].Items.Count > 0)
                {
                    this.CleanUpOutline(doc, pageIndex, outlineCache[i].Items, nameDestCache);
                }
            }
        }

        /// <summary>
        /// This is null until BeginSave assigns it.
        /// </summary>
        internal ControlResolver Context
        {
            get
            {
                return this.context;
            }
        }

        /// <summary>
        /// Gets or sets the PDF version.
        /// </summary>
        /// <value>The PDF version.</value>
        public PdfVersion PdfVersion
        {
            get
            {
                PdfVersion result = PdfVersion.Unknown;

                // The catalog /Version entry takes precedence over the file header. For example,
                // header 1.4 with catalog /1.7 reads as Version17.
                string version = this.PdfFile.Catalog.GetKeyValueAsString(PdfNames.Version, "");

                if (version == "")
                {
                    // The header version has no leading slash, so one is prepended to match the
                    // same cases.
                    version = "/" + this.pdfFile.ObjectStore.HeaderVersion;
                }

                // Any other value, including versions above 1.7, yields Unknown.
                switch (version)
                {
                    case "/1.0":
                        result = PdfVersion.Version10; break;
                    case "/1.1":
                        result = PdfVersion.Version11; break;
                    case "/1.2":
                        result = PdfVersion.Version12; break;
                    case "/1.3":
                        result = PdfVersion.Version13; break;
                    case "/1.4":
                        result = PdfVersion.Version14; break;
                    case "/1.5":
                        result = PdfVersion.Version15; break;
                    case "/1.6":
                        result = PdfVersion.Version16; break;
                    case "/1.7":
                        result = PdfVersion.Version17; break;
                }

                return result;
            }

            set
            {
                if (value == PdfVersion.Unknown)
                {
                    throw new ArgumentOutOfRangeException("PdfVersion", "PdfVersion cannot be set to unknown.");
                }

                // Enum values not listed below fall back to /1.4. Only the catalog /Version key is
                // written.
                string version = "/1.4";

                switch (value)
                {
                    case PdfVersion.Version10:
                        version = "/1.0"; break;
                    case PdfVersion.Version11:
                        version = "/1.1"; break;
                    case PdfVersion.Version12:
                        version = "/1.2"; break;
                    case PdfVersion.Version13:
                        version = "/1.3"; break;
                    case PdfVersion.Version14:
                        version = "/1.4"; break;
                    case PdfVersion.Version15:
                        version = "/1.5"; break;
                    case PdfVersion.Version16:
                        version = "/1.6"; break;
                    case PdfVersion.Version17:
                        version = "/1.7"; break;
                }

                this.PdfFile.Catalog[PdfNames.Version] = new PdfCosName(version);
            }
        }


        /// <summary>
        /// Gets or sets the extension to PDF base version.
        /// </summary>
        /// <value>The extension to PDF base version.</value>
        public PdfVersionExtension VersionExtension
        {
            get
            {
                return this.adbeExtension;
            }

            set
            {
                // This is a reference comparison, so assigning the same instance does nothing.
                if (this.adbeExtension != value)
                {
                    this.adbeExtension = value;

                    if (this.adbeExtension != null)
                    {
                        PdfCosDictionary extensions = this.PdfFile.Catalog[PdfNames.Extensions] as PdfCosDictionary;

                        if (extensions == null)
                        {
                            extensions = new PdfCosDictionary();
                            this.PdfFile.Catalog[PdfNames.Extensions] = extensions;
                        }

                        // An existing dictionary under the developer ID keeps its other keys; only
                        // the level and base version are copied into it.
                        PdfCosDictionary adbe = extensions[this.adbeExtension.ExtensionDeveloperID] as PdfCosDictionary;

                        if (adbe == null)
                        {
                            extensions[this.adbeExtension.ExtensionDeveloperID] = this.adbeExtension.CosDictionary;
                        }
                        else
                        {
                            adbe[PdfNames.ExtensionLevel] = this.adbeExtension.CosDictionary[PdfNames.ExtensionLevel];
                            adbe[PdfNames.BaseVersion] = this.adbeExtension.CosDictionary[PdfNames.BaseVersion];
                        }
                    }
                    else
                    {
                        // Clearing always targets the ADBE entry and blanks its level and base
                        // version. The entry itself and /Extensions stay in the catalog.
                        PdfCosDictionary extensions = this.PdfFile.Catalog[PdfNames.Extensions] as PdfCosDictionary;

                        if (extensions != null)
                        {
                            PdfCosDictionary adbe = extensions[PdfNames.ADBE] as PdfCosDictionary;
                            if (adbe != null)
                            {
                                adbe[PdfNames.ExtensionLevel] = null;
                                adbe[PdfNames.BaseVersion] = null;
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets a <see cref="PdfPageCollection"/> object that represents all pages in the document.
        /// </summary>
        /// <value>The collection of pages in the document.</value>
        /// <remarks>
        /// Initially when a PDF document is opened in this library, the collection contains all the pages together with page content,
        /// page annotations and page form fields. Accessing the <b>Page.Graphics</b> property for the page forces the page content to be instantiated.
        /// Accessing the <b>Page.Annotations</b> property for the page forces the annotations to be instantiated and accessing <b>Page.Fields</b> property
        /// forces the annotation objects that represent form fields to be instantiated. Although all the instance data for all the pages is kept in
        /// a data storage, it is not accessible until page itself, page content, page annotations or page form fields are requested.
        /// </remarks>
        public PdfPageCollection Pages
        {
            get
            {
                return this.pages;
            }
        }

        /// <summary>
        /// Gets a <see cref="PdfOutlineItemCollection"/> object that represents all bookmarks (outline) in the document.
        /// </summary>
        /// <value>The collection of bookmarks in the document.</value>
        /// <remarks>
        /// Initially when a PDF document is opened, the collection contains all bookmarks items together with associated actions. This collection can be empty if no exists.
        /// </remarks>
        public PdfOutlineItemCollection Outline
        {
            get
            {
                return this.outline;
            }
        }

        /// <summary>
        /// Gets a <see cref="PdfForm"/> object that represents the interactive form (AcroForm) of the document.
        /// </summary>
        /// <value>The interactive form (AcroForm) of the document.</value>
        /// <remarks>
        /// Initially when a PDF document is opened, the form contains all data and objects related to the form and fields. The value of this property can be <b>null</b> if no form is present.
        /// </remarks>
        public PdfForm Form
        {
            get
            {
                return this.form;
            }
        }

        /// <summary>
        /// Gets a <see cref="PdfNamedDestinationCollection"/> object that represents all named destinations in the document.
        /// </summary>
        /// <value>The collection of named destinations in the document.</value>
        /// <remarks>
        /// Initially when a PDF document is opened, the collection contains all named destination items with associated geomery.
        /// This collection can be empty if no named destinations exists.
        /// </remarks>
        public PdfNamedDestinationCollection NamedDestinations
        {
            get
            {
                return this.namedDestinations;
            }
        }

        /// <summary>
        /// Gets a <see cref="PdfJavaScriptBlockCollection"/> object that represents all JavaScript fragments in the document.
        /// </summary>
        /// <value>The collection of JavaScript fragments in the document.</value>
        /// <remarks>
        /// Initially when a PDF document is opened, the collection contains all JavaScript fragments with assiciated name.
        /// This collection can be empty if no JavaScrip fragments exists.
        /// </remarks>
        public PdfJavaScriptBlockCollection JavaScriptBlocks
        {
            get
            {
                return this.javaScriptBlocks;
            }
        }

        /// <summary>
        /// Gets all the embedded file attachments in the document.
        /// </summary>
        /// <value>The collection of all embedded file attachments in the document.</value>
        /// <remarks>
        /// Initially when a PDF document is opened, the collection contains all embedded file attachment with the associated name.
        /// This collection can be empty if no embedded files exists.
        /// </remarks>
        public PdfDocumentFileAttachmentCollection FileAttachments
        {
            get
            {
                return this.fileAttachments;
            }
        }

        /// <summary>
        /// Gets or sets the color output intents of the document.
        /// </summary>
        /// <value>The collection of PDF color output intents.</value>
        /// <remarks>
        /// Initially when a PDF document is opened, the collection contains all PDF color output intents.
        /// This collection can be empty if no color output intents exists.
        /// </remarks>
        public PdfOutputIntentCollection OutputIntents
        {
            get
            {
                return this.outputIntents;
            }

            set
            {
                this.outputIntents = value;

                if (this.outputIntents != null)
                {
                    this.pdfFile.Catalog[PdfNames.OutputIntents] = this.outputIntents.CosArray;
                }
                else
                {
                    this.pdfFile.Catalog[PdfNames.OutputIntents] = null;
                }
            }
        }
        
        /// <summary>
        /// Gets the page labeling ranges of the document.
        /// </summary>
        /// <value>The collection of PDF page labeling ranges.</value>
        /// <remarks>
        /// Initially when a PDF document is opened, the collection contains all PDF page labeling ranges.
        /// This collection can be empty if no page labeling ranges exists.
        /// </remarks>
        public PdfPageLabelingRangeCollection PageLabelingRanges
        {
            get
            {
                return this.pageLabelingRanges;
            }
        }

        /// <summary>
        /// Gets or sets optional content properties of the document.
        /// </summary>
        /// <value>The optional content properties of the document.</value>
        /// <remarks>
        /// Not all of the PDF documents contain optional content properties.
        /// </remarks>
        public PdfOptionalContentProperties OptionalContentProperties
        {
            get
            {
                return this.optionalContentProperties;
            }

            set
            {
                this.optionalContentProperties = value;

                if (this.optionalContentProperties != null)
                {
                    this.pdfFile.Catalog[PdfNames.OCProperties] = this.optionalContentProperties.CosDictionary;
                }
                else
                {
                    this.pdfFile.Catalog[PdfNames.OCProperties] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets XMP metadata.
        /// </summary>
        /// <value>XMP metadata.</value>
        /// <remarks>
        /// Not all of the PDF documents contain XMP metadata.
        /// </remarks>
        public PdfXmpMetadata XmpMetadata
        {
            get 
            { 
                return this.xmpMetadata; 
            }

            set 
            { 
                this.xmpMetadata = value;

                if (this.xmpMetadata != null)
                {
                    this.pdfFile.Catalog[PdfNames.Metadata] = this.xmpMetadata.CosStream;
                }
                else
                {
                    this.pdfFile.Catalog[PdfNames.Metadata] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets an action to be performed when the document is opened.
        /// </summary>
        /// <value>An action to be performed when the document is opened.</value>
        /// <remarks>
        /// Not all of the PDF documents contain open action.
        /// </remarks>
        public PdfAction OpenAction
        {
            get 
            { 
                return this.openAction; 
            }

            set 
            { 
                this.openAction = value;

                if (this.openAction != null)
                {
                    this.PdfFile.Catalog[PdfNames.OpenAction] = this.openAction.CosAction;
                }
                else
                {
                    this.PdfFile.Catalog[PdfNames.OpenAction] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets an action to be performed when the document is about to close.
        /// </summary>
        /// <value>An action to be performed when the document is about to close.</value>
        /// <remarks>
        /// Not all of the PDF documents contain before close document action.
        /// </remarks>
        public PdfJavaScriptAction BeforeCloseAction
        {
            get 
            { 
                return this.onBeforeCloseAction; 
            }

            set 
            { 
                this.onBeforeCloseAction = value;

                this.SetAdditionalAction(PdfNames.WC, this.onBeforeCloseAction);
            }
        }

        /// <summary>
        /// Gets or sets an action to be performed when the document is about to save.
        /// </summary>
        /// <value>An action to be performed when the document is about to save.</value>
        /// <remarks>
        /// Not all of the PDF documents contain before save document action.
        /// </remarks>
        public PdfJavaScriptAction BeforeSaveAction
        {
            get 
            { 
                return this.onBeforeSaveAction; 
            }

            set 
            { 
                this.onBeforeSaveAction = value;
                this.SetAdditionalAction(PdfNames.WS, this.onBeforeSaveAction);
            }
        }

        /// <summary>
        /// Gets or sets an action to be performed when the document has been saved.
        /// </summary>
        /// <value>An action to be performed when the document has been saved.</value>
        /// <remarks>
        /// Not all of the PDF documents contain after save document action.
        /// </remarks>
        public PdfJavaScriptAction AfterSaveAction
        {
            get 
            { 
                return this.onAfterSaveAction; 
            }

            set 
            { 
                this.onAfterSaveAction = value;
                this.SetAdditionalAction(PdfNames.DS, this.onAfterSaveAction);
            }
        }

        /// <summary>
        /// Gets or sets an action to be performed when the document is about to print.
        /// </summary>
        /// <value>An action to be performed when the document is about to print.</value>
        /// <remarks>
        /// Not all of the PDF documents contain before print document action.
        /// </remarks>
        public PdfJavaScriptAction BeforePrintAction
        {
            get 
            { 
                return this.onBeforePrintAction; 
            }
            set 
            { 
                this.onBeforePrintAction = value;
                this.SetAdditionalAction(PdfNames.WP, this.onBeforePrintAction);
            }
        }

        /// <summary>
        /// Gets or sets an action to be performed when the document has been printed.
        /// </summary>
        /// <value>An action to be performed when the document has been printed.</value>
        /// <remarks>
        /// Not all of the PDF documents contain after print document action.
        /// </remarks>
        public PdfJavaScriptAction AfterPrintAction
        {
            get 
            { 
                return this.onAfterPrintAction; 
            }
            set 
            { 
                this.onAfterPrintAction = value;
                this.SetAdditionalAction(PdfNames.DP, this.onAfterPrintAction);
            }
        }

        /// <summary>
        /// Gets or sets the document information metadata.
        /// </summary>
        /// <value>The document information metadata.</value>
        /// <remarks>
        /// Document information metadata is deprecated in PDF 2.0. In PDF 2.0 we suggest to use XmpMetadata property instead.
        /// </remarks>
        public PdfDocumentInformation DocumentInformation
        {
            set 
            {
                if (this.documentInformation != value)
                {
                    this.documentInformation = value;

                    if (this.documentInformation != null)
                    {
                        this.PdfFile.DocumentInfo = this.documentInformation.InfoDictionary;
                    }
                    else
                    {
                        // Clearing the document information also removes the catalog /Metadata
                        // reference.
                        this.PdfFile.DocumentInfo = null;
                        this.PdfFile.Catalog[PdfNames.Metadata] = null;
                    }
                }
            }

            get 
            { 
                return this.documentInformation; 
            }
        }

        /// <summary>
        /// Gets or sets the viewer preferences.
        /// </summary>
        /// <value>The viewer preferences.</value>
        /// <remarks>
        /// Not all of the PDF documents contain viewer preferences.
        /// </remarks>
        public PdfViewerPreferences ViewerPreferences
        {
            get 
            { 
                return this.viewerPreferences; 
            }
            
            set 
            { 
                if (this.viewerPreferences != value)
                {
                    this.viewerPreferences = value;

                    if (this.viewerPreferences != null)
                    {
                        this.PdfFile.Catalog[PdfNames.ViewerPreferences] = this.viewerPreferences.CosDictionary;
                    }
                    else
                    {
                        this.PdfFile.Catalog[PdfNames.ViewerPreferences] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating how the document should be displayed when opened.
        /// </summary>
        /// <value>The document display mode.</value>
        /// <remarks>
        /// Not all of the PDF documents contain display mode.
        /// </remarks>
        public PdfDisplayMode DisplayMode
        {
            get
            {
                PdfDisplayMode result = PdfDisplayMode.UseNone;

                string pageMode = this.PdfFile.Catalog.GetKeyValueAsString(PdfNames.PageMode, "/UseNone");

                if (pageMode == "/UseNone")
                {
                    result = PdfDisplayMode.UseNone;
                }
                else if (pageMode == "/UseOutlines")
                {
                    result = PdfDisplayMode.UseOutlines;
                }
                else if (pageMode == "/UseThumbs")
                {
                    result = PdfDisplayMode.UseThumbs;
                }
                else if (pageMode == "/FullScreen")
                {
                    result = PdfDisplayMode.FullScreen;
                }
                else if (pageMode == "/UseOC")
                {
                    result = PdfDisplayMode.UseOC;
                }
                else if (pageMode == "/UseAttachments")
                {
                    result = PdfDisplayMode.UseAttachments;
                }

                return result;
            }

            set 
            {
                // The comparison goes through the getter, so setting the current mode leaves the
                // catalog untouched. An unrecognised /PageMode reads as UseNone, so setting
                // UseNone then writes nothing.
                if (this.DisplayMode != value)
                {
                    // The enum member name is written as the PDF name, so member names must match
                    // the PDF page mode names exactly.
                    this.PdfFile.Catalog[PdfNames.PageMode] = new PdfCosName("/" + value.ToString());
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the layout of the pages when some page is displayed.
        /// </summary>
        /// <value>The page layout.</value>
        /// <remarks>
        /// Not all of the PDF documents contain page layout.
        /// </remarks>
        public PdfPageLayout PageLayout
        {
            get
            {
                PdfPageLayout result = PdfPageLayout.SinglePage;

                // An unrecognised /PageLayout reads as SinglePage.
                string pageLayout = this.PdfFile.Catalog.GetKeyValueAsString("/PageLayout", "/SinglePage");

                if (pageLayout == "/SinglePage")
                {
                    result = PdfPageLayout.SinglePage;
                }
                else if (pageLayout == "/OneColumn")
                {
                    result = PdfPageLayout.OneColumn;
                }
                else if (pageLayout == "/TwoColumnLeft")
                {
                    result = PdfPageLayout.TwoColumnLeft;
                }
                else if (pageLayout == "/TwoColumnRight")
                {
                    result = PdfPageLayout.TwoColumnRight;
                }
                else if (pageLayout == "/TwoPageLeft")
                {
                    result = PdfPageLayout.TwoPageLeft;
                }
                else if (pageLayout == "/TwoPageRight")
                {
                    result = PdfPageLayout.TwoPageRight;
                }

                return result;
            }

            set
            {
                // As with DisplayMode, an unchanged value leaves the catalog untouched.
                if (this.PageLayout != value)
                {
                    // Enum member names must match the PDF page layout names, since the name is
                    // written verbatim after a slash.
                    this.PdfFile.Catalog[PdfNames.PageLayout] = new PdfCosName("/" + value.ToString());
                }
            }
        }

        /// <summary>
        /// Writes or clears one entry of the catalog /AA dictionary. /AA is created on first use
        /// and removed from the catalog once no entries remain. The property setters keep their own
        /// fields in step.
        /// </summary>
        private void SetAdditionalAction(PdfCosName key, PdfAction action)
        {
            if (action != null)
            {
                PdfCosDictionary catalogAAction = this.PdfFile.Catalog[PdfNames.AA] as PdfCosDictionary;

                if (catalogAAction == null)
                {
                    catalogAAction = new PdfCosDictionary();
                    this.PdfFile.Catalog[PdfNames.AA] = catalogAAction;
                }

                catalogAAction[key] = action.CosAction;
            }
            else
            {
                PdfCosDictionary catalogAAction = this.PdfFile.Catalog[PdfNames.AA] as PdfCosDictionary;

                if (catalogAAction != null)
                {
                    catalogAAction[key] = null;
                    if (catalogAAction.Count == 0)
                    {
                        this.PdfFile.Catalog[PdfNames.AA] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Pages is null when pages were disabled at load time. Save and EndSave call this after
        /// the other catalog updates.
        /// </summary>
        internal void PrepareForSave()
        {
            this.UpdateFileAttachments(); // PdfAFormatter.Save checks the catalog after this
            if (this.pages != null)
            {
                for (int i = 0; i < this.Pages.Count; ++i)
                {
                    this.Pages[i].PrepareForSave();
                }
            }
        }

        /// <summary>
        /// Folds each top-level field's /DR into the form's /DR, starting from the form's existing
        /// resources.
        /// </summary>
        private void MergeFieldDefaultResources()
        {
            if (this.Form != null)
            {
                PdfCosDictionary mergedDefaultResources = this.Form.AcroForm[PdfNames.DR] as PdfCosDictionary;
                if (this.Form != null)
                {
                    PdfCosArray fields = this.Form.AcroForm[PdfNames.Fields] as PdfCosArray;
                    if (fields != null)
                    {
                        for (int i = 0; i < fields.Length; ++i)
                        {
                            PdfCosDictionary field = fields[i] as PdfCosDictionary;
                            if (field != null)
                            {
                                // Clearing /Parent on a top-level field must not count as a change
                                // to that field, so its modified flag is restored.
                                bool changed = field.IsModified;
                                field[PdfNames.Parent] = null;
                                field.IsModified = changed;

                                PdfCosDictionary fieldDefaultResources = field[PdfNames.DR] as PdfCosDictionary;
                                if (fieldDefaultResources != null)
                                {
                                    mergedDefaultResources = ServerProvider.MergeResources(mergedDefaultResources, fieldDefaultResources);
                                }
                            }
                        }
                    }

                    // /DR is written back even when no field contributed resources, so it may be
                    // set to null here.
                    this.Form.AcroForm[PdfNames.DR] = mergedDefaultResources;
                }
            }
        }

        private void WriteJavaScriptBlocks()
        {
            if (this.javaScriptBlocks != null)
            {
                if (this.javaScriptBlocks.Count > 0)
                {
                    PdfCosDictionary catalogNames = this.pdfFile.Catalog[PdfNames.Names] as PdfCosDictionary;

                    if (catalogNames == null)
                    {
                        catalogNames = new PdfCosDictionary();
                        this.pdfFile.Catalog[PdfNames.Names] = catalogNames;
                    }

                    PdfCosDictionary javaScript = catalogNames[PdfNames.JavaScript] as PdfCosDictionary;

                    if (javaScript == null)
                    {
                        javaScript = new PdfCosDictionaryContainer();
                        catalogNames[PdfNames.JavaScript] = javaScript;
                    }

                    // Name tree /Names arrays must be sorted by key, so the collection is sorted
                    // before its array is stored. An empty collection writes nothing, and any
                    // existing JavaScript tree stays as it is.
                    this.javaScriptBlocks.SortByName();
                    javaScript[PdfNames.Names] = this.javaScriptBlocks.Names;
                }
            }
        }

        private void WriteNamedDestinations()
        {
            if (this.namedDestinations != null)
            {
                if (this.namedDestinations.Count > 0)
                {
                    PdfCosDictionary catalogNames = this.pdfFile.Catalog[PdfNames.Names] as PdfCosDictionary;

                    if (catalogNames == null)
                    {
                        catalogNames = new PdfCosDictionary();
                        this.pdfFile.Catalog[PdfNames.Names] = catalogNames;
                    }

                    PdfCosDictionary dests = catalogNames[PdfNames.Dests] as PdfCosDictionary;

                    if (dests == null)
                    {
                        dests = new PdfCosDictionaryContainer();
                        catalogNames[PdfNames.Dests] = dests;
                    }

                    this.namedDestinations.SortByName();
                    dests[PdfNames.Names] = this.namedDestinations.NamesArray;
                    // A name tree node holds either /Names or /Kids. The old /Kids is removed so
                    // that the flat sorted array is the only content.
                    dests[PdfNames.Kids] = null;
                }
            }
        }

        protected override void UpdateFileAttachments()
        {
            if (this.fileAttachments != null)
            {
                if (this.fileAttachments.Count > 0)
                {
                    PdfCosDictionary catalogNames = this.PdfFile.Catalog[PdfNames.Names] as PdfCosDictionary;

                    if (catalogNames == null)
                    {
                        catalogNames = new PdfCosDictionary();
                        this.PdfFile.Catalog[PdfNames.Names] = catalogNames;
                    }

                    PdfCosDictionary embeddedFiles = catalogNames[PdfNames.EmbeddedFiles] as PdfCosDictionary;

                    if (embeddedFiles == null)
                    {
                        embeddedFiles = new PdfCosDictionaryContainer();
                        catalogNames[PdfNames.EmbeddedFiles] = embeddedFiles;
                    }

                    // Embedded file names are sorted for the same name tree ordering rule.
                    this.fileAttachments.SortByName();
                    embeddedFiles[PdfNames.Names] = this.fileAttachments.Names;
                }
            }
        }

        /// <summary>
        /// Undoes the placeholder that ReadOutlines adds to a document without outlines. If there
        /// are still no items, /Outlines is removed. In every case the marker key is dropped so it
        /// never reaches the output, and the catalog's modified flag is restored.
        /// </summary>
        private void RemoveOutlinesPlaceholder()
        {
            PdfCosDictionary outln = this.pdfFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;
            if (outln != null)
            {
                // Only an /Outlines dictionary that carries the marker is touched; an outline read
                // from the file is left alone.
                if (outln["/Source:MIVOZA.Pdf"] != null)
                {
                    bool changed = this.pdfFile.Catalog.IsModified;

                    if (this.Outline.Count == 0)
                    {
                        this.pdfFile.Catalog[PdfNames.Outlines] = null;
                    }

                    outln["/Source:MIVOZA.Pdf"] = null;
                    this.pdfFile.Catalog.IsModified = changed;
                }
            }
        }

        /// <summary>
        /// pageLabelingRanges is always set in InitDocument. An empty collection removes
        /// /PageLabels without marking the catalog modified.
        /// </summary>
        private void RemoveEmptyPageLabels()
        {
            if (this.pageLabelingRanges.Count == 0)
            {
                bool changed = this.pdfFile.Catalog.IsModified;
                this.PdfFile.Catalog[PdfNames.PageLabels] = null;
                this.pdfFile.Catalog.IsModified = changed;
            }
        }

        private void SyncXmpMetadata()
        {
            // Synchronisation happens only when both XMP metadata and document information exist.
            if (this.xmpMetadata != null)
            {
                if (this.documentInformation != null)
                {
                    this.xmpMetadata.SyncWithDocumentInformation(this.documentInformation);
                }
            }
        }

        /// <summary>
        /// Rebuilds the default configuration from the groups on every save. The flag is captured
        /// first, so removing /OCProperties does not mark the catalog modified.
        /// </summary>
        private void WriteOptionalContentProperties()
        {
            bool changed = this.pdfFile.Catalog.IsModified;

            if ((optionalContentProperties != null) && (optionalContentProperties.OptionalContentGroups.Count > 0))
            {
                PdfCosArray viewOCGs = new PdfCosArray();
                PdfCosArray printOCGs = new PdfCosArray();
                PdfCosArray exportOCGs = new PdfCosArray();

                for (int i = 0; i < this.optionalContentProperties.OptionalContentGroups.Count; ++i)
                {
                    // The on and off lists are derived from each group's DefaultState. A group is
                    // moved between them, so afterwards it is in exactly one of them.
                    if (this.optionalContentProperties.OptionalContentGroups[i].DefaultState == PdfOptionalContentGroupDefaultState.On)
                    {
                        this.optionalContentProperties.EnabledOptionalContentGroups.Add(this.optionalContentProperties.OptionalContentGroups[i]);
                        this.optionalContentProperties.DisabledOptionalContentGroups.Remove(this.optionalContentProperties.OptionalContentGroups[i]);
                    }
                    else
                    {
                        this.optionalContentProperties.DisabledOptionalContentGroups.Add(this.optionalContentProperties.OptionalContentGroups[i]);
                        this.optionalContentProperties.EnabledOptionalContentGroups.Remove(this.optionalContentProperties.OptionalContentGroups[i]);
                    }

                    // Groups are added to the locked list here but never removed from it.
                    if (this.optionalContentProperties.OptionalContentGroups[i].Locked == true)
                    {
                        this.optionalContentProperties.LockedOptionalContentGroups.Add(this.optionalContentProperties.OptionalContentGroups[i]);
                    }

                    // Only groups that differ from the default view, print or export behaviour are
                    // listed in usage application entries.
                    if (this.optionalContentProperties.OptionalContentGroups[i].VisibilityState != PdfOptionalContentGroupVisibilityState.VisibleWhenOn)
                    {
                        viewOCGs.Add(this.optionalContentProperties.OptionalContentGroups[i].CosObject);
                    }

                    if (this.optionalContentProperties.OptionalContentGroups[i].PrintState != PdfOptionalContentGroupPrintState.PrintWhenVisible)
                    {
                        printOCGs.Add(this.optionalContentProperties.OptionalContentGroups[i].CosObject);
                    }

                    if (this.optionalContentProperties.OptionalContentGroups[i].ExportState != PdfOptionalContentGroupExportState.ExportWhenVisible)
                    {
                        exportOCGs.Add(this.optionalContentProperties.OptionalContentGroups[i].CosObject);
                    }
                }

                // The default configuration /D must exist as a dictionary, because it is
                // dereferenced without a check.
                PdfCosDictionary defaultConfiguration = this.optionalContentProperties.CosDictionary[PdfNames.D] as PdfCosDictionary;

                // /Order is regenerated from the display tree, which makes the tree authoritative.
                // An /Order edited directly in the dictionary is replaced.
                defaultConfiguration[PdfNames.Order] = this.optionalContentProperties.DisplayTree.Nodes.BuildDisplayTreeArray();

                PdfCosArray usageApplications = null;

                // /AS is created only when at least one group needs a usage entry.
                if (viewOCGs.Length > 0 || printOCGs.Length > 0 || exportOCGs.Length > 0)
                {
                    usageApplications = new PdfCosArray();
                    defaultConfiguration[PdfNames.AS] = usageApplications;
                }

                if (viewOCGs.Length > 0)
                {
                    PdfCosArray category = new PdfCosArray();
                    category.Add(PdfNames.View);

                    PdfCosDictionary useViewApplication = new PdfCosDictionary();
                    useViewApplication[PdfNames.Event] = PdfNames.View;
                    useViewApplication[PdfNames.OCGs] = viewOCGs;
                    useViewApplication[PdfNames.Category] = category;

                    usageApplications.Add(useViewApplication);
                }

                if (printOCGs.Length > 0)
                {
                    PdfCosArray category = new PdfCosArray();
                    category.Add(PdfNames.Print);


                    PdfCosDictionary usePrintApplication = new PdfCosDictionary();
                    usePrintApplication[PdfNames.Event] = PdfNames.Print;
                    usePrintApplication[PdfNames.OCGs] = printOCGs;
                    usePrintApplication[PdfNames.Category] = category;

                    usageApplications.Add(usePrintApplication);
                }

                if (exportOCGs.Length > 0)
                {
                    PdfCosArray category = new PdfCosArray();
                    category.Add(PdfNames.Export);


                    PdfCosDictionary useExportApplication = new PdfCosDictionary();
                    useExportApplication[PdfNames.Event] = PdfNames.Export;
                    useExportApplication[PdfNames.OCGs] = exportOCGs;
                    useExportApplication[PdfNames.Category] = category;

                    usageApplications.Add(useExportApplication);
                }
            }
            else
            {
                // With no groups, /OCProperties is removed without marking the catalog modified.
                this.pdfFile.Catalog[PdfNames.OCProperties] = null;
                this.pdfFile.Catalog.IsModified = changed;
            }
        }

        /// <summary>
        /// Saves the document to specified stream.
        /// </summary>
        /// <param name="stream">The stream to which the document should be saved</param>
        /// <param name="securityHandler">Security handler specifies encryption and security features.</param>
        /// <param name="enableObjectCompression">True enables object compression, false disables object compression.</param>
        public override void Save(Stream stream, PdfSecurityHandler securityHandler, bool enableObjectCompression)
        {
            // These steps copy the in-memory collections back into the catalog before anything is
            // written. EndSave runs the same steps in the same order. Removing the outline
            // placeholder and empty page labels restores the catalog's modified flag, so those
            // clean-ups alone never mark the catalog as changed.
            this.MergeFieldDefaultResources();
            this.RemoveOutlinesPlaceholder();
            this.RemoveEmptyPageLabels();
            this.WriteJavaScriptBlocks();
            this.WriteNamedDestinations();
            this.UpdateFileAttachments();
            this.WriteOptionalContentProperties();
            this.SyncXmpMetadata();
            this.PrepareForSave();
            // Signature dictionaries and their reserved space must be in place before the file is
            // written. WriteSignatures can fill them only once the file is complete.
            this.PrepareSignatures();

            // FileID must be set before PrepareEncryption, and both come after all document
            // changes.
            if (securityHandler != null)
            {
                securityHandler.FileID = this.id;
                securityHandler.PrepareEncryption();
            }

            // A document opened with explicit features goes through AppendUpdate together with
            // savesSinceModified. A document that was created empty, or opened without features,
            // goes through WriteFile instead.
            if (this.documentFeatures == null)
            {
                this.pdfFile.WriteFile(stream, this.id, securityHandler, enableObjectCompression);
            }
            else
            {
                this.pdfFile.AppendUpdate(stream, this.id, securityHandler, this.savesSinceModified);
            }

            // This must follow the write, because the byte ranges need the final file length.
            this.WriteSignatures(stream);
        }

        /// <summary>
        /// Begins to save the document to specified stream.
        /// </summary>
        /// <param name="stream">The stream to which the document should be saved</param>
        /// <remarks>
        /// Use this method if you need to create very large PDF document.
        /// </remarks>
        public void BeginSave(Stream stream)
        {
            this.BeginSave(stream, (PdfSecurityHandler)null);
        }

        /// <summary>
        /// Begins to save the document to specified stream.
        /// </summary>
        /// <param name="stream">The stream to which the document should be saved</param>
        /// <param name="securityHandler">Security handler specifies encryption and security features.</param>
        /// <remarks>
        /// Use this method if you need to create very large PDF document.
        /// </remarks>
        public void BeginSave(Stream stream, PdfSecurityHandler securityHandler)
        {
            // FileID must be set before PrepareEncryption, just as in Save.
            if (securityHandler != null)
            {
                securityHandler.FileID = this.id;
                securityHandler.PrepareEncryption();
            }

            // The returned context carries the output stream and the formatter until EndSave.
            this.context = this.pdfFile.BeginUpdate(stream, securityHandler, this.savesSinceModified);
        }

        /// <summary>
        /// Begins to save the document to specified stream.
        /// </summary>
        /// <param name="stream">The stream to which the document should be saved</param>
        /// <param name="standardFormatter"><see cref="PdfStandardFormatter"/> object containing the standards formatting options such as PdfA1A, PdfA2B, PdfA3B, PdfA4, PdfX4.</param>
        /// <remarks>
        /// Use this method if you need to create very large PDF document. This method does not support PDF encryption.
        /// </remarks>
        public void BeginSave(Stream stream, PdfStandardFormatter standardFormatter)
        {
            // No security handler is passed, so output started through this overload is never
            // encrypted.
            this.context = this.pdfFile.BeginUpdate(stream, null, this.savesSinceModified);
            this.context.Formatter = standardFormatter;
        }

        /// <summary>
        /// Ends the document saving.
        /// </summary>
        public void EndSave()
        {
            // EndSave requires an earlier BeginSave, because context is dereferenced below without
            // a check.
            this.MergeFieldDefaultResources();
            this.RemoveOutlinesPlaceholder();
            this.RemoveEmptyPageLabels();
            this.WriteJavaScriptBlocks();
            this.WriteNamedDestinations();
            this.UpdateFileAttachments();
            this.WriteOptionalContentProperties();

            // The standard formatter runs once before metadata sync, page preparation and
            // signature reservation. It runs again after Verify, so whatever those steps changed
            // is formatted before EndUpdate.
            if (this.context.Formatter != null)
            {
                this.context.Formatter.Format(this);
            }

            this.SyncXmpMetadata();
            this.PrepareForSave();
            this.PrepareSignatures();

            if (this.context.Formatter != null)
            {
                this.context.Formatter.Verify(this, true);
                this.context.Formatter.Format(this);
            }

            this.pdfFile.EndUpdate(this.context, this.id);
            this.WriteSignatures(this.context.OutputStream);
        }

        /// <summary>
        /// Gets the Cos object count in the document.
        /// </summary>
        public int GetCosObjectCount()
        {
            int result = 0;

            if (this.objects != null)
            {
                result = this.objects.Length;
            }

            return result;
        }

        /// <summary>
        /// Gets the Cos object at the specified index.
        /// </summary>
        /// <param name="objectNumber">The index of Cos object to get.</param>
        /// <returns>Cos object</returns>
        public PdfCosObject GetCosObjectByNumber(uint objectNumber)
        {
            PdfCosObject result = null;

            // The unsigned number rules out negative indices. Numbers at or past the snapshot
            // length return null.
            if ((objectNumber) < this.objects.Length)
            {
                result = this.objects[(int)objectNumber];
            }

            return result;
        }

        /// <summary>
        /// Space is reserved for every signature that has a certificate, and for time stamps.
        /// WriteSignatures signs only when the certificate also has a private key. Both must run,
        /// in this order, around the actual file write.
        /// </summary>
        private void PrepareSignatures()
        {
            if (this.Form == null)
            {
                return;
            }

            for (int i = 0; i < this.Form.Fields.Count; ++i)
            {
                PdfSignatureField fld = this.Form.Fields[i] as PdfSignatureField;

                if (fld != null)
                {
                    if (fld.Signature != null)
                    {
                        if (fld.Signature.Certificate != null || fld.Signature is PdfDocumentTimeStamp)
                        {
                            fld.Signature.PrepareDictionary();
                            fld.Signature.ReserveSignatureSpace();
                        }
                    }
                }
            }
        }

        private void WriteSignatures(Stream stream)
        {
            if (this.Form == null)
            {
                return;
            }

            // This is read before any seek, so it marks the end of the file just written, and the
            // length of the second signed range is measured from it. The stream must be seekable,
            // because each signature is patched in place after writing.
            long endPosition = stream.Position;

            for (int i = 0; i < this.Form.Fields.Count; ++i)
            {
                PdfSignatureField sigfld = this.Form.Fields[i] as PdfSignatureField;

                if (sigfld != null)
                {
                    if (sigfld.Signature != null)
                    {
                        PdfDigitalSignature sig = sigfld.Signature;

                        long byteRangePosition1 = sig.ContentsOffset;
                        long byteRangePosition2 = sig.ContentsEndOffset;
                        // The three values form the PDF /ByteRange array [0 a b c]. The signed
                        // bytes are 0 to a and b to b+c, which leaves out the reserved contents
                        // between a and b. For example, contents from 1200 to 17586 in a
                        // 20000-byte file give [0 1200 17586 2414].
                        long byteRangePosition3 = endPosition - byteRangePosition2;

                        long positionInStream = sig.ByteRangeOffset;

                        // A contents offset of zero means no space was reserved for this
                        // signature, so no byte range is patched for it.
                        if (byteRangePosition1 > 0)
                        {
                            string byteRangeHolder = string.Format(CultureInfo.InvariantCulture, "[0 {0} {1} {2}]", byteRangePosition1, byteRangePosition2, byteRangePosition3);

                            // The /ByteRange placeholder is overwritten in place. Shorter text is
                            // padded with spaces to 34 characters so the whole placeholder is
                            // covered. "[0 1200 17586 2414]" is 19 characters and gets 15 trailing
                            // spaces.
                            if (byteRangeHolder.Length < 34)
                            {
                                byteRangeHolder = byteRangeHolder.PadRight(34, ' ');
                            }

                            long placeholderPosition = stream.Seek(positionInStream, System.IO.SeekOrigin.Begin);
                            byte[] phBytes = NetworkToken.Instance.Encode(byteRangeHolder);
                            stream.Write(phBytes, 0, phBytes.Length);
                        }

                        // Only a certificate that holds a private key, or a document timestamp,
                        // leads to signing. Other signature fields may still have their byte range
                        // patched above, but no contents are written for them.
                        if (sigfld.Signature.Certificate != null && sigfld.Signature.Certificate.HasPrivateKey == true || sigfld.Signature is PdfDocumentTimeStamp)
                        {
                            // Signing happens after the byte range text has been patched, so the
                            // digest is taken over the final bytes. The ranges are passed as
                            // offset/length pairs: (0, a) and (b, c).
                            ClientTree tree = new ClientTree(stream, new long[] { 0, byteRangePosition1, byteRangePosition2, byteRangePosition3 });
                            byte[] sigBytes = sigfld.Signature.Sign(tree);

                            if (sigBytes != null)
                            {
                                // A signature shorter than the reserved size is zero-padded. The
                                // written contents then always have the same length and fill the
                                // gap that the end offset b already assumes.
                                if (sigBytes.Length < sigfld.Signature.SignatureSize)
                                {
                                    byte[] tmp = new byte[sigfld.Signature.SignatureSize];
                                    Array.Copy(sigBytes, tmp, sigBytes.Length);
                                    sigBytes = tmp;
                                }

                                string sigContents = ProjectTable.ToHexString(sigBytes);
                                // The contents are written starting at offset a, the first byte
                                // left out of the signed ranges.
                                long sigPosition = stream.Seek(byteRangePosition1, System.IO.SeekOrigin.Begin);
                                byte[] sigBytesAll = NetworkToken.Instance.Encode(sigContents);
                                stream.Write(sigBytesAll, 0, sigBytesAll.Length);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Certifies the document using the specified signature.
        /// </summary>
        /// <param name="signatureField">The signature field used for certification.</param>
        /// <param name="allowedChanges">The allowed changes.</param>
        public void CertifyDocument(PdfSignatureField signatureField, PdfDigitalSignatureAllowedChanges allowedChanges)
        {
            // The signature must already be set on the field before certifying.
            if (signatureField.Signature == null)
            {
                throw new ArgumentException("The signature field does not include a valid signature.");
            }

            signatureField.Signature.AddDocMdpReference(allowedChanges);

            PdfCosDictionary permissions = this.pdfFile.Catalog[PdfNames.Perms] as PdfCosDictionary;

            if (permissions == null)
            {
                permissions = new PdfCosDictionary();
                this.pdfFile.Catalog[PdfNames.Perms] = permissions;
            }

            // /Perms /DocMDP points at the signature dictionary. InitDocument clears /Perms on
            // load, so a loaded certification is not kept unless this is called again.
            permissions[PdfNames.DocMDP] = signatureField.Signature.SignatureDictionary;
        }
    
        /// <summary>
        /// Reads the document parts from the catalog in a fixed order. Pages must come first,
        /// because outlines, the form, link fixing and named destinations all look pages up. The
        /// catalog's modified flag is cleared at the end, so reading alone leaves the document
        /// unmodified.
        /// </summary>
        protected override void InitDocument(PdfFile file)
        {
            base.InitDocument(file);
            this.securityHandler = file.SecurityHandler;

            // PdfDocumentFeatures(true) is used when no features were given. Only the stored
            // field, not this local, decides later whether Save appends an update.
            PdfDocumentFeatures features = this.documentFeatures != null ? this.documentFeatures : new PdfDocumentFeatures(true);

            // Any /Perms entry of the loaded catalog is dropped here. A certification therefore
            // has to be added again through CertifyDocument before saving.
            file.Catalog[PdfNames.Perms] = null;

            // When pages are disabled, pages stays null. PrepareForSave and
            // ReadOptionalContentProperties test for that.
            if (features.EnablePages)
            {
                this.pages = new PdfPageCollection(this, features.EnablePageGraphics, features.EnablePageAnnotations, features.EnableDocumentFormFields);
            }

            this.ReadVersionExtension();

            // Read outlines.
            if (features.EnableDocumentOutline)
            {
                this.ReadOutlines();
            }

            if (features.EnablePages)
            {
                if (features.EnableDocumentFormFields)
                {
                    this.ReadForm(file.Catalog);
                }
            }

            // Link fixing needs both pages and annotations, because it binds the page dictionaries
            // in link destinations to the page objects created above.
            if (features.EnablePages)
            {
                // fix page references in link and open actions after pages being read first !!!!
                if (features.EnablePageAnnotations)
                {
                    this.FixPageReferencesEmbeddedInActions();
                }
            }

            if (features.EnableDocumentFileAttachments)
            {
                this.ReadFileAttachments();
            }

            if (features.EnableDocumentNamedDestinations)
            {
                this.ReadNamedDestinations();
            }

            if (features.EnableDocumentJavaScriptFragments)
            {
                this.ReadJavaScriptFragments();
            }

            this.ReadPageLabelingRanges();
            this.ReadOutputIntents();
            this.ReadDocumentActions();
            this.ReadOptionalContentProperties();

            this.ReadDocumentInformation();
            this.ReadViewerPreferences();
            this.ReadMetadata();

            PdfCosDictionary documentSecurityStoreCosDictionary = this.pdfFile.Catalog[PdfNames.DSS] as PdfCosDictionary;

            if (documentSecurityStoreCosDictionary != null)
            {
                this.documentSecurityStore = new PdfDocumentSecurityStore(documentSecurityStoreCosDictionary);
            }

            // Reading adds entries such as the outline placeholder and an empty /AF array.
            // Clearing the flag after all reads keeps them from counting as changes.
            this.pdfFile.Catalog.IsModified = false;
            // The value is 1 for a full save. When features were given, it is the object count of
            // the loaded file. It is passed on to AppendUpdate and BeginUpdate.
            this.savesSinceModified = 1;

            if (this.documentFeatures != null)
            {
                this.savesSinceModified = this.pdfFile.ObjectStore.ObjectCount;
            }

            if (this.pdfFile.ObjectStore != null)
            {
                // This is a snapshot of the object table at load time, indexed by object number.
                // GetCosObjectCount and GetCosObjectByNumber see only these objects, not objects
                // created afterwards.
                this.objects = new PdfCosObject[this.pdfFile.ObjectStore.ObjectsTable.Length];

                for (int i = 0; i < this.objects.Length; ++i)
                {
                    if (this.pdfFile.ObjectStore.ObjectsTable[i] != null)
                    {
                        this.objects[i] = this.pdfFile.ObjectStore.ObjectsTable[i].CosObject;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the version extension.
        /// </summary>
        private void ReadVersionExtension()
        {
            PdfCosDictionary extensions = this.PdfFile.Catalog[PdfNames.Extensions] as PdfCosDictionary;

            if (extensions != null)
            {
                PdfCosDictionary adbe = extensions[PdfNames.ADBE] as PdfCosDictionary;

                if (adbe != null)
                {
                    this.adbeExtension = new PdfVersionExtension(adbe);
                }
            }
        }

        /// <summary>
        /// Fixes page references in actions.
        /// </summary>
        private void FixPageReferencesEmbeddedInActions()
        {
            // Annotations are loaded explicitly so that links can be bound to page objects. For
            // GoTo actions with non-named destinations, and for direct link destinations, the page
            // dictionary in element 0 is matched to a page index.
            for (int i = 0; i < this.Pages.Count; ++i)
            {
                this.Pages[i].LoadAnnotations();
                PdfAnnotationCollection annotations = this.Pages[i].Annotations;

                for (int j = 0; j < annotations.Count; ++j)
                {
                    PdfLinkAnnotation ann = annotations[j] as PdfLinkAnnotation;

                    if (ann != null)
                    {
                        PdfGoToAction goToAction = ann.Action as PdfGoToAction;

                        if (goToAction != null && goToAction.Destination != null && goToAction.Destination.Type != PdfDestinationType.NamedDestination)
                        {
                            PdfCosDictionary dict = goToAction.Destination.DestinationArray[0] as PdfCosDictionary;

                            if (dict == null)
                            {
                                // A destination whose first element is not a page dictionary, such
                                // as a page number, is skipped.
                                continue;
                            }

                            int num = this.Pages.IndexOf(dict);

                            if (num != -1 && num < this.Pages.Count)
                            {
                                (goToAction.Destination as PdfPageDirectDestination).Page = this.Pages[num];
                            }
                        }
                        else
                        {
                            PdfPageDirectDestination pdd = ann.Destination as PdfPageDirectDestination;

                            if (pdd != null)
                            {
                                PdfCosDictionary dict = pdd.DestinationArray[0] as PdfCosDictionary;

                                if (dict != null)
                                {
                                    int num = this.Pages.IndexOf(dict);

                                    if (num != -1)
                                    {
                                        if (num < this.Pages.Count)
                                        {
                                            pdd.Page = this.Pages[num];
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the outlines.
        /// </summary>
        private void ReadOutlines()
        {
            // The collection is created even when no outline exists, so Outline is never null
            // while outlines are enabled.
            this.outline = new PdfOutlineItemCollection(null);
            this.outline.Document = this;
            PdfCosDictionary outlines = this.PdfFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;

            if (outlines != null)
            {
                PdfCosDictionary first = outlines[PdfNames.First] as PdfCosDictionary;
                this.ReadOutlines(first, outline);
                // Reading must not mark the outline root as modified.
                outlines.IsModified = false;
            }
            else
            {
                // the document does not contain outline but PDF spec requires the 
                // collection to contain this item !!!

                outlines = new PdfCosDictionaryContainer();
                outlines[PdfNames.Type] = PdfNames.Outlines;
                outlines[PdfNames.Count] = new PdfCosNumber(0);

                // custom defined key, it is added here so we can track and remove it if needed
                outlines["/Source:MIVOZA.Pdf"] = new PdfCosBoolean(true);
                outlines.IsModified = false;
                this.PdfFile.Catalog[PdfNames.Outlines] = outlines;
            }
        }

        // takes outlines, reads and creates dictionaries
        private void ReadOutlines(PdfCosDictionary this_item, PdfOutlineItemCollection parentCollection)
        {
            // Count updates are suspended while loading, so the loaded /Count values are not
            // recomputed for each added item. They are re-enabled after the loop.
            parentCollection.SkipCountUpdate = true;

            while (this_item != null)
            {
                // The next sibling is read before the item is added, so the walk over /Next does
                // not depend on what adding does to the dictionary.
                PdfCosDictionary next_item = this_item[PdfNames.Next] as PdfCosDictionary;

                PdfOutlineItem item = new PdfOutlineItem(this_item);
                parentCollection.Add(item);

                if (parentCollection.ParentItem != null)
                {
                    // The parent's modified flag is cleared after each add, so building the tree
                    // leaves it unmodified.
                    parentCollection.ParentItem.Dictionary.IsModified = false;
                }

                PdfPageDirectDestination pageDest = item.Destination as PdfPageDirectDestination;
                if (pageDest != null)
                {
                    this.FindDestinationPage(pageDest);
                }
                else
                {
                    this.FindDestinationPage(item.Action as PdfGoToAction);
                }

                // Children are read through /First. The recursion depth equals the outline
                // nesting.
                this.ReadOutlines(this_item[PdfNames.First] as PdfCosDictionary, item.Items);

                this_item = next_item;
                item.Dictionary.IsModified = false;
            }

            parentCollection.SkipCountUpdate = false;
        }

        private void FindDestinationPage(PdfGoToAction goToAction)
        {
            if (goToAction != null)
            {
                this.FindDestinationPage(goToAction.Destination as PdfPageDirectDestination);
            }
        }

        // search for page in pages list and assign it to page direct destination
        private void FindDestinationPage(PdfPageDirectDestination pageDest)
        {
            // Binds a direct destination to the first page whose dictionary matches element 0. If
            // nothing matches, Page stays unset.
            if (pageDest != null)
            {
                PdfCosDictionary page = pageDest.DestinationArray[0] as PdfCosDictionary;
                if (page != null)
                {
                    for (int i = 0; i < this.Pages.Count; ++i)
                    {
                        if (PdfPageCollection.IsPage(this.Pages[i], page))
                        {
                            pageDest.Page = this.Pages[i];
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the form.
        /// </summary>
        /// <param name="document">The document.</param>
        private void ReadForm(PdfCosDictionary document)
        {
            this.form = new PdfForm(this, document);
            this.form.LoadFields();
        }

        /// <summary>
        /// Reads the document actions.
        /// </summary>
        private void ReadDocumentActions()
        {
            PdfCosDictionary oAction = this.PdfFile.Catalog[PdfNames.OpenAction] as PdfCosDictionary;

            if (oAction != null)
            {
                this.openAction = PdfAction.CreateAction(oAction);
                this.FindDestinationPage(this.openAction as PdfGoToAction);
            }

            PdfCosDictionary aaNode = this.PdfFile.Catalog[PdfNames.AA] as PdfCosDictionary;

            if (aaNode != null)
            {
                PdfCosDictionary waNode = aaNode[PdfNames.WC] as PdfCosDictionary;
                if (waNode != null)
                {
                    this.onBeforeCloseAction = PdfAction.CreateAction(waNode) as PdfJavaScriptAction;
                }

                waNode = aaNode[PdfNames.WS] as PdfCosDictionary;
                if (waNode != null)
                {
                    this.onBeforeSaveAction = PdfAction.CreateAction(waNode) as PdfJavaScriptAction;
                }

                waNode = aaNode[PdfNames.DS] as PdfCosDictionary;
                if (waNode != null)
                {
                    this.onAfterSaveAction = PdfAction.CreateAction(waNode) as PdfJavaScriptAction;
                }

                waNode = aaNode[PdfNames.WP] as PdfCosDictionary;
                if (waNode != null)
                {
                    this.onBeforePrintAction = PdfAction.CreateAction(waNode) as PdfJavaScriptAction;
                }

                waNode = aaNode[PdfNames.DP] as PdfCosDictionary;
                if (waNode != null)
                {
                    this.onAfterPrintAction = PdfAction.CreateAction(waNode) as PdfJavaScriptAction;
                }
            }
        }

        /// <summary>
        /// Reads the document information.
        /// </summary>
        private void ReadDocumentInformation()
        {
            if (this.PdfFile.DocumentInfo != null)
            {
                this.documentInformation = new PdfDocumentInformation(this.PdfFile.DocumentInfo);
            }
        }

        /// <summary>
        /// Reads the viewer preferences.
        /// </summary>
        private void ReadViewerPreferences()
        {
            PdfCosDictionary viewerPreferencesDictionary = this.PdfFile.Catalog[PdfNames.ViewerPreferences] as PdfCosDictionary;
            if (viewerPreferencesDictionary != null)
            {
                this.viewerPreferences = new PdfViewerPreferences(viewerPreferencesDictionary);
            }
        }

        /// <summary>
        /// Reads the metadata.
        /// </summary>
        private void ReadMetadata()
        {
            PdfCosStream xmpDictionary = this.PdfFile.Catalog[PdfNames.Metadata] as PdfCosStream;

            if (xmpDictionary != null)
            {
                this.xmpMetadata = new PdfXmpMetadata(xmpDictionary);
            }
        }

        /// <summary>
        /// Reads the java script fragments.
        /// </summary>
        private void ReadJavaScriptFragments()
        {
            this.javaScriptBlocks = new PdfJavaScriptBlockCollection(this.pdfFile.Catalog);
        }

        /// <summary>
        /// Reads the named destinations.
        /// </summary>
        private void ReadNamedDestinations()
        {
            this.namedDestinations = new PdfNamedDestinationCollection(this.pdfFile.Catalog, false);

            for (int i = 0; i < this.namedDestinations.Count; ++i)
            {
                PdfPageDirectDestination pageDest = this.namedDestinations[i].Destination as PdfPageDirectDestination;
                if (pageDest != null)
                {
                    PdfCosDictionaryContainer dictionary = pageDest.DestinationArray[0] as PdfCosDictionaryContainer;
                    if (dictionary != null)
                    {
                        // A negative index leaves the destination unbound.
                        int pageNumber = pdfFile.ObjectStore.GetPageIndex(dictionary.ViewTextFile);
                        if (pageNumber >= 0)
                        {
                            pageDest.Page = this.Pages[pageNumber];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the file attachments.
        /// </summary>
        private void ReadFileAttachments()
        {
            // make sure we do not repeat /AF key (each file attachment annotation should have an entry in this array)
            pdfFile.Catalog["/AF"] = new PdfCosArray();
            this.fileAttachments = new PdfDocumentFileAttachmentCollection(pdfFile.Catalog);
        }

        /// <summary>
        /// Reads the output intents.
        /// </summary>
        private void ReadOutputIntents()
        {
            PdfCosArray outputIntentsArray = this.PdfFile.Catalog[PdfNames.OutputIntents] as PdfCosArray;

            if (outputIntentsArray != null)
            {
                this.outputIntents = new PdfOutputIntentCollection(outputIntentsArray);
            }
        }

        /// <summary>
        /// Reads the optional content properties .
        /// </summary>
        private void ReadOptionalContentProperties()
        {
            PdfCosDictionary oc = this.pdfFile.Catalog[PdfNames.OCProperties] as PdfCosDictionary;

            if (oc != null)
            {
                this.optionalContentProperties = new PdfOptionalContentProperties(oc);

                // When pages are disabled, pages is null and the loop does nothing.
                for (int i = 0; (this.pages != null) && (i < this.pages.Count); ++i)
                {
                    PdfCosDictionary resources = (this.pages[i].CosDictionary)[PdfNames.Resources] as PdfCosDictionary;

                    if (resources != null)
                    {
                        PdfCosDictionary pageOcgs = resources[PdfNames.Properties] as PdfCosDictionary;

                        if (pageOcgs != null)
                        {
                            // InitializationMode is on only while the groups below are added. Only
                            // dictionaries typed /OCG are attached. Other /Properties entries, and
                            // groups not found in the document's list, are skipped.
                            this.pages[i].OptionalContentGroups.InitializationMode = true;

                            foreach (string key in pageOcgs.Keys)
                            {
                                PdfCosDictionary ocg = pageOcgs[key] as PdfCosDictionary;
                                if (ocg != null)
                                {
                                    if (ocg.GetKeyValueAsString(PdfNames.Type, "") == "/OCG")
                                    {
                                        PdfOptionalContentGroup group = this.optionalContentProperties.OptionalContentGroups.GetOptionalContentGroupForCosObject(ocg);

                                        if (group != null)
                                        {
                                            this.pages[i].OptionalContentGroups.Add(group);
                                        }
                                    }
                                }
                            }

                            this.pages[i].OptionalContentGroups.InitializationMode = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the page labeling ranges.
        /// </summary>
        private void ReadPageLabelingRanges()
        {
            this.pageLabelingRanges = new PdfPageLabelingRangeCollection(this.pdfFile.Catalog);
        }
    }
}
