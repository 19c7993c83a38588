/*
 * Lays out a sequence of flow content onto the pages of an underlying fixed document, keeping a
 * vertical cursor on the current page and starting new pages when content overflows. AddContent
 * drives each item's Layout and Draw loop, calling CreateNewPage and EndPage as pages fill;
 * EndPage raises PageCompleted and then compresses the page graphics. Headers and footers are
 * drawn through the same AddContent path each time a page is created. Headings are recorded in
 * order so GenerateTableOfContents can later build outline bookmarks and a contents page, which is
 * laid out twice to learn how many pages it spans. Most document-level properties forward to the
 * fixed document, and Save ends any open page before delegating.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.FlowDocument
{
    public class PdfFlowDocument : PdfDocument
    {
        /// <summary>
        /// Owns every page and document-level object; this class only inserts pages and named
        /// destinations into it, and it is what gets saved.
        /// </summary>
        private PdfFixedDocument fixedDocument;

        /// <summary>
        /// Template that is copied into pageDefaults for each new page, so edits to a page's copy
        /// never reach later pages.
        /// </summary>
        private PdfFlowDocumentDefaults documentDefaults;
        /// <summary>
        /// Per-page copy of the defaults; PageCreated handlers may change it through their event
        /// args, and the margins here drive AvailableWidth, AvailableHeight and the starting
        /// cursor.
        /// </summary>
        private PdfFlowPageDefaults pageDefaults;
        /// <summary>
        /// Page currently receiving content; null before the first AddContent and after
        /// CloseCurrentPage, in which case the next AddContent appends a fresh page.
        /// </summary>
        private PdfPage pdfPage;
        /// <summary>
        /// Set once EndPage has run for pdfPage, so CloseCurrentPage, StartNewPage and Save do not
        /// raise PageCompleted or compress the same page twice.
        /// </summary>
        private bool pageEnded;
        /// <summary>
        /// Top of the next content, measured downward from the page top; it starts at the top
        /// margin and grows by each drawn fragment's shiftY.
        /// </summary>
        private double currentPositionY;
        /// <summary>
        /// Every heading passed to AddContent, in order; used for parent lookup, auto numbering,
        /// destination names, the outline and the contents page.
        /// </summary>
        private List<PdfFlowHeadingContent> headingContents;

        /// <summary>
        /// PageCreated fires in CreateNewPage after the page is sized and before headers and
        /// footers are drawn; PageCompleted fires in EndPage before the graphics are compressed, so
        /// handlers can still draw.
        /// </summary>
        public event EventHandler<PdfFlowPageCreatedEventArgs> PageCreated;
        public event EventHandler<PdfFlowPageEventArgs> PageCompleted;

        /// <summary>
        /// Both fire once per fragment drawn, so content split across pages raises them once on
        /// each page it touches.
        /// </summary>
        public event EventHandler<PdfFlowContentDrawEventArgs> BeforeContentDraw;
        public event EventHandler<PdfFlowContentDrawEventArgs> AfterContentDraw;

        private PdfFlowDocumentHeadersFooters headersFooters;

        public PdfFlowDocument() : this(new PdfFlowDocumentDefaults()) { }

        public PdfFlowDocument(PdfFlowDocumentDefaults documentDefaults)
        {
            if (documentDefaults == null)
            {
                throw new ArgumentNullException("documentDefaults cannot be null");
            }

            this.documentDefaults = documentDefaults;

            fixedDocument = new PdfFixedDocument();
            // Replaced by a new copy as soon as the first page is created.
            pageDefaults = new PdfFlowPageDefaults(documentDefaults.PageDefaults);
            headingContents = new List<PdfFlowHeadingContent>();
            headersFooters = new PdfFlowDocumentHeadersFooters();
        }

        /// <summary>
        /// Requires pdfPage to be set. Example: width 612 with left and right margins of 72 gives
        /// 468.
        /// </summary>
        private double AvailableWidth
        {
            get { return pdfPage.Width - pageDefaults.Margins.Left - pageDefaults.Margins.Right; }
        }

        /// <summary>
        /// Space left below the cursor down to the bottom margin. Example: height 792, cursor at
        /// 100, bottom margin 72 gives 620; it goes negative once the cursor passes the margin.
        /// </summary>
        private double AvailableHeight
        {
            get { return pdfPage.Height - currentPositionY - pageDefaults.Margins.Bottom; }
        }

        #region Wrapper Properties

        /// <summary>
        /// These wrappers read and write the fixed document directly, so values set here are what
        /// Save writes.
        /// </summary>
        public PdfVersion PdfVersion
        {
            get { return fixedDocument.PdfVersion; }
            set { fixedDocument.PdfVersion = value; }
        }

        public PdfVersionExtension VersionExtension
        {
            get { return fixedDocument.VersionExtension; }
            set { fixedDocument.VersionExtension = value; }
        }

        public PdfOutlineItemCollection Outline
        {
            get { return fixedDocument.Outline; }
        }

        public PdfJavaScriptBlockCollection JavaScriptBlocks
        {
            get { return fixedDocument.JavaScriptBlocks; }
        }

        public PdfDocumentFileAttachmentCollection FileAttachments
        {
            get { return fixedDocument.FileAttachments; }
        }

        public PdfOutputIntentCollection OutputIntents
        {
            get { return fixedDocument.OutputIntents; }
            set { fixedDocument.OutputIntents = value; }
        }

        public PdfPageLabelingRangeCollection PageLabelingRanges
        {
            get { return fixedDocument.PageLabelingRanges; }
        }

        public PdfXmpMetadata XmpMetadata
        {
            get { return fixedDocument.XmpMetadata; }
            set { fixedDocument.XmpMetadata = value; }
        }

        public PdfAction OpenAction
        {
            get { return fixedDocument.OpenAction; }
            set { fixedDocument.OpenAction = value; }
        }

        public PdfJavaScriptAction BeforeCloseAction
        {
            get { return fixedDocument.BeforeCloseAction; }
            set { fixedDocument.BeforeCloseAction = value; }
        }

        public PdfJavaScriptAction BeforeSaveAction
        {
            get { return fixedDocument.BeforeSaveAction; }
            set { fixedDocument.BeforeSaveAction = value; }
        }

        public PdfJavaScriptAction AfterSaveAction
        {
            get { return fixedDocument.AfterSaveAction; }
            set { fixedDocument.AfterSaveAction = value; }
        }

        public PdfJavaScriptAction BeforePrintAction
        {
            get { return fixedDocument.BeforePrintAction; }
            set { fixedDocument.BeforePrintAction = value; }
        }

        public PdfJavaScriptAction AfterPrintAction
        {
            get { return fixedDocument.AfterPrintAction; }
            set { fixedDocument.AfterPrintAction = value; }
        }

        public PdfDocumentInformation DocumentInformation
        {
            get { return fixedDocument.DocumentInformation; }
            set { fixedDocument.DocumentInformation = value; }
        }

        public PdfViewerPreferences ViewerPreferences
        {
            get { return fixedDocument.ViewerPreferences; }
            set { fixedDocument.ViewerPreferences = value; }
        }

        public PdfDisplayMode DisplayMode
        {
            get { return fixedDocument.DisplayMode; }
            set { fixedDocument.DisplayMode = value; }
        }

        public PdfPageLayout PageLayout
        {
            get { return fixedDocument.PageLayout; }
            set { fixedDocument.PageLayout = value; }
        }

        #endregion

        /// <summary>
        /// Gets PdfFlowDocument headers and footers.
        /// </summary>
        /// <returns>PdfFlowDocumentHeader for headers and PdfFlowDocumentFooter for footers.</returns>
        public PdfFlowDocumentHeadersFooters HeadersFooters
        {
            get { return headersFooters; }
        }

        /// <summary>
        /// Inserts rather than appends, so the same routine serves the end of the document, an
        /// overflow page placed right after the current one, and a contents page placed at a chosen
        /// index.
        /// </summary>
        private void CreateNewPage(int newPdfPageIndex)
        {
            // A fresh copy per page keeps a handler's margin or size change from leaking into
            // later pages.
            pageDefaults = new PdfFlowPageDefaults(documentDefaults.PageDefaults);
            pdfPage = new PdfPage();
            
            fixedDocument.Pages.Insert(newPdfPageIndex, pdfPage);

            pdfPage.Width = pageDefaults.Width;
            pdfPage.Height = pageDefaults.Height;
            pdfPage.Rotation = pageDefaults.Rotation;

            // Snapshot the page values so that, after the handler runs, any value the handler did
            // not set directly on the page is reapplied from pageDefaults, which the handler may
            // have edited. Example: a handler that sets the defaults width to 842 but leaves the
            // page alone ends with a page width of 842; a width set on the page itself wins.
            if (PageCreated != null)
            {
                double initialWidth = pdfPage.Width;
                double initialHeight = pdfPage.Height;
                int initialRotation = pdfPage.Rotation;
                PdfFlowPageCreatedEventArgs args = new PdfFlowPageCreatedEventArgs(pdfPage, pageDefaults);
                PageCreated(this, args);
                if (initialWidth == pdfPage.Width)
                {
                    pdfPage.Width = pageDefaults.Width;
                }
                if (initialHeight == pdfPage.Height)
                {
                    pdfPage.Height = pageDefaults.Height;
                }
                if (initialRotation == pdfPage.Rotation)
                {
                    pdfPage.Rotation = pageDefaults.Rotation;
                }
            }

            // The cursor is reset after the handler so changed top margins take effect; headers
            // and footers come last because drawing them moves the cursor.
            currentPositionY = pageDefaults.Margins.Top;
            pageEnded = false;
            InitializePageHeadersAndFooters(pdfPage);
        }

        private void EndPage()
        {
            // The flag is set before the event, and compression runs after it, so PageCompleted
            // handlers still draw on uncompressed graphics.
            pageEnded = true;
            if (PageCompleted != null)
            {
                PdfFlowPageEventArgs args = new PdfFlowPageEventArgs(pdfPage);
                PageCompleted(this, args);
            }

            pdfPage.Graphics.Compress();
        }

        private void InitializePageHeadersAndFooters(PdfPage pdfPage)
        {
            // Parity uses the zero-based index, so index 1 counts as an even page (page 2 when
            // numbered from 1).
            bool isFirstPage = fixedDocument.Pages.IndexOf(pdfPage) == 0;
            bool isEvenPage = fixedDocument.Pages.IndexOf(pdfPage) % 2 == 1;

            PdfFlowDocumentFooter footerContent = headersFooters.GetFooterContent(isFirstPage, isEvenPage);
            if (footerContent != null)
            {
                // The bottom margin is temporarily swapped for the footer's, so AvailableHeight
                // lets the footer reach down to its own margin instead of the body margin.
                double initialBottomMargin = pageDefaults.Margins.Bottom;
                pageDefaults.Margins.Bottom = footerContent.BottomMargin;

                // The footer's total height is estimated at the current body width so it can be
                // placed to end at the footer margin.
                double drawEstimate = 0;
                for (int y = 0; y < footerContent.Content.Count; y++)
                {
                    drawEstimate += footerContent.Content[y].GetContentHeight(AvailableWidth);
                }

                // Example: page height 792, footer margin 20, estimated height 30 gives a start of
                // 741.8; the extra 0.2 leaves slack between the estimate and the available height.
                currentPositionY = pdfPage.Height - footerContent.BottomMargin - drawEstimate - 0.2;

                for (int i = 0; i < footerContent.Content.Count; i++)
                {
                    AddContent(footerContent.Content[i]);
                }

                // Restoring the body margin and cursor keeps the footer from changing where body
                // content starts or how much room it gets.
                pageDefaults.Margins.Bottom = initialBottomMargin;
                currentPositionY = pageDefaults.Margins.Top;
            }

            PdfFlowDocumentHeader headerContent = headersFooters.GetHeaderContent(isFirstPage, isEvenPage);
            if (headerContent != null)
            {
                // Header content starts at the header's own top margin, above the body margin.
                currentPositionY = headerContent.TopMargin;

                for (int i = 0; i < headerContent.Content.Count; i++)
                {
                    AddContent(headerContent.Content[i]);
                }

                // Short headers leave the body at the top margin; a header that runs past it
                // pushes body content down below itself.
                if (currentPositionY < pageDefaults.Margins.Top)
                {
                    currentPositionY = pageDefaults.Margins.Top;
                }
            }
        }

        /// <summary>
        /// Called from AddContent after the heading is already appended, which is why the search
        /// starts at the second-to-last entry and skips the heading itself.
        /// </summary>
        private void ResolveHeadingLevelID(PdfFlowHeadingContent fakeHeading)
        {
            int h = 0;
            bool similarFound = false;
            bool parentFound = false;

            h = headingContents.Count - 2;
            // Walks backwards and stops at the first auto-numbered heading of the same level (a
            // sibling) or the first heading of any lower level (a parent). Same-level headings
            // without auto numbering and deeper headings are passed over.
            for (; h >= 0; h--)
            {
                if (headingContents[h].Level == fakeHeading.Level)
                {
                    if (headingContents[h].AutoNumber)
                    {
                        similarFound = true;
                        break;
                    }
                }
                else if (headingContents[h].Level < fakeHeading.Level)
                {
                    parentFound = true;
                    break;
                }
            }

            // The numbering array has one entry per level, so a level 3 heading gets three
            // numbers.
            fakeHeading.NumberingID = new int[fakeHeading.Level];
            if (parentFound || similarFound)
            {
                // Copies the sibling's full number, or the parent's shorter prefix, into the new
                // array.
                Array.Copy(headingContents[h].NumberingID, fakeHeading.NumberingID, headingContents[h].NumberingID.Length);
                if (parentFound)
                {
                    // After a parent, every deeper position starts at 1. Example: parent [2] at
                    // level 1 and a new level 3 heading give [2, 1, 1].
                    h = headingContents[h].NumberingID.Length;
                    while (h < fakeHeading.NumberingID.Length)
                    {
                        fakeHeading.NumberingID[h] = 1;
                        h++;
                    }
                }
                else
                {
                    // After a sibling, only the last position is incremented. Example: previous
                    // level 2 heading [1, 1] gives [1, 2]; a later level 1 heading skips the
                    // deeper entries, finds [1] and gives [2].
                    fakeHeading.NumberingID[fakeHeading.Level - 1]++;
                }
            }
            else
            {
                // With no sibling or parent before it, the heading is numbered all ones, e.g. [1,
                // 1] at level 2.
                h = 0;
                while (h < fakeHeading.NumberingID.Length)
                {
                    fakeHeading.NumberingID[h] = 1;
                    h++;
                }
            }

            // The number prefix copies the formatting of the first text block in the first
            // paragraph, so the heading text is expected to start with a PdfFormattedTextBlock.
            PdfFormattedTextBlock block = new PdfFormattedTextBlock((fakeHeading.FormattedHeadingText.Paragraphs[0].Blocks[0] as PdfFormattedTextBlock));
            block.Text = fakeHeading.HeadingNumberText + " ";

            fakeHeading.FormattedHeadingText.Paragraphs[0].Blocks.Insert(0, block);
        }

        /// <summary>
        /// Builds bookmarks that point at the named destinations AddContent created for each
        /// heading, nesting each under its recorded parent heading.
        /// </summary>
        private void CreateOutlinesForHeadings(PdfFlowDocumentTOCSettings tocSettings)
        {
            Dictionary<PdfFlowHeadingContent, PdfOutlineItem> outlineMap = new Dictionary<PdfFlowHeadingContent, PdfOutlineItem>();
            PdfOutlineItemCollection targetOutlineItemCollection = null;

            for (int index = 0; index < headingContents.Count; index++)
            {
                // A maximum level of 0 means every heading is included.
                if (headingContents[index].Level <= tocSettings.MaxHeadingLevelForDocumentOutline ||
                    tocSettings.MaxHeadingLevelForDocumentOutline == 0)
                {
                    targetOutlineItemCollection = fixedDocument.Outline;

                    PdfOutlineItem outlineItem = new PdfOutlineItem();
                    outlineItem.Title = headingContents[index].ToString();
                    PdfNamedDestination destination = new PdfNamedDestination();
                    destination.Name = headingContents[index].HeadingDestinationName;
                    outlineItem.Destination = destination;

                    // A parent always has a lower level than its child, so if the child passes the
                    // level filter the parent did too and is already in the map.
                    if (headingContents[index].FormatterHeading != null)
                    {
                        targetOutlineItemCollection = outlineMap[headingContents[index].FormatterHeading].Items;
                    }
                    targetOutlineItemCollection.Add(outlineItem);
                    outlineMap[headingContents[index]] = outlineItem;
                }
            }

            outlineMap.Clear();
        }

        /// <summary>
        /// Lays out the contents once at the end of the document only to measure how many pages it
        /// needs, removes those pages, then lays it out again at the requested position with final
        /// page numbers and links. The cursor state is saved and restored so later AddContent calls
        /// continue on the page that was current before.
        /// </summary>
        private void CreateDocumentTableOfContentsPage(PdfFlowDocumentTOCSettings tocSettings)
        {
            PdfPage lastPage = pdfPage;
            PdfFlowPageDefaults lastPageDefaults = pageDefaults;
            double lastCurrentPositionY = currentPositionY;
            bool lastPageEnded = pageEnded;

            if (headingContents.Count > 0)
            {
                int oldPagesCount = fixedDocument.Pages.Count;

                // This measuring pass raises PageCreated and PageCompleted like any other page,
                // even though its pages are discarded.
                CreateNewPage(fixedDocument.Pages.Count);

                PdfFormattedContent contentPageFormattedContent = new PdfFormattedContent();
                for (int index = 0; index < headingContents.Count; index++)
                {
                    if (headingContents[index].Level <= tocSettings.MaxHeadingLevelForContentsPage ||
                        tocSettings.MaxHeadingLevelForContentsPage == 0)
                    {
                        PdfFormattedTextBlock headingText = new PdfFormattedTextBlock(headingContents[index].FormattedHeadingText.ToString(), tocSettings.ContentsTextFont);
                        headingText.TextColor = tocSettings.ContentsTextColor;

                        // Page numbers in this pass only need to occupy about the right width; the
                        // final values are computed in the second pass.
                        string pageNumberText = string.Format("{0}", fixedDocument.Pages.IndexOf(headingContents[index].TargetPage) + 1);
                        if (tocSettings.ContentsPageNumbers != null)
                        {
                            if (tocSettings.ContentsPageNumbers.ContainsKey(headingContents[index].TargetPage))
                            {
                                pageNumberText = tocSettings.ContentsPageNumbers[headingContents[index].TargetPage];
                            }
                        }

                        PdfFillerTextBlock pageNumberBlock = new PdfFillerTextBlock(pageNumberText, tocSettings.ContentsTextFont);
                        pageNumberBlock.TextColor = tocSettings.ContentsTextColor;
                        pageNumberBlock.FillerCharacter = tocSettings.ContentsEntryFiller;

                        PdfFormattedParagraph paragraph = new PdfFormattedParagraph();
                        paragraph.Blocks.Add(headingText);
                        paragraph.Blocks.Add(pageNumberBlock);
                        paragraph.LeftIndentation = (headingContents[index].Level - 1) * tocSettings.ContentsHeadingIndent;
                        paragraph.SpacingAfter = 3;
                        contentPageFormattedContent.Paragraphs.Add(paragraph);
                    }
                }

                if (tocSettings.ContentsTitle != null)
                {
                    AddContent(tocSettings.ContentsTitle);
                }

                PdfFlowTextContent contentPageTextContent = new PdfFlowTextContent(contentPageFormattedContent);

                AddContent(contentPageTextContent);
                EndPage();

                // Number of pages the contents needs, used to shift page numbers of headings that
                // end up after it.
                int newPagesShift = fixedDocument.Pages.Count - oldPagesCount;

                // The measuring pages were all appended at the end, so everything from the old
                // count onward belongs to them.
                while (oldPagesCount < fixedDocument.Pages.Count)
                {
                    fixedDocument.Pages.RemoveAt(oldPagesCount);
                }

                int newPageIndex = tocSettings.ContentsPagePosition;
                // A negative or out-of-range position places the contents at the end of the
                // document.
                if (tocSettings.ContentsPagePosition < 0 || tocSettings.ContentsPagePosition >= fixedDocument.Pages.Count)
                {
                    newPageIndex = fixedDocument.Pages.Count;
                }

                // Overflow inside AddContent inserts each new page right after the current one, so
                // all contents pages stay together starting at this index.
                CreateNewPage(newPageIndex);

                contentPageFormattedContent = new PdfFormattedContent();
                for (int index = 0; index < headingContents.Count; index++)
                {
                    if (headingContents[index].Level <= tocSettings.MaxHeadingLevelForContentsPage ||
                        tocSettings.MaxHeadingLevelForContentsPage == 0)
                    {
                        PdfNamedDestination namedDestination = new PdfNamedDestination();
                        namedDestination.Name = headingContents[index].HeadingDestinationName;

                        PdfGoToAction goToAction = new PdfGoToAction();
                        goToAction.Destination = namedDestination;

                        PdfFormattedTextBlock headingText = new PdfFormattedTextBlock(headingContents[index].FormattedHeadingText.ToString(), tocSettings.ContentsTextFont);
                        headingText.TextColor = tocSettings.ContentsTextColor;
                        headingText.Action = goToAction;

                        // The index is read after the first contents page is inserted. Example:
                        // five pages, a two-page contents at index 1, a heading on former page
                        // index 3 is now at 4; 4 > 1 so it shows 4 + 2 = 6, which is its number
                        // once both contents pages are in place. A heading on index 0 shows 1.
                        int pageIndex = fixedDocument.Pages.IndexOf(headingContents[index].TargetPage);
                        if (pageIndex > newPageIndex)
                        {
                            pageIndex += newPagesShift;
                        }
                        else
                        {
                            pageIndex += 1;
                        }

                        // Entries in ContentsPageNumbers keyed by the target page replace the
                        // computed number.
                        string pageNumberText = string.Format("{0}", pageIndex);
                        if (tocSettings.ContentsPageNumbers != null)
                        {
                            if (tocSettings.ContentsPageNumbers.ContainsKey(headingContents[index].TargetPage))
                            {
                                pageNumberText = tocSettings.ContentsPageNumbers[headingContents[index].TargetPage];
                            }
                        }

                        PdfFillerTextBlock pageNumberBlock = new PdfFillerTextBlock(pageNumberText, tocSettings.ContentsTextFont);
                        pageNumberBlock.TextColor = tocSettings.ContentsTextColor;
                        pageNumberBlock.FillerCharacter = tocSettings.ContentsEntryFiller;
                        pageNumberBlock.Action = goToAction;

                        PdfFormattedParagraph paragraph = new PdfFormattedParagraph();
                        paragraph.Blocks.Add(headingText);
                        paragraph.Blocks.Add(pageNumberBlock);
                        paragraph.LeftIndentation = (headingContents[index].Level - 1) * tocSettings.ContentsHeadingIndent;
                        paragraph.SpacingAfter = 3;
                        contentPageFormattedContent.Paragraphs.Add(paragraph);
                    }
                }

                if (tocSettings.ContentsTitle != null)
                {
                    AddContent(tocSettings.ContentsTitle);
                }

                contentPageTextContent = new PdfFlowTextContent(contentPageFormattedContent);
                AddContent(contentPageTextContent);
                EndPage();
            }

            // Restore the saved state so the document continues where it was before the contents
            // were generated.
            pdfPage = lastPage;
            pageDefaults = lastPageDefaults;
            currentPositionY = lastCurrentPositionY;
            pageEnded = lastPageEnded;
        }

        /// <summary>
        /// Gets available space for content.
        /// </summary>
        /// <returns>Available space width and height.</returns>
        public PdfSize GetAvailableSpace()
        {
            // Before any page exists, the result is the full area between the margins of a freshly
            // copied page default rather than the space below a cursor.
            if (pdfPage == null)
            {
                PdfFlowPageDefaults defaults = new PdfFlowPageDefaults(documentDefaults.PageDefaults);
                return new PdfSize(defaults.Width - defaults.Margins.Left - defaults.Margins.Right,
                    defaults.Height - defaults.Margins.Top - defaults.Margins.Bottom);
            }

            return new PdfSize(AvailableWidth, AvailableHeight);
        }

        /// <summary>
        /// Add content to document.
        /// </summary>
        /// <param name="flowContent">Content to add.</param>
        public void AddContent(PdfFlowContent flowContent)
        {
            // The first call creates the first page lazily, appended at the end.
            if (flowContent == null)
            {
                throw new ArgumentNullException("flowContent");
            }

            if (pdfPage == null)
            {
                CreateNewPage(fixedDocument.Pages.Count);
            }

            PdfFlowHeadingContent headingContent = flowContent as PdfFlowHeadingContent;
            if (headingContent != null)
            {
                // The nearest earlier heading with a lower level becomes the parent, used for
                // outline nesting.
                for (int index = headingContents.Count - 1; index >= 0; index--)
                {
                    if (headingContents[index].Level < headingContent.Level)
                    {
                        headingContent.FormatterHeading = headingContents[index];
                        break;
                    }
                }

                headingContents.Add(headingContent);
                // Names are "HC" plus the 1-based count of recorded headings, so each heading gets
                // a distinct name within the document.
                headingContent.HeadingDestinationName = "HC" + headingContents.Count;
                if (headingContent.AutoNumber)
                {
                    ResolveHeadingLevelID(headingContent);
                }

                // A new heading object built from the recorded one is what gets laid out and
                // drawn; the recorded one keeps TargetPage and the numbering for the contents and
                // outline.
                flowContent = new PdfFlowHeadingContent(headingContent);
            }

            bool destinationCreated = false;
            bool headingDestinationCreated = false;
            int outCode = 0;
            double shiftY = 0;

            // The three rectangles are filled by Layout with the content's bounds, inner bounds
            // and outer bounds, then passed to Draw and the draw events.
            PdfVisualRectangle[] contentBounds = new PdfVisualRectangle[] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };

            flowContent.BeginLayout();
            // Layout returns 1 when the rest of the content fits on this page, 0 when a part is
            // drawn here and the remainder continues, and -1 when nothing is drawn here and a new
            // page is needed; shiftY is how far the drawn part advances the cursor.
            do
            {
                outCode = flowContent.Layout(pageDefaults.Margins.Left, currentPositionY, AvailableWidth,
                    AvailableHeight, contentBounds, ref shiftY);

                if (outCode == 0 || outCode == 1)
                {
                    // Destinations are created only for the first fragment drawn, pointing at its
                    // top on that page.
                    if (!destinationCreated)
                    {
                        if (flowContent.DestinationName != null)
                        {
                            // Names that are blank or only whitespace create no destination.
                            if (flowContent.DestinationName.Trim() != "")
                            {
                                destinationCreated = true;
                                PdfPageDirectDestination pageDestination = new PdfPageDirectDestination();
                                pageDestination.Page = pdfPage;
                                pageDestination.ZoomMode = Mivoza.Pdf.Destinations.PdfDestinationZoomMode.XYZ;
                                pageDestination.Left = 0;
                                pageDestination.Top = currentPositionY;
                                pageDestination.Zoom = 0;

                                PdfNamedDestination namedDestination = new PdfNamedDestination();
                                namedDestination.Name = flowContent.DestinationName;
                                namedDestination.Destination = pageDestination;

                                fixedDocument.NamedDestinations.Add(namedDestination);
                            }
                        }
                    }

                    if (!headingDestinationCreated && headingContent != null)
                    {
                        headingDestinationCreated = true;
                        // The page holding the start of the heading is the one the contents page
                        // lists.
                        headingContent.TargetPage = pdfPage;
                        PdfPageDirectDestination pageDestination = new PdfPageDirectDestination();
                        pageDestination.Page = pdfPage;
                        pageDestination.ZoomMode = Mivoza.Pdf.Destinations.PdfDestinationZoomMode.XYZ;
                        pageDestination.Left = 0;
                        pageDestination.Top = currentPositionY;
                        pageDestination.Zoom = 0;

                        PdfNamedDestination namedDestination = new PdfNamedDestination();
                        namedDestination.Name = headingContent.HeadingDestinationName;
                        namedDestination.Destination = pageDestination;

                        fixedDocument.NamedDestinations.Add(namedDestination);
                    }

                    if (BeforeContentDraw != null)
                    {
                        PdfFlowContentDrawEventArgs args = new PdfFlowContentDrawEventArgs(pdfPage, flowContent);
                        // BeforeContentDraw handlers get new rectangles built from the layout
                        // bounds, while AfterContentDraw handlers get the rectangle objects from
                        // contentBounds themselves.
                        args.ContentBounds = new PdfVisualRectangle(contentBounds[0]);
                        args.ContentInnerBounds = new PdfVisualRectangle(contentBounds[1]);
                        args.ContentOuterBounds = new PdfVisualRectangle(contentBounds[2]);
                        BeforeContentDraw(this, args);
                    }

                    flowContent.Draw(pdfPage.Graphics, pageDefaults.Margins.Left, currentPositionY, AvailableWidth, AvailableHeight,
                            contentBounds);

                    if (AfterContentDraw != null)
                    {
                        PdfFlowContentDrawEventArgs args = new PdfFlowContentDrawEventArgs(pdfPage, flowContent);
                        args.ContentBounds = contentBounds[0];
                        args.ContentInnerBounds = contentBounds[1];
                        args.ContentOuterBounds = contentBounds[2];
                        AfterContentDraw(this, args);
                    }

                    currentPositionY += shiftY;
                }
                // On a split or when nothing fits, the page is ended and the next page is inserted
                // right after it, not necessarily at the end of the document.
                if (outCode == -1 || outCode == 0)
                {
                    EndPage();
                    CreateNewPage(fixedDocument.Pages.IndexOf(pdfPage) + 1);
                }
            } while (outCode != 1);
        }

        /// <summary>
        /// Closes current page being drawn, so subsequent document drawing rendered to next page.
        /// Or start new page if current page is empty.
        /// </summary>
        public void CloseCurrentPage()
        {
            // Only ends a page that is still open; clearing pdfPage makes the next AddContent
            // start a new page at the end.
            if (!pageEnded && pdfPage != null)
            {
                EndPage();
            }

            pdfPage = null;
        }

        /// <summary>
        /// Start creation of new page, eg. close current page and start next page for drawing. 
        /// </summary>
        public void StartNewPage()
        {
            // Unlike CloseCurrentPage, the new page is created at once, so its headers, footers
            // and PageCreated event happen now even if no content follows.
            if (!pageEnded && pdfPage != null)
            {
                EndPage();
            }

            CreateNewPage(fixedDocument.Pages.Count);
        }

        /// <summary>
        /// Gets PdfFixedDocument that has equal content and document defaults with current PdfFlowDocument.
        /// </summary>
        /// <returns>Fixed document of this flow document.</returns>
        public PdfFixedDocument GetFixedDocument()
        {
            // Returns the live instance this document writes into, so pages added later also
            // appear in it.
            return fixedDocument;
        }

        /// <summary>
        /// Generates document contents page and document outline (document bookmarks).
        /// </summary>
        public void GenerateTableOfContents()
        {
            GenerateTableOfContents(new PdfFlowDocumentTOCSettings());
        }

        /// <summary>
        /// Generates document contents page and document outline (document bookmarks).
        /// </summary>
        /// <param name="tocSettings">Table of contents generation settings.</param>
        public void GenerateTableOfContents(PdfFlowDocumentTOCSettings tocSettings)
        {
            // Only headings added before this call are included; the outline is built before the
            // contents page is generated.
            if (tocSettings == null)
            {
                throw new ArgumentNullException("tocSettings");
            }

            if (tocSettings.GenerateDocumentOutline)
            {
                CreateOutlinesForHeadings(tocSettings);
            }
            
            if (tocSettings.GenerateContentsPage)
            {
                CreateDocumentTableOfContentsPage(tocSettings);
            }
        }

        /// <summary>
        /// Save PdfFlowDocument to specified stream, with security handler and object compression settings.
        /// </summary>
        /// <param name="stream">Stream to save document.</param>
        /// <param name="securityHandler">Document security handler.</param>
        /// <param name="enableObjectCompression">Specify if serialized objects should be compressed.</param>
        public override void Save(Stream stream, PdfSecurityHandler securityHandler, bool enableObjectCompression)
        {
            // Ending an open page first raises PageCompleted and compresses its graphics before
            // the fixed document is written.
            if (!pageEnded && pdfPage != null)
            {
                EndPage();
            }

            fixedDocument.Save(stream, securityHandler, enableObjectCompression);
        }
    }
}
