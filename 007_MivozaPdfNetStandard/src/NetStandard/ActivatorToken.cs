/*
 * Static helpers that turn SVG-style element attributes and styles into PDF drawing objects:
 * colours, lengths, transforms, pens, brushes, gradient shadings and elliptical-arc geometry.
 * GetPenAndBrush is the main path: it reads stroke and fill values through GetStyleProperty, which
 * walks up the node's ancestors through attributes, inline style and the document's CSS rules.
 * Plain values then become colours through ParseColor, and url(...) references become pattern
 * colours through FindGradient, CreateLinearGradient or CreateRadialGradient, and
 * CreateGradientFunction. The three reference lookups each strip the url(#...) wrapping, search
 * the children of each ancestor starting at the parent, and stop at the nearest ancestor that
 * holds a match. The class keeps no fields, so calls share no state and can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mivoza.Pdf.Core.Xml;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard {
    /// <summary>
    /// Holds only static members and no fields, so every call works only on the nodes and strings
    /// it is given.
    /// </summary>
    internal class ActivatorToken {
        /// <summary>
        /// Returns the element whose id matches the reference held in attribute keywordsList of
        /// propStoreID, looking only inside defs elements; the search starts at the parent and
        /// climbs toward the root, and the result is null when the attribute is missing or nothing
        /// matches.
        /// </summary>
        internal static XmlNode FindReferencedNode(XmlNode propStoreID, XmlName keywordsList) {
            XmlNode xmlNode = null;
            XmlName xmlName = new XmlName("id");
            string id = null;
            // A false TryGetValue means there is no reference, and the method returns null without
            // searching.
            if (propStoreID.Attributes.TryGetValue(keywordsList, out id)) {
                // Example: url(#grad1) goes through Substring(4, Length - 5), which drops the
                // leading url( and the trailing ) to leave #grad1; the next step drops # to give
                // grad1. A bare #grad1 or grad1 skips this first step.
                if (id.StartsWith("url(")) {
                    id = id.Substring(4, id.Length - 5);
                }
                if (id.StartsWith("#")) {
                    id = id.Substring(1);
                }

                // Each ancestor level is searched completely before the walk moves up, so a match
                // at a nearer level hides an element with the same id further up.
                for (XmlNode xmlNode2 = propStoreID.ParentNode; xmlNode2 != null; xmlNode2 = xmlNode2.ParentNode) {
                    for (int i = 0; i < xmlNode2.ChildNodes.Count; i++) {
                        // Only defs children are inspected at this level; an element with the id
                        // placed directly under the ancestor is not found by this method.
                        if (xmlNode2.ChildNodes[i].Name.Value == "defs") {
                            XmlNode xmlNode3 = xmlNode2.ChildNodes[i];
                            for (int j = 0; j < xmlNode3.ChildNodes.Count; j++) {
                                string value = null;
                                // TryGetValue sets value to null when a child has no id, and id is
                                // never null at this point, so such children never match.
                                bool flag2 = xmlNode3.ChildNodes[j].Attributes.TryGetValue(xmlName, out value);
                                if (value == id) {
                                    xmlNode = (xmlNode3.ChildNodes[j]);
                                    // This break leaves only the scan of this defs element; the
                                    // outer loop still visits later siblings, so a later defs
                                    // holding the same id replaces this result.
                                    break;
                                }
                            }
                        }
                    }

                    // A match anywhere at this level ends the climb toward the root.
                    if (xmlNode != null) {
                        break;
                    }
                }
            }

            return xmlNode;
        }

        /// <summary>
        /// Works like FindReferencedNode but accepts only clipPath elements, found either as direct
        /// children of an ancestor or inside that ancestor's defs children.
        /// </summary>
        internal static XmlNode FindClipPath(XmlNode propStoreID, XmlName keywordsList) {
            XmlNode xmlNode = null;
            XmlName xmlName = new XmlName("id");
            string id = null;
            if (propStoreID.Attributes.TryGetValue(keywordsList, out id)) {
                if (id.StartsWith("url(")) {
                    id = id.Substring(4, id.Length - 5);
                }
                if (id.StartsWith("#")) {
                    id = id.Substring(1);
                }

                for (XmlNode xmlNode2 = propStoreID.ParentNode; xmlNode2 != null; xmlNode2 = xmlNode2.ParentNode) {
                    for (int i = 0; i < xmlNode2.ChildNodes.Count; i++) {
                        // A direct clipPath child with the id ends the scan of this level at once,
                        // because this break leaves the loop over the ancestor's children.
                        if (xmlNode2.ChildNodes[i].Name.Value == "clipPath") {
                            string value = null;
                            bool flag = xmlNode2.ChildNodes[i].Attributes.TryGetValue(xmlName, out value);

                            if (value == id) {
                                xmlNode = xmlNode2.ChildNodes[i];
                                break;
                            }
                        }

                        // A match inside defs breaks only the inner loop, so later siblings at the
                        // same level are still checked and a later match replaces this one.
                        if (xmlNode2.ChildNodes[i].Name.Value == "defs") {
                            XmlNode xmlNode3 = xmlNode2.ChildNodes[i];
                            for (int j = 0; j < xmlNode3.ChildNodes.Count; j++) {
                                string value = null;
                                bool flag2 = xmlNode3.ChildNodes[j].Attributes.TryGetValue(xmlName, out value);
                                // The id is read before the name check, but only clipPath children
                                // can be chosen.
                                if (xmlNode3.ChildNodes[j].Name.Value == "clipPath") {
                                    if (value == id) {
                                        xmlNode = xmlNode3.ChildNodes[j];
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (xmlNode != null) {
                        break;
                    }
                }
            }

            return xmlNode;
        }

        /// <summary>
        /// Starts the href-following lookup with an empty visited set; that one set is shared by
        /// every recursive call of this lookup.
        /// </summary>
        internal static XmlNode FindGradient(XmlNode propStoreID, XmlName keywordsList) {
            return FindGradient(propStoreID, keywordsList, new HashSet<XmlNode>());
        }

        /// <summary>
        /// Finds the linearGradient or radialGradient referenced by attribute keywordsList and,
        /// when that gradient has an xlink:href, resolves the chain so the result carries the
        /// referenced gradient's stops together with this gradient's own geometry attributes.
        /// </summary>
        private static XmlNode FindGradient(XmlNode propStoreID, XmlName keywordsList, HashSet<XmlNode> visited) {
            XmlNode xmlNode = null;
            XmlName xmlName = new XmlName("id");
            string id = null;
            if (propStoreID.Attributes.TryGetValue(keywordsList, out id)) {
                if (id.StartsWith("url(")) {
                    id = id.Substring(4, id.Length - 5);
                }
                if (id.StartsWith("#")) {
                    id = id.Substring(1);
                }

                for (XmlNode xmlNode2 = propStoreID.ParentNode; xmlNode2 != null; xmlNode2 = xmlNode2.ParentNode) {
                    for (int i = 0; i < xmlNode2.ChildNodes.Count; i++) {
                        // Direct gradient children of an ancestor match here, and this break ends
                        // the level as soon as one carries the id.
                        if (xmlNode2.ChildNodes[i].Name.Value == "linearGradient" || xmlNode2.ChildNodes[i].Name.Value == "radialGradient") {
                            string value = null;
                            bool flag = xmlNode2.ChildNodes[i].Attributes.TryGetValue(xmlName, out value);
                            if (value == id) {
                                xmlNode = xmlNode2.ChildNodes[i];
                                break;
                            }
                        }

                        // Gradients inside defs are accepted too; here a match only ends the inner
                        // loop, so later siblings can still replace it.
                        if (xmlNode2.ChildNodes[i].Name.Value == "defs") {
                            XmlNode xmlNode3 = xmlNode2.ChildNodes[i];
                            for (int j = 0; j < xmlNode3.ChildNodes.Count; j++) {
                                string value = null;
                                bool flag2 = xmlNode3.ChildNodes[j].Attributes.TryGetValue(xmlName, out value);
                                if (xmlNode3.ChildNodes[j].Name.Value == "linearGradient"
                                 || xmlNode3.ChildNodes[j].Name.Value == "radialGradient") {
                                    if (value == id) {
                                        xmlNode = xmlNode3.ChildNodes[j];
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (xmlNode != null) {
                        break;
                    }
                }
            }

            // visited.Add returns false for a node already seen in this lookup, so a cycle of href
            // references stops there and the node is returned as found instead of recursing
            // without end.
            if (xmlNode != null && visited.Add(xmlNode)) {
                XmlName xmlName2 = new XmlName("xlink:href");
                // The chain is followed only when an xlink:href is present; otherwise the found
                // gradient is returned unchanged.
                if (xmlNode.Attributes.ContainsKey(xmlName2)) {
                    // Recursion resolves the whole chain first: for A href B href C, C's stops
                    // reach B's merged copy, and then A's attributes are laid over that copy.
                    XmlNode xmlNode4 = FindGradient(xmlNode, xmlName2, visited);
                    if (xmlNode4 != null) {
                        // the base gradient may be shared: this gradient's attributes go onto a copy of it
                        XmlNode xmlNode5 = new XmlNode(xmlNode4.Name) { Attributes = xmlNode4.Attributes.ToDictionary(a => a.Key, a => a.Value) };
                        // The child list holds the same stop nodes as the base rather than copies,
                        // so the result's stops are the base gradient's and this gradient's own
                        // stops are not used.
                        xmlNode5.ChildNodes.AddRange(xmlNode4.ChildNodes);
                        xmlNode4 = xmlNode5;
                        // Only these geometry and unit attributes move across; the element name
                        // stays the base's, so a linearGradient that references a radialGradient
                        // comes back as radial.
                        CopyAttributes(xmlNode, xmlNode4, new string[]
                        {
                    "gradientUnits",
                    "x1",
                    "y1",
                    "x2",
                    "y2",
                    "cx",
                    "cy",
                    "r",
                    "fx",
                    "fy"
                        });
                    }

                    // When the href target cannot be found, xmlNode4 is null and so is the result,
                    // and GetGradientColor then returns its default.
                    xmlNode = xmlNode4;
                }
            }

            return xmlNode;
        }

        /// <summary>
        /// Copies each named attribute from propStoreID to keywordsList when the source has it,
        /// overwriting any value on the target; names the source lacks leave the target's value as
        /// it is.
        /// </summary>
        private static void CopyAttributes(XmlNode propStoreID, XmlNode keywordsList, string[] colorLength) {
            for (int i = 0; i < colorLength.Length; i++) {
                XmlName xmlName = new XmlName(colorLength[i]);
                if (propStoreID.Attributes.ContainsKey(xmlName)) {
                    keywordsList.Attributes[xmlName] = propStoreID.Attributes[xmlName];
                }
            }
        }

        /// <summary>
        /// Resolves the gradient referenced by attribute keywordsList and builds a pattern colour
        /// over the bounding box colorLength; filterDisposed comes back when nothing is found or
        /// the element is neither gradient kind. GetPenAndBrush passes null, so an unresolved
        /// url(...) gives no pen or brush.
        /// </summary>
        internal static PdfColor GetGradientColor(XmlNode propStoreID, XmlName keywordsList, PdfVisualRectangle colorLength, PdfColor filterDisposed) {
            PdfColor pdfColor = filterDisposed;
            XmlNode xmlNode = FindGradient(propStoreID, keywordsList);
            if (xmlNode != null) {
                // Both checks run, but a node has one name, so at most one of them applies.
                if (xmlNode.Name.Value == "linearGradient") {
                    pdfColor = CreateLinearGradient(xmlNode, colorLength);
                }

                if (xmlNode.Name.Value == "radialGradient") {
                    pdfColor = CreateRadialGradient(xmlNode, colorLength);
                }
            }

            return pdfColor;
        }

        /// <summary>
        /// Builds an axial shading from (x1, y1) to (x2, y2), which default to (0, 0) and (1, 0), a
        /// left-to-right sweep across the box.
        /// </summary>
        private static PdfColor CreateLinearGradient(XmlNode propStoreID, PdfVisualRectangle keywordsList) {
            double num = GradientValue(propStoreID, "x1", 0.0);
            double num2 = GradientValue(propStoreID, "y1", 0.0);
            double num3 = GradientValue(propStoreID, "x2", 1.0);
            double num4 = GradientValue(propStoreID, "y2", 0.0);
            string value = "objectBoundingBox";
            // TryGetValue sets value to null on a miss, so the default has to be set again
            // afterwards.
            if (!propStoreID.Attributes.TryGetValue(new XmlName("gradientUnits"), out value)) {
                value = "objectBoundingBox";
            }

            // In bounding-box units the coordinates are fractions of the box. Example: box Left
            // 10, Top 20, Width 100, Height 50 with the defaults gives start (10, 20) and end
            // (110, 20). Any other unit value leaves the numbers as user-space coordinates.
            if (value == "objectBoundingBox") {
                num = keywordsList.Left + keywordsList.Width * num;
                num2 = keywordsList.Top + keywordsList.Height * num2;
                num3 = keywordsList.Left + keywordsList.Width * num3;
                num4 = keywordsList.Top + keywordsList.Height * num4;
            }

            Mivoza.Pdf.PdfFunctions.PdfFunction function = CreateGradientFunction(propStoreID);
            // Extending both ends fills the area beyond the end points with the first and last
            // stop colours; the shading's colour space is RGB.
            return new PdfPatternColor(new PdfPatternColorSpace(new PdfShadingPattern(new PdfAxialShading {
                ExtendStart = true,
                ExtendEnd = true,
                ColorSpace = new PdfRgbColorSpace(),
                Function = function,
                StartPoint = new PdfPoint(num, num2),
                EndPoint = new PdfPoint(num3, num4)
            })));
        }

        // A gradient coordinate; a percentage is a fraction (of the bounding box).
        private static double GradientValue(XmlNode node, string name, double defaultValue) {
            // Example: "25%" parses to 25 with percent set and returns 0.25; "0.25" returns 0.25
            // directly; a missing attribute returns defaultValue.
            bool percent;
            double value = GetLengthAttribute(node, new XmlName(name), defaultValue, out percent);
            return percent ? value / 100.0 : value;
        }

        /// <summary>
        /// Builds a radial shading from a zero-radius circle at the focus (fx, fy) out to the
        /// circle of radius r around the centre (cx, cy); cx, cy and r default to 0.5.
        /// </summary>
        private static PdfColor CreateRadialGradient(XmlNode propStoreID, PdfVisualRectangle keywordsList) {
            double num = GradientValue(propStoreID, "cx", 0.5);
            double num2 = GradientValue(propStoreID, "cy", 0.5);
            double num3 = GradientValue(propStoreID, "r", 0.5);
            double num4 = GradientValue(propStoreID, "fx", num); // the focus defaults to the centre
            double num5 = GradientValue(propStoreID, "fy", num2);
            string value = "objectBoundingBox";
            if (!propStoreID.Attributes.TryGetValue(new XmlName("gradientUnits"), out value)) {
                value = "objectBoundingBox";
            }

            // In bounding-box units the radius scales by the box width only. Example: box Left 0,
            // Top 0, Width 200, Height 100 with the defaults gives centre (100, 50), radius 100
            // and focus (100, 50).
            if (value == "objectBoundingBox") {
                num = keywordsList.Left + keywordsList.Width * num;
                num2 = keywordsList.Top + keywordsList.Height * num2;
                num3 = keywordsList.Width * num3;
                num4 = keywordsList.Left + keywordsList.Width * num4;
                num5 = keywordsList.Top + keywordsList.Height * num5;
            }

            Mivoza.Pdf.PdfFunctions.PdfFunction function = CreateGradientFunction(propStoreID);
            // The start circle is the focus with radius 0 and the end circle is the full circle;
            // with ExtendEnd the last stop colour also fills the area outside it.
            return new PdfPatternColor(new PdfPatternColorSpace(new PdfShadingPattern(new PdfRadialShading {
                ExtendStart = true,
                ExtendEnd = true,
                ColorSpace = new PdfRgbColorSpace(),
                Function = function,
                StartCircleCenter = new PdfPoint(num4, num5),
                StartCircleRadius = 0.0,
                EndCircleCenter = new PdfPoint(num, num2),
                EndCircleRadius = num3
            })));
        }

        /// <summary>
        /// Turns the child stop elements into a PDF function over the domain 0 to 1 that gives the
        /// RGB colour at each position along the gradient. Every child node is read as a stop, with
        /// offset defaulting to 0, and offsets are used in child order.
        /// </summary>
        private static Mivoza.Pdf.PdfFunctions.PdfFunction CreateGradientFunction(XmlNode propStoreID) {
            Mivoza.Pdf.PdfFunctions.PdfFunction result = null;
            List<double> list = new List<double>();
            List<PdfColor> list2 = new List<PdfColor>();
            bool flag = false;
            for (int i = 0; i < propStoreID.ChildNodes.Count; i++) {
                XmlNode xmlNode = propStoreID.ChildNodes[i];
                double num = GetLengthAttribute(xmlNode, new XmlName("offset"), 0.0, out flag);
                // Percent offsets become fractions: 40% gives 0.4.
                if (flag) {
                    num /= 100.0;
                }

                list.Add(num);
                // stop-color defaults to black, and text ParseColor cannot read also falls back to
                // black.
                PdfColor pdfColor = GetColorAttribute(xmlNode, new XmlName("stop-color"), PdfRgbColor.Black);
                list2.Add(pdfColor);
            }

            // Padding makes the function cover both 0 and 1: if the first stop starts after 0, its
            // colour is repeated at 0, and the last colour is repeated at 1 in the same way.
            // Example: offsets 0.2 and 0.7 become 0, 0.2, 0.7, 1 with colours c0, c0, c1, c1.
            if (list[0] > 0.0) {
                list.Insert(0, 0.0);
                list2.Insert(0, list2[0]);
            }

            if (list[list.Count - 1] < 1.0) {
                list.Add(1.0);
                list2.Add(list2[list2.Count - 1]);
            }

            // Exactly two points need one linear interpolation (exponent 1) from C0 to C1. A
            // single stop at offset 0 also ends here, because padding adds 1 with the same colour.
            if (list.Count == 2) {
                result = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction {
                    Exponent = 1.0,
                    Domain = new double[2] {
                            0.0,
                            1.0
                        },
                    C0 = list2[0].Components,
                    C1 = list2[1].Components
                };
            } else {
                // More than two points need a stitching function with one linear piece for each
                // neighbouring pair of points.
                Mivoza.Pdf.PdfFunctions.PdfStitchingFunction pdfStitchingFunction = new Mivoza.Pdf.PdfFunctions.PdfStitchingFunction();
                pdfStitchingFunction.Domain = new double[2] {
                        0.0,
                        1.0
                    };
                // list3 collects the Encode values, two numbers per piece.
                List<double> list3 = new List<double>();
                for (int j = 0; j < list2.Count - 1; j++) {
                    Mivoza.Pdf.PdfFunctions.PdfExponentialFunction item = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction {
                        Exponent = 1.0,
                        Domain = new double[2] {
                                0.0,
                                1.0
                            },
                        C0 = list2[j].Components,
                        C1 = list2[j + 1].Components
                    };
                    pdfStitchingFunction.Functions.Add(item);
                    // Each piece gets the encode range 0 to 1, so it runs its whole colour span
                    // inside its own sub-interval.
                    list3.Add(0.0);
                    list3.Add(1.0);
                }

                pdfStitchingFunction.Encode = list3.ToArray();
                // Bounds holds only the inner break points, so the first and last points (0 and 1)
                // are removed. Example: points 0, 0.2, 0.7, 1 give three pieces, Bounds 0.2, 0.7
                // and Encode 0, 1, 0, 1, 0, 1.
                list.RemoveAt(list.Count - 1);
                list.RemoveAt(0);
                pdfStitchingFunction.Bounds = list.ToArray();
                result = pdfStitchingFunction;
            }

            return result;
        }

        /// <summary>
        /// Builds the stroke pen and fill brush for a node from the style properties named
        /// keywordsList (stroke colour) and colorLength (fill colour), using filterDisposed as the
        /// box for gradients; either output is null when its side is not to be painted.
        /// </summary>
        internal static void GetPenAndBrush(XmlNode propStoreID, XmlName keywordsList, XmlName colorLength, PdfVisualRectangle filterDisposed, out PdfPen childData, out PdfBrush windowEnabled) {
            PdfColor pdfColor = null;
            string id = GetStyleProperty(propStoreID, keywordsList);
            // A url(...) stroke becomes a pattern colour; otherwise ParseColor runs with a null
            // default, so a stroke that is absent, empty, none or an unknown name gives no pen.
            if (id.StartsWith("url")) {
                pdfColor = GetGradientColor(propStoreID, keywordsList, filterDisposed, null);
            } else {
                pdfColor = ParseColor(id, null);
            }

            string s = GetStyleProperty(propStoreID, new XmlName("stroke-width"));
            double num = 1.0;
            // An empty string means the property was not found anywhere up the tree, and the width
            // stays 1.
            if (s.Length > 0) {
                // The width goes through ParseLength, so units are converted: 0.5mm gives about
                // 1.42 points, and text that does not parse gives 0, which suppresses the pen
                // below.
                num = ParseLength(s, num);
            }

            string id2 = GetStyleProperty(propStoreID, new XmlName("stroke-linecap"));
            // Flat is the starting cap; ParseLineCap keeps it for butt and for unknown values.
            PdfLineCap pdfLineCap = PdfLineCap.Flat;
            if (id2.Length > 0) {
                pdfLineCap = ParseLineCap(id2, pdfLineCap);
            }

            string id3 = GetStyleProperty(propStoreID, new XmlName("stroke-linejoin"));
            // Miter is the starting join; ParseLineJoin keeps it for miter and for unknown values.
            PdfLineJoin pdfLineJoin = PdfLineJoin.Miter;
            if (id3.Length > 0) {
                pdfLineJoin = ParseLineJoin(id3, pdfLineJoin);
            }

            double result = 0.0;
            string text = GetStyleProperty(propStoreID, new XmlName("stroke-dashoffset"));
            if (text.Length > 0) {
                // A dash offset that does not parse leaves result at 0, since TryParse writes 0 on
                // failure.
                double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
            }

            string text2 = GetStyleProperty(propStoreID, new XmlName("stroke-dasharray"));
            double[] dashPattern = null;
            if (text2.Length > 0) {
                List<double> list = new List<double>(8);
                // Dash lengths may be separated by spaces, commas or both, and empty entries are
                // dropped: "5, 3 2" gives 5, 3, 2. Tokens that do not parse are skipped, so "none"
                // gives an empty array rather than null.
                string[] array = text2.Split(new char[2] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                double result2 = 0.0;
                for (int i = 0; i < array.Length; i++) {
                    if (double.TryParse(array[i], NumberStyles.Float, CultureInfo.InvariantCulture, out result2)) {
                        list.Add(result2);
                    }
                }

                dashPattern = list.ToArray();
            }

            // Fill defaults to black when the property is missing, because ParseColor returns its
            // default for an empty string, while none gives null.
            PdfColor pdfColor2 = PdfRgbColor.Black;
            string id4 = GetStyleProperty(propStoreID, colorLength);
            if (id4.StartsWith("url")) {
                pdfColor2 = GetGradientColor(propStoreID, colorLength, filterDisposed, null);
            } else {
                pdfColor2 = ParseColor(id4, PdfRgbColor.Black);
            }

            string s2 = GetStyleProperty(propStoreID, new XmlName("fill-opacity"));
            double result3 = 1.0;
            // Only a fill-opacity of 0 has an effect here, and it removes the brush; other values
            // are not applied to the colour, and text that does not parse counts as 1.
            if (s2.Length > 0 && !double.TryParse(s2, NumberStyles.Float, CultureInfo.InvariantCulture, out result3)) {
                result3 = 1.0;
            }

            if (result3 == 0.0) {
                pdfColor2 = null;
            }

            // The colour's space picks the brush type: a pattern colour from a gradient needs a
            // pattern brush, and any other colour gets a plain brush.
            windowEnabled = ((pdfColor2 != null) ? ((pdfColor2.ColorSpace.Type != PdfColorSpaceType.Pattern) ? new PdfBrush(pdfColor2) : new PdfPatternBrush((object)pdfColor2 as PdfPatternColor)) : null);
            // A pen is made only with a stroke colour and a non-zero width, so a negative width
            // still gives a pen.
            childData = (((pdfColor != null) && (num != 0.0)) ?
                        ((pdfColor.ColorSpace.Type != PdfColorSpaceType.Pattern) ? new PdfPen(pdfColor, num) : new PdfPatternPen((object)pdfColor as PdfPatternColor, num)) : null);
            // Cap, join and dash settings are applied only when a pen exists; dashPattern stays
            // null when no dash array was given.
            if (childData != null) {
                childData.LineCap = pdfLineCap;
                childData.LineJoin = pdfLineJoin;
                childData.DashOffset = result;
                childData.DashPattern = dashPattern;
            }
        }

        /// <summary>
        /// Maps round and square to their caps; butt and any other text, including an empty string,
        /// return keywordsList as given.
        /// </summary>
        internal static PdfLineCap ParseLineCap(string propStoreID, PdfLineCap keywordsList) {
            if (!(propStoreID == "butt")) {
                if (!(propStoreID == "round")) {
                    if (propStoreID == "square") {
                        keywordsList = PdfLineCap.Square;
                    }
                } else {
                    keywordsList = PdfLineCap.Round;
                }
            }

            return keywordsList;
        }

        /// <summary>
        /// Maps round and bevel to their joins; miter and any other text return keywordsList
        /// unchanged.
        /// </summary>
        internal static PdfLineJoin ParseLineJoin(string propStoreID, PdfLineJoin keywordsList) {
            switch (propStoreID) {
                case "miter":
                    break;
                default:
                    if (!(propStoreID == "round")) {
                        if (propStoreID == "bevel") {
                            keywordsList = PdfLineJoin.Bevel;
                        }
                    } else {
                        keywordsList = PdfLineJoin.Round;
                    }
                    break;
            }

            return keywordsList;
        }

        /// <summary>
        /// Shorter form of ParseLength that discards the percent flag, so "50%" returns 50.
        /// </summary>
        internal static double ParseLength(string propStoreID, double keywordsList) {
            bool filterDisposed;
            return ParseLength(propStoreID, 0.0, out filterDisposed);
        }

        /// <summary>
        /// Parses a length to points. A trailing % is removed first and reported through
        /// colorLength; then one unit suffix is removed and its scale applied: cm by 72 / 2.54, mm
        /// by a tenth of that, in by 72, while pt, px and em are stripped with scale 1. Examples:
        /// "2cm" gives about 56.69, "1in" gives 72, and "10%" gives 10 with colorLength true.
        /// </summary>
        internal static double ParseLength(string propStoreID, double keywordsList, out bool colorLength) {
            colorLength = false;
            double result = keywordsList;
            double num = 1.0;
            // Trimming lets a value with surrounding whitespace still match its suffix.
            propStoreID = propStoreID.Trim();
            if (propStoreID.EndsWith("%")) {
                colorLength = true;
                propStoreID = propStoreID.Substring(0, propStoreID.Length - 1);
            }

            // Only one unit suffix is recognised, checked in this order; any other suffix stays in
            // the text and makes the parse fail.
            if (propStoreID.EndsWith("cm")) {
                num = 28.346456692913385;
                propStoreID = propStoreID.Substring(0, propStoreID.Length - 2);
            } else if (propStoreID.EndsWith("mm")) {
                num = 2.834645669291339;
                propStoreID = propStoreID.Substring(0, propStoreID.Length - 2);
            } else if (propStoreID.EndsWith("in")) {
                num = 72.0;
                propStoreID = propStoreID.Substring(0, propStoreID.Length - 2);
            } else if (propStoreID.EndsWith("pt") || propStoreID.EndsWith("px") || propStoreID.EndsWith("em")) {
                propStoreID = propStoreID.Substring(0, propStoreID.Length - 2);
            }

            // TryParse writes 0 when it fails, so unparseable text yields 0 whatever keywordsList
            // holds; NumberStyles.Float with the invariant culture accepts forms such as -1.5e2
            // and needs a dot as the decimal separator.
            double.TryParse(propStoreID, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
            return result * num;
        }

        /// <summary>
        /// Same as the full form below, with the percent flag discarded.
        /// </summary>
        internal static double GetLengthAttribute(XmlNode propStoreID, XmlName keywordsList, double colorLength) {
            bool filterDisposed = false;
            return GetLengthAttribute(propStoreID, keywordsList, colorLength, out filterDisposed);
        }

        /// <summary>
        /// Reads attribute keywordsList and parses it with ParseLength; a missing attribute returns
        /// colorLength and reports no percent.
        /// </summary>
        internal static double GetLengthAttribute(XmlNode propStoreID, XmlName keywordsList, double colorLength, out bool filterDisposed) {
            filterDisposed = false;
            double result = colorLength;
            string id = null;
            if (propStoreID.Attributes.TryGetValue(keywordsList, out id)) {
                result = ParseLength(id, colorLength, out filterDisposed);
            }

            return result;
        }

        /// <summary>
        /// Parses attribute keywordsList as a colour; a missing attribute returns colorLength, and
        /// a value of none yields null.
        /// </summary>
        internal static PdfColor GetColorAttribute(XmlNode propStoreID, XmlName keywordsList, PdfColor colorLength) {
            PdfColor result = colorLength;
            string id = null;
            if (propStoreID.Attributes.TryGetValue(keywordsList, out id)) {
                result = ParseColor(id, result);
            }

            return result;
        }

        /// <summary>
        /// Parses a colour: none gives null, an empty string returns keywordsList, the #hex and
        /// rgb(r,g,b) forms are decoded, and the lower-case keywords below map to fixed RGB
        /// triples. Matching is exact and case-sensitive after trimming, and any other text returns
        /// keywordsList.
        /// </summary>
        internal static PdfColor ParseColor(string propStoreID, PdfColor keywordsList) {
            PdfColor result = keywordsList;
            propStoreID = propStoreID.Trim();
            if (propStoreID == "none") {
                result = null;
            } else if (propStoreID != "") {
                if (propStoreID.StartsWith("#")) {
                    int result2 = 0;
                    int result3 = 0;
                    int result4 = 0;
                    // A seven-character value (#rrggbb) has two hex digits per channel; any other
                    // length uses one digit each, as in #rgb. A digit group that fails to parse
                    // leaves that channel 0.
                    int numChars = (propStoreID.Length == 7) ? 2 : 1;
                    bool flag = int.TryParse(propStoreID.Substring(1, numChars), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result2);
                    bool flag2 = int.TryParse(propStoreID.Substring(1 + numChars, numChars), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result3);
                    bool flag3 = int.TryParse(propStoreID.Substring(1 + 2 * numChars, numChars), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result4);
                    // A single digit is doubled, as in #f80: f gives 15 * 16 + 15 = 255, 8 gives
                    // 136 and 0 gives 0.
                    if (numChars == 1) {
                        result2 = result2 * 16 + result2;
                        result3 = result3 * 16 + result3;
                        result4 = result4 * 16 + result4;
                    }

                    result = new PdfRgbColor((byte)result2, (byte)result3, (byte)result4);
                } else if (propStoreID.StartsWith("rgb")) {
                    propStoreID = propStoreID.Substring(3);
                    propStoreID = propStoreID.Replace("(", "");
                    propStoreID = propStoreID.Replace(")", "");
                    string[] array = propStoreID.Split(new char[1] {
                            ','
                        }, StringSplitOptions.RemoveEmptyEntries);
                    if (array.Length == 3) {
                        int result5 = 0;
                        int result6 = 0;
                        int result7 = 0;
                        bool flag = int.TryParse(array[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out result5);
                        int.TryParse(array[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out result6);
                        bool flag2 = int.TryParse(array[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out result7);
                        // The casts to byte do not clamp, so the components are expected in the
                        // range 0 to 255.
                        result = new PdfRgbColor((byte)result5, (byte)result6, (byte)result7);
                    }
                } else if (propStoreID == "aliceblue") {
                    result = new PdfRgbColor(240, 248, 255);
                } else if (propStoreID == "antiquewhite") {
                    result = new PdfRgbColor(250, 235, 215);
                } else if (propStoreID == "aqua") {
                    result = new PdfRgbColor(0, 255, 255);
                } else if (propStoreID == "aquamarine") {
                    result = new PdfRgbColor(127, 255, 212);
                } else if (propStoreID == "azure") {
                    result = new PdfRgbColor(240, 255, 255);
                } else if (propStoreID == "beige") {
                    result = new PdfRgbColor(245, 245, 220);
                } else if (propStoreID == "bisque") {
                    result = new PdfRgbColor(255, 228, 196);
                } else if (propStoreID == "black") {
                    result = new PdfRgbColor(0, 0, 0);
                } else if (propStoreID == "blanchedalmond") {
                    result = new PdfRgbColor(255, 235, 205);
                } else if (propStoreID == "blue") {
                    result = new PdfRgbColor(0, 0, 255);
                } else if (propStoreID == "blueviolet") {
                    result = new PdfRgbColor(138, 43, 226);
                } else if (propStoreID == "brown") {
                    result = new PdfRgbColor(165, 42, 42);
                } else if (propStoreID == "burlywood") {
                    result = new PdfRgbColor(222, 184, 135);
                } else if (propStoreID == "cadetblue") {
                    result = new PdfRgbColor(95, 158, 160);
                } else if (propStoreID == "chartreuse") {
                    result = new PdfRgbColor(127, 255, 0);
                } else if (propStoreID == "chocolate") {
                    result = new PdfRgbColor(210, 105, 30);
                } else if (propStoreID == "coral") {
                    result = new PdfRgbColor(255, 127, 80);
                } else if (propStoreID == "cornflowerblue") {
                    result = new PdfRgbColor(100, 149, 237);
                } else if (propStoreID == "cornsilk") {
                    result = new PdfRgbColor(255, 248, 220);
                } else if (propStoreID == "crimson") {
                    result = new PdfRgbColor(220, 20, 60);
                } else if (propStoreID == "cyan") {
                    result = new PdfRgbColor(0, 255, 255);
                } else if (propStoreID == "darkblue") {
                    result = new PdfRgbColor(0, 0, 139);
                } else if (propStoreID == "darkcyan") {
                    result = new PdfRgbColor(0, 139, 139);
                } else if (propStoreID == "darkgoldenrod") {
                    result = new PdfRgbColor(184, 134, 11);
                } else if (propStoreID == "darkgray") {
                    result = new PdfRgbColor(169, 169, 169);
                } else if (propStoreID == "darkgreen") {
                    result = new PdfRgbColor(0, 100, 0);
                } else if (propStoreID == "darkgrey") {
                    result = new PdfRgbColor(169, 169, 169);
                } else if (propStoreID == "darkkhaki") {
                    result = new PdfRgbColor(189, 183, 107);
                } else if (propStoreID == "darkmagenta") {
                    result = new PdfRgbColor(139, 0, 139);
                } else if (propStoreID == "darkolivegreen") {
                    result = new PdfRgbColor(85, 107, 47);
                } else if (propStoreID == "darkorange") {
                    result = new PdfRgbColor(255, 140, 0);
                } else if (propStoreID == "darkorchid") {
                    result = new PdfRgbColor(153, 50, 204);
                } else if (propStoreID == "darkred") {
                    result = new PdfRgbColor(139, 0, 0);
                } else if (propStoreID == "darksalmon") {
                    result = new PdfRgbColor(233, 150, 122);
                } else if (propStoreID == "darkseagreen") {
                    result = new PdfRgbColor(143, 188, 143);
                } else if (propStoreID == "darkslateblue") {
                    result = new PdfRgbColor(72, 61, 139);
                } else if (propStoreID == "darkslategray") {
                    result = new PdfRgbColor(47, 79, 79);
                } else if (propStoreID == "darkslategrey") {
                    result = new PdfRgbColor(47, 79, 79);
                } else if (propStoreID == "darkturquoise") {
                    result = new PdfRgbColor(0, 206, 209);
                } else if (propStoreID == "darkviolet") {
                    result = new PdfRgbColor(148, 0, 211);
                } else if (propStoreID == "deeppink") {
                    result = new PdfRgbColor(255, 20, 147);
                } else if (propStoreID == "deepskyblue") {
                    result = new PdfRgbColor(0, 191, 255);
                } else if (propStoreID == "dimgray") {
                    result = new PdfRgbColor(105, 105, 105);
                } else if (propStoreID == "dimgrey") {
                    result = new PdfRgbColor(105, 105, 105);
                } else if (propStoreID == "dodgerblue") {
                    result = new PdfRgbColor(30, 144, 255);
                } else if (propStoreID == "firebrick") {
                    result = new PdfRgbColor(178, 34, 34);
                } else if (propStoreID == "floralwhite") {
                    result = new PdfRgbColor(255, 250, 240);
                } else if (propStoreID == "forestgreen") {
                    result = new PdfRgbColor(34, 139, 34);
                } else if (propStoreID == "fuchsia") {
                    result = new PdfRgbColor(255, 0, 255);
                } else if (propStoreID == "gainsboro") {
                    result = new PdfRgbColor(220, 220, 220);
                } else if (propStoreID == "ghostwhite") {
                    result = new PdfRgbColor(248, 248, 255);
                } else if (propStoreID == "gold") {
                    result = new PdfRgbColor(255, 215, 0);
                } else if (propStoreID == "goldenrod") {
                    result = new PdfRgbColor(218, 165, 32);
                } else if (propStoreID == "gray") {
                    result = new PdfRgbColor(128, 128, 128);
                } else if (propStoreID == "green") {
                    result = new PdfRgbColor(0, 128, 0);
                } else if (propStoreID == "greenyellow") {
                    result = new PdfRgbColor(173, 255, 47);
                } else if (propStoreID == "grey") {
                    result = new PdfRgbColor(128, 128, 128);
                } else if (propStoreID == "honeydew") {
                    result = new PdfRgbColor(240, 255, 240);
                } else if (propStoreID == "hotpink") {
                    result = new PdfRgbColor(255, 105, 180);
                } else if (propStoreID == "indianred") {
                    result = new PdfRgbColor(205, 92, 92);
                } else if (propStoreID == "indigo") {
                    result = new PdfRgbColor(75, 0, 130);
                } else if (propStoreID == "ivory") {
                    result = new PdfRgbColor(255, 255, 240);
                } else if (propStoreID == "khaki") {
                    result = new PdfRgbColor(240, 230, 140);
                } else if (propStoreID == "lavender") {
                    result = new PdfRgbColor(230, 230, 250);
                } else if (propStoreID == "lavenderblush") {
                    result = new PdfRgbColor(255, 240, 245);
                } else if (propStoreID == "lawngreen") {
                    result = new PdfRgbColor(124, 252, 0);
                } else if (propStoreID == "lemonchiffon") {
                    result = new PdfRgbColor(255, 250, 205);
                } else if (propStoreID == "lightblue") {
                    result = new PdfRgbColor(173, 216, 230);
                } else if (propStoreID == "lightcoral") {
                    result = new PdfRgbColor(240, 128, 128);
                } else if (propStoreID == "lightcyan") {
                    result = new PdfRgbColor(224, 255, 255);
                } else if (propStoreID == "lightgoldenrodyellow") {
                    result = new PdfRgbColor(250, 250, 210);
                } else if (propStoreID == "lightgray") {
                    result = new PdfRgbColor(211, 211, 211);
                } else if (propStoreID == "lightgreen") {
                    result = new PdfRgbColor(144, 238, 144);
                } else if (propStoreID == "lightgrey") {
                    result = new PdfRgbColor(211, 211, 211);
                } else if (propStoreID == "lightpink") {
                    result = new PdfRgbColor(255, 182, 193);
                } else if (propStoreID == "lightsalmon") {
                    result = new PdfRgbColor(255, 160, 122);
                } else if (propStoreID == "lightseagreen") {
                    result = new PdfRgbColor(32, 178, 170);
                } else if (propStoreID == "lightskyblue") {
                    result = new PdfRgbColor(135, 206, 250);
                } else if (propStoreID == "lightslategray") {
                    result = new PdfRgbColor(119, 136, 153);
                } else if (propStoreID == "lightslategrey") {
                    result = new PdfRgbColor(119, 136, 153);
                } else if (propStoreID == "lightsteelblue") {
                    result = new PdfRgbColor(176, 196, 222);
                } else if (propStoreID == "lightyellow") {
                    result = new PdfRgbColor(255, 255, 224);
                } else if (propStoreID == "lime") {
                    result = new PdfRgbColor(0, 255, 0);
                } else if (propStoreID == "limegreen") {
                    result = new PdfRgbColor(50, 205, 50);
                } else if (propStoreID == "linen") {
                    result = new PdfRgbColor(250, 240, 230);
                } else if (propStoreID == "magenta") {
                    result = new PdfRgbColor(255, 0, 255);
                } else if (propStoreID == "maroon") {
                    result = new PdfRgbColor(128, 0, 0);
                } else if (propStoreID == "mediumaquamarine") {
                    result = new PdfRgbColor(102, 205, 170);
                } else if (propStoreID == "mediumblue") {
                    result = new PdfRgbColor(0, 0, 205);
                } else if (propStoreID == "mediumorchid") {
                    result = new PdfRgbColor(186, 85, 211);
                } else if (propStoreID == "mediumpurple") {
                    result = new PdfRgbColor(147, 112, 219);
                } else if (propStoreID == "mediumseagreen") {
                    result = new PdfRgbColor(60, 179, 113);
                } else if (propStoreID == "mediumslateblue") {
                    result = new PdfRgbColor(123, 104, 238);
                } else if (propStoreID == "mediumspringgreen") {
                    result = new PdfRgbColor(0, 250, 154);
                } else if (propStoreID == "mediumturquoise") {
                    result = new PdfRgbColor(72, 209, 204);
                } else if (propStoreID == "mediumvioletred") {
                    result = new PdfRgbColor(199, 21, 133);
                } else if (propStoreID == "midnightblue") {
                    result = new PdfRgbColor(25, 25, 112);
                } else if (propStoreID == "mintcream") {
                    result = new PdfRgbColor(245, 255, 250);
                } else if (propStoreID == "mistyrose") {
                    result = new PdfRgbColor(255, 228, 225);
                } else if (propStoreID == "moccasin") {
                    result = new PdfRgbColor(255, 228, 181);
                } else if (propStoreID == "navajowhite") {
                    result = new PdfRgbColor(255, 222, 173);
                } else if (propStoreID == "navy") {
                    result = new PdfRgbColor(0, 0, 128);
                } else if (propStoreID == "oldlace") {
                    result = new PdfRgbColor(253, 245, 230);
                } else if (propStoreID == "olive") {
                    result = new PdfRgbColor(128, 128, 0);
                } else if (propStoreID == "olivedrab") {
                    result = new PdfRgbColor(107, 142, 35);
                } else if (propStoreID == "orange") {
                    result = new PdfRgbColor(255, 165, 0);
                } else if (propStoreID == "orangered") {
                    result = new PdfRgbColor(255, 69, 0);
                } else if (propStoreID == "orchid") {
                    result = new PdfRgbColor(218, 112, 214);
                } else if (propStoreID == "palegoldenrod") {
                    result = new PdfRgbColor(238, 232, 170);
                } else if (propStoreID == "palegreen") {
                    result = new PdfRgbColor(152, 251, 152);
                } else if (propStoreID == "paleturquoise") {
                    result = new PdfRgbColor(175, 238, 238);
                } else if (propStoreID == "palevioletred") {
                    result = new PdfRgbColor(219, 112, 147);
                } else if (propStoreID == "papayawhip") {
                    result = new PdfRgbColor(255, 239, 213);
                } else if (propStoreID == "peachpuff") {
                    result = new PdfRgbColor(255, 218, 185);
                } else if (propStoreID == "peru") {
                    result = new PdfRgbColor(205, 133, 63);
                } else if (propStoreID == "pink") {
                    result = new PdfRgbColor(255, 192, 203);
                } else if (propStoreID == "plum") {
                    result = new PdfRgbColor(221, 160, 221);
                } else if (propStoreID == "powderblue") {
                    result = new PdfRgbColor(176, 224, 230);
                } else if (propStoreID == "purple") {
                    result = new PdfRgbColor(128, 0, 128);
                } else if (propStoreID == "red") {
                    result = new PdfRgbColor(255, 0, 0);
                } else if (propStoreID == "rosybrown") {
                    result = new PdfRgbColor(188, 143, 143);
                } else if (propStoreID == "royalblue") {
                    result = new PdfRgbColor(65, 105, 225);
                } else if (propStoreID == "saddlebrown") {
                    result = new PdfRgbColor(139, 69, 19);
                } else if (propStoreID == "salmon") {
                    result = new PdfRgbColor(250, 128, 114);
                } else if (propStoreID == "sandybrown") {
                    result = new PdfRgbColor(244, 164, 96);
                } else if (propStoreID == "seagreen") {
                    result = new PdfRgbColor(46, 139, 87);
                } else if (propStoreID == "seashell") {
                    result = new PdfRgbColor(255, 245, 238);
                } else if (propStoreID == "sienna") {
                    result = new PdfRgbColor(160, 82, 45);
                } else if (propStoreID == "silver") {
                    result = new PdfRgbColor(192, 192, 192);
                } else if (propStoreID == "skyblue") {
                    result = new PdfRgbColor(135, 206, 235);
                } else if (propStoreID == "slateblue") {
                    result = new PdfRgbColor(106, 90, 205);
                } else if (propStoreID == "slategray") {
                    result = new PdfRgbColor(112, 128, 144);
                } else if (propStoreID == "slategrey") {
                    result = new PdfRgbColor(112, 128, 144);
                } else if (propStoreID == "snow") {
                    result = new PdfRgbColor(255, 250, 250);
                } else if (propStoreID == "springgreen") {
                    result = new PdfRgbColor(0, 255, 127);
                } else if (propStoreID == "steelblue") {
                    result = new PdfRgbColor(70, 130, 180);
                } else if (propStoreID == "tan") {
                    result = new PdfRgbColor(210, 180, 140);
                } else if (propStoreID == "teal") {
                    result = new PdfRgbColor(0, 128, 128);
                } else if (propStoreID == "thistle") {
                    result = new PdfRgbColor(216, 191, 216);
                } else if (propStoreID == "tomato") {
                    result = new PdfRgbColor(255, 99, 71);
                } else if (propStoreID == "turquoise") {
                    result = new PdfRgbColor(64, 224, 208);
                } else if (propStoreID == "violet") {
                    result = new PdfRgbColor(238, 130, 238);
                } else if (propStoreID == "wheat") {
                    result = new PdfRgbColor(245, 222, 179);
                } else if (propStoreID == "white") {
                    result = new PdfRgbColor(255, 255, 255);
                } else if (propStoreID == "whitesmoke") {
                    result = new PdfRgbColor(245, 245, 245);
                } else if (propStoreID == "yellow") {
                    result = new PdfRgbColor(255, 255, 0);
                } else if (propStoreID == "yellowgreen") {
                    result = new PdfRgbColor(154, 205, 50);
                }
            }

            return result;
        }

        /// <summary>
        /// Splits an inline style such as "fill:red; stroke : blue;" into fill mapped to red and
        /// stroke mapped to blue. Keys and values are trimmed, entries with an empty key (as after
        /// a trailing ;) are skipped, and a later duplicate key replaces an earlier one.
        /// </summary>
        internal static Dictionary<string, string> ParseStyle(string propStoreID) {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            string[] array = propStoreID.Split(';');
            string text = "";
            for (int i = 0; i < array.Length; i++) {
                string[] array2 = array[i].Split(':');
                text = array2[0].Trim();
                if (text != "") {
                    // Only the text between the first and second colon is kept as the value.
                    dictionary[text] = array2[1].Trim();
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Parses a transform attribute into a matrix: null when the attribute is missing,
        /// otherwise a new PdfMatrix to which each recognised operation is applied in the order
        /// written; unrecognised operation names are skipped.
        /// </summary>
        internal static PdfMatrix ParseTransform(XmlNode propStoreID, XmlName keywordsList) {
            PdfMatrix result = null;
            string id = null;
            if (propStoreID.Attributes.TryGetValue(keywordsList, out id)) {
                result = new PdfMatrix();
                // Splitting on both parentheses alternates names and argument lists. Example:
                // "translate(10,20) scale(2)" gives translate, 10,20, scale (with a leading space
                // that is trimmed below), and 2; the loop takes them in pairs, and a trailing name
                // without arguments is ignored.
                string[] array = id.Split(new char[2] {
                        '(',
                        ')'
                    }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < array.Length - 1; i += 2) {
                    string text = array[i].Trim();
                    if (text == "translate") {
                        string[] array2 = array[i + 1].Trim().Split(new char[2] {
                                ' ',
                                ','
                            }, StringSplitOptions.RemoveEmptyEntries);
                        double result2 = 0.0;
                        bool flag = double.TryParse(array2[0], NumberStyles.Float, CultureInfo.InvariantCulture, out result2);
                        double result3 = 0.0;
                        // With one argument, ty stays 0.
                        if (array2.Length > 1) {
                            double.TryParse(array2[1], NumberStyles.Float, CultureInfo.InvariantCulture, out result3);
                        }

                        result.Translate(result2, result3);
                    } else if (text == "rotate") {
                        // rotate(a) or rotate(a cx cy), the latter about the point (cx, cy)
                        double[] rotation = array[i + 1].Split(new char[2] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(v => { double d; double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d); return d; }).ToArray();
                        // With three arguments the rotation is about (cx, cy), so the calls
                        // translate by (cx, cy), rotate, and then translate by (-cx, -cy). Any
                        // other count uses only the angle, and no argument at all gives 0.
                        bool aboutPoint = rotation.Length == 3;
                        if (aboutPoint) {
                            result.Translate(rotation[1], rotation[2]);
                        }
                        result.Rotate(rotation.Length > 0 ? rotation[0] : 0.0);
                        if (aboutPoint) {
                            result.Translate(-rotation[1], -rotation[2]);
                        }
                    } else if (text == "scale") {
                        string[] array3 = array[i + 1].Trim().Split(new char[2] {
                                ' ',
                                ','
                            }, StringSplitOptions.RemoveEmptyEntries);
                        double result5 = 0.0;
                        bool flag3 = double.TryParse(array3[0], NumberStyles.Float, CultureInfo.InvariantCulture, out result5);
                        // One argument scales both axes equally: scale(2) gives 2, 2.
                        double result6 = result5;
                        if (array3.Length > 1) {
                            bool flag4 = double.TryParse(array3[1], NumberStyles.Float, CultureInfo.InvariantCulture, out result6);
                        }

                        result.Scale(result5, result6);
                    } else if (text == "matrix") {
                        // matrix(a b c d e f) supplies six values, multiplied onto the matrix
                        // built so far.
                        string[] array4 = array[i + 1].Trim().Split(new char[2] {
                                ' ',
                                ','
                            }, StringSplitOptions.RemoveEmptyEntries);
                        double result7 = 0.0;
                        bool flag5 = double.TryParse(array4[0], NumberStyles.Float, CultureInfo.InvariantCulture, out result7);
                        double result8 = 0.0;
                        double.TryParse(array4[1], NumberStyles.Float, CultureInfo.InvariantCulture, out result8);
                        double result9 = 0.0;
                        double.TryParse(array4[2], NumberStyles.Float, CultureInfo.InvariantCulture, out result9);
                        double result10 = 0.0;
                        bool flag6 = double.TryParse(array4[3], NumberStyles.Float, CultureInfo.InvariantCulture, out result10);
                        double result11 = 0.0;
                        bool flag7 = double.TryParse(array4[4], NumberStyles.Float, CultureInfo.InvariantCulture, out result11);
                        double result12 = 0.0;
                        bool flag8 = double.TryParse(array4[5], NumberStyles.Float, CultureInfo.InvariantCulture, out result12);
                        result.Multiply(new PdfMatrix(result7, result8, result9, result10, result11, result12));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Finds the value of property keywordsList for a node by walking from the node up through
        /// its ancestors and returning the first level that supplies it, or an empty string. At
        /// each level the sources rank: the attribute of that name, then inline style, then a CSS
        /// rule for the node's class, then a CSS rule for its element name.
        /// </summary>
        internal static string GetStyleProperty(XmlNode propStoreID, XmlName keywordsList) {
            string text = "";
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            XmlName xmlName = new XmlName("class");
            for (XmlNode xmlNode = propStoreID; xmlNode != null; xmlNode = xmlNode.ParentNode) {
                if (xmlNode.Attributes.TryGetValue(keywordsList, out text)) {
                    // The attribute is written without a containment check; the walk stops at the
                    // first level that has the property, so no earlier value for this key can be
                    // overwritten.
                    dictionary[keywordsList.Value] = text;
                }

                IDictionary<string, string> style = xmlNode.Style;
                if (style != null) {
                    foreach (KeyValuePair<string, string> item in style) {
                        // The ContainsKey checks keep the higher-ranked source, so a value already
                        // set by the attribute, or at this level by style, is not replaced.
                        if (!dictionary.ContainsKey(item.Key)) {
                            dictionary[item.Key] = item.Value;
                        }
                    }
                }

                if (xmlNode.Document.Css != null) {
                    string name = null;
                    // The whole class attribute is used as one selector, so class="a b" looks up
                    // the key .a b.
                    if (xmlNode.Attributes.TryGetValue(xmlName, out name)) {
                        if (xmlNode.Document.Css.ContainsKey("." + name)) {
                            foreach (KeyValuePair<string, string> item2 in xmlNode.Document.Css["." + name]) {
                                if (!dictionary.ContainsKey(item2.Key)) {
                                    dictionary[item2.Key] = item2.Value;
                                }
                            }
                        }
                    }

                    if (xmlNode.Document.Css.ContainsKey(xmlNode.Name.Value)) {
                        foreach (KeyValuePair<string, string> item3 in xmlNode.Document.Css[xmlNode.Name.Value]) {
                            if (!dictionary.ContainsKey(item3.Key)) {
                                dictionary[item3.Key] = item3.Value;
                            }
                        }
                    }
                }

                // Stopping here makes the nearest level that defines the property win, which gives
                // inheritance from ancestors.
                if (dictionary.TryGetValue(keywordsList.Value, out text)) {
                    break;
                }
            }

            // TryGetValue leaves text null when the walk ends without a match, so null becomes the
            // empty string that callers test with Length.
            if (text == null) {
                text = "";
            }

            return text;
        }

        /// <summary>
        /// Converts an elliptical arc given by its end points (propStoreID, keywordsList), radii
        /// colorLength and filterDisposed, axis rotation childData in degrees and the large-arc
        /// (windowEnabled) and sweep (propStoreInitialized) flags into centre form. It returns
        /// radius x, radius y, centre x, centre y, start angle and sweep angle, with both angles in
        /// degrees.
        /// </summary>
        internal static double[] GetArcCenterParameters(PdfPoint propStoreID, PdfPoint keywordsList, double colorLength, double filterDisposed, double childData, bool windowEnabled, bool propStoreInitialized) {
            double[] array = new double[6];
            double x = propStoreID.X;
            double y = propStoreID.Y;
            double x2 = keywordsList.X;
            double y2 = keywordsList.Y;
            // Half the vector from end point to start point, rotated by the negative axis angle
            // into the ellipse's own axes, gives (num6, num7), the start point relative to the
            // chord midpoint.
            double num = (x - x2) / 2.0;
            double num2 = (y - y2) / 2.0;
            // Degrees become radians here: a rotation of 30 gives π / 6.
            double num3 = childData * 3.141592653589793 / 180.0;
            double num4 = Math.Cos(num3);
            double num5 = Math.Sin(num3);
            double num6 = num4 * num + num5 * num2;
            double num7 = (0.0 - num5) * num + num4 * num2;
            // Negative radii are treated as their absolute values.
            colorLength = Math.Abs(colorLength);
            filterDisposed = Math.Abs(filterDisposed);
            double num8 = colorLength * colorLength;
            double num9 = filterDisposed * filterDisposed;
            double num10 = num6 * num6;
            double num11 = num7 * num7;
            // num12 measures whether the radii reach: above 1 the ellipse is too small to join the
            // two points, so both radii grow by its square root until it is exactly 1. Example:
            // points (0, 0) and (2, 0) with radii 0.5 give 4, and the radii become 1.
            double num12 = num10 / num8 + num11 / num9;
            if (num12 > 1.0) {
                colorLength = Math.Sqrt(num12) * colorLength;
                filterDisposed = Math.Sqrt(num12) * filterDisposed;
                num8 = colorLength * colorLength;
                num9 = filterDisposed * filterDisposed;
            }

            // The centre lies on one side of the chord or the other; the sign is negative when the
            // large-arc and sweep flags agree.
            double num13 = (windowEnabled == propStoreInitialized) ? (-1.0) : 1.0;
            double num14 = (num8 * num9 - num8 * num11 - num9 * num10) / (num8 * num11 + num9 * num10);
            // Rounding can make the value slightly negative when the radii just fit; clamping to 0
            // puts the centre on the chord midpoint instead of taking the square root of a
            // negative number.
            num14 = ((num14 < 0.0) ? 0.0 : num14);
            double num15 = num13 * Math.Sqrt(num14);
            double num16 = num15 * (colorLength * num7 / filterDisposed);
            double num17 = num15 * (0.0 - filterDisposed * num6 / colorLength);
            double num18 = (x + x2) / 2.0;
            double num19 = (y + y2) / 2.0;
            // The centre offset is rotated back into page axes and added to the midpoint of the
            // two end points.
            double num20 = num18 + (num4 * num16 - num5 * num17);
            double num21 = num19 + (num5 * num16 + num4 * num17);
            // v, v2 run from the centre to the start point and v3, v4 from the centre to the end
            // point, both in the rotated frame; the sign of v2 picks the half-turn of the start
            // angle.
            double v = num6 - num16;
            double v2 = num7 - num17;
            double v3 = 0.0 - num6 - num16;
            double v4 = 0.0 - num7 - num17;
            double num22 = Math.Sqrt(v * v + v2 * v2);
            double num23 = v / num22;
            double num24 = ((v2 < 0.0) ? (-1.0) : 1.0) * Math.Acos(num23);
            num24 = num24 * 180.0 / 3.141592653589793;
            double num25 = Math.Sqrt((v * v + v2 * v2) * (v3 * v3 + v4 * v4));
            double num26 = (v * v3 + v2 * v4) / num25;
            // The sign of the cross product gives the turning direction from the start vector to
            // the end vector.
            double num27 = ((v * v4 - v2 * v3 < 0.0) ? (-1.0) : 1.0) * Math.Acos(num26);
            num27 = num27 * 180.0 / 3.141592653589793;
            // The sweep flag fixes the direction: without it the sweep is made zero or negative,
            // with it zero or positive.
            if (!propStoreInitialized && num27 > 0.0) {
                num27 -= 360.0;
            } else if (propStoreInitialized && num27 < 0.0) {
                num27 += 360.0;
            }

            num27 %= 360.0;
            num24 %= 360.0;
            // Example: from (0, 0) to (2, 0) with radii 1, no rotation, large-arc false and sweep
            // true, num14 is 0, so the centre is (1, 0); the start vector (-1, 0) gives 180
            // degrees and the sweep is 180, so the result is 1, 1, 1, 0, 180, 180. The returned
            // radii are the absolute and possibly enlarged ones.
            array[0] = colorLength;
            array[1] = filterDisposed;
            array[2] = num20;
            array[3] = num21;
            array[4] = num24;
            array[5] = num27;
            return array;
        }
    }
}
