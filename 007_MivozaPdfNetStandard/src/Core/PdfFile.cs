namespace Mivoza.Pdf.Core {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using Mivoza.Pdf.NetStandard;
    using Mivoza.Pdf.Actions;
    using Mivoza.Pdf.Graphics;
    using Mivoza.Pdf.Destinations;
    using Mivoza.Pdf.Core.Cos;
    using System.Security.Cryptography;
    using Mivoza.Pdf.Core.Security;
    using Mivoza.Pdf.Content;
    using Mivoza.Pdf.Annotations;
    using Mivoza.Pdf.Core.Exceptions;

    /// <summary>
    /// Represents PDF file.
    /// </summary>
    public class PdfFile
    {
        Random m_storeID = null;
        long m_prevXrefOffset = 0;
        PluginManager m_catalog = null;
        PdfCosDictionaryContainer m_info = null;
        PdfCosDictionaryContainer m_encrypt = null;
        PdfSecurityHandler m_securityHandler = null;
        ReferenceAttribute m_objectStore = null;

        /// <summary>
        /// Constructor. Creates an empty file with a catalog and an empty page tree.
        /// </summary>
        internal PdfFile()
        {
            PdfCosDictionaryContainer pages = new PdfCosDictionaryContainer();
            pages[PdfNames.Type] = PdfNames.Pages;
            pages[PdfNames.Count] = new PdfCosNumber(0);

            m_catalog = new PluginManager();
            m_catalog[PdfNames.Type] = PdfNames.Catalog;
            m_catalog[PdfNames.Version] = new PdfCosName("/1.4");
            m_catalog[PdfNames.Pages] = pages;

            this.m_storeID = GetNewSecurityID();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="stream">The input stream.</param>
        public PdfFile(Stream stream)
			: this(stream, null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="stream">The input stream.</param>
        /// <param name="password">The input stream password.</param>
        public PdfFile(Stream stream, string password)
        {
            InitializeFile(stream, password);

            m_catalog = m_objectStore.Catalog;
            m_info = m_objectStore.DocumentInfo;
            m_securityHandler = m_objectStore.SecurityHandler;
            this.m_storeID = GetNewSecurityID();
        }

        /// <summary>
        /// Gets enccryption algorithm of the PDF file.
        /// </summary>
        /// <param name="stream">The input stream.</param>
        /// <param name="keySize">The encryption key length.</param>
        /// <returns>The encryption algorigthm.</returns>
        public static PdfEncryptionAlgorithm GetPdfFileEncryptionAlgorithm(Stream stream, out int keySize)
        {
            PdfEncryptionAlgorithm pdfEncryptionAlgorithm = PdfEncryptionAlgorithm.None;
            keySize = 0;

            long startPosition = stream.Position;
            ReferenceAttribute objectStore = new ReferenceAttribute(stream);
            if (objectStore.LoadXRef())
            {
                objectStore.CheckPassword("", 0);
            }
            else if (objectStore.RebuildObjectsTable(startPosition))
            {
                objectStore.CheckPassword("", 0);
            }
            stream.Position = startPosition;

            if (objectStore.SecurityHandler != null)
            {
                if (objectStore.SecurityHandler is WindowSerializer)
                {
                    pdfEncryptionAlgorithm = PdfEncryptionAlgorithm.None;
                }
                else if (objectStore.SecurityHandler is PdfRc4SecurityHandler)
                {
                    pdfEncryptionAlgorithm = PdfEncryptionAlgorithm.RC4;
                    keySize = (objectStore.SecurityHandler as PdfRc4SecurityHandler).KeySize;
                }
                else if (objectStore.SecurityHandler is PdfAesSecurityHandler)
                {
                    pdfEncryptionAlgorithm = PdfEncryptionAlgorithm.AES;
                    keySize = (objectStore.SecurityHandler as PdfAesSecurityHandler).KeySize;
                }
                else
                {
                    pdfEncryptionAlgorithm = PdfEncryptionAlgorithm.Unknown;
                }
            }

            return pdfEncryptionAlgorithm;
        }

        /// <summary>
        /// Checks if the PDF file is encrypted.
        /// </summary>
        /// <param name="stream">The input stream.</param>
        /// <returns>True if the PDF file is encrypted, false otherwise.</returns>
        public static bool IsPdfFileEncrypted(Stream stream)
        {
            int keySize = 0;
            return GetPdfFileEncryptionAlgorithm(stream, out keySize) != PdfEncryptionAlgorithm.None;
        }

        /// <summary>
        /// Checks if the PDF file's user password matches the input password.
        /// </summary>
        /// <param name="stream">The input stream.</param>
        /// <param name="password">The input password.</param>
        /// <returns>True if the PDF file's user password matches the input password, false otherwise.</returns>
        public static bool IsPdfFileUserPassword(Stream stream, string password)
        {
            return IsPdfFilePassword(stream, password, 1);
        }

        /// <summary>
        /// Checks if the PDF file's owner password matches the input password.
        /// </summary>
        /// <param name="stream">The input stream.</param>
        /// <param name="password">The input password.</param>
        /// <returns>True if the PDF file's owner password matches the input password, false otherwise.</returns>
        public static bool IsPdfFileOwnerPassword(Stream stream, string password)
        {
            return IsPdfFilePassword(stream, password, 2);
        }

        /// <summary>
        /// Checks if the PDF file password matches the input password.
        /// </summary>
        /// <param name="stream">The input stream.</param>
        /// <param name="password">The input password.</param>
        /// <param name="passwordType">The password type.</param>
        /// <returns>True if the PDF file password matches the input password, false otherwise.</returns>
        private static bool IsPdfFilePassword(Stream stream, string password, int passwordType)
        {
            bool isPasswordMatching = false;
            long startPosition = stream.Position;
            ReferenceAttribute objectStore = new ReferenceAttribute(stream);
            bool isHeaderFound = objectStore.LoadXRef();
            if (!isHeaderFound)
            {
                isHeaderFound = objectStore.RebuildObjectsTable(startPosition);
            }

            if (isHeaderFound)
            {
                isPasswordMatching = objectStore.CheckPassword(password, passwordType);
            }

            stream.Position = startPosition;

            return isPasswordMatching;
        }

        /// <summary>
        /// Gets the count of PDF objects.
        /// </summary>
        /// <returns>The count of PDF objects.</returns>
        public int GetCosObjectCount()
        {
            return m_objectStore.ObjectsTable.Length;
        }

        /// <summary>
        /// Gets the PDF object by its number.
        /// </summary>
        /// <param name="objectNumber">The number of the object.</param>
        /// <returns>The object (null if not found).</returns>
        public PdfCosObject GetCosObjectByNumber(uint objectNumber)
        {
            PdfCosObject cosObject = null;
            if (objectNumber < m_objectStore.ObjectsTable.Length)
            {
                ToolboxEditor queue = m_objectStore.ObjectsTable[(int)objectNumber];
                if (queue != null)
                {
                    if (queue.CosObject != null)
                    {
                        cosObject = queue.CosObject;
                    }
                    else
                    {
                        ProjectAttribute bookmark = new ProjectAttribute((int)objectNumber, 0);
                        cosObject = m_objectStore.LoadObject(bookmark, m_securityHandler);

                        queue.CosObject = cosObject;
                    }
                }
            }

            return cosObject;
        }

        /// <summary>
        /// Extracts document information from the PDF file.
        /// </summary>
        /// <returns>The document information (null if not found).</returns>
        public PdfDocumentInformation ExtractDocumentInformation()
        {
            PdfDocumentInformation pdfDocumentInformation = null;

            if (m_info != null)
            {
                pdfDocumentInformation = new PdfDocumentInformation(m_info);
            }

            return pdfDocumentInformation;
        }

        /// <summary>
        /// Extracts page content from the PDF file.
        /// </summary>
        /// <param name="pageNumber">The number of the page.</param>
        /// <returns>The extracted page content.</returns>
        public PdfPageContent ExtractPageContent(int pageNumber)
        {
            return ExtractPageContent(pageNumber, null);
        }

        /// <summary>
        /// Extracts page content from the PDF file.
        /// </summary>
        /// <param name="pageNumber">The number of the page.</param>
        /// <param name="clipRectangle">The clip rectangle.</param>
        /// <returns>The extracted page content.</returns>
        public PdfPageContent ExtractPageContent(int pageNumber, PdfVisualRectangle clipRectangle)
        {
            PdfCosDictionary destinationPage = m_objectStore.LoadPageContent(pageNumber);

            if (clipRectangle != null)
            {
                PdfCosArray cropBox = destinationPage[PdfNames.CropBox] as PdfCosArray;
                if (cropBox == null)
                {
                    cropBox = destinationPage[PdfNames.MediaBox] as PdfCosArray;
                }

                double x1 = cropBox.GetElementAsNumber(0);
                double y1 = cropBox.GetElementAsNumber(1);
                double x2 = cropBox.GetElementAsNumber(2);
                double y2 = cropBox.GetElementAsNumber(3);

                int rotate = destinationPage.GetKeyValueAsInt(PdfNames.Rotate, 0);

                PdfPoint pt1 = ServerProvider.ConvertVisualPointToStandardPoint(new PdfPoint(clipRectangle.Left, clipRectangle.Top), x1, y1, x2, y2, rotate);
                PdfPoint pt2 = ServerProvider.ConvertVisualPointToStandardPoint(new PdfPoint(clipRectangle.Left + clipRectangle.Width, clipRectangle.Top + clipRectangle.Height), x1, y1, x2, y2, rotate);

                PdfStandardRectangle newCropBox = new PdfStandardRectangle(pt1.X, pt1.Y, pt2.X, pt2.Y);
                destinationPage[PdfNames.CropBox] = newCropBox.CosArray;
            }

            PdfPageContent pageContent = new PdfPageContent(destinationPage);

            return pageContent;
        }

        public string[] ExtractPageOptionalContentGroupNames(int pageNumber)
        {
            PdfCosDictionary pageDictionary = m_objectStore.LoadPage(pageNumber, true, false);

            List<string> groups = new List<string>();

            PdfCosDictionary resources = pageDictionary[PdfNames.Resources] as PdfCosDictionary;
            if (resources != null)
            {
                PdfCosDictionary properties = resources[PdfNames.Properties] as PdfCosDictionary;
                if (properties != null)
                {
                    foreach (string ocgID in properties.Keys)
                    {
                        PdfCosDictionary group = properties[ocgID] as PdfCosDictionary;
                        if (group != null)
                        {
                            if (group.GetKeyValueAsString(PdfNames.Type, "") == "/OCG")
                            {
                                string ocgName = group.GetKeyValueAsString(PdfNames.Name, "");
                                groups.Add(ocgName);
                            }
                        }
                    }
                }
            }

            if (groups.Count > 0)
            {
                return groups.ToArray();
            }

            return null;
        }

        public PdfPageOptionalContent ExtractPageOptionalContentGroup(int pageNumber, string ocgName)
        {
            PdfPageOptionalContent oc = null;

            PdfCosDictionary pageDictionary = m_objectStore.LoadPageContent(pageNumber);

            PdfCosArray contentReferenceArray = pageDictionary[PdfNames.Contents] as PdfCosArray;

            if (contentReferenceArray == null)
            {
                PdfCosStream contentReference = pageDictionary[PdfNames.Contents] as PdfCosStream;
                if (contentReference != null)
                {
                    contentReferenceArray = new PdfCosArray();
                    contentReferenceArray.Add(contentReference);
                }
            }

            if (contentReferenceArray != null)
            {
                StreamList contentStreamBuilder = new StreamList();
                contentStreamBuilder.OptionalContentGroupName = ocgName;
                contentStreamBuilder.Context = pageDictionary;
                for (int i = 0; i < contentReferenceArray.Length; i++)
                {
                    PdfCosStream contentReference = contentReferenceArray[i] as PdfCosStream;
                    if (contentReference != null)
                    {
                        long startPosition = contentReference.InternalStream.Position;
                        contentStreamBuilder.ParseContent(contentReference.DecodedStream, false, false);
                        contentReference.InternalStream.Position = startPosition;
                    }
                }

                contentStreamBuilder.HandleEndParsing();
                if (contentStreamBuilder.OptionalContentStream.Length > 0)
                {
                    contentStreamBuilder.OptionalContentStream.Position = 0;
                    PdfCosStream contents = new PdfCosStream();
                    contents.InternalStream = LineType.FlateEncode(contentStreamBuilder.OptionalContentStream);
                    contents[PdfNames.Filter] = PdfNames.FlateDecode;

                    oc = new PdfPageOptionalContent(
                        new PdfCosDictionary()
                    {
                        [PdfNames.Contents] = contents,
                        [PdfNames.Resources] = contentStreamBuilder.Resources,
                        [PdfNames.MediaBox] = pageDictionary[PdfNames.MediaBox],
                        [PdfNames.CropBox] = pageDictionary[PdfNames.CropBox],
                        [PdfNames.Rotate] = pageDictionary[PdfNames.Rotate],
                    });
                }

            }

            return oc;
        }

        /// <summary>
        /// Extracts page content from the PDF file.
        /// </summary>
        /// <param name="fromPage">The from page number.</param>
        /// <param name="toPage">The to page number.</param>
        /// <returns>The extracted page content.</returns>
        public PdfPageContent[] ExtractPageContent(int fromPage, int toPage)
        {
            List<PdfPageContent> pageContent = new List<PdfPageContent>();

            for (int i = fromPage; i <= toPage; i++)
            {
                PdfPageContent content = this.ExtractPageContent(i);
                pageContent.Add(content);
            }

            return pageContent.ToArray();
        }

        /// <summary>
        /// Extracts the page from the PDF file.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        /// <returns>The extracted page.</returns>
        public PdfPage ExtractPage(int pageNumber)
        {
            return ExtractPage(pageNumber, false);
        }

        /// <summary>
        /// Extracts page information from the PDF file.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        /// <returns>The extracted page information.</returns>
        public PdfPageInfo ExtractPageInfo(int pageNumber)
        {
            return new PdfPageInfo(m_objectStore.LoadPage(pageNumber, false, false));
        }

        /// <summary>
        /// Extract page implementation.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="disableCacheCleanup">If true, cache cleanup is disabled.</param>
        /// <returns>The extracted page.</returns>
        internal PdfPage ExtractPage(int pageNumber, bool disableCacheCleanup)
        {
            PdfPage page = new PdfPage(m_objectStore.LoadPage(pageNumber, true, disableCacheCleanup) as PdfCosDictionaryContainer, true, true, true);

            page.LoadAnnotations();

            FixupPageLinks(page);

            page.LoadFields();

            page.LoadOptionalContentGroups(m_objectStore.OCProperties);

            return page;
        }

        /// <summary>
        /// Updates link annotations destination pages with corresponding page indices to ensure proper
        /// page links resolution.
        /// </summary>
        /// <param name="page">The page whose annotations needs to be updated.</param>
        private void FixupPageLinks(PdfPage page)
        {
            for (int i = 0; i < page.Annotations.Count; i++)
            {
                if (page.Annotations[i].Type == PdfAnnotationType.Link)
                {
                    PdfLinkAnnotation link = page.Annotations[i] as PdfLinkAnnotation;

                    // we need to remap link annotation destinations to indices, because all our page objects
                    // objects will be deleted before we open subsequent pages and links will become invalid otherwise.
                    PdfPageDirectDestination pageDestination = link.Destination as PdfPageDirectDestination;
                    if (pageDestination != null)
                    {
                        ProjectAttribute pageBookmark = pageDestination.DestinationArray[0] as ProjectAttribute;
                        if (pageBookmark != null)
                        {
                            int pageIndex = m_objectStore.GetPageIndex(pageBookmark.ObjectNumber);
                            if (pageIndex >= 0)
                            {
                                pageDestination.DestinationArray[0] = new PdfCosNumber(pageIndex);
                                PdfPageNumberDestination newDestination = new PdfPageNumberDestination(pageDestination.DestinationArray);
                                link.Destination = newDestination;

                                // prevent handling below
                                pageDestination = null;
                            }
                        }
                    }
                    else
                    {
                        PdfGoToAction pageAction = link.Action as PdfGoToAction;
                        if (pageAction != null)
                        {
                            pageDestination = pageAction.Destination as PdfPageDirectDestination;
                            if (pageDestination != null)
                            {
                                ProjectAttribute pageBookmark = pageDestination.DestinationArray[0] as ProjectAttribute;
                                if (pageBookmark != null)
                                {
                                    int pageIndex = m_objectStore.GetPageIndex(pageBookmark.ObjectNumber);
                                    if (pageIndex >= 0)
                                    {
                                        pageDestination.DestinationArray[0] = new PdfCosNumber(pageIndex);
                                        PdfPageNumberDestination newDestination = new PdfPageNumberDestination(pageDestination.DestinationArray);
                                        pageAction.Destination = newDestination;

                                        // prevent handling below
                                        pageDestination = null;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extracts the JavaScript fragments from the PDF file.
        /// </summary>
        /// <returns>The collection of JavaScript fragments.</returns>
        public PdfJavaScriptBlockCollection ExtractJavaScriptFragments()
        {
            m_objectStore.LoadJavaScript();
            PdfJavaScriptBlockCollection blockCollection = new PdfJavaScriptBlockCollection(m_catalog);
            return blockCollection;
        }

        /// <summary>
        /// Extracts the named destinations from the PDF file.
        /// </summary>
        /// <returns>The collection of named destinations.</returns>
        public PdfNamedDestinationCollection ExtractNamedDestinations()
        {
            return ExtractNamedDestinations(false);
        }

        public PdfNamedDestinationCollection ExtractNamedDestinations(bool enableFastLookup)
        {
            m_objectStore.LoadDests();

            PdfNamedDestinationCollection destinations = new PdfNamedDestinationCollection(m_catalog, enableFastLookup);

            for (int i = 0; i < destinations.Count; i++)
            {
                // we need to remap link annotation destinations to indices, because all our page objects
                // objects will be deleted before we open subsequent pages and links will become invalid otherwise.
                PdfPageDirectDestination pageDestination = destinations[i].Destination as PdfPageDirectDestination;
                if (pageDestination != null)
                {
                    ProjectAttribute pageBookmark = pageDestination.DestinationArray[0] as ProjectAttribute;
                    if (pageBookmark != null)
                    {
                        int pageIndex = m_objectStore.GetPageIndex(pageBookmark.ObjectNumber);
                        if (pageIndex >= 0)
                        {
                            pageDestination.DestinationArray[0] = new PdfCosNumber(pageIndex);
                            PdfPageNumberDestination newDestination = new PdfPageNumberDestination(pageDestination.DestinationArray);
                            destinations[i].Destination = newDestination;

                            // prevent handling below
                            pageDestination = null;
                        }
                    }
                }
            }

            return destinations;
        }

        /// <summary>
        /// Extracts file attachments from the PDF file.
        /// </summary>
        /// <returns>The collection of the file attachments.</returns>
        public PdfDocumentFileAttachmentCollection ExtractFileAttachments()
        {
            m_objectStore.LoadEmbeddedFiles();
            PdfDocumentFileAttachmentCollection fileAttachments = new PdfDocumentFileAttachmentCollection(m_catalog);
            return fileAttachments;
        }

        /// <summary>
        /// Extracts documents outlines from the PDF file.
        /// </summary>
        /// <returns>The collection of PDF outlines.</returns>
        public PdfOutlineItemCollection ExtractOutlines()
        {
            PdfFixedDocument document = new PdfFixedDocument();

            PdfCosDictionary outlines = m_objectStore.LoadOutlines();

            if (outlines != null)
            {
                PdfCosDictionary first = outlines[PdfNames.First] as PdfCosDictionary;
                BuildOutlineTree(first, document.Outline);
            }

            // detach from document
            PdfOutlineItemCollection outlinesCollection = document.Outline;
            outlinesCollection.Document = null;

            document = null;

            return outlinesCollection;
        }

        /// <summary>
        /// Builds outline tree.
        /// </summary>
        /// <param name="start">The start.</param>
        /// <param name="outlines">The outlines.</param>
        private void BuildOutlineTree(PdfCosDictionary start, PdfOutlineItemCollection outlines)
        {
            while (start != null)
            {
                PdfCosDictionary next = start[PdfNames.Next] as PdfCosDictionary;
                PdfOutlineItem outline = new PdfOutlineItem(start);
                outlines.Add(outline);

                PdfPageDirectDestination pageDestination = outline.Destination as PdfPageDirectDestination;
                if (pageDestination != null)
                {
                    ProjectAttribute pageBookmark = pageDestination.DestinationArray[0] as ProjectAttribute;
                    if (pageBookmark != null)
                    {
                        int pageIndex = m_objectStore.GetPageIndex(pageBookmark.ObjectNumber);
                        if (pageIndex >= 0)
                        {
                            pageDestination.DestinationArray[0] = new PdfCosNumber(pageIndex);
                            PdfPageNumberDestination newDestination = new PdfPageNumberDestination(pageDestination.DestinationArray);
                            outline.Destination = newDestination;
                            // prevent handling below
                            pageDestination = null;
                        }
                    }
                }
                else
                {
                    PdfGoToAction pageAction = outline.Action as PdfGoToAction;
                    if (pageAction != null)
                    {
                        pageDestination = pageAction.Destination as PdfPageDirectDestination;
                        if (pageDestination != null)
                        {
                            ProjectAttribute pageBookmark = pageDestination.DestinationArray[0] as ProjectAttribute;
                            if (pageBookmark != null)
                            {
                                int pageIndex = m_objectStore.GetPageIndex(pageBookmark.ObjectNumber);
                                if (pageIndex >= 0)
                                {
                                    pageDestination.DestinationArray[0] = new PdfCosNumber(pageIndex);
                                    PdfPageNumberDestination newDestination = new PdfPageNumberDestination(pageDestination.DestinationArray);
                                    pageAction.Destination = newDestination;
                                    // prevent handling below
                                    pageDestination = null;
                                }
                            }
                        }
                    }
                }

                BuildOutlineTree(start[PdfNames.First] as PdfCosDictionary, outline.Items);

                start = next;
            }
        }

        /// <summary>
        /// Loads an existing PDF file, optionally restricted to the given features.
        /// </summary>
        internal PdfFile(Stream stream, string password, PdfDocumentFeatures features)
        {
            try
            {
                if (features != null)
                {
                    m_prevXrefOffset = LoadDocumentFeatures(stream, password, features);
                }
                else
                {
                    InitializeFileForUpdate(stream, password);
                }
            }
            catch (PdfInvalidPasswordException)
            {
                throw;
            }
            catch (PdfEncryptionException)
            {
                throw;
            }
            catch(PdfInvalidDataException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new PdfException("Cannot load PDF file.", ex);
            }

            m_catalog = m_objectStore.Catalog;
            m_info = m_objectStore.DocumentInfo;
            m_securityHandler = m_objectStore.SecurityHandler;
            this.m_storeID = GetNewSecurityID();
        }

        /// <summary>
        /// Gets the catalog.
        /// </summary>
        internal PluginManager Catalog
        {
            get { return m_catalog; }
        }

        /// <summary>
        /// Gets and sets document information.
        /// </summary>
        internal PdfCosDictionaryContainer DocumentInfo
        {
            get { return m_info; }
            set { m_info = value; }
        }

        /// <summary>
        /// Gets and sets security dictionary.
        /// </summary>
        internal PdfCosDictionaryContainer SecurityDictionary
        {
            get { return m_encrypt; }
            set { m_encrypt = value; }
        }

        /// <summary>
        /// Gets the security handler.
        /// </summary>
        public PdfSecurityHandler SecurityHandler
        {
            get { return m_securityHandler; }
        }

        /// <summary>
        /// Gets and sets the object store.
        /// </summary>
        internal ReferenceAttribute ObjectStore
        {
            get
            {
                return m_objectStore;
            }
            set
            {
                m_objectStore = value;
            }
        }

        /// <summary>
        /// Gets the count of the pages.
        /// </summary>
        public int PageCount
        {
            get
            {
                return m_objectStore.PageCount;
            }
        }

        /// <summary>
        /// Generates new PDF file security GUID.
        /// </summary>
        /// <returns>PDF file security GUID.</returns>
        private Random GetNewSecurityID()
        {
            byte[] securityGUID = Guid.NewGuid().ToByteArray();
            long sTicks = DateTime.Now.Ticks;
            for (int i = 0; i < securityGUID.Length; i++)
            {
                if (securityGUID[i] != 0)
                { 
                    sTicks = sTicks * securityGUID[i];
                }
            }
            int securityID1 = (int)sTicks;
            int securityID2 = (int)((sTicks >> 32) & 0xFFFFFFFF);
            return new Random(securityID1 + securityID2);

        }

        /// <summary>
        /// Loads PDF file for incremental update.
        /// </summary>
        /// <param name="stream">The original PDF stream.</param>
        /// <param name="password">The password.</param>
        private void InitializeFileForUpdate(Stream stream, string password)
        {
            InitializeFile(stream, password);
            m_objectStore.RepairPages();
            m_objectStore.LoadAllObjects();
            m_objectStore.ResolveAllReferences();
        }

        /// <summary>
        /// Initializes file from stream and password.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="password">The password.</param>
        private void InitializeFile(Stream stream, string password)
        {
            long startPosition = stream.Position;
            m_objectStore = new ReferenceAttribute(stream);

            bool isHeaderFound = m_objectStore.LoadXRef();
            if (!isHeaderFound)
            {
                isHeaderFound = m_objectStore.RebuildObjectsTable(startPosition);
            }

            if (isHeaderFound)
            {
                m_objectStore.LoadSecurityHandler(password);
                m_objectStore.LoadCatalog();
                m_objectStore.LoadDocumentInfo();
                m_objectStore.LoadOCProperties();
                m_objectStore.LoadPages();
                m_objectStore.ResolvePageTree();
            }
        }

        /// <summary>
        /// Loads PDF file keeping only the requested features.
        /// </summary>
        /// <param name="stream">The input stream.</param>
        /// <param name="password">The password.</param>
        /// <param name="features">The features.</param>
        /// <returns>The start position of the last XRef, negated when it is an XRef stream.</returns>
        private long LoadDocumentFeatures(Stream stream, string password, PdfDocumentFeatures features)
        {
            long startPosition = stream.Position;
            m_objectStore = new ReferenceAttribute(stream);

            long pos = 0;

            bool isHeaderFound = m_objectStore.LoadXRef();
            if (!isHeaderFound)
            {
                isHeaderFound = m_objectStore.RebuildObjectsTable(startPosition);
            }

            if (isHeaderFound)
            {
                pos = m_objectStore.XRefOffset;
                if (m_objectStore.HasXRefStream)
                {
                    pos = -pos;
                }

                m_objectStore.LoadSecurityHandler(password);
                m_objectStore.LoadCatalog();
                m_objectStore.LoadDocumentInfo();

                if (features.EnablePages)
                {
                    m_objectStore.LoadPages();
                    m_objectStore.RepairPages();
                }

                foreach (string catalogEntry in m_objectStore.Catalog.Keys)
                {
                    switch (catalogEntry)
                    {
                        case "/Pages":
                            if (features.EnablePages)
                            {
                                m_objectStore.LoadCatalogEntry("/Pages");
                            }
                            break;

                        case "/Outlines":
                            if (features.EnableDocumentOutline)
                            {
                                m_objectStore.LoadCatalogEntry("/Outlines");
                            }
                            break;

                        case "/AcroForm":
                            if (features.EnableDocumentFormFields)
                            {
                                m_objectStore.LoadCatalogEntry("/AcroForm");
                            }
                            break;

                        case "/Names":
                            if (features.EnableDocumentJavaScriptFragments)
                            {
                                m_objectStore.LoadCatalogEntry("/JavaScripts");
                            }
                            if (features.EnableDocumentFileAttachments)
                            {
                                m_objectStore.LoadCatalogEntry("/EmbeddedFiles");
                            }
                            if (features.EnableDocumentNamedDestinations)
                            {
                                m_objectStore.LoadCatalogEntry("/Dests");
                            }
                            if (features.EnableDocumentThreads)
                            {
                                m_objectStore.LoadCatalogEntry("/Threads");
                            }
                            break;

                        case "/StructTreeRoot":
                            if (features.EnableDocumentStructureTree)
                            {
                                m_objectStore.LoadCatalogEntry("/StructTreeRoot");
                            }
                            break;

                        default:
                            m_objectStore.LoadCatalogEntry(catalogEntry);
                            break;
                    }
                }

                if (features.EnablePages)
                {
                    for (int i = 0; i < m_objectStore.PageCount; i++)
                    {
                        m_objectStore.ResolvePage(i, features.EnablePageAnnotations, features.EnablePageGraphics);
                    }
                }

                m_objectStore.Catalog.IsModified = false;

            }

            return pos;
        }

        /// <summary>
        /// Writes the complete PDF file.
        /// </summary>
        /// <param name="stream">The PDF file stream.</param>
        /// <param name="fileId">The file identifier data.</param>
        /// <param name="securityHandler">The security handler.</param>
        /// <param name="useObjectStreams">If true, objects are written in object streams with an XREF stream, otherwise with an XREF table.</param>
        internal void WriteFile(Stream stream, byte[] fileId, PdfSecurityHandler securityHandler, bool useObjectStreams)
        {
            WriteFileHeader(stream);

            ControlResolver writerStream = WriteObjects(stream, securityHandler, useObjectStreams);

            long offsetXref = 0;
            if (!useObjectStreams)
            {
                offsetXref = WriteXrefTree(writerStream);
            }

            WriteTrailerAndXref(writerStream, offsetXref, 0, fileId, useObjectStreams);
        }

        /// <summary>
        /// Writes the PDF header using the catalog version.
        /// </summary>
        /// <param name="stream">The PDF file stream.</param>
        private void WriteFileHeader(Stream stream)
        {
            string version = m_catalog.GetKeyValueAsString(PdfNames.Version, "/1.4");

            // use substring to get rid of '/'
            version = version.Substring(1);

            PluginSite.WriteHeader(stream, version);
        }

        /// <summary>
        /// Writes all objects of the file.
        /// </summary>
        /// <param name="stream">The PDF file's stream.</param>
        /// <param name="securityHandler">The security handler.</param>
        /// <param name="useObjectStreams">If true, non-stream objects are written in object streams.</param>
        /// <returns>The writer stream.</returns>
        private ControlResolver WriteObjects(Stream stream, PdfSecurityHandler securityHandler, bool useObjectStreams)
        {
            PdfSecurityHandler securityToUse = securityHandler;

            if (securityHandler == null)
            {
                securityToUse = new WindowSerializer();
            }

            ControlResolver writerStream = new ControlResolver(this.m_storeID.Next(), stream, securityToUse, false);
            long nextObjectNumber = 1;
            writerStream.NextObjectNumber = nextObjectNumber;

            if (m_info != null)
            {
                nextObjectNumber = m_info.SetObjectNumber(writerStream, nextObjectNumber);
            }

            if (securityHandler != null)
            {
                m_encrypt = securityHandler.CreateEncryptDictionary();
                nextObjectNumber = m_encrypt != null ? m_encrypt.SetObjectNumber(writerStream, nextObjectNumber) : nextObjectNumber;
            }

            Dictionary<StoreQueue, bool> dict = m_catalog.GetReferencedObjects();

            // assign object numbers to catalog and its descendants
            foreach (var p in dict)
            {
                nextObjectNumber = p.Key.AssignObjectNumber(writerStream, nextObjectNumber);
            }

            writerStream.XrefOffsets = new long[nextObjectNumber - writerStream.NextObjectNumber + 1];

            if (m_info != null)
            {
                m_info.Save(writerStream, m_info.ObjectNumber);
            }

            if (m_encrypt != null)
            {
                securityToUse = writerStream.SecurityHandler;
                writerStream.SecurityHandler = new WindowSerializer();
                m_encrypt.Save(writerStream, m_encrypt.ObjectNumber);
                writerStream.SecurityHandler = securityToUse;
            }

            if (useObjectStreams)
            {
                List<StoreQueue> sortedList = new List<StoreQueue>();
                List<StoreQueue> streamList = new List<StoreQueue>();

                foreach (var pair in dict)
                {
                    PdfCosStream streamObject = pair.Key as PdfCosStream;
                    if (streamObject != null)
                    {
                        streamList.Add(streamObject);
                    }
                    else
                    {
                        sortedList.Add(pair.Key);
                    }
                }

                List<PdfCosStream> objStms = WriteObjectStreams(writerStream, sortedList, ref nextObjectNumber);
                writerStream.ResizeXrefOffsets(nextObjectNumber);
                writerStream.NextObjectNumber = nextObjectNumber;

                for (int i = 0; i < streamList.Count; i++)
                {
                    streamList[i].Write(writerStream, streamList[i].Number);
                }

                for (int i = 0; i < objStms.Count; i++)
                {
                    objStms[i].Write(writerStream, objStms[i].Number);
                }
            }
            else
            {
                foreach (var pair in dict)
                {
                    pair.Key.Write(writerStream, pair.Key.Number);
                }
            }

            return writerStream;
        }

        /// <summary>
        /// Writes full cross-reference table.
        /// </summary>
        /// <param name="writerStream">The writer stream.</param>
        /// <returns>The offset of the start of the newly written XREF table.</returns>
        private long WriteXrefTree(ControlResolver writerStream)
        {
            long offsetXref = writerStream.OutputStream.Position;

            string tempString = string.Format(CultureInfo.InvariantCulture, "xref\r\n0 {0}\r\n", writerStream.XrefOffsets.Length);
            PluginSite.WriteString(writerStream.OutputStream, tempString);
            PluginSite.WriteString(writerStream.OutputStream, "0000000000 65535 f\r\n");
            for (int i = 1; i < writerStream.XrefOffsets.Length; i++)
            {
                tempString = string.Format(CultureInfo.InvariantCulture, "{0:0000000000} 00000 n\r\n", writerStream.XrefOffsets[i]);
                PluginSite.WriteString(writerStream.OutputStream, tempString);
            }

            return offsetXref;
        }

        /// <summary>
        /// Writes the trailer (or XREF stream) and the file end.
        /// </summary>
        /// <param name="writerStream">The writer stream.</param>
        /// <param name="startXref">The offset of the XREF written to startxref.</param>
        /// <param name="prev">The offset from the start of the previous XREF table or stream.</param>
        /// <param name="fileId">The file identifier data.</param>
        /// <param name="useXrefStream">If true, a full XREF stream is written.</param>
        private void WriteTrailerAndXref(ControlResolver writerStream, long startXref, long prev, byte[] fileId, bool useXrefStream)
        {
            string hashOut = string.Format(CultureInfo.InvariantCulture, "<{0:X02}{1:X02}{2:X02}{3:X02}{4:X02}{5:X02}{6:X02}{7:X02}{8:X02}{9:X02}{10:X02}{11:X02}{12:X02}{13:X02}{14:X02}{15:X02}>",
                fileId[0],
                fileId[1],
                fileId[2],
                fileId[3],
                fileId[4],
                fileId[5],
                fileId[6],
                fileId[7],
                fileId[8],
                fileId[9],
                fileId[10],
                fileId[11],
                fileId[12],
                fileId[13],
                fileId[14],
                fileId[15]);

            PdfCosArray idArray = new PdfCosArray();
            idArray.Add(new PdfCosRawString(hashOut));
            idArray.Add(new PdfCosRawString(hashOut));

            if (prev >= 0 && !useXrefStream)
            {
                PluginSite.WriteString(writerStream.OutputStream, "trailer\r\n");
                PdfCosDictionary trailerDictionary = new PdfCosDictionary();
                trailerDictionary[PdfNames.Size] = new PdfCosNumber(writerStream.XrefOffsets.Length);

                trailerDictionary[PdfNames.Root] = m_catalog;

                if (m_info != null)
                {
                    trailerDictionary[PdfNames.Info] = m_info;
                }

                if (m_encrypt != null)
                {
                    trailerDictionary[PdfNames.Encrypt] = m_encrypt;
                }

                // in updated files PREV is required.
                if (prev != 0)
                {
                    trailerDictionary[PdfNames.Prev] = new PdfCosNumber(Math.Abs(prev));
                }

                trailerDictionary[PdfNames.ID] = idArray;
                trailerDictionary.Save(writerStream, 0);
            }
            else
            {
                // Write XREF Stream
                PdfCosStream trailerDictionaryNew = null;
                if (useXrefStream)
                {
                    startXref = writerStream.OutputStream.Position;
                    trailerDictionaryNew = GetXrefStream(writerStream, startXref);
                    if (m_encrypt != null)
                    {
                        trailerDictionaryNew[PdfNames.Encrypt] = m_encrypt;
                    }
                }
                else
                {
                    writerStream.XrefOffsets[writerStream.XrefOffsets.Length - 1] = startXref;
                    trailerDictionaryNew = GetXrefStreamPart(writerStream);
                    if (m_encrypt != null)
                    {
                        trailerDictionaryNew[PdfNames.Encrypt] = m_encrypt;
                    }
                }

                trailerDictionaryNew[PdfNames.Root] = m_catalog;
                trailerDictionaryNew[PdfNames.Size] = new PdfCosNumber(writerStream.XrefOffsets.Length);

                // in updated files PREV is required.
                if (prev != 0)
                {
                    trailerDictionaryNew[PdfNames.Prev] = new PdfCosNumber(Math.Abs(prev));
                }

                trailerDictionaryNew[PdfNames.ID] = idArray;
                writerStream.SecurityHandler = new WindowSerializer();
                trailerDictionaryNew.Save(writerStream, 0);
            }

            PluginSite.WriteString(writerStream.OutputStream, "\r\nstartxref\r\n");
            PluginSite.WriteReals(writerStream.OutputStream, new double[] { startXref });
            PluginSite.WriteString(writerStream.OutputStream, "\r\n%%EOF\r\n");
        }

        /// <summary>
        /// Starts an update of the PDF file.
        /// </summary>
        /// <param name="stream">The PDF file stream.</param>
        /// <param name="securityHandler">The securityHandler.</param>
        /// <param name="nextObjectNumber">The first object number to use; 1 starts a new file.</param>
        /// <returns>The writer stream.</returns>
        internal ControlResolver BeginUpdate(Stream stream, PdfSecurityHandler securityHandler, long nextObjectNumber)
        {
            bool hasUpdate = true;
            if (nextObjectNumber == 1)
            {
                WriteFileHeader(stream);
                hasUpdate = false;
            }

            if (securityHandler != null)
            {
                m_encrypt = securityHandler.CreateEncryptDictionary();
            }

            Random storeID = new Random();

            securityHandler = securityHandler ?? new WindowSerializer();
            ControlResolver writerStream = new ControlResolver(storeID.Next(), stream, securityHandler, hasUpdate);

            nextObjectNumber = (m_catalog[PdfNames.Pages] as PdfCosDictionaryContainer).SetObjectNumber(writerStream, nextObjectNumber);
            writerStream.NextObjectNumber = nextObjectNumber;

            return writerStream;
        }

        /// <summary>
        /// Finalizes the update by writing remaining objects, XREF and trailer.
        /// </summary>
        /// <param name="writerStream">The stream for writing object.</param>
        /// <param name="fileId">The file identifier data to use into ID array.</param>
        internal void EndUpdate(ControlResolver writerStream, byte[] fileId)
        {
            long nextObjectNumber = writerStream.NextObjectNumber;

            if (m_info != null)
            {
                nextObjectNumber = m_info.SetObjectNumber(writerStream, nextObjectNumber);
            }

            if (m_encrypt != null)
            {
                nextObjectNumber = m_encrypt.SetObjectNumber(writerStream, nextObjectNumber);
            }

            Dictionary<StoreQueue, bool> dict = m_catalog.GetReferencedObjects();

            // assign object numbers to catalog and its descendants
            foreach (var p in dict)
            {
                nextObjectNumber = p.Key.AssignObjectNumber(writerStream, nextObjectNumber);
            }

            // This ensures XREF preserves cross-reference to XRef stream itself.
            if (m_prevXrefOffset < 0)
            {
                writerStream.NextObjectNumber = nextObjectNumber++;
            }

            writerStream.ResizeXrefOffsets(nextObjectNumber - 1);

            if (m_info != null)
            {
                m_info.Save(writerStream, m_info.ObjectNumber);
            }

            if (m_encrypt != null)
            {
                PdfSecurityHandler securityToUse = writerStream.SecurityHandler;
                writerStream.SecurityHandler = new WindowSerializer();
                m_encrypt.Save(writerStream, m_encrypt.ObjectNumber);
                writerStream.SecurityHandler = securityToUse;
            }

            foreach (var p in dict)
            {
                p.Key.Write(writerStream, p.Key.Number);
            }

            long offsetXref = 0;
            if (writerStream.IsIncrementalUpdate)
            {
                offsetXref = WriteXrefSections(writerStream, m_prevXrefOffset < 0);
            }
            else
            {
                offsetXref = WriteXrefTree(writerStream);
            }

            // write trailer and cross-ref
            WriteTrailerAndXref(writerStream, offsetXref, m_prevXrefOffset, fileId, false);
        }

        /// <summary>
        /// Appends an incremental update to the PDF file.
        /// </summary>
        /// <param name="stream">The PDF file stream.</param>
        /// <param name="fileId">The file identifier data.</param>
        /// <param name="securityHandler">The security handler.</param>
        /// <param name="nextObjectNumber">The first object number to use.</param>
        internal void AppendUpdate(Stream stream, byte[] fileId, PdfSecurityHandler securityHandler, long nextObjectNumber)
        {
            // Ensure we append to the very end of a stream even if the stream position is wrong.
            stream.Seek(0, SeekOrigin.End);

            // Write out a new line to ensure there will be no conflicts.
            stream.WriteByte((byte)'\n');

            // Prepare stream to write updated objects.
            ControlResolver writerStream = WriteUpdatedObjects(stream, securityHandler, nextObjectNumber);

            // Append updated XREF.
            long offsetXref = WriteXrefSections(writerStream, m_prevXrefOffset < 0);

            // Write new Trailer and XREF.
            WriteTrailerAndXref(writerStream, offsetXref, m_prevXrefOffset, fileId, false);
        }

        /// <summary>
        /// Writes document information and catalog objects for an update.
        /// </summary>
        /// <param name="stream">The output stream.</param>
        /// <param name="securityHandler">The security handler.</param>
        /// <param name="nextObjectNumber">The start object number.</param>
        /// <returns>The object writer stream.</returns>
        private ControlResolver WriteUpdatedObjects(Stream stream, PdfSecurityHandler securityHandler, long nextObjectNumber)
        {
            Random storeID = new Random();

            PdfSecurityHandler securityHandlerToUse = securityHandler;
            if (securityHandler == null)
            {
                securityHandlerToUse = new WindowSerializer();
            }

            ControlResolver writerStream = new ControlResolver(storeID.Next(), stream, securityHandlerToUse, true);
            writerStream.NextObjectNumber = nextObjectNumber;

            if (m_info != null)
            {
                nextObjectNumber = m_info.SetObjectNumber(writerStream, nextObjectNumber);
            }

            Dictionary<StoreQueue, bool> catalogDictionary = m_catalog.GetReferencedObjects();

            foreach (var p in catalogDictionary)
            {
                nextObjectNumber = p.Key.AssignObjectNumber(writerStream, nextObjectNumber);
            }

            writerStream.NextObjectNumber = nextObjectNumber;

            // This ensures XREF preserves cross-reference to XRef stream itself.
            if (m_prevXrefOffset < 0)
            {
                nextObjectNumber++;
            }

            writerStream.XrefOffsets = new long[nextObjectNumber];

            if (m_info != null)
            {
                m_info.Save(writerStream, m_info.ObjectNumber);
            }

            foreach (var pair in catalogDictionary)
            {
                pair.Key.Write(writerStream, pair.Key.Number);
            }

            return writerStream;
        }

        /// <summary>
        /// Writes XREF table with subsections for the written objects.
        /// </summary>
        /// <param name="writerStream">The writer stream.</param>
        /// <param name="generateXrefStream">A value indicating whether XREF is generated as a stream later, so no table is written.</param>
        /// <returns>The offset of XREF.</returns>
        private long WriteXrefSections(ControlResolver writerStream, bool generateXrefStream)
        {
            long offsetXref = writerStream.OutputStream.Position;
            if (!generateXrefStream)
            {
                PluginSite.WriteString(writerStream.OutputStream, "xref\n");
                for (int i = 1; i < writerStream.XrefOffsets.Length; i++)
                {
                    if (writerStream.XrefOffsets[i] != 0)
                    {
                        int count = 0;
                        int j = i;
                        while (j < writerStream.XrefOffsets.Length && writerStream.XrefOffsets[j] != 0)
                        {
                            count++;
                            j++;
                        }

                        string startNumberStr = string.Format(CultureInfo.InvariantCulture, "{0} {1}\n", i, count);
                        PluginSite.WriteString(writerStream.OutputStream, startNumberStr);
                        for (j = i; j < i + count; j++)
                        {
                            string tmpStr = string.Format(CultureInfo.InvariantCulture, "{0:0000000000} 00000 n\r\n", writerStream.XrefOffsets[j]);
                            PluginSite.WriteString(writerStream.OutputStream, tmpStr);
                        }

                        i += count;
                    }
                }

                if (writerStream.OutputStream.Position - offsetXref <= 5L)
                {
                    PluginSite.WriteString(writerStream.OutputStream, "0 0\n"); // empty subsection to keep the file valid.
                }
            }

            return offsetXref;
        }

        /// <summary>
        /// Decomposes the input integer to bytes in big-endian order, filling the whole buffer.
        /// </summary>
        /// <param name="currentValue">The value to decompose.</param>
        /// <param name="buffer">The buffer to store decomposition results.</param>
        private void DecomposeToBytes(long currentValue, byte[] buffer)
        {
            byte tempByte = 0;

            for (int i = 0; i < buffer.Length; i++)
            {
                tempByte = (byte)(currentValue & 0xFF);
                buffer[buffer.Length - i - 1] = tempByte;
                currentValue >>= 8;
            }
        }

        /// <summary>
        /// Creates XREF stream for the full file.
        /// </summary>
        /// <param name="writerStream">The writer stream.</param>
        /// <param name="offset">The offset of the XREF stream.</param>
        /// <returns>The XREF stream used as trailer.</returns>
        private PdfCosStream GetXrefStream(ControlResolver writerStream, long offset)
        {
            writerStream.XrefOffsets[writerStream.XrefOffsets.Length - 1] = offset;

            // calculate number of bytes to encode second field with maximum value.
            long offsetCopy = writerStream.XrefOffsets[writerStream.XrefOffsets.Length - 1];
            int numBytes = 0;
            while (offsetCopy > 0)
            {
                numBytes++;
                offsetCopy >>= 8;
            }

            byte[] numBuf = new byte[numBytes];

            PdfBlockStream memStream = new PdfBlockStream();

            memStream.WriteByte(0);
            DecomposeToBytes(65535, numBuf);
            memStream.Write(numBuf, 0, numBytes);
            memStream.WriteByte(0);

            // Negative offsets denote objects stored in object streams.
            byte type = 0;
            byte generationNumber = 0;
            for (int i = 1; i < writerStream.XrefOffsets.Length; i++)
            {
                type = 1; // 1 = uncompressed object
                generationNumber = 0;

                long offsetValue = writerStream.XrefOffsets[i];
                if (offsetValue < 0)
                {
                    offsetValue = -offsetValue;
                    generationNumber = (byte)(offsetValue & 0xFF);
                    offsetValue >>= 8;

                    type = 2; // 2 = object in object stream
                }

                memStream.WriteByte(type);
                DecomposeToBytes(offsetValue, numBuf);
                memStream.Write(numBuf, 0, numBytes);
                memStream.WriteByte(generationNumber);
            }

            // Create Trailer
            PdfCosStream xrefStream = new PdfCosStream();
            writerStream.NextObjectNumber = xrefStream.SetObjectNumber(writerStream, writerStream.NextObjectNumber);
            xrefStream.InternalStream = LineType.FlateEncode(memStream);

            xrefStream[PdfNames.Filter] = PdfNames.FlateDecode;
            xrefStream[PdfNames.Type] = PdfNames.XRef;

            xrefStream[PdfNames.W] = new PdfCosArray(new double[] { 1, numBytes, 1 });
            PdfCosArray indexes = new PdfCosArray();
            indexes.Add(new PdfCosNumber(0));
            indexes.Add(new PdfCosNumber(writerStream.XrefOffsets.Length));
            xrefStream[PdfNames.Index] = indexes;

            if (m_info != null)
            {
                xrefStream[PdfNames.Info] = m_info;
            }

            return xrefStream;
        }

        /// <summary>
        /// Creates XREF stream for an update.
        /// </summary>
        /// <param name="writerStream">The writer stream.</param>
        /// <returns>The XREF stream used as trailer.</returns>
        private PdfCosStream GetXrefStreamPart(ControlResolver writerStream)
        {
            long oriValue = writerStream.XrefOffsets[writerStream.XrefOffsets.Length - 1];

            // calculate number of bytes to encode second field with maximum value.
            int numBytes = 0;
            while (oriValue > 0)
            {
                numBytes++;
                oriValue >>= 8;
            }

            byte[] numBuf = new byte[numBytes];
            PdfCosArray indexArray = new PdfCosArray();
            PdfBlockStream memStream = new PdfBlockStream();
            for (int i = 1; i < writerStream.XrefOffsets.Length; i++)
            {
                if (writerStream.XrefOffsets[i] != 0)
                {
                    int size = 0;
                    int tempI = i;

                    // coalesce subsections.
                    while (tempI < writerStream.XrefOffsets.Length && writerStream.XrefOffsets[tempI] != 0)
                    {
                        size++;
                        tempI++;
                    }

                    indexArray.Add(new PdfCosNumber(i));
                    indexArray.Add(new PdfCosNumber(size));

                    for (tempI = i; tempI < i + size; tempI++)
                    {
                        memStream.WriteByte(1);
                        long value = writerStream.XrefOffsets[tempI];
                        DecomposeToBytes(value, numBuf);

                        memStream.Write(numBuf, 0, numBytes);
                        memStream.WriteByte(0);
                    }

                    i += size;
                }
            }

            PdfCosStream xrefStream = new PdfCosStream();
            writerStream.NextObjectNumber = xrefStream.SetObjectNumber(writerStream, writerStream.NextObjectNumber);
            xrefStream.InternalStream = LineType.FlateEncode(memStream);

            xrefStream[PdfNames.Filter] = PdfNames.FlateDecode;
            xrefStream[PdfNames.Type] = PdfNames.XRef;
            xrefStream[PdfNames.W] = new PdfCosArray(new double[] { 1, numBytes, 1 });

            xrefStream[PdfNames.Index] = indexArray;

            if (m_info != null)
            {
                xrefStream[PdfNames.Info] = m_info;
            }

            return xrefStream;
        }

        /// <summary>
        /// Generates object streams.
        /// </summary>
        /// <param name="writerStream">The writer stream.</param>
        /// <param name="sortedList">The list of PDF objects.</param>
        /// <param name="nextObjectNumber">The object number.</param>
        /// <returns>The list of PDF object streams.</returns>
        private List<PdfCosStream> WriteObjectStreams(ControlResolver writerStream, List<StoreQueue> sortedList, ref long nextObjectNumber)
        {
            List<PdfCosStream> objectStreams = new List<PdfCosStream>();

            int objStmElementCount = 0;
            PdfBlockStream objStm = new PdfBlockStream();

            // Writes Objects to Memory
            ControlResolver memWriter = new ControlResolver(m_storeID.Next(), objStm, new WindowSerializer(), false);

            StringBuilder tempString = new StringBuilder();
            for (int i = 0; i < sortedList.Count; i++)
            {
                tempString.AppendFormat("{0} {1} ", sortedList[i].Number, objStm.Position);
                (sortedList[i] as PdfCosDictionaryContainer).WriteDictionary(memWriter, 0);
                writerStream.XrefOffsets[sortedList[i].Number] = -((nextObjectNumber << 8) + objStmElementCount);
                objStmElementCount++;

                if (objStmElementCount > 255 || (i == (sortedList.Count - 1)))
                {
                    PdfCosStream objStmContent = new PdfCosStream();

                    // precede objects in stream with text header containing object numbers and offsets in stream for every object
                    byte[] headerBytes = NetworkToken.Instance.Encode(tempString.ToString());
                    PdfBlockStream headerStream = new PdfBlockStream();

                    Bookmark stmWriter = new Bookmark(headerStream);
                    stmWriter.Compress(new System.IO.MemoryStream(headerBytes));
                    objStm.Position = 0;
                    stmWriter.Compress(objStm);
                    stmWriter.Finish();

                    objStmContent.InternalStream = headerStream;
                    objStmContent[PdfNames.Filter] = PdfNames.FlateDecode;
                    objStmContent[PdfNames.Type] = PdfNames.ObjStm;
                    objStmContent[PdfNames.N] = new PdfCosNumber(objStmElementCount);
                    objStmContent[PdfNames.First] = new PdfCosNumber(tempString.Length);
                    objStmContent.AssignObjectNumber(memWriter, nextObjectNumber);

                    objectStreams.Add(objStmContent);

                    objStm.SetLength(0);
                    objStmElementCount = 0;
                    nextObjectNumber++;
                    tempString.Remove(0, tempString.Length);
                }
            }

            return objectStreams;
        }
    }
}
