/*
 * Parses an SVG stream into an XML tree when the object is built, and draws that tree into this
 * form XObject when RenderSvgDrawing is called. The root element sets the bounding box and, when
 * it has a viewBox, draws a nested form XObject scaled to fit. Each descendant element then goes
 * through a begin, render and end step chosen by its local name: begin saves graphics state for
 * transforms and clip paths, and end restores it. The steps share a stack of viewport sizes, used
 * for percentage defaults of nested svg elements, and a set of elements whose begin step saved
 * state. Path data goes through a character scanner that builds path commands, and text is drawn
 * with four default fonts whose size and decoration are changed for each span and then reset.
 */
using System.IO;
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Xml;
using Mivoza.Pdf.Graphics.Svg;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Svg
{
    /// <summary>
    /// Represents a Scalable Vector Graphics (SVG) drawing.
    /// </summary>
    public class PdfSvgDrawing : PdfFormXObject
    {
        /// <summary>
        /// Tree loaded by Initialize. Its root is checked to be an svg element, so every later walk
        /// can start from _xml.Root.
        /// </summary>
        private XmlDocument _xml;
        /// <summary>
        /// Cache that supplies the name keys used for every attribute and style lookup in this
        /// class.
        /// </summary>
        private XmlNameCache _names;
        /// <summary>
        /// Set by RenderSvgDrawing before the walk starts, so the tree is written into the content
        /// stream at most once.
        /// </summary>
        private bool _isRendered;
        /// <summary>
        /// Elements whose BeginElement call saved graphics state. EndElement restores state only
        /// for keys found here, which keeps saves and restores paired for shapes that had no
        /// transform or clip. Only the keys matter; the stored value is always true.
        /// </summary>
        private Dictionary<XmlNode, bool> _groups;
        /// <summary>
        /// Stack of {width, height} pairs. RenderNodes pushes the outermost one, RenderViewport
        /// pushes one for each nested svg, and EndSvg pops it, so Peek always gives the viewport
        /// the current element sits in.
        /// </summary>
        private Stack<double[]> _viewports;
        /// <summary>
        /// Font for text that is neither bold nor italic. All four defaults start as Helvetica
        /// variants at size 10. RenderTextSpan changes Size, Underline and Strikethrough on
        /// whichever font it picks while drawing a span, then resets them.
        /// </summary>
        private PdfFont _defaultRegularFont;
        private PdfFont _defaultBoldFont;
        private PdfFont _defaultItalicFont;
        private PdfFont _defaultBoldItalicFont;

        /// <summary>
        /// Initializes a new instance of PdfSvgDrawing class.
        /// </summary>
        /// <param name="stream">A Stream object that represents svg data to be loaded.</param>
        public PdfSvgDrawing(Stream stream)
            : base(1, 1)
        {
            // The base is built with a 1 by 1 size. The real bounding box is written only later,
            // by RenderNodes, once the svg width, height and viewBox are known.
            Initialize(stream);
        }

        internal bool IsRendered { get { return this._isRendered; } }

        /// <summary>
        /// The fonts are created first, then the stream is parsed and the root is checked. The
        /// shared collections are ready before any render call can use them.
        /// </summary>
        private void Initialize(Stream stream)
        {
            _defaultRegularFont = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            _defaultBoldFont = new PdfStandardFont(PdfStandardFontFace.HelveticaBold, 10);
            _defaultItalicFont = new PdfStandardFont(PdfStandardFontFace.HelveticaItalic, 10);
            _defaultBoldItalicFont = new PdfStandardFont(PdfStandardFontFace.HelveticaBoldItalic, 10);

            _isRendered = false;

            _xml = new XmlDocument();
            // The whole SVG is read at construction, so a malformed document fails here and not in
            // RenderSvgDrawing.
            _xml.Load(stream);
            _names = new XmlNameCache();
            _groups = new Dictionary<XmlNode, bool>();
            _viewports = new Stack<double[]>();

            // Only the local name is compared, so a namespace-prefixed svg root is accepted. A
            // missing root and any other root element both throw ArgumentException.
            if ((_xml.Root == null) || (_xml.Root.Name.LocalName != "svg"))
            {
                throw new ArgumentException("<svg> root node is missing.");
            }
        }

        /// <summary>
        /// Gets or sets a default font to use. 
        /// If the font is not specified at the svg or at the drawed element, the default one is used.
        /// Font size is always required so the using element must have the font-size attribute otherwise nothing will be drawn.
        /// </summary>
        public PdfFont DefaultRegularFont { get { return _defaultRegularFont; } set { _defaultRegularFont = value; } }

        /// <summary>
        /// Gets or sets a default bold font to use. 
        /// If the font is not specified at the svg or at the drawed element, the default one is used.
        /// Font size is always required so the using element must have the font-size attribute otherwise nothing will be drawn.
        /// </summary>
        public PdfFont DefaultBoldFont { get { return _defaultBoldFont; } set { _defaultBoldFont = value; } }

        /// <summary>
        /// Gets or sets a default italic font to use. 
        /// If the font is not specified at the svg or at the drawed element, the default one is used.
        /// Font size is always required so the using element must have the font-size attribute otherwise nothing will be drawn.
        /// </summary>
        public PdfFont DefaultItalicFont { get { return _defaultItalicFont; } set { _defaultItalicFont = value; } }

        /// <summary>
        /// Gets or sets a default bold italic font to use. 
        /// If the font is not specified at the svg or at the drawed element, the default one is used.
        /// Font size is always required so the using element must have the font-size attribute otherwise nothing will be drawn.
        /// </summary>
        public PdfFont DefaultBoldItalicFont { get { return _defaultBoldItalicFont; } set { _defaultBoldItalicFont = value; } }

        /// <summary>
        /// Renders a Scalable Vector Graphics (SVG) drawing.
        /// </summary>
        public void RenderSvgDrawing()
        {
            // A second call does nothing. The flag is set before RenderNodes runs, so it stays
            // true even if rendering stops with an exception.
            if (!_isRendered)
            {
                _isRendered = true;
                RenderNodes(_xml.Root);
            }
        }

        /// <summary>
        /// Sets up the outermost viewport from the root's width, height and viewBox. For example,
        /// width 200, height 100 and viewBox "0 0 50 50" give a bounding box of 0 0 200 100 and a
        /// scale of min(200/50, 100/50) = 2. A 50 by 50 nested form is then drawn, covering 100 by
        /// 100 on the page.
        /// </summary>
        private void RenderNodes(XmlNode root)
        {
            double left = 0, top = 0, right = 0, bottom = 0;
            bool isUnitsPercent = false, heightUnitsPercent = false;
            // The fallback of 0 marks a missing size. The out flags record percentage units, which
            // are resolved against the viewBox further down.
            double width = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(root, _names.GetName("width"), 0, out isUnitsPercent);
            double height = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(root, _names.GetName("height"), 0, out heightUnitsPercent);
            // SVG element can have specific attributes which affect its visual representation
            // such as positioning (x and y attributes), and the establishment of a new viewport (width, height, and viewBox attributes)
            // When viewBox is specified, an additional transformation is applied to the children of the element where this attribute is specified to
            // map from the coordinate system established by the viewBox to the viewport established by the element where this attribute appears.
            string viewBoxStr = "";
            // A null value after this lookup is treated as a missing viewBox, which leaves all
            // four edges at 0.
            root.Attributes.TryGetValue(_names.GetName("viewBox"), out viewBoxStr);
            if (viewBoxStr != null)
            {
                // Values may be separated by spaces, commas or both. TryParse results are not
                // checked, and a value that fails to parse stays 0.
                string[] viewBoxAttributes = viewBoxStr.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                bool parseResult = double.TryParse(viewBoxAttributes[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out left);
                parseResult = double.TryParse(viewBoxAttributes[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out top);
                parseResult = double.TryParse(viewBoxAttributes[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out right);
                parseResult = double.TryParse(viewBoxAttributes[3], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out bottom);
                // the viewBox gives width and height, not the right and bottom edges
                right += left;
                // For example, "10 20 30 40" turns into left 10, top 20, right 40 and bottom 60.
                bottom += top;
            }

            // automatically calculate width and height if they are not specified
            if (width <= 0)
            {
                // With no width attribute, the viewBox width is used. If there is no viewBox
                // either, width stays 0 and the check below skips all drawing.
                width = right - left;
            }
            else if (isUnitsPercent) // handle percent unit - 100% is the width of the view box
            {
                // For example, width "50%" with a viewBox 300 wide gives 150. Without a viewBox,
                // right - left is 0, so any percentage width becomes 0.
                width = width * (right - left) / 100;
            }
            // automatically calculate width and height if they are not specified
            if (height <= 0)
            {
                height = bottom - top;
            }
            else if (heightUnitsPercent) // handle percent unit - 100% is the height of the view box
            {
                height = height * (bottom - top) / 100;
            }

            // If either size is not positive, nothing is drawn, no bounding box is set and nothing
            // is pushed on the viewport stack.
            if (width > 0 && height > 0)
            {
                PdfCosArray viewPortArray = new PdfCosArray(new double[] { 0, 0, width, height });
                // The bounding box always starts at 0,0 and spans the resolved viewport size, in
                // the units of the outer coordinate system.
                contentStreamContainer[PdfNames.BBox] = viewPortArray;

                // The content stream is replaced with a fresh block stream before SetTopLeftOrigin
                // is called. Whatever that call writes for the viewport size therefore comes
                // first, and all child drawing comes after it.
                this.Graphics.ContentStream.InternalStream = new PdfBlockStream();
                Mivoza.Pdf.NetStandard.ActionSet.SetTopLeftOrigin(this.Graphics.ContentStream.InternalStream, 0, 0, width, height, 0);

                // start rendering nodes at page 0,0 coordinates and apply page transforms
                PdfGraphics g = this.Graphics;
                // Only a viewBox with positive width and height causes scaling. The scale is
                // uniform, the smaller of the two axis ratios, with no alignment offset. The
                // root's preserveAspectRatio is not read here.
                if (right - left > 0 && bottom - top > 0)
                {
                    double scale = Math.Min(width / (right - left), height / (bottom - top));
                    this.Graphics.ScaleTransform(scale, scale);
                    // create form xobject to draw the seleted part of the svg inside the viewport
                    PdfFormXObject formXObject = new PdfFormXObject(right - left, bottom - top);
                    this.Graphics.DrawFormXObject(formXObject, 0, 0, formXObject.Width, formXObject.Height);

                    g = formXObject.Graphics;
                    g.TranslateTransform(-left, -top);
                }

                // the viewport the children are in, in their units: the viewBox when one is set
                _viewports.Push(right - left > 0 && bottom - top > 0 ? new double[] { right - left, bottom - top } : new double[] { width, height });
                // Only the root's children are walked. The root itself never goes through BeginSvg
                // or RenderViewport, so its clip-path and viewBox are handled only by the code
                // above.
                for (int i = 0; i < root.ChildNodes.Count; i++)
                {
                    RenderOneNode(g, root.ChildNodes[i]);
                }
            }
        }

        /// <summary>
        /// Recursive walk of one node and its subtree. Text nodes are skipped here, and tspan has
        /// no case in the dispatchers, so text content is drawn only by RenderText and is not drawn
        /// a second time during recursion. defs and clipPath subtrees are skipped and are only
        /// reached by reference, through use and clip-path.
        /// </summary>
        private void RenderOneNode(PdfGraphics g, XmlNode node)
        {
            if (node.Type == XmlNodeType.Text)
            {
                return;
            }
            if (node.Name.Value == "defs" || node.Name.Value == "clipPath")
            {
                return;
            }
            // A use element draws the element it references inside its own saved state. An
            // unresolved reference draws nothing, and the use element's own children are never
            // rendered.
            if (node.Name.Value == "use")
            {
                // the referenced element, moved by the use element's transform and x, y
                XmlNode used = Mivoza.Pdf.NetStandard.ActivatorToken.FindReferencedNode(node, _names.GetName("xlink:href"))
                    ?? Mivoza.Pdf.NetStandard.ActivatorToken.FindReferencedNode(node, _names.GetName("href"));
                if (used != null)
                {
                    g.SaveGraphicsState();
                    PdfMatrix useTransform = Mivoza.Pdf.NetStandard.ActivatorToken.ParseTransform(node, _names.GetName("transform"));
                    if (useTransform != null)
                    {
                        g.MultiplyTransform(useTransform.M11, useTransform.M12, useTransform.M21, useTransform.M22, useTransform.TX, useTransform.TY);
                    }
                    // The x,y offset is applied after the use element's transform, so it is
                    // measured in the transformed coordinates. The referenced node then applies
                    // its own transform on top of both.
                    g.TranslateTransform(Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("x"), 0), Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("y"), 0));
                    RenderOneNode(g, used);
                    g.RestoreGraphicsState();
                }
                return;
            }

            if (node != null)
            {
                // The order is begin, draw the node itself, walk its children, end. The state
                // saved by a group or element therefore covers all its descendants and is restored
                // only after them.
                BeforeProcessNode(g, node);
                // draw node shape
                ProcessNode(g, node);

                // process children nodes
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    RenderOneNode(g, node.ChildNodes[i]);
                }

                AfterProcessNode(g, node);
            }
        }

        /// <summary>
        /// Picks the begin step by local name. Names without a case, such as tspan or defs content
        /// reached another way, save no state, while their children are still walked by
        /// RenderOneNode.
        /// </summary>
        private void BeforeProcessNode(PdfGraphics g, XmlNode node)
        {
            string name = node.Name.LocalName;
            switch (name)
            {
                case "svg":
                    {
                        BeginSvg(g, node);
                        break;
                    }
                case "g":
                    {
                        BeginGroup(g, node);
                        break;
                    }
                case "rect":
                    {
                        BeginRectangle(g, node);
                        break;
                    }
                case "circle":
                    {
                        BeginCircle(g, node);
                        break;
                    }
                case "ellipse":
                    {
                        BeginEllipse(g, node);
                        break;
                    }
                case "line":
                    {
                        BeginLine(g, node);
                        break;
                    }
                case "polyline":
                // polyline and polygon share begin and end steps; only ProcessNode treats them
                // differently, through its close flag.
                case "polygon":
                    {
                        BeginPolyline(g, node);
                        break;
                    }
                case "path":
                    {
                        BeginPath(g, node);
                        break;
                    }
                case "text":
                    {
                        BeginText(g, node);
                        break;
                    }
            }
        }

        /// <summary>
        /// Draws the node itself. svg maps to RenderViewport, which sets a clip and transforms
        /// instead of drawing. g has no case because a group draws nothing of its own.
        /// </summary>
        private void ProcessNode(PdfGraphics g, XmlNode node)
        {
            string name = node.Name.LocalName;
            switch (name)
            {
                case "svg":
                    {
                        RenderViewport(g, node);
                        break;
                    }
                case "rect":
                    {
                        RenderRectangle(g, node);
                        break;
                    }
                case "circle":
                    {
                        RenderCircle(g, node);
                        break;
                    }
                case "ellipse":
                    {
                        RenderEllipse(g, node);
                        break;
                    }
                case "line":
                    {
                        RenderLine(g, node);
                        break;
                    }
                case "polyline":
                    {
                        RenderPolyline(g, node, false);
                        break;
                    }
                case "polygon":
                    {
                        RenderPolyline(g, node, true);
                        break;
                    }
                case "path":
                    {
                        RenderPath(g, node);
                        break;
                    }
                case "text":
                    {
                        RenderText(g, node);
                        break;
                    }
            }
        }

        /// <summary>
        /// Each case mirrors a case in BeforeProcessNode, so every saved state or pushed viewport
        /// from the begin step is undone once the node's children are done.
        /// </summary>
        private void AfterProcessNode(PdfGraphics g, XmlNode node)
        {
            string name = node.Name.LocalName;
            switch (name)
            {
                case "svg":
                    {
                        EndSvg(g, node);
                        break;
                    }
                case "g":
                    {
                        EndGroup(g, node);
                        break;
                    }
                case "rect":
                    {
                        EndRectangle(g, node);
                        break;
                    }
                case "circle":
                    {
                        EndCircle(g, node);
                        break;
                    }
                case "ellipse":
                    {
                        EndEllipse(g, node);
                        break;
                    }
                case "line":
                    {
                        EndLine(g, node);
                        break;
                    }
                case "polyline":
                case "polygon":
                    {
                        EndPolyline(g, node);
                        break;
                    }
                case "path":
                    {
                        EndPath(g, node);
                        break;
                    }
                case "text":
                    {
                        EndText(g, node);
                        break;
                    }
            }
        }

        /// <summary>
        /// A group always saves state, even with no transform or clip, because EndGroup always
        /// restores. The transform is applied before the clip, so the clip path is read in the
        /// group's transformed coordinates.
        /// </summary>
        private void BeginGroup(PdfGraphics g, XmlNode node)
        {
            g.SaveGraphicsState();
            PdfMatrix transform = Mivoza.Pdf.NetStandard.ActivatorToken.ParseTransform(node, _names.GetName("transform"));
            if (transform != null)
            {
                g.MultiplyTransform(transform.M11, transform.M12, transform.M21, transform.M22, transform.TX, transform.TY);
            }
            XmlNode clipPathNode = Mivoza.Pdf.NetStandard.ActivatorToken.FindClipPath(node, _names.GetName("clip-path"));
            if (clipPathNode != null)
            {
                SetClipPath(g, node, clipPathNode);
            }
        }

        private void EndGroup(PdfGraphics g, XmlNode node)
        {
            g.RestoreGraphicsState();
        }

        /// <summary>
        /// The state saved here also holds the viewport clip and transforms that RenderViewport
        /// adds next. EndSvg restores all of them at once.
        /// </summary>
        private void BeginSvg(PdfGraphics g, XmlNode node)
        {
            g.SaveGraphicsState();
            XmlNode clipPathNode = Mivoza.Pdf.NetStandard.ActivatorToken.FindClipPath(node, _names.GetName("clip-path"));
            if (clipPathNode != null)
            {
                SetClipPath(g, node, clipPathNode);
            }
        }

        /// <summary>
        /// Sets up a nested svg viewport. For example, inside a 300 by 150 parent, an svg with no
        /// width or height gets 300 by 150. The x and y attributes are not read, so the viewport
        /// always starts at the current origin.
        /// </summary>
        private void RenderViewport(PdfGraphics g, XmlNode node)
        {
            // missing width and height are 100% of the viewport the element is in
            double width = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("width"), _viewports.Peek()[0]);
            double height = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("height"), _viewports.Peek()[1]);

            // set clip path 
            PdfPath clip = new PdfPath();
            clip.AddRectangle(0, 0, width, height);
            // The clip is set before any viewBox transform, so it covers the viewport in the
            // parent's units and is not affected by the scaling below.
            g.SetClip(clip);

            // the viewport the children are in, in their units: the viewBox when one is set
            double[] viewport = new double[] { width, height };
            // The same array is pushed first and changed later when a valid viewBox exists, so
            // children see the viewBox size without a second push. EndSvg pops it in every case.
            _viewports.Push(viewport);

            // some element attributes can establish a new viewport, which in turn affects how percentage values in the element and its children are evaluated
            string viewBoxStr = "";
            // As in RenderNodes, a null result means no viewBox. The element then keeps the
            // parent's scale, and its children measure percentages against the viewport pushed
            // above.
            node.Attributes.TryGetValue(_names.GetName("viewBox"), out viewBoxStr);
            if (viewBoxStr != null)
            {
                string[] viewBoxAttributes = viewBoxStr.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                double left = 0, top = 0, right = 0, bottom = 0;
                bool parseResult = double.TryParse(viewBoxAttributes[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out left);
                parseResult = double.TryParse(viewBoxAttributes[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out top);
                parseResult = double.TryParse(viewBoxAttributes[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out right);
                parseResult = double.TryParse(viewBoxAttributes[3], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out bottom);
                // the viewBox gives width and height, not the right and bottom edges
                right += left;
                bottom += top;
                // A viewBox with zero or negative width or height changes nothing, and children
                // are drawn in viewport units.
                if ((right - left > 0) && (bottom - top > 0))
                {
                    double viewPortWidth = right - left;
                    double viewPortHeight = bottom - top;
                    viewport[0] = viewPortWidth;
                    viewport[1] = viewPortHeight;

                    bool applyDefault = true;
                    string preserveAspectRatio = "";
                    // Only the value is used; a null value leaves applyDefault set, which gives a
                    // non-uniform stretch.
                    bool keyExists = node.Attributes.TryGetValue(_names.GetName("preserveAspectRatio"), out preserveAspectRatio);
                    if (preserveAspectRatio != null)
                    {
                        // The value is split on single spaces. For example, "xMidYMid slice" gives
                        // alignment xMidYMid with slice, "defer xMinYMax" gives xMinYMax with
                        // meet, and three parts are read as defer, alignment and meet-or-slice.
                        string[] pars = preserveAspectRatio.Split(new char[] { ' ' });
                        string alignAttr = "none";
                        string meetOrSlice = "meet";
                        if (pars.Length >= 3)
                        {
                            alignAttr = pars[1].Trim();
                            meetOrSlice = pars[2].Trim();
                        }
                        else if (pars.Length == 2)
                        {
                            if (pars[0].Trim() == "defer")
                            {
                                alignAttr = pars[1].Trim();
                            }
                            else
                            {
                                alignAttr = pars[0].Trim();
                                meetOrSlice = pars[1].Trim();
                            }
                        }
                        else if (pars.Length == 1)
                        {
                            alignAttr = pars[0].Trim();
                        }

                        // An alignment of "none", or an empty one, leaves applyDefault true, so
                        // each axis is scaled on its own further down.
                        if (alignAttr != "none" && alignAttr != "") // apply scale preserving aspect ratio
                        {
                            applyDefault = false;

                            // rangeX and rangeY are the per-axis scales that would fill the
                            // viewport exactly. Comparing the two aspect ratios tells which of
                            // them is smaller.
                            double viewPortRatio = width / height;
                            double viewBoxRatio = viewPortWidth / viewPortHeight;
                            double rangeX = width / viewPortWidth;
                            double rangeY = height / viewPortHeight;

                            // This branch means the viewport is relatively narrower than the
                            // viewBox, so rangeX is less than rangeY. With meet, the width fits
                            // exactly and spare height is left over, so only the Y part of the
                            // alignment moves content down by none, half or all of that spare
                            // height.
                            if (viewPortRatio < viewBoxRatio)
                            {
                                if (meetOrSlice == "meet")
                                {
                                    double scale = Math.Min(rangeX, rangeY);
                                    switch (alignAttr)
                                    {
                                        case "xMinYMin":
                                            {
                                                break;
                                            }
                                        case "xMidYMin":
                                            {
                                                break;
                                            }
                                        case "xMaxYMin":
                                            {
                                                break;
                                            }
                                        case "xMinYMid":
                                            {
                                                // The translate comes before the scale, so the
                                                // offset is in viewport units. For example, a 100 by
                                                // 200 viewport with a 100 by 100 viewBox gives scale
                                                // 1 and a shift of (200 - 100) / 2 = 50.
                                                g.TranslateTransform(0, (height - (scale * viewPortHeight)) / 2);
                                                break;
                                            }
                                        case "xMidYMid":
                                            {
                                                g.TranslateTransform(0, (height - (scale * viewPortHeight)) / 2);
                                                break;
                                            }
                                        case "xMaxYMid":
                                            {
                                                g.TranslateTransform(0, (height - (scale * viewPortHeight)) / 2);
                                                break;
                                            }
                                        case "xMinYMax":
                                            {
                                                g.TranslateTransform(0, height - (scale * viewPortHeight));
                                                break;
                                            }
                                        case "xMidYMax":
                                            {
                                                g.TranslateTransform(0, height - (scale * viewPortHeight));
                                                break;
                                            }
                                        case "xMaxYMax":
                                            {
                                                g.TranslateTransform(0, height - (scale * viewPortHeight));
                                                break;
                                            }
                                    }
                                    g.ScaleTransform(scale, scale);
                                }
                                else
                                {
                                    // With slice, the larger scale fills the height and the width
                                    // overflows. Only the X part of the alignment applies here,
                                    // and it gives a zero or negative shift that moves the
                                    // overflow out of view.
                                    double scale = Math.Max(rangeX, rangeY);
                                    switch (alignAttr)
                                    {
                                        case "xMinYMin":
                                            {
                                                break;
                                            }
                                        case "xMinYMid":
                                            {
                                                break;
                                            }
                                        case "xMinYMax":
                                            {
                                                break;
                                            }
                                        case "xMidYMin":
                                            {
                                                g.TranslateTransform((width - (scale * viewPortWidth)) / 2, 0);
                                                break;
                                            }
                                        case "xMidYMid":
                                            {
                                                g.TranslateTransform((width - (scale * viewPortWidth)) / 2, 0);
                                                break;
                                            }
                                        case "xMidYMax":
                                            {
                                                g.TranslateTransform((width - (scale * viewPortWidth)) / 2, 0);
                                                break;
                                            }
                                        case "xMaxYMin":
                                            {
                                                g.TranslateTransform(width - (scale * viewPortWidth), 0);
                                                break;
                                            }
                                        case "xMaxYMid":
                                            {
                                                g.TranslateTransform(width - (scale * viewPortWidth), 0);
                                                break;
                                            }
                                        case "xMaxYMax":
                                            {
                                                g.TranslateTransform(width - (scale * viewPortWidth), 0);
                                                break;
                                            }
                                    }
                                    g.ScaleTransform(scale, scale);
                                }
                            }
                            else
                            {
                                // This branch means rangeX is at least rangeY. With meet, the
                                // height fits and spare width appears. For example, a 200 by 100
                                // viewport with a 100 by 100 viewBox gives scale 1, and xMidYMid
                                // shifts by (200 - 100) / 2 = 50 to the right.
                                if (meetOrSlice == "meet")
                                {
                                    double scale = Math.Min(rangeX, rangeY);
                                    switch (alignAttr)
                                    {
                                        case "xMinYMin":
                                            {
                                                break;
                                            }
                                        case "xMinYMid":
                                            {
                                                break;
                                            }
                                        case "xMinYMax":
                                            {
                                                break;
                                            }
                                        case "xMidYMin":
                                            {
                                                g.TranslateTransform((width - (scale * viewPortWidth)) / 2, 0);
                                                break;
                                            }
                                        case "xMidYMid":
                                            {
                                                g.TranslateTransform((width - (scale * viewPortWidth)) / 2, 0);
                                                break;
                                            }
                                        case "xMidYMax":
                                            {
                                                g.TranslateTransform((width - (scale * viewPortWidth)) / 2, 0);
                                                break;
                                            }
                                        case "xMaxYMin":
                                            {
                                                g.TranslateTransform(width - (scale * viewPortWidth), 0);
                                                break;
                                            }
                                        case "xMaxYMid":
                                            {
                                                g.TranslateTransform(width - (scale * viewPortWidth), 0);
                                                break;
                                            }
                                        case "xMaxYMax":
                                            {
                                                g.TranslateTransform(width - (scale * viewPortWidth), 0);
                                                break;
                                            }
                                    }
                                    g.ScaleTransform(scale, scale);
                                }
                                else
                                {
                                    // With slice, the larger scale fills the width and the height
                                    // overflows. In the same 200 by 100 example, the scale is 2
                                    // and xMidYMid shifts by (100 - 200) / 2 = -50 vertically.
                                    double scale = Math.Max(rangeX, rangeY);
                                    switch (alignAttr)
                                    {
                                        case "xMinYMin":
                                            {
                                                break;
                                            }
                                        case "xMidYMin":
                                            {
                                                break;
                                            }
                                        case "xMaxYMin":
                                            {
                                                break;
                                            }
                                        case "xMinYMid":
                                            {
                                                g.TranslateTransform(0, (height - (scale * viewPortHeight)) / 2);
                                                break;
                                            }
                                        case "xMidYMid":
                                            {
                                                g.TranslateTransform(0, (height - (scale * viewPortHeight)) / 2);
                                                break;
                                            }
                                        case "xMaxYMid":
                                            {
                                                g.TranslateTransform(0, (height - (scale * viewPortHeight)) / 2);
                                                break;
                                            }
                                        case "xMinYMax":
                                            {
                                                g.TranslateTransform(0, height - (scale * viewPortHeight));
                                                break;
                                            }
                                        case "xMidYMax":
                                            {
                                                g.TranslateTransform(0, height - (scale * viewPortHeight));
                                                break;
                                            }
                                        case "xMaxYMax":
                                            {
                                                g.TranslateTransform(0, height - (scale * viewPortHeight));
                                                break;
                                            }
                                    }
                                    g.ScaleTransform(scale, scale);
                                }
                            }
                        }
                    }

                    if (applyDefault)
                    {
                        // Stretches each axis on its own. For example, a 200 by 100 viewport with
                        // a 100 by 100 viewBox scales by (2, 1), so shapes lose their aspect
                        // ratio.
                        g.ScaleTransform(width / (right - left), height / (bottom - top));
                    }
                    // The translate follows the scale, so it is in viewBox units and moves the
                    // viewBox's top-left corner onto the viewport origin in every branch above.
                    g.TranslateTransform(-left, -top);
                }
            }
        }

        /// <summary>
        /// The pop matches the push made by RenderViewport, and the restore undoes both BeginSvg's
        /// save and the clip and transforms added after it.
        /// </summary>
        private void EndSvg(PdfGraphics g, XmlNode node)
        {
            _viewports.Pop();
            g.RestoreGraphicsState();
        }

        /// <summary>
        /// All basic shapes share BeginElement and EndElement, which save state only when the shape
        /// has its own transform or clip-path.
        /// </summary>
        private void BeginRectangle(PdfGraphics g, XmlNode node)
        {
            BeginElement(g, node);
        }

        /// <summary>
        /// Missing attributes default to 0, so a rect without width or height draws nothing. Pen
        /// and brush are resolved against the rectangle's own bounds before the size check.
        /// </summary>
        private void RenderRectangle(PdfGraphics g, XmlNode node)
        {
            double x = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("x"), 0);
            double y = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("y"), 0);
            double width = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("width"), 0);
            double height = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("height"), 0);
            double rx = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("rx"), 0);
            double ry = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("ry"), 0);
            PdfPen pen = null;
            PdfBrush brush = null;
            Mivoza.Pdf.NetStandard.ActivatorToken.GetPenAndBrush(node, _names.GetName("stroke"), _names.GetName("fill"), new PdfVisualRectangle(x, y, width, height), out pen, out brush);

            if ((width > 0) && (height > 0))
            {
                // For example, rx 30 with no ry on a 40 by 100 rect gives ry 30, and rx is then
                // capped at 20. DrawRoundRectangle receives 40 and 60, because it is passed
                // diameters and not radii.
                if ((rx > 0) || (ry > 0))
                {
                    // if one of the values is zero, the other one is used for it
                    if (rx <= 0)
                    {
                        rx = ry;
                    }
                    if (ry <= 0)
                    {
                        ry = rx;
                    }

                    // corners can have different radii and they can be bigger than half width or height
                    // handle this cases
                    if (rx > width / 2)
                    {
                        rx = width / 2;
                    }
                    if (ry > height / 2)
                    {
                        ry = height / 2;
                    }
                    g.DrawRoundRectangle(pen, brush, x, y, width, height, rx * 2, ry * 2);
                }
                else
                {
                    g.DrawRectangle(pen, brush, x, y, width, height);
                }
            }
        }

        private void EndRectangle(PdfGraphics g, XmlNode node)
        {
            EndElement(g, node);
        }

        private void BeginCircle(PdfGraphics g, XmlNode node)
        {
            BeginElement(g, node);
        }

        /// <summary>
        /// The circle is drawn as an ellipse in its bounding square from (cx - r, cy - r) with side
        /// 2r. An r of zero or less draws nothing.
        /// </summary>
        private void RenderCircle(PdfGraphics g, XmlNode node)
        {
            double x = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("cx"), 0);
            double y = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("cy"), 0);
            double r = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("r"), 0);
            PdfPen pen = null;
            PdfBrush brush = null;
            Mivoza.Pdf.NetStandard.ActivatorToken.GetPenAndBrush(node, _names.GetName("stroke"), _names.GetName("fill"), new PdfVisualRectangle(x - r, y - r, 2 * r, 2 * r), out pen, out brush);

            if (r > 0)
            {
                g.DrawEllipse(pen, brush, x - r, y - r, 2 * r, 2 * r);
            }
        }

        private void EndCircle(PdfGraphics g, XmlNode node)
        {
            EndElement(g, node);
        }

        private void BeginEllipse(PdfGraphics g, XmlNode node)
        {
            BeginElement(g, node);
        }

        /// <summary>
        /// Same bounding-box form as RenderCircle with separate radii. Drawing depends only on rx
        /// being positive; ry is passed through as read.
        /// </summary>
        private void RenderEllipse(PdfGraphics g, XmlNode node)
        {
            double cx = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("cx"), 0);
            double cy = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("cy"), 0);
            double rx = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("rx"), 0);
            double ry = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("ry"), 0);
            PdfPen pen = null;
            PdfBrush brush = null;
            Mivoza.Pdf.NetStandard.ActivatorToken.GetPenAndBrush(node, _names.GetName("stroke"), _names.GetName("fill"), new PdfVisualRectangle(cx - rx, cy - ry, 2 * rx, 2 * ry), out pen, out brush);

            if (rx > 0)
            {
                g.DrawEllipse(pen, brush, cx - rx, cy - ry, 2 * rx, 2 * ry);
            }
        }

        private void EndEllipse(PdfGraphics g, XmlNode node)
        {
            EndElement(g, node);
        }

        private void BeginLine(PdfGraphics g, XmlNode node)
        {
            BeginElement(g, node);
        }

        private void RenderLine(PdfGraphics g, XmlNode node)
        {
            double x1 = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("x1"), 0);
            double y1 = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("y1"), 0);
            double x2 = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("x2"), 0);
            double y2 = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("y2"), 0);
            // The variables named width and height hold the larger coordinates, so the box passed
            // to GetPenAndBrush is the extent between them. For example, x1 10 and x2 4 give x 4
            // and a box width of 6.
            double x = Math.Min(x1, x2);
            double width = Math.Max(x1, x2);
            double y = Math.Min(y1, y2);
            double height = Math.Max(y1, y2);
            PdfPen pen = null;
            PdfBrush brush = null;
            Mivoza.Pdf.NetStandard.ActivatorToken.GetPenAndBrush(node, _names.GetName("stroke"), _names.GetName("fill"), new PdfVisualRectangle(x, y, width - x, height - y), out pen, out brush);
            // Only the pen is drawn; the brush resolved above for fill is not used by DrawLine.
            g.DrawLine(pen, x1, y1, x2, y2);
        }

        private void EndLine(PdfGraphics g, XmlNode node)
        {
            EndElement(g, node);
        }

        private void BeginPolyline(PdfGraphics g, XmlNode node)
        {
            BeginElement(g, node);
        }

        /// <summary>
        /// Builds one open subpath from the points attribute, and closes it when close is true,
        /// which is the polygon case. With no points attribute the path stays empty.
        /// </summary>
        private void RenderPolyline(PdfGraphics g, XmlNode node, bool close)
        {
            PdfPath path = new PdfPath();

            string points = "";
            if (node.Attributes.ContainsKey(_names.GetName("points")))
            {
                points = node.Attributes[_names.GetName("points")];
            }

            // Points are split on whitespace first. Each token is then split on commas and read as
            // an x,y pair, so "0,0 10,0 10,10" gives three vertices. A token without a comma keeps
            // y at 0.
            string[] arguments = points.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            bool isFirstCoord = true;
            for (int i = 0; i < arguments.Length; i++)
            {
                string[] coords = arguments[i].Split(new char[] { ',' });
                double x = 0, y = 0;
                bool parseSuccess = double.TryParse(coords[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x);
                if (coords.Length > 1)
                {
                    parseSuccess = double.TryParse(coords[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out y);
                }

                if (isFirstCoord)
                {
                    path.StartSubpath(x, y);
                    isFirstCoord = false;
                }
                else
                {
                    path.AddLineTo(x, y);
                }
            }

            if (close)
            {
                path.CloseSubpath();
            }

            PdfPen pen = null;
            PdfBrush brush = null;
            // The bounds are taken after all points are added, so pen and brush are resolved
            // against the finished shape.
            Mivoza.Pdf.NetStandard.ActivatorToken.GetPenAndBrush(node, _names.GetName("stroke"), _names.GetName("fill"), path.BoundingBox, out pen, out brush);
            g.DrawPath(pen, brush, path);
        }

        private void EndPolyline(PdfGraphics g, XmlNode node)
        {
            EndElement(g, node);
        }

        private void BeginPath(PdfGraphics g, XmlNode node)
        {
            BeginElement(g, node);
        }

        private void RenderPath(PdfGraphics g, XmlNode node)
        {
            PdfPath path = new PdfPath();

            string d = "";
            if (node.Attributes.ContainsKey(_names.GetName("d")))
            {
                d = node.Attributes[_names.GetName("d")];
            }

            // A missing or empty d attribute draws nothing and leaves pen and brush unresolved.
            if (d.Length == 0)
            {
                return;
            }

            PdfPath svgPath = new PdfPath();
            ParsePathData(svgPath, d);

            PdfPen pen = null;
            PdfBrush brush = null;
            Mivoza.Pdf.NetStandard.ActivatorToken.GetPenAndBrush(node, _names.GetName("stroke"), _names.GetName("fill"), svgPath.BoundingBox, out pen, out brush);
            g.DrawPath(pen, brush, svgPath);
        }

        /// <summary>
        /// Scans d one character at a time. Digits build a value in number, and degrees is the
        /// power of ten to divide by after a dot. For example, "M10-2.5": the digits give 10, the
        /// '-' stores 10 and sets sign to -1, and "2.5" ends as -25/10. At the end, M runs with
        /// arguments [10, -2.5]. A command runs only when the next command letter, a Z, or the end
        /// of the string is reached.
        /// </summary>
        private void ParsePathData(PdfPath svgPath, string d)
        {
            char command = '\x0000';
            // Holds the arguments of the command being collected. argCount is reset after each
            // command runs.
            double[] args = new double[0x400]; // 1024
            int argCount = 0;
            // temp for number processing
            bool isNumber = false;
            bool isExp = false;
            double expValue = 0;
            double number = 0;
            int sign = 1;
            double degrees = 1;
            bool dot = false;

            for (int i = 0; i < d.Length; i++)
            {
                // Each character adds at most one argument, so checking before each character is
                // enough. The buffer doubles from 1024 to 2048 and so on.
                if (argCount == args.Length) Array.Resize(ref args, args.Length * 2); // a character stores one number at most
                // A command letter first flushes any pending number, then runs the previous
                // command with the arguments collected so far. On the first letter, command is
                // still '\0', which matches no case in ExecutePathCommand, so nothing happens.
                if (d[i] == 'M' || d[i] == 'm' || d[i] == 'L' || d[i] == 'l' || d[i] == 'H' || d[i] == 'h' || d[i] == 'V' || d[i] == 'v' || d[i] == 'C' || d[i] == 'c' || d[i] == 'S' || d[i] == 's' || d[i] == 'Q' || d[i] == 'q' || d[i] == 'T' || d[i] == 't' || d[i] == 'A' || d[i] == 'a')
                {
                    // store last number
                    if (isNumber)
                    {
                        number = sign * number / degrees;
                        if (isExp) number = expValue * Math.Pow(10, number);
                        args[argCount++] = number;
                        number = 0;
                        sign = 1;
                        degrees = 1;
                        dot = false;
                    }
                    isNumber = false;
                    isExp = false;
                    // perform command
                    ExecutePathCommand(svgPath, command, args, argCount);
                    command = d[i];
                    argCount = 0;
                }

                // Z runs the pending command and closes the subpath. command is reset to '\0', so
                // any numbers after Z and before the next letter are collected but never run.
                if (d[i] == 'Z' || d[i] == 'z')
                {
                    // store last number
                    if (isNumber)
                    {
                        number = sign * number / degrees;
                        if (isExp) number = expValue * Math.Pow(10, number);
                        args[argCount++] = number;
                        number = 0;
                        sign = 1;
                        degrees = 1;
                        dot = false;
                    }
                    isNumber = false;
                    isExp = false;
                    // perform command
                    ExecutePathCommand(svgPath, command, args, argCount);
                    argCount = 0;
                    command = '\x0000';
                    // close path
                    svgPath.CloseSubpath();
                }

                // Separators only end the current number. Runs of several separators add nothing,
                // because isNumber is false after the first one.
                if (d[i] == ' ' || d[i] == ',' || d[i] == '\t' || d[i] == '\n' || d[i] == '\r')
                {
                    if (isNumber)
                    {
                        number = sign * number / degrees;
                        if (isExp) number = expValue * Math.Pow(10, number);
                        args[argCount++] = number;
                        number = 0;
                        sign = 1;
                        degrees = 1;
                        dot = false;
                    }
                    isNumber = false;
                    isExp = false;
                }

                if (d[i] >= '0' && d[i] <= '9') // 0 - 9
                {
                    isNumber = true;
                    // Subtracting 48 gives the digit value of an ASCII digit. For example, "37"
                    // builds 3 and then 3 * 10 + 7 = 37, and digits after a dot also multiply
                    // degrees by 10.
                    number = (number * 10) + (d[i] - 48);
                    if (dot)
                    {
                        degrees = degrees * 10;
                    }
                }

                // A minus sign both ends a finished number and starts a negative one, so "5-3"
                // gives 5 and -3. In exponent mode it only sets the sign, so "1e-2" ends as 1 *
                // 10^-2 = 0.01.
                if (d[i] == '-')
                {
                    if (isNumber && !isExp)
                    {
                        args[argCount++] = sign * number / degrees;
                        number = 0;
                        sign = 1;
                        degrees = 1;
                        dot = false;
                    }
                    isNumber = false;
                    sign = -1;
                }

                // The digits before 'e' become the mantissa in expValue, and the digits after it
                // build the exponent in number. For example, "1.5e2" gives expValue 1.5 and
                // exponent 2, and the final flush computes 150.
                if (d[i] == 'e')
                {
                    if (isNumber)
                    {
                        expValue = sign * number / degrees;
                        number = 0;
                        sign = 1;
                        degrees = 1;
                        dot = false;
                    }
                    isNumber = false;
                    isExp = true;
                }

                // A second dot in the same number starts a new number, so "0.5.5" gives 0.5 and
                // then .5. A leading dot as in ".5" just marks the decimal part.
                if (d[i] == '.')
                {
                    if ((isNumber && !isExp) & dot)
                    {
                        args[argCount++] = sign * number / degrees;
                        number = 0;
                        sign = 1;
                        degrees = 1;
                    }
                    dot = true;
                    isNumber = false;
                }
            }

            // Flushes a number that reaches the end of the string with no separator after it.
            if (isNumber)
            {
                number = sign * number / degrees;
                if (isExp) number = expValue * Math.Pow(10, number);
                args[argCount++] = number;
                number = 0;
                sign = 1;
                degrees = 1;
                dot = false;
            }

            // The last command runs only if it has arguments. A trailing command letter with
            // nothing after it is dropped.
            if (argCount > 0)
            {
                ExecutePathCommand(svgPath, command, args, argCount);
            }
        }

        /// <summary>
        /// Applies one command with its arguments. Upper case is absolute and lower case is
        /// relative. Arguments are taken in fixed groups, and an incomplete group at the end is
        /// ignored; for example, C with 8 arguments draws one curve, because the loop needs i &lt;
        /// argCount - 5.
        /// </summary>
        private void ExecutePathCommand(PdfPath path, char command, double[] args, int argCount)
        {
            switch (command)
            {
                case 'M':
                    {
                        // move to the point starting a new subpath, if more pairs are set draw lines to these points
                        for (int i = 0; i < argCount - 1; i += argCount)
                        {
                            path.StartSubpath(args[i], args[i + 1]);
                        }
                        for (int i = 2; i < argCount - 1; i += 2)
                        {
                            path.AddLineTo(args[i], args[i + 1]);
                        }
                        break;
                    }
                case 'm':
                    {
                        // relative moveto, the following pairs are relative lines
                        for (int i = 0; i < argCount - 1; i += argCount)
                        {
                            // Relative form of the start. The extra pairs after it become relative
                            // line segments, each taken from the point reached by the previous
                            // one.
                            path.StartRelativeSubpath(args[i], args[i + 1]);
                        }
                        for (int i = 2; i < argCount - 1; i += 2)
                        {
                            path.AddRelativeLineTo(args[i], args[i + 1]);
                        }
                        break;
                    }
                case 'L':
                    {
                        // draw lines to the points
                        for (int i = 0; i < argCount - 1; i += 2)
                        {
                            path.AddLineTo(args[i], args[i + 1]);
                        }
                        break;
                    }
                case 'l':
                    {
                        for (int i = 0; i < argCount - 1; i += 2)
                        {
                            path.AddRelativeLineTo(args[i], args[i + 1]);
                        }
                        break;
                    }
                case 'H':
                    {
                        // draw horizontal line to points
                        for (int i = 0; i < argCount; i++)
                        {
                            // Horizontal lines keep the current point's Y. Each argument is a new
                            // absolute X, so "H 5 20" draws two segments.
                            path.AddLineTo(args[i], path.CurrentPoint.Y);
                        }
                        break;
                    }
                case 'h':
                    {
                        for (int i = 0; i < argCount; i++)
                        {
                            path.AddRelativeLineTo(args[i], 0);
                        }
                        break;
                    }
                case 'V':
                    {
                        // draw vertical line to points
                        for (int i = 0; i < argCount; i++)
                        {
                            path.AddLineTo(path.CurrentPoint.X, args[i]);
                        }
                        break;
                    }
                case 'v':
                    {
                        for (int i = 0; i < argCount; i++)
                        {
                            path.AddRelativeLineTo(0, args[i]);
                        }
                        break;
                    }
                case 'C':
                    {
                        // Draws a cubic Bézier curve from the current point to (x,y) using (x1,y1) as the control point at the beginning of the curve and (x2,y2) as the control point at the end of the curve.
                        for (int i = 0; i < argCount - 5; i += 6)
                        {
                            // Arguments are taken six at a time: first control point, second
                            // control point, then end point.
                            path.AddBezierTo(args[i], args[i + 1], args[i + 2], args[i + 3], args[i + 4], args[i + 5]);
                        }
                        break;
                    }
                case 'c':
                    {
                        for (int i = 0; i < argCount - 5; i += 6)
                        {
                            path.AddRelativeBezierTo(args[i], args[i + 1], args[i + 2], args[i + 3], args[i + 4], args[i + 5]);
                        }
                        break;
                    }
                case 'S':
                    {
                        for (int i = 0; i < argCount - 3; i += 4)
                        {
                            // Arguments are taken four at a time: second control point and end
                            // point. The first control point is left to AddSmoothBezierTo.
                            path.AddSmoothBezierTo(args[i], args[i + 1], args[i + 2], args[i + 3]);
                        }
                        break;
                    }
                case 's':
                    {
                        for (int i = 0; i < argCount - 3; i += 4)
                        {
                            path.AddRelativeSmoothBezierTo(args[i], args[i + 1], args[i + 2], args[i + 3]);
                        }
                        break;
                    }
                case 'Q':
                    {
                        for (int i = 0; i < argCount - 3; i += 4)
                        {
                            // Arguments are taken four at a time: one control point and the end
                            // point.
                            path.AddQuadraticBezierTo(args[i], args[i + 1], args[i + 2], args[i + 3]);
                        }
                        break;
                    }
                case 'q':
                    {
                        for (int i = 0; i < argCount - 3; i += 4)
                        {
                            path.AddRelativeQuadraticBezierTo(args[i], args[i + 1], args[i + 2], args[i + 3]);
                        }
                        break;
                    }
                case 'T':
                    {
                        for (int i = 0; i < argCount - 1; i += 2)
                        {
                            // Two arguments per segment: the end point only, with the control
                            // point left to the path method.
                            path.AddSmoothQuadraticBezierTo(args[i], args[i + 1]);
                        }
                        break;
                    }
                case 't':
                    {
                        for (int i = 0; i < argCount - 1; i += 2)
                        {
                            path.AddRelativeSmoothQuadraticBezierTo(args[i], args[i + 1]);
                        }
                        break;
                    }
                // Both arc forms share one branch and check command only to make the end point
                // absolute. Arguments are taken seven at a time: rx, ry, rotation, large-arc flag,
                // sweep flag, x, y. Any nonzero flag value counts as true.
                case 'A':
                case 'a':
                    {
                        double[] points = null;
                        double[] polypoints = null;
                        PdfPoint point = null;
                        int npoints = argCount / 7;
                        for (int i = 0; i < npoints; i++)
                        {
                            double rx = args[7 * i];
                            double ry = args[(7 * i) + 1];
                            double xAxisRotation = args[(7 * i) + 2];
                            bool largeArcFlag = args[(7 * i) + 3] == 0 ? false : true;
                            bool sweepFlag = args[(7 * i) + 4] == 0 ? false : true;
                            double x = args[(7 * i) + 5];
                            double y = args[(7 * i) + 6];

                            // F.6.2.  Out-of-range parameters
                            if (rx == 0 || ry == 0)
                            {
                                // With a zero radius the arc becomes a straight line to the end
                                // point, and the center calculation is skipped.
                                path.AddLineTo(x, y);
                                continue;
                            }

                            // relative command - use current point as reference point
                            point = new PdfPoint(x, y);
                            // For the relative form, the end point is offset by the current point
                            // before the center parameters are computed, so GetArcCenterParameters
                            // always works in absolute coordinates.
                            if (command == 'a')
                            {
                                point.X = path.CurrentPoint.X + point.X;
                                point.Y = path.CurrentPoint.Y + point.Y;
                            }

                            points = Mivoza.Pdf.NetStandard.ActivatorToken.GetArcCenterParameters(path.CurrentPoint, point, rx, ry, xAxisRotation, largeArcFlag, sweepFlag);

                            // convert calculated points to plot path points
                            x = points[2] - points[0];
                            y = points[3] - points[1];
                            double width = points[0] * 2;
                            double height = points[1] * 2;
                            double startAngle = -points[4];
                            double sweepAngle = -points[5];
                            polypoints = Mivoza.Pdf.NetStandard.ActionSet.GetArcBezierPoints(x, y, width, height, startAngle, sweepAngle);

                            // apply transforms
                            PdfMatrix translate1 = new PdfMatrix();
                            translate1.Translate(-points[2], -points[3]);
                            translate1.TransformPoints(polypoints);

                            PdfMatrix rotate = new PdfMatrix();
                            rotate.Rotate(xAxisRotation);
                            rotate.TransformPoints(polypoints);

                            PdfMatrix translate2 = new PdfMatrix();
                            translate2.Translate(points[2], points[3]);
                            translate2.TransformPoints(polypoints);

                            // store points to graphics path
                            for (int j = 0; j < polypoints.Length; j += 8)
                            {
                                path.AddLineTo(polypoints[j], polypoints[j + 1]);
                                path.AddBezierTo(polypoints[j + 2], polypoints[j + 3], polypoints[j + 4], polypoints[j + 5], polypoints[j + 6], polypoints[j + 7]);
                            }
                        }
                        break;
                    }
            }
        }

        private void EndPath(PdfGraphics g, XmlNode node)
        {
            EndElement(g, node);
        }

        private void BeginText(PdfGraphics g, XmlNode node)
        {
            BeginElement(g, node);
        }

        /// <summary>
        /// Children are drawn one after another from the text element's x,y. Each call returns how
        /// far to move, and the next child starts there. For example, from x 10, a span whose width
        /// with its trailing space is 30 starts the next span at 40.
        /// </summary>
        private void RenderText(PdfGraphics g, XmlNode node)
        {
            double x = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("x"), 0);
            double y = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("y"), 0);

            PdfSize textPosition = new PdfSize(0, 0);
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                textPosition = RenderTextSpan(g, node.ChildNodes[i], x, y);
                x += textPosition.Width;
                y += textPosition.Height;
            }
        }

        private void EndText(PdfGraphics g, XmlNode node)
        {
            EndElement(g, node);
        }

        /// <summary>
        /// Draws one text child or tspan. Its own x and y replace the position passed in, and dx
        /// and dy are added on top. The returned size is the advance for the next sibling: dx plus
        /// the drawn width, and dy. A span without a positive font-size draws nothing and returns
        /// (0,0), so the next span starts at the position passed in.
        /// </summary>
        private PdfSize RenderTextSpan(PdfGraphics g, XmlNode node, double x, double y)
        {
            PdfMatrix transform = Mivoza.Pdf.NetStandard.ActivatorToken.ParseTransform(node, _names.GetName("transform"));
            if (transform != null)
            {
                g.SaveGraphicsState();
                g.MultiplyTransform(transform.M11, transform.M12, transform.M21, transform.M22, transform.TX, transform.TY);
            }

            // The effect of dx and dy attributes on text rendering are identical to the effect of the dx and dy attributes on tspan element.
            PdfSize returnVal = new PdfSize(0, 0);
            x = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("x"), x);
            y = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("y"), y);
            double dx = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("dx"), 0);
            double dy = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(node, _names.GetName("dy"), 0);
            x += dx;
            y += dy;

            string fontSizeAttr = Mivoza.Pdf.NetStandard.ActivatorToken.GetStyleProperty(node, _names.GetName("font-size"));
            double fontSize = 0;
            if (fontSizeAttr.Length > 0)
            {
                // The length is parsed with 0 as the fallback, so a value that cannot be parsed
                // also leads to nothing being drawn.
                fontSize = Mivoza.Pdf.NetStandard.ActivatorToken.ParseLength(fontSizeAttr, fontSize);
            }
            if (fontSize > 0)
            {
                PdfStringHorizontalAlign hAlign = PdfStringHorizontalAlign.Left;
                // text-anchor values other than start, middle and end, including a missing one,
                // leave the left alignment. The vertical alignment is always Bottom.
                PdfStringVerticalAlign vAlign = PdfStringVerticalAlign.Bottom;
                string textAnchor = Mivoza.Pdf.NetStandard.ActivatorToken.GetStyleProperty(node, _names.GetName("text-anchor"));
                switch (textAnchor)
                {
                    case "start":
                        {
                            hAlign = PdfStringHorizontalAlign.Left;
                            break;
                        }
                    case "middle":
                        {
                            hAlign = PdfStringHorizontalAlign.Center;
                            break;
                        }
                    case "end":
                        {
                            hAlign = PdfStringHorizontalAlign.Right;
                            break;
                        }
                }

                PdfFont font = _defaultRegularFont;

                string fontStyle = Mivoza.Pdf.NetStandard.ActivatorToken.GetStyleProperty(node, _names.GetName("font-style"));
                bool italic = (fontStyle == "italic" || fontStyle == "oblique") ? true : false;

                string fontWeight = Mivoza.Pdf.NetStandard.ActivatorToken.GetStyleProperty(node, _names.GetName("font-weight"));
                // Only bold, bolder and the numeric weights 600 to 900 count as bold. normal,
                // lighter and 100 to 500 keep the regular or italic font.
                bool bold = (fontWeight == "bold" || fontWeight == "bolder" || fontWeight == "600" || fontWeight == "700" || fontWeight == "800" || fontWeight == "900") ? true : false;

                if (bold && italic)
                {
                    font = _defaultBoldItalicFont;
                }
                else if (bold)
                {
                    font = _defaultBoldFont;
                }
                else if (italic)
                {
                    font = _defaultItalicFont;
                }

                double oldFontSize = font.Size;
                // The chosen font object is shared across spans, and a caller can replace it
                // through the public properties. Its size is set for this span only and put back
                // below.
                font.Size = fontSize;

                string textDecoration = Mivoza.Pdf.NetStandard.ActivatorToken.GetStyleProperty(node, _names.GetName("text-decoration"));
                switch (textDecoration)
                {
                    case "underline":
                        {
                            font.Underline = true;
                            break;
                        }
                    case "line-through":
                        {
                            font.Strikethrough = true;
                            break;
                        }
                }

                PdfPen pen = null;
                PdfBrush brush = null;
                // The box passed for pen and brush starts at the text position, with the text
                // width at the new size and a height of fontSize.
                Mivoza.Pdf.NetStandard.ActivatorToken.GetPenAndBrush(node, _names.GetName("stroke"), _names.GetName("fill"), new PdfVisualRectangle(x, y, font.GetTextWidth(node.Content), fontSize), out pen, out brush);

                PdfStringLayoutOptions layout = new PdfStringLayoutOptions();
                layout.X = x;
                layout.Y = y;
                layout.HorizontalAlign = hAlign;
                layout.VerticalAlign = vAlign;

                PdfStringAppearanceOptions ap = new PdfStringAppearanceOptions();
                ap.Font = font;
                ap.Brush = brush;
                ap.Pen = pen;

                // A space is appended both to the drawn string and to the measured width.
                // Consecutive spans are therefore one space apart; for example, "Hello" advances
                // by the width of "Hello ".
                g.DrawString(node.Content + " ", ap, layout);
                double width = font.GetTextWidth(node.Content + " ");
                returnVal.Width = dx + width;
                returnVal.Height = dy;

                // Size goes back to its earlier value, while Underline and Strikethrough are set
                // to false whatever they were before this span.
                font.Size = oldFontSize;
                font.Underline = false;
                font.Strikethrough = false;
            }

            if (node.Attributes.ContainsKey(_names.GetName("transform")))
            {
                g.RestoreGraphicsState();
            }

            return returnVal;
        }

        /// <summary>
        /// Saves state only when the element has a transform or a clip-path, and records the
        /// element so EndElement knows to restore. The transform comes before the clip, so the clip
        /// is read in the element's own coordinates.
        /// </summary>
        private void BeginElement(PdfGraphics g, XmlNode node)
        {
            PdfMatrix transform = Mivoza.Pdf.NetStandard.ActivatorToken.ParseTransform(node, _names.GetName("transform"));
            XmlNode clipPathNode = Mivoza.Pdf.NetStandard.ActivatorToken.FindClipPath(node, _names.GetName("clip-path"));
            if (transform != null || clipPathNode != null)
            {
                g.SaveGraphicsState();
                _groups[node] = true;
            }
            if (transform != null)
            {
                g.MultiplyTransform(transform.M11, transform.M12, transform.M21, transform.M22, transform.TX, transform.TY);
            }
            if (clipPathNode != null)
            {
                SetClipPath(g, node, clipPathNode);
            }
        }

        /// <summary>
        /// Restores state only for elements recorded by BeginElement, and removes the key so the
        /// set holds only elements still open in the walk.
        /// </summary>
        private void EndElement(PdfGraphics g, XmlNode node)
        {
            if (_groups.ContainsKey(node))
            {
                g.RestoreGraphicsState();
                bool isStored = _groups.Remove(node);
            }
        }

        /// <summary>
        /// Builds one clip path from the clipPath's direct path and rect children. Other child
        /// element types add nothing, and transforms on these children are not read. Rect children
        /// follow the same corner radius rules as RenderRectangle.
        /// </summary>
        private void SetClipPath(PdfGraphics g, XmlNode node, XmlNode clipPathNode)
        {
            XmlNode clipVisualNode = null;
            PdfPath path = new PdfPath();
            for (int i = 0; i < clipPathNode.ChildNodes.Count; i++)
            {
                clipVisualNode = clipPathNode.ChildNodes[i];
                // Children are matched by Name.Value, so each child adds to the same path and
                // every shape found takes part in one combined clip.
                if (clipVisualNode.Name.Value == "path")
                {
                    // load path and add it to the clip path
                    string svgPath = null;
                    clipVisualNode.Attributes.TryGetValue(_names.GetName("d"), out svgPath);
                    if (svgPath != null)
                    {
                        // Path data is parsed into the shared clip path, so a Z in one child's
                        // data closes only the subpath it ends and later children keep adding to
                        // the same path.
                        ParsePathData(path, svgPath);
                    }
                }
                if (clipVisualNode.Name.Value == "rect")
                {
                    double x = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(clipVisualNode, _names.GetName("x"), 0);
                    double y = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(clipVisualNode, _names.GetName("y"), 0);
                    double width = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(clipVisualNode, _names.GetName("width"), 0);
                    double height = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(clipVisualNode, _names.GetName("height"), 0);
                    double rx = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(clipVisualNode, _names.GetName("rx"), 0);
                    double ry = Mivoza.Pdf.NetStandard.ActivatorToken.GetLengthAttribute(clipVisualNode, _names.GetName("ry"), 0);
                    if ((width > 0) && (height > 0))
                    {
                        if ((rx > 0) || (ry > 0))
                        {
                            // if one of the values is zero, the other one is used for it
                            if (rx <= 0)
                            {
                                rx = ry;
                            }
                            if (ry <= 0)
                            {
                                ry = rx;
                            }

                            // corners can have different radii and they can be bigger than half width or height
                            // handle this cases
                            if (rx > width / 2)
                            {
                                rx = width / 2;
                            }
                            if (ry > height / 2)
                            {
                                ry = height / 2;
                            }

                            path.AddRoundRectangle(x, y, width, height, rx * 2, ry * 2);
                        }
                        else
                        {
                            path.AddRectangle(x, y, width, height);
                        }
                    }
                }
            }

            string clipRuleStr = null;
            // A clip-rule set on the clipPath element wins. Otherwise the style property of the
            // element that references the clip is used.
            bool keyExists = clipPathNode.Attributes.TryGetValue(_names.GetName("clip-rule"), out clipRuleStr);
            if (clipRuleStr == null)
            {
                clipRuleStr = Mivoza.Pdf.NetStandard.ActivatorToken.GetStyleProperty(node, _names.GetName("clip-rule"));
            }
            // Only the exact value "evenodd" selects the even-odd rule; any other value, or none,
            // gives non-zero winding.
            PdfFillMode fillMode = clipRuleStr == "evenodd" ? PdfFillMode.EvenOdd : PdfFillMode.NonZeroWinding;
            g.SetClip(path, fillMode);
        }
    }
}
