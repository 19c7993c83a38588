using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Transforms;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents a page content extractor.
    /// </summary>
    public class PdfContentExtractor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfContentExtractor"/> class.
        /// </summary>
        /// <param name="page">The page whose content to extract.</param>
        public PdfContentExtractor(PdfPage page)
        {
            Page = page;
            Encodings = new PdfEncodingCollection();
        }

        private PdfPage Page
        { get; }

        /// <summary>
        /// Gets the character encodings collection used in glyphs extraction and text operations.
        /// </summary>
        public PdfEncodingCollection Encodings
        { get; }

        internal void ParseContents()
        {
            PdfCosArray contents = Page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;

            if (contents != null)
            {
                PdfContentParser p = new PdfContentParser();

                for (int i = 0; i < contents.Length; i++)
                {
                    PdfCosStream stream = contents[i] as PdfCosStream;
                    if (stream != null)
                    {
                        p.ParseContent(stream.DecodedStream, false, false);
                    }
                }
                p.HandleEndParsing();
            }
        }

        /// <summary>
        /// Extracts the visual objects from the page.
        /// </summary>
        /// <param name="includeImageData">
        /// A flag that indicates whether to include image raw data.
        /// Note that setting to true may cause the process to consume memory especially if the images are large.
        /// </param>
        /// <returns>A collections of <see cref="PdfVisualObject"/> which represents the page visual objects.</returns>
        public PdfVisualObjectCollection ExtractVisualObjects(bool includeImageData)
        {
            return ExtractVisualObjects(includeImageData, false);
        }

        /// <summary>
        /// Extracts the visual objects from the page.
        /// </summary>
        /// <param name="includeImageData">
        /// A flag that indicates whether to include image raw data.
        /// Note that setting to true may cause the process to consume memory especially if the images are large.
        /// </param>
        /// <param name="keepGraphicContainers">
        /// A flag that indicates whether to preserve the <see cref="PdfGraphicStateContainer"/> and <see cref="PdfGraphicStateProperty"/> instances extracted with the visual objects.
        /// </param>
        public PdfVisualObjectCollection ExtractVisualObjects(bool includeImageData, bool keepGraphicContainers)
        {
            return ExtractVisualObjects(includeImageData, keepGraphicContainers, new PdfContentExtractionContext());
        }

        /// <summary>
        /// Extracts the visual objects from the page.
        /// </summary>
        /// <param name="includeImageData">
        /// A flag that indicates whether to include image raw data.
        /// Note that setting to true may cause the process to consume memory especially if the images are large.
        /// </param>
        /// <param name="keepGraphicContainers">
        /// A flag that indicates whether to preserve the <see cref="PdfGraphicStateContainer"/> and <see cref="PdfGraphicStateProperty"/> instances extracted with the visual objects.
        /// </param>
        /// <param name="context">The <see cref="PdfContentExtractionContext"/> used for content extraction.</param>
        /// <returns>A collections of <see cref="PdfVisualObject"/> which represents the page visual objects.</returns>
        public PdfVisualObjectCollection ExtractVisualObjects(bool includeImageData, bool keepGraphicContainers, PdfContentExtractionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            PdfVisualObjectCollection r = new PdfVisualObjectCollection(new List<PdfVisualObject>());

            PdfCosArray contents = Page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;

            if (contents != null)
            {
                PartitionService p = new PartitionService();
                context.VisualObjectExtractionContext.Resources = Page.ContentStreamContainer;
                context.VisualObjectExtractionContext.Encodings = Encodings;
                context.VisualObjectExtractionContext.IncludeImageData = includeImageData;
                context.VisualObjectExtractionContext.KeepGraphicContainers = keepGraphicContainers;
                p.Context = context.VisualObjectExtractionContext;

                PdfBlockStream stream = new PdfBlockStream();

                for (int i = 0; i < contents.Length; i++)
                {
                    PdfCosStream cosStream = contents[i] as PdfCosStream;
                    if (cosStream != null)
                    {
                        long position = cosStream.InternalStream.Position;
                        cosStream.DecodedStream.WriteTo(stream);
                        cosStream.InternalStream.Position = position;
                        stream.WriteByte(10);
                    }
                }

                stream.Position = 0;

                p.ParseContent(stream, true, true);

                TransformVisualObjects(p.VisualObjects);

                r = new PdfVisualObjectCollection(p.VisualObjects);
            }

            return r;
        }

        private void TransformVisualObjects(IList<PdfVisualObject> collection)
        {
            for (int i = 0; i < collection.Count; i++)
            {
                if (collection[i].Type == PdfVisualObjectType.Image)
                {
                    PdfImageVisualObject iovo = collection[i] as PdfImageVisualObject;

                    for (int j = 0; j < iovo.Image.ImageCorners.Length; j++)
                    {
                        iovo.Image.ImageCorners[j] = ServerProvider.ConvertStandardPointToVisualPoint(iovo.Image.ImageCorners[j], Page);
                    }
                }
                else if (collection[i].Type == PdfVisualObjectType.FormXObject)
                {
                    PdfFormXObjectVisualObject fxovo = collection[i] as PdfFormXObjectVisualObject;

                    for (int j = 0; j < fxovo.FormXObjectCorners.Length; j++)
                    {
                        fxovo.FormXObjectCorners[j] = ServerProvider.ConvertStandardPointToVisualPoint(fxovo.FormXObjectCorners[j], Page);
                    }

                    TransformVisualObjects(fxovo.VisualObjects);
                }
                else if (collection[i].Type == PdfVisualObjectType.Text)
                {
                    PdfTextFragment fragment = (collection[i] as PdfTextVisualObject).TextFragment;

                    for (int j = 0; j < fragment.Glyphs.Count; j++)
                    {
                        PdfTextGlyph glyph = fragment.Glyphs[j];

                        for (int n = 0; n < glyph.GlyphCorners.Length; n++)
                        {
                            glyph.GlyphCorners[n] = ServerProvider.ConvertStandardPointToVisualPoint(glyph.GlyphCorners[n], Page);
                        }
                    }

                    if (fragment.Glyphs.Count > 0)
                    {
                        fragment.FragmentCorners[0] = fragment.Glyphs[0].GlyphCorners[0];
                        fragment.FragmentCorners[1] = fragment.Glyphs[fragment.Glyphs.Count - 1].GlyphCorners[1];
                        fragment.FragmentCorners[2] = fragment.Glyphs[fragment.Glyphs.Count - 1].GlyphCorners[2];
                        fragment.FragmentCorners[3] = fragment.Glyphs[0].GlyphCorners[3];
                    }
                }
                else if (collection[i].Type == PdfVisualObjectType.Path)
                {
                    PdfPathVisualObject pvo = collection[i] as PdfPathVisualObject;

                    for (int j = 0; j < pvo.PathItems.Count; j++)
                    {
                        if (pvo.PathItems[j].Points != null)
                        {
                            for (int n = 0; n < pvo.PathItems[j].Points.Length; n++)
                            {
                                pvo.PathItems[j].Points[n] = ServerProvider.ConvertStandardPointToVisualPoint(pvo.PathItems[j].Points[n], Page);
                            }
                        }

                        if (pvo.PathItems[j].Type == PdfPathItemType.Rectangle)
                        {
                            PdfPoint a = new PdfPoint(Math.Min(pvo.PathItems[j].Points[0].X, pvo.PathItems[j].Points[1].X), Math.Min(pvo.PathItems[j].Points[0].Y, pvo.PathItems[j].Points[1].Y));
                            PdfPoint b = new PdfPoint(Math.Max(pvo.PathItems[j].Points[0].X, pvo.PathItems[j].Points[1].X), Math.Max(pvo.PathItems[j].Points[0].Y, pvo.PathItems[j].Points[1].Y));

                            pvo.PathItems[j].Points[0] = a;
                            pvo.PathItems[j].Points[1] = b;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extracts the images from the page.
        /// </summary>
        /// <param name="includeImageData">
        /// A flag that indicates whether to include image raw data.
        /// Note that setting to true may cause the process to consume memory especially if the images are large.
        /// </param>
        /// <returns>A collection of <see cref="PdfVisualImage"/> objects.</returns>
        public PdfVisualImageCollection ExtractImages(bool includeImageData)
        {
            PdfVisualImageCollection r = new PdfVisualImageCollection(new List<PdfVisualImage>());

            PdfCosArray contents = Page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;

            if (contents != null)
            {
                PdfImageResourceScanner p = new PdfImageResourceScanner();
                p.IncludeInlineImages = includeImageData;
                p.Context = Page.ContentStreamContainer;

                for (int i = 0; i < contents.Length; i++)
                {
                    PdfCosStream cosStream = contents[i] as PdfCosStream;
                    if (cosStream != null)
                    {
                        long position = cosStream.InternalStream.Position;
                        p.ParseContent(cosStream.DecodedStream, false, false);
                        cosStream.InternalStream.Position = position;
                    }
                }
                p.HandleEndParsing();

                for (int i = 0; i < p.Images.Count; i++)
                {
                    for (int j = 0; j < p.Images[i].ImageCorners.Length; j++)
                    {
                        p.Images[i].ImageCorners[j] = ServerProvider.ConvertStandardPointToVisualPoint(p.Images[i].ImageCorners[j], Page);
                    }
                }

                r = new PdfVisualImageCollection(p.Images);
            }

            return r;
        }

        /// <summary>
        /// Extracts the optional content group for the specified name.
        /// </summary>
        /// <param name="ocgName">The optional content group name.</param>
        /// <returns>The extracted <see cref="PdfPageOptionalContent"/> or null if the name was not found.</returns>
        public PdfPageOptionalContent ExtractOptionalContentGroup(string ocgName)
        {
            PdfPageOptionalContent r = null;

            PdfCosArray contents = Page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;

            if (contents != null)
            {
                StreamList p = new StreamList();
                p.OptionalContentGroupName = ocgName;
                p.Context = Page.ContentStreamContainer;

                for (int i = 0; i < contents.Length; i++)
                {
                    PdfCosStream cosStream = contents[i] as PdfCosStream;
                    if (cosStream != null)
                    {
                        long position = cosStream.InternalStream.Position;
                        p.ParseContent(cosStream.DecodedStream, false, false);
                        cosStream.InternalStream.Position = position;
                    }
                }
                p.HandleEndParsing();

                if (p.OptionalContentStream.Length > 0)
                {
                    p.OptionalContentStream.Position = 0;

                    PdfCosStream stream = new PdfCosStream();
                    stream.InternalStream = LineType.FlateEncode(p.OptionalContentStream);
                    stream[PdfNames.Filter] = PdfNames.FlateDecode;

                    PdfCosDictionary resourcesDiccionary = new PdfCosDictionary();
                    resourcesDiccionary[PdfNames.Contents] = stream;
                    resourcesDiccionary[PdfNames.Resources] = p.Resources;
                    resourcesDiccionary[PdfNames.MediaBox] = Page.ContentStreamContainer[PdfNames.MediaBox];
                    resourcesDiccionary[PdfNames.CropBox] = Page.ContentStreamContainer[PdfNames.CropBox];
                    resourcesDiccionary[PdfNames.Rotate] = Page.ContentStreamContainer[PdfNames.Rotate];

                    r = new PdfPageOptionalContent(resourcesDiccionary);
                }
            }

            return r;
        }

        /// <summary>
        /// Extracts and builds a collection of text fragment objects from the page content stream.
        /// </summary>
        /// <returns>A collection of <see cref="PdfTextFragment"/> objects.</returns>
        public PdfTextFragmentCollection ExtractTextFragments()
        {
            return ExtractTextFragments(new PdfContentExtractionContext());
        }

        /// <summary>
        /// Extracts and builds a collection of text fragment objects from the page content stream.
        /// </summary>
        /// <param name="context">The <see cref="PdfContentExtractionContext"/> used to adjust the behaviour of the method.</param>
        /// <returns>A collection of <see cref="PdfTextFragment"/> objects.</returns>
        public PdfTextFragmentCollection ExtractTextFragments(PdfContentExtractionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            return ExtractFragments<MemoryDesigner>(context);
        }

        private PdfTextFragmentCollection ExtractFragments<T>(PdfContentExtractionContext context) where T : ImageCollection, new()
        {
            PdfTextFragmentCollection r = new PdfTextFragmentCollection(new List<PdfTextFragment>());

            PdfCosArray contents = Page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;

            if (contents != null)
            {
                if (context.TextExtractionContext.ExtractionOptions != null)
                {
                    if (context.TextExtractionContext.ExtractionOptions.VisualExtractionBounds != null)
                    {
                        context.TextExtractionContext.ExtractionOptions.ExtractionBounds = ServerProvider.ConvertToStandardRectangle(context.TextExtractionContext.ExtractionOptions.VisualExtractionBounds, Page);
                    }
                }

                T processor = new T();
                context.TextExtractionContext.Resources = Page.ContentStreamContainer;
                context.TextExtractionContext.Encodings = Encodings;
                processor.Context = context.TextExtractionContext;

                PdfBlockStream stream = new PdfBlockStream();

                for (int i = 0; i < contents.Length; i++)
                {
                    PdfCosStream cosStream = contents[i] as PdfCosStream;
                    if (cosStream != null)
                    {
                        long position = cosStream.InternalStream.Position;
                        cosStream.DecodedStream.WriteTo(stream);
                        cosStream.InternalStream.Position = position;
                        stream.WriteByte(10);
                    }
                }

                stream.Position = 0;

                processor.ParseContent(stream, true, true);

                if (context.TextExtractionContext.ExtractionOptions != null)
                {
                    if (context.TextExtractionContext.ExtractionOptions.VisualExtractionBounds != null)
                    {
                        for (int i = processor.Fragments.Count - 1; i >= 0; i--)
                        {
                            if (processor.Fragments[i].Glyphs.Count == 0)
                            {
                                processor.Fragments.RemoveAt(i);
                            }
                        }
                    }
                }

                r = new PdfTextFragmentCollection(processor.Fragments);

                PdfStandardRectangle rCropBox = Page.CropBox ?? Page.MediaBox;
                int rotation = Page.Rotation;
                double lowerLeftX = rCropBox.LLX;
                double lowerLeftY = rCropBox.LLY;
                double upperRightX = rCropBox.URX;
                double upperRightY = rCropBox.URY;

                for (int i = 0; i < r.Count; i++)
                {
                    PdfTextFragment f = r[i];

                    for (int j = 0; j < f.Glyphs.Count; j++)
                    {
                        PdfTextGlyph g = f.Glyphs[j];

                        for (int n = 0; n < g.GlyphCorners.Length; n++)
                        {
                            ServerProvider.ConvertStandardPointToVisualPoint(g.GlyphCorners[n], lowerLeftX, lowerLeftY, upperRightX, upperRightY, rotation);
                        }
                    }

                    f.UpdateFragmentCorners();
                }
            }

            return r;
        }

        // Y distance between text fragments to be considered as a new line 
        // relative to the text size
        private const double NewLineThreshold = 0.3; // 30% of text size

        // X distance between tow fragments to be considered a space 
        //(because two letters may overlay in some occassions)
        // relative to the text size
        private const double SpaceThreshold = 0.128; // 12.8% of text size

        /// <summary>
        /// Extracts text from the PDF page
        /// </summary>
        /// <returns>The extracted text.</returns>
        public string ExtractText()
        {
            return ExtractText(new PdfContentExtractionContext());
        }

        /// <summary>
        /// Extracts text from the PDF page
        /// </summary>
        /// <param name="context">The extraction context.</param>
        /// <returns>The extracted text.</returns>
        public string ExtractText(PdfContentExtractionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            StringBuilder sb = new StringBuilder();
            PdfTextFragmentCollection tfrags = ExtractFragments<ImageCollection>(context);

            for (int i = 0; i < tfrags.Count; i++)
            {
                if (i > 0)
                {
                    if (Math.Abs(tfrags[i - 1].FragmentCorners[0].Y - tfrags[i].FragmentCorners[0].Y) > tfrags[i].TransformedFontSize * NewLineThreshold)
                    {
                        sb.Append("\r\n");
                    }
                    else if (Math.Abs(tfrags[i].FragmentCorners[0].X - tfrags[i - 1].FragmentCorners[2].X) > tfrags[i].TransformedFontSize * SpaceThreshold)
                    {
                        if (tfrags[i].Text.Length == 0 || tfrags[i].Text[0] != ' ')
                        {
                            sb.Append(" ");
                        }
                    }
                }
                sb.Append(tfrags[i].Text);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Extracts words from the PDF page.
        /// </summary>
        /// <returns>A <see cref="PdfTextWordCollection"/> which contains the extracted words.</returns>
        public PdfTextWordCollection ExtractWords()
        {
            return ExtractWords(new PdfContentExtractionContext());
        }

        /// <summary>
        /// Extracts words from the PDF page.
        /// </summary>
        /// <param name="context">The <see cref="PdfContentExtractionContext"/> used for word extraction.</param>
        /// <returns>A <see cref="PdfTextWordCollection"/> which contains the extracted words.</returns>
        public PdfTextWordCollection ExtractWords(PdfContentExtractionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            PdfTextExtractionOptions backup = context.TextExtractionOptions;
            context.TextExtractionOptions = null;
            PdfTextSearchResultCollection results = SearchText(@"(\b[^\s]+\b)", PdfTextSearchOptions.RegExSearch, context);
            context.TextExtractionOptions = backup;

            List<PdfTextWord> words = new List<PdfTextWord>();

            for (int i = 0; i < results.Count; i++)
            {
                PdfTextWord word = new PdfTextWord(results[i].Text);
                word.TextFragments = results[i].TextFragments;

                words.Add(word);
            }

            if (context.TextExtractionOptions != null)
            {
                if (context.TextExtractionOptions.VisualExtractionBounds != null)
                {
                    PdfVisualRectangle rect = context.TextExtractionOptions.VisualExtractionBounds;
                    int count = 0;

                    for (int i = words.Count - 1; i >= 0; i--)
                    {
                        count = 0;

                        for (int j = 0; j < words[i].WordCorners.Length; j++)
                        {
                            if (rect.IsPointInRectangle(words[i].WordCorners[j]))
                            {
                                count++;

                                if (context.TextExtractionOptions.IncludePartialMatches)
                                {
                                    break;
                                }
                            }
                        }

                        if (count > 0 && context.TextExtractionOptions.IncludePartialMatches)
                        {
                            continue;
                        }
                        else
                        {
                            if (count != 4)
                            {
                                words.RemoveAt(i);
                            }
                        }
                    }
                }
            }

            return new PdfTextWordCollection(words);
        }

        /// <summary>
        /// Extracts the content stream operators from the page content stream.
        /// </summary>
        /// <returns>A <see cref="PdfContentStreamOperatorCollection"/> which represents the parsed content stream operators.</returns>
        public PdfContentStreamOperatorCollection ExtractContentStreamOperators()
        {
            DomainResolver processor = new DomainResolver();
            PdfPageTransformer transformer = new PdfPageTransformer(Page);
            transformer.ApplyTransform(processor);

            return processor.Operators;
        }

        /// <summary>
        /// Searches the text in the page and return it's location
        /// </summary>
        /// <param name="text">The text to search for.</param>
        /// <returns>A collection of <see cref="PdfTextSearchResult"/> which represitents the text occurrences.</returns>
        public PdfTextSearchResultCollection SearchText(string text)
        {
            return SearchText(text, PdfTextSearchOptions.CaseInsensitiveSearch);
        }

        /// <summary>
        /// Searches the text in the page and return it's location.
        /// </summary>
        /// <param name="text">The text to search for.</param>
        /// <param name="searchOptions">The search options.</param>
        /// <returns>A collection of <see cref="PdfTextSearchResult"/> which represitents the text occurrences.</returns>
        public PdfTextSearchResultCollection SearchText(string text, PdfTextSearchOptions searchOptions)
        {
            return SearchText(text, searchOptions, new PdfContentExtractionContext());
        }

        /// <summary>
        /// Searches the text in the page and return it's location.
        /// </summary>
        /// <param name="text">The text to search for.</param>
        /// <param name="searchOptions">The search options.</param>
        /// <param name="context">The search context.</param>
        /// <returns>A collection of <see cref="PdfTextSearchResult"/> which represitents the text occurrences.</returns>
        public PdfTextSearchResultCollection SearchText(string text, PdfTextSearchOptions searchOptions, PdfContentExtractionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            List<PdfTextSearchResult> results = new List<PdfTextSearchResult>();
            StringBuilder sb = new StringBuilder();

            PdfTextFragmentCollection tfrags = ExtractTextFragments(context);
            int[] indexers = new int[tfrags.Count + 1];

            int offset;
            offset = 0;

            for (int i = 0; i < tfrags.Count; i++)
            {
                if (i > 0)
                {
                    if (Math.Abs(tfrags[i - 1].FragmentCorners[0].Y - tfrags[i].FragmentCorners[0].Y) > tfrags[i].TransformedFontSize * NewLineThreshold)
                    {
                        if ((searchOptions & PdfTextSearchOptions.IgnoreNewLineSpace) == 0)
                        {
                            sb.Append(" ");
                        }
                    }
                    else if (Math.Abs(tfrags[i].FragmentCorners[0].X - tfrags[i - 1].FragmentCorners[2].X) > tfrags[i].TransformedFontSize * SpaceThreshold)
                    {
                        if (tfrags[i].Text.Length == 0 || tfrags[i].Text[0] != ' ')
                        {
                            sb.Append(" ");
                        }
                    }
                }

                indexers[i] = sb.Length;

                sb.Append(tfrags[i].Text);
            }

            indexers[tfrags.Count] = 999999999;

            string buffer = sb.ToString();

            List<string> w = new List<string>();
            List<int> indexes = new List<int>();

            ExtractWords(buffer, text, searchOptions, w, indexes);

            int ix = 0;
            string bufferLower = "";
            int toIndexPos;

            for (int j = 0; j < w.Count; j++)
            {
                ix = indexes[j];
                text = w[j];
                bufferLower = text.ToLower();

                offset = 0;
                for (; ix >= indexers[offset]; offset++) { }

                int fragIndex = offset - 1;
                int compositaIndex = ix - indexers[fragIndex];

                int compositaPos = 0;

                if (tfrags[fragIndex].Glyphs.Count != tfrags[fragIndex].Text.Length && compositaIndex > 0)
                {
                    StringBuilder m = new StringBuilder();
                    PdfTextGlyphCollection gly = tfrags[fragIndex].Glyphs;

                    for (compositaPos = 0; compositaPos < gly.Count; compositaPos++)
                    {
                        if (compositaIndex == m.Length)
                        {
                            break;
                        }

                        m.Append(gly[compositaPos].Text);
                    }
                }
                else
                {
                    compositaPos = compositaIndex;
                }

                toIndexPos = compositaPos;

                int compositaLen = 0;

                List<PdfTextFragment> positions = new List<PdfTextFragment>();

                while (compositaLen < text.Length)
                {
                    string l = tfrags[fragIndex].Glyphs[compositaPos].Text.ToLower();

                    compositaLen = bufferLower.IndexOf(l, compositaLen) + l.Length;
                    compositaPos++;

                    if (compositaPos >= tfrags[fragIndex].Glyphs.Count)
                    {
                        PdfTextFragment tf = tfrags[fragIndex].GetSubFragment(toIndexPos, compositaPos - toIndexPos);
                        positions.Add(tf);

                        fragIndex++;

                        toIndexPos = 0;
                        compositaPos = 0;
                    }
                }

                if (toIndexPos != compositaPos)
                {
                    PdfTextFragment tf = tfrags[fragIndex].GetSubFragment(toIndexPos, compositaPos - toIndexPos);
                    positions.Add(tf);
                }

                PdfTextSearchResult tres = new PdfTextSearchResult(text);
                tres.TextFragments = new PdfTextFragmentCollection(positions);
                results.Add(tres);
            }

            return new PdfTextSearchResultCollection(results);
        }

        private void ExtractWords(string buffer, string text, PdfTextSearchOptions searchOptions, List<string> textList, List<int> indexesList)
        {
            if ((searchOptions & PdfTextSearchOptions.RegExSearch) == PdfTextSearchOptions.RegExSearch)
            {
                Regex a = new Regex(text, RegexOptions.None);

                MatchCollection matchCollection = a.Matches(buffer);
                for (int i = 0; i < matchCollection.Count; i++)
                {
                    textList.Add(matchCollection[i].Value);
                    indexesList.Add(matchCollection[i].Index);
                }
            }
            else
            {
                string pageText = buffer;
                if ((searchOptions & PdfTextSearchOptions.CaseSensitiveSearch) == 0)
                {
                    buffer = buffer.ToLower();
                    text = text.ToLower();
                }

                int k = text.Length == 0 ? -1 : buffer.IndexOf(text);
                bool c;

                while (k != -1)
                {
                    c = true;
                    if ((searchOptions & PdfTextSearchOptions.WholeWordSearch) == PdfTextSearchOptions.WholeWordSearch)
                    {
                        if (k > 0)
                        {
                            c = c && !char.IsLetterOrDigit(buffer[k - 1]);
                        }

                        if (k + text.Length < buffer.Length)
                        {
                            c = c && !char.IsLetterOrDigit(buffer[k + text.Length]);
                        }
                    }

                    if (c)
                    {
                        textList.Add(pageText.Substring(k, text.Length));
                        indexesList.Add(k);
                    }

                    k = buffer.IndexOf(text, k + text.Length);
                }
            }
        }
    }
}
