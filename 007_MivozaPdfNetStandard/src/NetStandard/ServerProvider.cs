/*
 * Converts points and rectangles between PDF page space and a visual space measured from the crop
 * box edges, or from the media box when there is no crop box; the page rotation decides which edge
 * each axis runs from, and an unrotated page has y flipped from the top. The point converters in
 * the two directions undo each other case by case, and the rectangle converters are built on them.
 * Other helpers embed pending font programs into resource dictionaries, recursing into form
 * XObjects, merge two resource dictionaries, and look a key up along a /Parent chain.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
    internal class ServerProvider
    {
        #region Methods

        /// <summary>
        /// Uses the crop box when present, else the media box, and converts a copy so the caller's
        /// point is unchanged.
        /// </summary>
        internal static PdfPoint ConvertStandardPointToVisualPoint(PdfPoint point, PdfPage page)
        {
            PdfStandardRectangle mediaBox = page.CropBox;
            if (mediaBox == null)
                mediaBox = page.MediaBox;

            var newPoint = new PdfPoint(point.X, point.Y);

            ConvertStandardPointToVisualPoint(newPoint, mediaBox.LLX, mediaBox.LLY, mediaBox.URX, mediaBox.URY, page.Rotation);

            return newPoint;
        }

        internal static void ConvertStandardPointToVisualPoint(PdfPoint point, double llx, double lly, double urx, double ury, int rotation)
        {
            double x = 0;
            double y = 0;

            // The overload overwrites the given point's X and Y. A rotation other than the seven
            // listed leaves x and y at 0, making the point the origin. Each negative rotation uses
            // the formulas of the rotation 360 degrees higher.
            switch (rotation)
            {
                case -270:
                    x = point.Y - lly;
                    y = point.X - llx;
                    break;
                case -180:
                    x = urx - point.X;
                    y = point.Y - lly;
                    break;
                case -90:
                    x = ury - point.Y;
                    y = urx - point.X;
                    break;
                case 90:
                    x = point.Y - lly;
                    y = point.X - llx;
                    break;
                case 180:
                    x = urx - point.X;
                    y = point.Y - lly;
                    break;
                case 270:
                    x = ury - point.Y;
                    y = urx - point.X;
                    break;
                // With box 0,0,612,792, the point (100, 700) becomes (100, 92).
                case 0:
                    x = point.X - llx;
                    y = ury - point.Y;
                    break;
            }

            point.X = x;
            point.Y = y;
        }

        internal static PdfPoint ConvertVisualPointToStandardPoint(PdfPoint point, PdfPage page)
        {
            PdfStandardRectangle mediaBox = page.CropBox;
            if (mediaBox == null)
                mediaBox = page.MediaBox;

            double llx = mediaBox.LLX;
            double lly = mediaBox.LLY;
            double urx = mediaBox.URX;
            double ury = mediaBox.URY;
            int rotation = page.Rotation;

            return ConvertVisualPointToStandardPoint(point, llx, lly, urx, ury, rotation);
        }

        /// <summary>
        /// Each case reverses the matching forward case; at 90 the forward x = Y - lly is undone by
        /// y = lly + x. An unlisted rotation gives (0, 0). A new point is returned.
        /// </summary>
        internal static PdfPoint ConvertVisualPointToStandardPoint(PdfPoint point, double llx, double lly, double urx, double ury, int rotation)
        {
            double x = 0;
            double y = 0;
            switch (rotation)
            {
                case -270:
                    x = llx + point.Y;
                    y = lly + point.X;
                    break;
                case -180:
                    x = urx - point.X;
                    y = lly + point.Y;
                    break;
                case -90:
                    x = urx - point.Y;
                    y = ury - point.X;
                    break;
                case 90:
                    x = llx + point.Y;
                    y = lly + point.X;
                    break;
                case 180:
                    x = urx - point.X;
                    y = lly + point.Y;
                    break;
                case 270:
                    x = urx - point.Y;
                    y = ury - point.X;
                    break;
                // With box 0,0,612,792, the point (100, 92) maps back to (100, 700).
                case 0:
                    x = llx + point.X;
                    y = ury - point.Y;
                    break;
            }

            return new PdfPoint(x, y);
        }

        /// <summary>
        /// Rotation and the y flip can swap which corner is upper or left, so the smaller
        /// coordinates become the origin and absolute differences the size. With box 0,0,612,792 at
        /// rotation 0, corners (100,100) and (200,300) map to (100,692) and (200,492), giving x
        /// 100, y 492, width 100, height 200.
        /// </summary>
        internal static PdfVisualRectangle ConvertToVisualRectangle(PdfStandardRectangle rect, PdfPage page)
        {
            PdfPoint ll = ServerProvider.ConvertStandardPointToVisualPoint(rect.LL, page);
            PdfPoint ur = ServerProvider.ConvertStandardPointToVisualPoint(rect.UR, page);

            double x = Math.Min(ll.X, ur.X);
            double y = Math.Min(ll.Y, ur.Y);
            double width = Math.Abs(ur.X - ll.X);
            double height = Math.Abs(ur.Y - ll.Y);

            return new PdfVisualRectangle(x, y, width, height);
        }

        /// <summary>
        /// Maps the visual top-left and bottom-right corners and passes them on in that order. At
        /// rotation 0 with box 0,0,612,792, the visual rect (100, 492, 100, 200) gives (100, 300)
        /// and (200, 100).
        /// </summary>
        internal static PdfStandardRectangle ConvertToStandardRectangle(PdfVisualRectangle rect, PdfPage page)
        {
            PdfPoint ll = ServerProvider.ConvertVisualPointToStandardPoint(new PdfPoint(rect.Left, rect.Top), page);
            PdfPoint ur = ServerProvider.ConvertVisualPointToStandardPoint(new PdfPoint(rect.Left + rect.Width, rect.Top + rect.Height), page);

            return new PdfStandardRectangle(ll.X, ll.Y, ur.X, ur.Y);
        }

        internal static void EmbedFontFiles(PdfCosDictionary resources)
        {
            // The /SubsetInProgress marker guards recursion: if form resources lead back to a
            // dictionary already being processed, that call returns at once.
            if (resources["/SubsetInProgress"] != null)
                return;
            resources["/SubsetInProgress"] = new PdfCosBoolean(true);
            PdfCosDictionary fonts = resources[PdfNames.Font] as PdfCosDictionary;
            if (fonts != null)
            {
                foreach (string key in fonts.Keys)
                {
                    // Key strings are turned into name objects with PdfNames.GetMatchingName
                    // before lookup.
                    PdfCosName fontName = PdfNames.GetMatchingName(key);

                    PdfCosDictionary font = fonts[fontName] as PdfCosDictionary;
                    if (font != null)
                    {
                        // A font is processed only when its /XFPDF:P entry is a PackageType. Its
                        // SourceObject must be a DiskService, which supplies the CMap, the font
                        // file, the subset flag and the CIDSet.
                        PackageType fontProgram = font["/XFPDF:P"] as PackageType;

                        if (fontProgram != null)
                        {
                            DiskService tt = fontProgram.SourceObject as DiskService;

                            // A /ToUnicode CMap is added only for Identity-H encoded fonts.
                            if (font.GetKeyValueAsString("/Encoding", "") == "/Identity-H")
                                font["/ToUnicode"] = tt.CreateToUnicodeCMap();

                            PdfBlockStream fontFile = tt.WriteFontFile();

                            bool subset = tt.Subset;
                            PdfBlockStream cidset = tt.CidSet;

                            string bf = font.GetKeyValueAsString("/BaseFont", "");

                            // A font that is not subset loses its tag prefix. Substring(8) drops
                            // the slash, six chars and the plus, so /ABCDEF+Arial becomes /Arial.
                            // This holds only when the plus sits at index 7.
                            if (subset == false)
                            {
                                if (bf.IndexOf("+") != -1)
                                {
                                    bf = "/" + bf.Substring(8);
                                    font[PdfNames.BaseFont] = new PdfCosName(bf);
                                }
                            }

                            PdfCosDictionary fontDescriptor = font[PdfNames.FontDescriptor] as PdfCosDictionary;

                            // A font without its own descriptor is looked up through its first
                            // /DescendantFonts entry, and font then refers to that descendant.
                            if (fontDescriptor == null)
                            {
                                PdfCosArray descendantFonts = font[PdfNames.DescendantFonts] as PdfCosArray;
                                if (descendantFonts != null)
                                {
                                    font = descendantFonts[0] as PdfCosDictionary;
                                    if (font != null)
                                    {
                                        fontDescriptor = font[PdfNames.FontDescriptor] as PdfCosDictionary;
                                    }
                                }
                            }

                            if (fontDescriptor != null)
                            {
                                fontDescriptor[PdfNames.FontName] = new PdfCosName(bf);

                                PdfCosStream cosFontFile = new PdfCosStream();
                                cosFontFile.InternalStream = LineType.FlateEncode(fontFile);
                                cosFontFile[PdfNames.Filter] = PdfNames.FlateDecode;
                                // /Length1 records the unencoded font file length, while the
                                // stream holds the Flate-encoded bytes.
                                cosFontFile[PdfNames.Length1] = new PdfCosNumber(fontFile.Length);
                                fontDescriptor[PdfNames.FontFile2] = cosFontFile;

                                // A /CIDSet stream is written only when the font program supplied
                                // one.
                                if (cidset != null)
                                {
                                    PdfCosStream cosCIDSetFile = new PdfCosStream();
                                    cosCIDSetFile.InternalStream = LineType.FlateEncode(cidset);
                                    cosCIDSetFile[PdfNames.Filter] = PdfNames.FlateDecode;
                                    fontDescriptor[PdfNames.CIDSet] = cosCIDSetFile;
                                }

                            }

                            font["/XFPDF:P"] = null;
                        }
                    }
                }
            }

            PdfCosDictionary xobjects = resources[PdfNames.XObject] as PdfCosDictionary;
            if (xobjects != null)
            {
                string[] xobjectNames = xobjects.Keys;
                PdfCosName xobjectName = null;

                for (int i = 0; i < xobjectNames.Length; i++)
                {
                    xobjectName = PdfNames.GetMatchingName(xobjectNames[i]);

                    PdfCosDictionary xobject = xobjects[xobjectName] as PdfCosDictionary;
                    if (xobject != null)
                    {
                        // Only form XObjects have resources to recurse into; other subtypes are
                        // skipped.
                        if (xobject.GetKeyValueAsString("/Subtype", "") == "/Form")
                        {
                            PdfCosDictionary formResources = xobject[PdfNames.Resources] as PdfCosDictionary;
                            if (formResources != null)
                            {
                                EmbedFontFiles(formResources);
                            }
                        }
                    }
                }
            }
            // Removing the marker lets a later call process this dictionary again.
            resources.Remove("/SubsetInProgress");
            resources.IsModified = false;
        }


        /// <summary>
        /// Builds a new dictionary from the seven categories of largeResources, then of resources,
        /// so a same-named entry in resources replaces the earlier one. A fixed /ProcSet of /Pdf,
        /// /Text, /ImageB and /ImageC is added. Either input may be null.
        /// </summary>
        internal static PdfCosDictionary MergeResources(PdfCosDictionary largeResources, PdfCosDictionary resources)
        {
            PdfCosDictionary mergedResources = new PdfCosDictionary();

            MergeResources("/Font", mergedResources, largeResources);
            MergeResources("/XObject", mergedResources, largeResources);
            MergeResources("/ExtGState", mergedResources, largeResources);
            MergeResources("/Shading", mergedResources, largeResources);
            MergeResources("/Pattern", mergedResources, largeResources);
            MergeResources("/Properties", mergedResources, largeResources);
            MergeResources("/ColorSpace", mergedResources, largeResources);

            MergeResources("/Font", mergedResources, resources);
            MergeResources("/XObject", mergedResources, resources);
            MergeResources("/ExtGState", mergedResources, resources);
            MergeResources("/Shading", mergedResources, resources);
            MergeResources("/Pattern", mergedResources, resources);
            MergeResources("/Properties", mergedResources, resources);
            MergeResources("/ColorSpace", mergedResources, resources);

            PdfCosArray pdfProcSet = new PdfCosArray();
            pdfProcSet.Add(new PdfCosName("/Pdf"));
            pdfProcSet.Add(new PdfCosName("/Text"));
            pdfProcSet.Add(new PdfCosName("/ImageB"));
            pdfProcSet.Add(new PdfCosName("/ImageC"));

            mergedResources["/ProcSet"] = pdfProcSet;

            return mergedResources;
        }

        /// <summary>
        /// A null source or a missing category adds nothing. Otherwise the merged category
        /// dictionary is created on first use and each entry is copied into it by key.
        /// </summary>
        private static void MergeResources(string resourceDictName, PdfCosDictionary mergedResources, PdfCosDictionary resources)
        {
            if (resources == null || resources[resourceDictName] == null)
                return;

            PdfCosName resourceDictNameKey = PdfNames.GetMatchingName(resourceDictName);

            PdfCosDictionary mergedResourceDict = mergedResources[resourceDictNameKey] as PdfCosDictionary;
            if (mergedResourceDict == null)
            {
                mergedResourceDict = new PdfCosDictionary();
                mergedResources[resourceDictName] = mergedResourceDict;
            }

            resources = resources[resourceDictNameKey] as PdfCosDictionary;
            if (resources != null)
            {
                foreach (string key in resources.Keys)
                {
                    mergedResourceDict[key] = resources[key];
                }
            }
        }

        /// <summary>
        /// Returns the key's value from resources, or else from the nearest /Parent up the chain
        /// that has it, or null when none has it.
        /// </summary>
        internal static PdfCosObject FindInheritedValue(PdfCosDictionary resources, PdfCosName key)
        {
            PdfCosDictionary parentResources = null;
            PdfCosObject value = resources[key];

            if (value == null)
            {
                parentResources = resources[PdfNames.Parent] as PdfCosDictionary;
                while (parentResources != null)
                {
                    value = parentResources[key];
                    if (value != null)
                        break;

                    PdfCosDictionary _parentResources = parentResources[PdfNames.Parent] as PdfCosDictionary;
                    // A dictionary whose /Parent is itself ends the walk with null.
                    if (_parentResources == parentResources)
                    {
                        value = null;
                        break;
                    }
                    else
                        parentResources = _parentResources;
                }
            }

            return value;
        }

        #endregion
    }
}
