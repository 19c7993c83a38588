/*
 * Builds PDF page-content operators and the geometry behind them. Path, state, color, text and
 * marked-content helpers each append operands and an operator to a caller-supplied Stream through
 * PluginSite, and most hold no state. The shape builders (rectangles, rounded rectangles,
 * ellipses, arcs) compute corner and Bezier control points, turn them about the shape's origin
 * with RotatePoint, and then emit MoveTo, LineTo, CurveTo and CloseSubpath. A separate set of
 * routines clips a polygon to an axis-aligned rectangle one edge at a time, and GetArcBezierPoints
 * returns arc control points as numbers without writing anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Static helpers that keep nothing between calls; operators reach the stream in the order the
    /// methods are called, so callers must follow PDF operator order themselves, for example
    /// closing BT with ET and q with Q.
    /// </summary>
    internal class ActionSet
    {
        /// <summary>
        /// Rotates the point (colorLength, filterDisposed) about the centre (propStoreID,
        /// keywordsList) by childData degrees, using the polar form. The y difference is negated
        /// going in and subtracted coming out, so a positive angle lowers y. Worked example: centre
        /// (0,0), point (1,0), angle 90 gives radius 1 and angle 0+90, so the result is (0, -1). A
        /// point equal to the centre has radius 0 and comes back unchanged.
        /// </summary>
        internal static void RotatePoint(double propStoreID, double keywordsList, double colorLength, double filterDisposed, double childData, out double windowEnabled, out double propStoreInitialized)
        {
            windowEnabled = colorLength;
            propStoreInitialized = filterDisposed;

            double radius = Math.Sqrt((colorLength - propStoreID) * (colorLength - propStoreID) + (filterDisposed - keywordsList) * (filterDisposed - keywordsList));

            // The y difference is taken as centre minus point, not point minus centre. That flips
            // the sense of the angle to match the subtraction on the next lines, so the two sign
            // flips cancel and a 0 degree turn returns the point exactly.
            double angle = Math.Atan2(keywordsList - filterDisposed, colorLength - propStoreID) * 180 / Math.PI;
            angle += childData;

            windowEnabled = propStoreID + radius * Math.Cos(angle * Math.PI / 180);
            propStoreInitialized = keywordsList - radius * Math.Sin(angle * Math.PI / 180);
        }

        /// <summary>
        /// Builds a PdfMatrix from the six-element array and returns the angle that type computes;
        /// this method adds nothing of its own.
        /// </summary>
        internal static double GetRotationAngle(double[] propStoreID)
        {
            PdfMatrix matrix = new PdfMatrix(propStoreID);
            return matrix.GetRotationAngle();
        }

        /// <summary>
        /// Returns a six-element matrix for exactly 0, 90, 180 or 270; any other angle falls
        /// through the switch and yields null, so callers must check. propStoreID must hold at
        /// least four values, read by index 0 to 3.
        /// </summary>
        internal static double[] GetRotationMatrix(double[] propStoreID, int keywordsList)
        {
            double[] rem = null;
            switch (keywordsList)
            {
                case 0:
                    // Pure translation: (propStoreID[0], propStoreID[1]) maps to the origin.
                    rem = new double[] { 1, 0, 0, 1, -propStoreID[0], -propStoreID[1] };
                    break;
                case 90:
                    // With x' = -y + p3 and y' = x - p0, the point (p0, p3) maps to (0, 0). For
                    // example p0=10, p3=50 sends (10,50) to (0,0).
                    rem = new double[] { 0, 1, -1, 0, propStoreID[3], -propStoreID[0] };
                    break;
                case 180:
                    // Negates both axes and offsets, so the point (p2, p3) maps to the origin.
                    rem = new double[] { -1, 0, 0, -1, propStoreID[2], propStoreID[3] };
                    break;
                case 270:
                    // With x' = y - p1 and y' = -x + p2, the point (p2, p1) maps to (0, 0).
                    rem = new double[] { 0, -1, 1, 0, -propStoreID[1], propStoreID[2] };
                    break;
            }

            return rem;
        }

        /// <summary>
        /// True when clipping the polygon to the rectangle leaves at least one vertex. The clipping
        /// itself is done by PdfStandardRectangle.ClipPolygon.
        /// </summary>
        internal static bool IntersectsPolygon(PdfStandardRectangle propStoreID, PdfPoint[] keywordsList)
        {
            return propStoreID.ClipPolygon(keywordsList).Length != 0;
        }

        /// <summary>
        /// Clips a closed polygon to the rectangle whose lower corner is propStoreID[0] and upper
        /// corner is propStoreID[1], one boundary at a time. An empty input, or one fully outside,
        /// comes back as an empty array.
        /// </summary>
        internal static PdfPoint[] ClipPolygon(PdfPoint[] propStoreID, PdfPoint[] keywordsList)
        {
            // Each pass works on the output of the previous one: top, right, bottom, then left.
            // Once a pass empties the list, the later passes have nothing to loop over and return
            // empty lists.
            List<PdfPoint> poly = ActionSet.ClipToMaxY(propStoreID[1].Y, new List<PdfPoint>(keywordsList));
            poly = ActionSet.ClipToMaxX(propStoreID[1].X, poly);
            poly = ActionSet.ClipToMinY(propStoreID[0].Y, poly);
            poly = ActionSet.ClipToMinX(propStoreID[0].X, poly);

            return poly.ToArray();
        }

        /// <summary>
        /// Keeps the part of the polygon at or below y = propStoreID. Example: square
        /// (0,0),(0,10),(10,10),(10,0) clipped at 5. (0,0) is kept and its edge crosses, adding
        /// (0,5). (0,10) is dropped. (10,10) is dropped and its edge crosses, adding (10,5). (10,0)
        /// is kept. Result: (0,0),(0,5),(10,5),(10,0).
        /// </summary>
        private static List<PdfPoint> ClipToMaxY(double propStoreID, List<PdfPoint> keywordsList)
        {
            List<PdfPoint> vertice = new List<PdfPoint>();

            int i = 0;
            while (i < keywordsList.Count)
            {
                PdfPoint elem = keywordsList[i];
                // The last vertex pairs with the first, so the closing edge of the polygon is
                // tested as well.
                PdfPoint next = i == keywordsList.Count - 1 ? keywordsList[0] : keywordsList[i + 1];

                // A vertex exactly on the boundary counts as inside and is kept.
                if (elem.Y <= propStoreID)
                    vertice.Add(elem);

                // Only a strict crossing adds a point. An edge touching the line at a vertex adds
                // nothing, so the boundary vertex is not duplicated.
                if ((elem.Y < propStoreID && next.Y > propStoreID) || (elem.Y > propStoreID && next.Y < propStoreID))
                {
                    // Vertical edge: its slope is undefined, so the crossing point takes the
                    // edge's X directly instead of going through IntersectAtY.
                    if (elem.X == next.X)
                        vertice.Add(new PdfPoint(elem.X, propStoreID));
                    else
                    {
                        PdfPoint p = ActionSet.IntersectAtY(propStoreID, elem, next);
                        vertice.Add(p);
                    }
                }

                i++;
            }

            return vertice;
        }

        /// <summary>
        /// Same scheme as ClipToMaxY, but against the vertical line x = propStoreID, keeping points
        /// with X at most that value.
        /// </summary>
        private static List<PdfPoint> ClipToMaxX(double propStoreID, List<PdfPoint> keywordsList)
        {
            List<PdfPoint> vertice = new List<PdfPoint>();

            PdfPoint elem = null;
            PdfPoint next = null;

            for (int i = 0; i < keywordsList.Count; i++)
            {
                elem = keywordsList[i];
                next = i == keywordsList.Count - 1 ? keywordsList[0] : keywordsList[i + 1];

                if (elem.X <= propStoreID)
                    vertice.Add(elem);

                if ((elem.X < propStoreID && next.X > propStoreID) || (elem.X > propStoreID && next.X < propStoreID))
                {
                    // Horizontal edge: the crossing keeps the edge's Y, which also avoids building
                    // a zero-slope line.
                    if (elem.Y == next.Y)
                        vertice.Add(new PdfPoint(propStoreID, elem.Y));
                    else
                    {
                        PdfPoint p = ActionSet.GetIntersectionAtX(propStoreID, elem, next);
                        vertice.Add(p);
                    }
                }
            }

            return vertice;
        }

        /// <summary>
        /// Keeps the part at or above y = propStoreID. The crossing test is the same strict
        /// two-sided check as the top pass, written in the other order.
        /// </summary>
        private static List<PdfPoint> ClipToMinY(double propStoreID, List<PdfPoint> keywordsList)
        {
            List<PdfPoint> vertice = new List<PdfPoint>();

            int i = 0;
            while (i < keywordsList.Count)
            {
                PdfPoint elem = keywordsList[i];
                PdfPoint next = i == keywordsList.Count - 1 ? keywordsList[0] : keywordsList[i + 1];

                if (elem.Y >= propStoreID)
                    vertice.Add(elem);

                if ((elem.Y > propStoreID && next.Y < propStoreID) || (elem.Y < propStoreID && next.Y > propStoreID))
                {
                    if (elem.X == next.X)
                        vertice.Add(new PdfPoint(elem.X, propStoreID));
                    else
                    {
                        PdfPoint p = ActionSet.IntersectAtY(propStoreID, elem, next);
                        vertice.Add(p);
                    }
                }

                i++;
            }

            return vertice;
        }

        /// <summary>
        /// Keeps points with X at least propStoreID. The crossing check is symmetric, so it matches
        /// the one in ClipToMaxX.
        /// </summary>
        private static List<PdfPoint> ClipToMinX(double propStoreID, List<PdfPoint> keywordsList)
        {
            List<PdfPoint> vertice = new List<PdfPoint>();

            PdfPoint elem = null;
            PdfPoint next = null;

            int i = 0;
            while (i < keywordsList.Count)
            {
                elem = keywordsList[i];
                next = i == keywordsList.Count - 1 ? keywordsList[0] : keywordsList[i + 1];

                if (elem.X >= propStoreID)
                    vertice.Add(elem);

                if ((elem.X < propStoreID && next.X > propStoreID) || (elem.X > propStoreID && next.X < propStoreID))
                {
                    if (elem.Y == next.Y)
                        vertice.Add(new PdfPoint(propStoreID, elem.Y));
                    else
                    {
                        PdfPoint p = ActionSet.GetIntersectionAtX(propStoreID, elem, next);
                        vertice.Add(p);
                    }
                }

                i++;
            }

            return vertice;
        }

        /// <summary>
        /// Point on the line through the two vertices where X equals propStoreID. Callers reach it
        /// only after a strict X crossing, so the two X values differ and the division in
        /// GetSlopeAndIntercept is defined.
        /// </summary>
        private static PdfPoint GetIntersectionAtX(double propStoreID, PdfPoint keywordsList, PdfPoint colorLength)
        {
            double slope;
            double intercept;
            ActionSet.GetSlopeAndIntercept(keywordsList, colorLength, out slope, out intercept);

            PdfPoint t = new PdfPoint();
            t.X = propStoreID;
            t.Y = (slope * propStoreID) + intercept;

            return t;
        }

        /// <summary>
        /// Solves y = slope*x + intercept for x. A strict Y crossing guarantees a nonzero slope,
        /// and the vertical-edge case is handled before this is called.
        /// </summary>
        private static PdfPoint IntersectAtY(double propStoreID, PdfPoint keywordsList, PdfPoint colorLength)
        {
            double slope;
            double intercept;
            ActionSet.GetSlopeAndIntercept(keywordsList, colorLength, out slope, out intercept);

            PdfPoint t = new PdfPoint();
            t.X = (propStoreID - intercept) / slope;
            t.Y = propStoreID;

            return t;
        }

        /// <summary>
        /// Slope and y-intercept of the line through two points. Example: (0,1) and (2,5) give
        /// slope (5-1)/(2-0) = 2 and intercept (1*2 - 5*0)/2 = 1, that is y = 2x + 1.
        /// </summary>
        private static void GetSlopeAndIntercept(PdfPoint propStoreID, PdfPoint keywordsList, out double colorLength, out double filterDisposed)
        {
            colorLength = (keywordsList.Y - propStoreID.Y) / (keywordsList.X - propStoreID.X);
            filterDisposed = ((propStoreID.Y * keywordsList.X) - (keywordsList.Y * propStoreID.X)) / (keywordsList.X - propStoreID.X);
        }

        /// <summary>
        /// Returns cubic Bezier points for an elliptical arc inside the box at (propStoreID,
        /// keywordsList) of width colorLength and height filterDisposed. The arc starts at
        /// childData degrees and sweeps windowEnabled degrees. The result holds 8 values per
        /// segment: start point, two control points and end point.
        /// </summary>
        internal static double[] GetArcBezierPoints(double propStoreID, double keywordsList, double colorLength, double filterDisposed, double childData, double windowEnabled)
        {
            int nEdge;
            double tgEdge;

            if (Math.Abs(windowEnabled) <= 90)
            {
                tgEdge = windowEnabled;
                nEdge = 1;
            }
            else
            {
                // Sweeps over 90 degrees are split into equal pieces of at most 90. Example: 200
                // gives ceil(200/90) = 3 segments of 66.67 each.
                nEdge = (int)Math.Ceiling(Math.Abs(windowEnabled) / 90);
                tgEdge = windowEnabled / nEdge;
            }

            double[] rem = new double[nEdge * 8];
            double rx = colorLength / 2;
            double ry = filterDisposed / 2;
            // ar is half the segment angle in radians. k = 4/3*(1-cos ar)/sin ar is the
            // control-point distance as a fraction of the radius. For a 90 degree segment, ar =
            // 0.785 and k is about 0.5523.
            double ar = tgEdge * Math.PI / 360;
            double k = (double)Math.Abs(4.0 / 3 * (1 - Math.Cos(ar)) / Math.Sin(ar));

            for (int i = 0; i < nEdge; i++)
            {
                double cx = propStoreID + (colorLength / 2);
                double cy = keywordsList + (filterDisposed / 2);

                // Segment i runs from childData + i*tgEdge to childData + (i+1)*tgEdge degrees, so
                // consecutive segments share end and start points.
                double c = (double)((childData + (i * tgEdge)) * Math.PI / 180);
                double n = (double)((childData + ((i + 1) * tgEdge)) * Math.PI / 180);

                double cs = (double)Math.Cos(c);
                double cs_n1 = (double)Math.Cos(n);

                double sn = (double)Math.Sin(c);
                double sn_n1 = (double)Math.Sin(n);

                // k is an absolute value, so the sign of the sweep is applied here. A negative
                // sweep flips the control-point offsets so the handles point along the reversed
                // direction.
                if (tgEdge > 0)
                {
                    rem[(8 * i) + 0] = cx + (rx * cs);
                    // Y uses cy minus the sine: angle 0 is at (cx+rx, cy) and angle 90 at (cx,
                    // cy-ry).
                    rem[(8 * i) + 1] = cy - (ry * sn);
                    rem[(8 * i) + 2] = cx + (rx * (cs - (k * sn)));
                    rem[(8 * i) + 3] = cy - (ry * (sn + (k * cs)));
                    rem[(8 * i) + 4] = cx + (rx * (cs_n1 + (k * sn_n1)));
                    rem[(8 * i) + 5] = cy - (ry * (sn_n1 - (k * cs_n1)));
                    rem[(8 * i) + 6] = cx + (rx * cs_n1);
                    rem[(8 * i) + 7] = cy - (ry * sn_n1);
                }
                else
                {
                    rem[(8 * i) + 0] = cx + (rx * cs);
                    rem[(8 * i) + 1] = cy - (ry * sn);
                    rem[(8 * i) + 2] = cx + (rx * (cs + (k * sn)));
                    rem[(8 * i) + 3] = cy - (ry * (sn - (k * cs)));
                    rem[(8 * i) + 4] = cx + (rx * (cs_n1 - (k * sn_n1)));
                    rem[(8 * i) + 5] = cy - (ry * (sn_n1 + (k * cs_n1)));
                    rem[(8 * i) + 6] = cx + (rx * cs_n1);
                    rem[(8 * i) + 7] = cy - (ry * sn_n1);
                }
            }

            return rem;            
        }

        /// <summary>
        /// Writes cm operators that move the origin to a corner of the box given by the four
        /// coordinate parameters and flip an axis, chosen by windowEnabled. Accepted values are 0,
        /// 90, 180, 270 and -90; any other value writes nothing.
        /// </summary>
        internal static void SetTopLeftOrigin(Stream propStoreID, double keywordsList, double colorLength, double filterDisposed, double childData, int windowEnabled)
        {
            // Example for 0 with keywordsList=0 and childData=792: translate to (0,792), then
            // scale y by -1, so y then grows downward from that corner.
            if (windowEnabled == 0)
            {
                PluginSite.WriteString(propStoreID, "1 0 0 1 ");
                PluginSite.WriteReals(propStoreID, new double[] { keywordsList, childData });
                PluginSite.WriteString(propStoreID, "cm\n");
                // Each cm is concatenated in front of the current transformation, so the order of
                // these writes matters: swapping the translate and the flip would place the origin
                // elsewhere.
                PluginSite.WriteString(propStoreID, "1 0 0 -1 0 0 cm\n");
            }
            else if (windowEnabled == 90)
            {
                PluginSite.WriteString(propStoreID, "1 0 0 1 ");
                PluginSite.WriteReals(propStoreID, new double[] { keywordsList, colorLength }); 
                PluginSite.WriteString(propStoreID, "cm\n");
                PluginSite.WriteString(propStoreID, "0 1 -1 0 0 0 cm\n");
                PluginSite.WriteString(propStoreID, "1 0 0 -1 0 0 cm\n");
            }
            else if (windowEnabled == 180)
            {
                PluginSite.WriteString(propStoreID, "1 0 0 1 ");
                PluginSite.WriteReals(propStoreID, new double[] { filterDisposed, colorLength }); 
                PluginSite.WriteString(propStoreID, "cm\n");
                PluginSite.WriteString(propStoreID, "-1 0 0 1 0 0 cm\n");
            }
            else if (windowEnabled == 270 || windowEnabled == -90)
            {
                PluginSite.WriteString(propStoreID, "1 0 0 1 ");
                PluginSite.WriteReals(propStoreID, new double[] { filterDisposed, childData }); 
                PluginSite.WriteString(propStoreID, "cm\n");
                PluginSite.WriteString(propStoreID, "0 -1 1 0 0 0 cm\n");
                PluginSite.WriteString(propStoreID, "1 0 0 -1 0 0 cm\n");
            }
        }

        /// <summary>
        /// The operator is written directly after PluginSite.WriteReals with no separator of its
        /// own, so the space between operand and operator comes from that helper; the same holds
        /// for the other numeric writers below.
        /// </summary>
        internal static void SetLineWidth(Stream propStoreID, double keywordsList)
        {
            PluginSite.WriteReals(propStoreID, new double[] { keywordsList });
            PluginSite.WriteString(propStoreID, "w\n");            
        }
        
        internal static void SetMiterLimit(Stream propStoreID, double keywordsList)
        {
            PluginSite.WriteReals(propStoreID, new double[] { keywordsList });
            PluginSite.WriteString(propStoreID, "M\n");
        }

        internal static void SetLineCap(Stream propStoreID, int keywordsList)
        {
            PluginSite.WriteReals(propStoreID, new double[] { keywordsList });
            PluginSite.WriteString(propStoreID, "J\n");
        }

        internal static void SetLineJoin(Stream propStoreID, int keywordsList)
        {
            PluginSite.WriteReals(propStoreID, new double[] { keywordsList });
            PluginSite.WriteString(propStoreID, "j\n");
        }

        /// <summary>
        /// A null array writes the solid-line form "[] 0 d" and ignores colorLength. Otherwise the
        /// array entries go inside brackets and colorLength is written as the phase.
        /// </summary>
        internal static void SetLineDashPattern(Stream propStoreID, double[] keywordsList, double colorLength)
        {
            if (keywordsList == null)
                PluginSite.WriteString(propStoreID, "[] 0 d\n");
            else
            {
                PluginSite.WriteString(propStoreID, "[");
                PluginSite.WriteReals(propStoreID, keywordsList);
                PluginSite.WriteString(propStoreID, "] ");
                PluginSite.WriteReals(propStoreID, new double[] { colorLength });
                PluginSite.WriteString(propStoreID, "d\n");
            }
        }

        /// <summary>
        /// Writes the six numbers a b c d e f in that order before cm; they concatenate with the
        /// current transformation, they do not replace it.
        /// </summary>
        internal static void ConcatenateMatrix(Stream propStoreID, double keywordsList, double colorLength, double filterDisposed, double childData, double windowEnabled, double propStoreInitialized)
        {
            PluginSite.WriteReals(propStoreID, new double[] { keywordsList, colorLength, filterDisposed, childData, windowEnabled, propStoreInitialized });
            PluginSite.WriteString(propStoreID, "cm\n");
        }

        /// <summary>
        /// keywordsList is written verbatim before gs, so it must already be a valid resource name
        /// operand.
        /// </summary>
        internal static void SetGraphicsState(Stream propStoreID, string keywordsList)
        {
            PluginSite.WriteString(propStoreID, keywordsList);
            PluginSite.WriteString(propStoreID, " gs\n");
        }

        internal static void SaveGraphicsState(Stream propStoreID)
        {
            PluginSite.WriteString(propStoreID, "q\n");
        }

        internal static void RestoreGraphicsState(Stream propStoreID)
        {
            PluginSite.WriteString(propStoreID, "Q\n");
        }

        /// <summary>
        /// W marks the current path as a clip and n ends it without painting. Under PDF rules the
        /// clip applies once that path-ending operator runs.
        /// </summary>
        internal static void ClipNonZero(Stream propStoreID)
        {
            PluginSite.WriteString(propStoreID, "W\nn\n");
        }

        internal static void ClipEvenOdd(Stream propStoreID)
        {
            PluginSite.WriteString(propStoreID, "W*\nn\n");
        }

        internal static void SetStrokeColorSpace(Stream propStoreID, string keywordsList)
        {
            PluginSite.WriteString(propStoreID, keywordsList);
            PluginSite.WriteString(propStoreID, " CS\n");
        }

        internal static void SetFillColorSpace(Stream propStoreID, string keywordsList)
        {
            PluginSite.WriteString(propStoreID, keywordsList);
            PluginSite.WriteString(propStoreID, " cs\n");
        }

        /// <summary>
        /// Components are written by the WriteReals overload that takes the two integers, and the
        /// operator text comes from the color space's StrokeOperator.
        /// </summary>
        internal static void SetStrokeColor(Stream propStoreID, PdfColorSpace keywordsList, double[] colorLength, int filterDisposed, int childData)
        {
            PluginSite.WriteReals(propStoreID, colorLength, filterDisposed, childData);
            PluginSite.WriteString(propStoreID, keywordsList.StrokeOperator + "\n");
        }

        /// <summary>
        /// Writes SCN: optional components, then an optional name followed by a space. Both null
        /// gives a bare "SCN".
        /// </summary>
        internal static void SetStrokeColorN(Stream propStoreID, PdfColorSpace keywordsList, string colorLength, double[] filterDisposed, int childData, int windowEnabled)
        {
            if (filterDisposed != null)
                PluginSite.WriteReals(propStoreID, filterDisposed, childData, windowEnabled);

            if (colorLength != null)
                PluginSite.WriteString(propStoreID, colorLength + " ");

            PluginSite.WriteString(propStoreID, "SCN\n");
        }

        /// <summary>
        /// Fill counterpart of SetStrokeColor; the operator text comes from the color space's
        /// FillOperator.
        /// </summary>
        internal static void SetFillColor(Stream propStoreID, PdfColorSpace keywordsList, double[] colorLength, int filterDisposed, int childData)
        {
            PluginSite.WriteReals(propStoreID, colorLength, filterDisposed, childData);
            PluginSite.WriteString(propStoreID, keywordsList.FillOperator + "\n");
        }

        /// <summary>
        /// Fill counterpart of SetStrokeColorN, ending in scn.
        /// </summary>
        internal static void SetFillColorN(Stream propStoreID, PdfColorSpace keywordsList, string colorLength, double[] filterDisposed, int childData, int windowEnabled)
        {
            if (filterDisposed != null)
                PluginSite.WriteReals(propStoreID, filterDisposed, childData, windowEnabled);

            if (colorLength != null)
                PluginSite.WriteString(propStoreID, colorLength + " ");

            PluginSite.WriteString(propStoreID, "scn\n");
        }

        /// <summary>
        /// S strokes and ends the current path; the fill variants below also end it, so a path must
        /// be rebuilt before it is painted again.
        /// </summary>
        internal static void Stroke(Stream propStoreID)
        {
            PluginSite.WriteString(propStoreID, "S\n");
        }

        internal static void FillNonZero(Stream propStoreID)
        {
            PluginSite.WriteString(propStoreID, "f\n");
        }

        internal static void FillEvenOdd(Stream propStoreID)
        {
            PluginSite.WriteString(propStoreID, "f*\n");
        }

        /// <summary>
        /// B fills with the nonzero rule and then strokes the same path in one operator; B* uses
        /// the even-odd rule.
        /// </summary>
        internal static void FillNonZeroStroke(Stream propStoreID)
        {
            PluginSite.WriteString(propStoreID, "B\n");
        }

        internal static void FillEvenOddStroke(Stream propStoreID)
        {
            PluginSite.WriteString(propStoreID, "B*\n");
        }

        /// <summary>
        /// n ends the path without painting it.
        /// </summary>
        internal static void EndPath(Stream propStoreID)
        {
            PluginSite.WriteString(propStoreID, "n\n");
        }

        /// <summary>
        /// Paints the named shading across the current clip; the name is written verbatim.
        /// </summary>
        internal static void PaintShading(Stream propStoreID, string keywordsList)
        {
            PluginSite.WriteString(propStoreID, keywordsList);
            PluginSite.WriteString(propStoreID, " sh\n");
        }

        internal static void CloseSubpath(Stream propStoreID)
        {
            PluginSite.WriteString(propStoreID, "h\n");
        }

        /// <summary>
        /// m starts a new subpath at (keywordsList, colorLength).
        /// </summary>
        internal static void MoveTo(Stream propStoreID, double keywordsList, double colorLength)
        {
            PluginSite.WriteReals(propStoreID, new double[] { keywordsList, colorLength });
            PluginSite.WriteString(propStoreID, "m\n");
        }

        internal static void LineTo(Stream propStoreID, double keywordsList, double colorLength)
        {
            PluginSite.WriteReals(propStoreID, new double[] { keywordsList, colorLength });
            PluginSite.WriteString(propStoreID, "l\n");
        }

        internal static void CurveTo(Stream propStoreID, double keywordsList, double colorLength, double filterDisposed, double childData, double windowEnabled, double propStoreInitialized)
        {
            PluginSite.WriteReals(propStoreID, new double[] { keywordsList, colorLength, filterDisposed, childData, windowEnabled, propStoreInitialized });
            PluginSite.WriteString(propStoreID, "c\n");
        }

        /// <summary>
        /// v uses the current point as the first control point, so only the second control point
        /// and the end point are written.
        /// </summary>
        internal static void VCurveTo(Stream propStoreID, double keywordsList, double colorLength, double filterDisposed, double childData)
        {
            PluginSite.WriteReals(propStoreID, new double[] { keywordsList, colorLength, filterDisposed, childData });
            PluginSite.WriteString(propStoreID, "v\n");
        }

        /// <summary>
        /// y uses the end point as the second control point; the operands are the first control
        /// point and the end point.
        /// </summary>
        internal static void YCurveTo(Stream propStoreID, double keywordsList, double colorLength, double filterDisposed, double childData)
        {
            PluginSite.WriteReals(propStoreID, new double[] { keywordsList, colorLength, filterDisposed, childData });
            PluginSite.WriteString(propStoreID, "y\n");
        }

        /// <summary>
        /// An unclosed two-point subpath from (keywordsList, colorLength) to (filterDisposed,
        /// childData).
        /// </summary>
        internal static void AddLine(Stream propStoreID, double keywordsList, double colorLength, double filterDisposed, double childData)
        {
            ActionSet.MoveTo(propStoreID, keywordsList, colorLength);
            ActionSet.LineTo(propStoreID, filterDisposed, childData);
        }

        /// <summary>
        /// Rectangle with corner (keywordsList, colorLength), width filterDisposed and height
        /// childData, turned windowEnabled degrees about that corner. It is written as m, three l
        /// and h rather than re, because re cannot express a rotation.
        /// </summary>
        internal static void AddRectangle(Stream propStoreID, double keywordsList, double colorLength, double filterDisposed, double childData, double windowEnabled)
        {
            double x;
            double y;

            // The starting corner is the pivot, so it needs no rotation; only the other three
            // corners go through RotatePoint.
            ActionSet.RotatePoint(keywordsList, colorLength, keywordsList + filterDisposed, colorLength, windowEnabled, out x, out y);

            double x1;
            double y1;

            ActionSet.RotatePoint(keywordsList, colorLength, keywordsList + filterDisposed, colorLength + childData, windowEnabled, out x1, out y1);

            double x2;
            double y2;

            ActionSet.RotatePoint(keywordsList, colorLength, keywordsList, colorLength + childData, windowEnabled, out x2, out y2);

            ActionSet.MoveTo(propStoreID, keywordsList, colorLength);
            ActionSet.LineTo(propStoreID, x, y);
            ActionSet.LineTo(propStoreID, x1, y1);
            ActionSet.LineTo(propStoreID, x2, y2);
            ActionSet.CloseSubpath(propStoreID);
        }

        /// <summary>
        /// Rounded rectangle whose corners are drawn with y curves. windowEnabled and
        /// propStoreInitialized are the full corner width and height, and each is halved below. The
        /// shape is rotated by dataAvailable about (keywordsList, colorLength).
        /// </summary>
        internal static void AddRoundRectangleWithYCurves(Stream propStoreID, double keywordsList, double colorLength, double filterDisposed, double childData, double windowEnabled, double propStoreInitialized, double dataAvailable)
        {
            double x =    keywordsList;
            double y =    colorLength;

            double x1 =   keywordsList + filterDisposed;
            double y1 =   colorLength;

            double x2 =   keywordsList + filterDisposed;
            double y2 =   colorLength + childData;

            double x3 =   keywordsList;
            double y3 =   colorLength + childData;


            // Each corner gets two tangent points, set back from it by half the corner width along
            // x and half the corner height along y. Example: width 100 with windowEnabled 20 puts
            // the top edge from x+10 to x+90.
            double x_1 =  x + windowEnabled / 2;
            double y_1 =  y;

            double x1_1 = x1 - windowEnabled / 2;
            double y1_1 = y1;

            double x1_2 = x1;
            double y1_2 = y1 + propStoreInitialized / 2;

            double x2_1 = x2;
            double y2_1 = y2 - propStoreInitialized / 2;

            double x2_2 = x2 - windowEnabled / 2;
            double y2_2 = y2;

            double x3_1 = x3 + windowEnabled / 2;
            double y3_1 = y3;

            double x3_2 = x3;
            double y3_2 = y3 - propStoreInitialized / 2;

            double x_2 =  x;
            double y_2 =  y + propStoreInitialized / 2;


            // Every point except (x, y) is rotated, because (x, y) equals the pivot and
            // RotatePoint would return it unchanged.
            ActionSet.RotatePoint(keywordsList, colorLength, x1, y1, dataAvailable, out x1, out y1);
            ActionSet.RotatePoint(keywordsList, colorLength, x2, y2, dataAvailable, out x2, out y2);
            ActionSet.RotatePoint(keywordsList, colorLength, x3, y3, dataAvailable, out x3, out y3);
            ActionSet.RotatePoint(keywordsList, colorLength, x_1, y_1, dataAvailable, out x_1, out y_1);
            ActionSet.RotatePoint(keywordsList, colorLength, x1_1, y1_1, dataAvailable, out x1_1, out y1_1);
            ActionSet.RotatePoint(keywordsList, colorLength, x1_2, y1_2, dataAvailable, out x1_2, out y1_2);
            ActionSet.RotatePoint(keywordsList, colorLength, x2_1, y2_1, dataAvailable, out x2_1, out y2_1);
            ActionSet.RotatePoint(keywordsList, colorLength, x2_2, y2_2, dataAvailable, out x2_2, out y2_2);
            ActionSet.RotatePoint(keywordsList, colorLength, x3_1, y3_1, dataAvailable, out x3_1, out y3_1);
            ActionSet.RotatePoint(keywordsList, colorLength, x3_2, y3_2, dataAvailable, out x3_2, out y3_2);
            ActionSet.RotatePoint(keywordsList, colorLength, x_2, y_2, dataAvailable, out x_2, out y_2);

            ActionSet.MoveTo(propStoreID, x_1, y_1);
            ActionSet.LineTo(propStoreID, x1_1, y1_1);
            // The sharp corner is the single control point of each y curve, and the curve ends on
            // the next tangent point.
            ActionSet.YCurveTo(propStoreID, x1, y1, x1_2, y1_2);
            ActionSet.LineTo(propStoreID, x2_1, y2_1);
            ActionSet.YCurveTo(propStoreID, x2, y2, x2_2, y2_2);
            ActionSet.LineTo(propStoreID, x3_1, y3_1);
            ActionSet.YCurveTo(propStoreID, x3, y3, x3_2, y3_2);
            ActionSet.LineTo(propStoreID, x_2, y_2);
            // The last curve ends back at the first point, so the outline closes geometrically
            // without an h.
            ActionSet.YCurveTo(propStoreID, x, y, x_1, y_1);
        }

        /// <summary>
        /// Rounded rectangle drawn with full cubic curves. windowEnabled and propStoreInitialized
        /// are the corner diameters, halved into rx and ry, and the shape is rotated by
        /// dataAvailable about (keywordsList, colorLength).
        /// </summary>
        internal static void AddRoundRectangle(Stream propStoreID, double keywordsList, double colorLength, double filterDisposed, double childData, double windowEnabled, double propStoreInitialized, double dataAvailable)
        {
            // 0.55 sets the control-point distance as a fraction of the radius, close to the
            // 0.5523 that GetArcBezierPoints computes for 90 degrees.
            double c = 0.55;

            double rx = windowEnabled / 2;
            double ry = propStoreInitialized / 2;


            // Path order: start after the lower-left rounding, go along the bottom edge, then
            // around the corners at +width, +height and back to x.
            double s_x = keywordsList + rx;
            double s_y = colorLength;


            double l1_x = keywordsList + filterDisposed - rx;
            double l1_y = colorLength;

            double c1_x1 = l1_x + c * rx;
            double c1_y1 = colorLength;

            double c1_x2 = keywordsList + filterDisposed;
            double c1_y2 = colorLength + ry - c * ry;

            double c1_x3 = keywordsList + filterDisposed;
            double c1_y3 = colorLength + ry;


            double l2_x = keywordsList + filterDisposed;
            double l2_y = colorLength + childData - ry;

            double c2_x1 = keywordsList + filterDisposed;
            double c2_y1 = l2_y + c * ry;

            double c2_x2 = keywordsList + filterDisposed - rx + c * rx;
            double c2_y2 = colorLength + childData;

            double c2_x3 = keywordsList + filterDisposed - rx;
            double c2_y3 = colorLength + childData;


            double l3_x = keywordsList + rx;
            double l3_y = colorLength + childData;

            double c3_x1 = l3_x - c * rx;
            double c3_y1 = colorLength + childData;

            double c3_x2 = keywordsList;
            double c3_y2 = colorLength + childData - ry + c * ry;

            double c3_x3 = keywordsList;
            double c3_y3 = colorLength + childData - ry;


            double l4_x = keywordsList;
            double l4_y = colorLength + ry;

            double c4_x1 = keywordsList;
            double c4_y1 = colorLength + ry - c * ry;

            double c4_x2 = keywordsList + rx - c * rx;
            double c4_y2 = colorLength;


            ActionSet.RotatePoint(keywordsList, colorLength, s_x, s_y, dataAvailable, out s_x, out s_y);
            ActionSet.RotatePoint(keywordsList, colorLength, l1_x, l1_y, dataAvailable, out l1_x, out l1_y);
            ActionSet.RotatePoint(keywordsList, colorLength, c1_x1, c1_y1, dataAvailable, out c1_x1, out c1_y1);
            ActionSet.RotatePoint(keywordsList, colorLength, c1_x2, c1_y2, dataAvailable, out c1_x2, out c1_y2);
            ActionSet.RotatePoint(keywordsList, colorLength, c1_x3, c1_y3, dataAvailable, out c1_x3, out c1_y3);
            ActionSet.RotatePoint(keywordsList, colorLength, l2_x, l2_y, dataAvailable, out l2_x, out l2_y);
            ActionSet.RotatePoint(keywordsList, colorLength, c2_x1, c2_y1, dataAvailable, out c2_x1, out c2_y1);
            ActionSet.RotatePoint(keywordsList, colorLength, c2_x2, c2_y2, dataAvailable, out c2_x2, out c2_y2);
            ActionSet.RotatePoint(keywordsList, colorLength, c2_x3, c2_y3, dataAvailable, out c2_x3, out c2_y3);
            ActionSet.RotatePoint(keywordsList, colorLength, l3_x, l3_y, dataAvailable, out l3_x, out l3_y);
            ActionSet.RotatePoint(keywordsList, colorLength, c3_x1, c3_y1, dataAvailable, out c3_x1, out c3_y1);
            ActionSet.RotatePoint(keywordsList, colorLength, c3_x2, c3_y2, dataAvailable, out c3_x2, out c3_y2);
            ActionSet.RotatePoint(keywordsList, colorLength, c3_x3, c3_y3, dataAvailable, out c3_x3, out c3_y3);
            ActionSet.RotatePoint(keywordsList, colorLength, l4_x, l4_y, dataAvailable, out l4_x, out l4_y);
            ActionSet.RotatePoint(keywordsList, colorLength, c4_x1, c4_y1, dataAvailable, out c4_x1, out c4_y1);
            ActionSet.RotatePoint(keywordsList, colorLength, c4_x2, c4_y2, dataAvailable, out c4_x2, out c4_y2);

            ActionSet.MoveTo(propStoreID, s_x, s_y);
            ActionSet.LineTo(propStoreID, l1_x, l1_y);
            ActionSet.CurveTo(propStoreID, c1_x1, c1_y1, c1_x2, c1_y2, c1_x3, c1_y3);
            ActionSet.LineTo(propStoreID, l2_x, l2_y);
            ActionSet.CurveTo(propStoreID, c2_x1, c2_y1, c2_x2, c2_y2, c2_x3, c2_y3);
            ActionSet.LineTo(propStoreID, l3_x, l3_y);
            ActionSet.CurveTo(propStoreID, c3_x1, c3_y1, c3_x2, c3_y2, c3_x3, c3_y3);
            ActionSet.LineTo(propStoreID, l4_x, l4_y);
            // The last curve ends at the start point; no h is written, so the subpath is closed
            // only in shape.
            ActionSet.CurveTo(propStoreID, c4_x1, c4_y1, c4_x2, c4_y2, s_x, s_y);
        }

        /// <summary>
        /// keywordsList is a flat list of x,y pairs: the first pair is the move point, each later
        /// pair a line, then h. Example: [0,0,10,0,10,10] writes one m, two l and an h. The length
        /// must be even and at least 2, or the index reads fail.
        /// </summary>
        internal static void AddPolygon(Stream propStoreID, double[] keywordsList)
        {
            ActionSet.MoveTo(propStoreID, keywordsList[0], keywordsList[1]);

            for (int i = 2; i < keywordsList.Length; i += 2)
                ActionSet.LineTo(propStoreID, keywordsList[i], keywordsList[i + 1]);

            ActionSet.CloseSubpath(propStoreID);
        }

        /// <summary>
        /// Each inner array becomes its own closed subpath in the same path, so a later fill rule
        /// decides how overlapping polygons combine.
        /// </summary>
        internal static void AddPolygons(Stream propStoreID, double[][] keywordsList)
        {
            for (int i = 0; i < keywordsList.Length; i++)
                ActionSet.AddPolygon(propStoreID, keywordsList[i]);
        }

        /// <summary>
        /// Ellipse in the box at (keywordsList, colorLength) of size filterDisposed by childData,
        /// made from four cubic quarter-curves with the 0.55 factor. It is rotated windowEnabled
        /// degrees about the box corner, not the centre.
        /// </summary>
        internal static void AddEllipse(Stream propStoreID, double keywordsList, double colorLength, double filterDisposed,
            double childData, double windowEnabled)
        {
            double c = 0.55;
            double rx = filterDisposed / 2;
            double ry = childData / 2;

            // Start and end point: middle of the side at x + width.
            double toWest_x = keywordsList + filterDisposed;
            double toWest_y = colorLength + ry;

            double toWest_x1 = keywordsList + filterDisposed;
            double toWest_y1 = colorLength + ry + c * ry;

            double toNorth_x = keywordsList + rx + c * rx;
            double toNorth_y = colorLength + childData;

            double toNorth_x1 = keywordsList + rx;
            double toNorth_y1 = colorLength + childData;

            double toNorth_x2 = keywordsList + rx - c * rx;
            double toNorth_y2 = colorLength + childData;


            double toLeft_x = keywordsList;
            double toLeft_y = colorLength + ry + c * ry;

            double toLeft_x1 = keywordsList;
            double toLeft_y1 = colorLength + ry;

            double toLeft_x2 = keywordsList;
            double toLeft_y2 = colorLength + ry - c * ry;


            double toEast_x = keywordsList + rx - c * rx;
            double toEast_y = colorLength;

            double toEast_x1 = keywordsList + rx;
            double toEast_y1 = colorLength;

            double toEast_x2 = keywordsList + rx + c * rx;
            double toEast_y2 = colorLength;


            double toSouth_x = keywordsList + filterDisposed;
            double toSouth_y = colorLength + ry - c * ry;

            double toSouth_x1 = keywordsList + filterDisposed;
            double toSouth_y1 = colorLength + ry;

            ActionSet.RotatePoint(keywordsList, colorLength, toWest_x, toWest_y, windowEnabled, out toWest_x, out toWest_y);
            ActionSet.RotatePoint(keywordsList, colorLength, toWest_x1, toWest_y1, windowEnabled, out toWest_x1, out toWest_y1);


            ActionSet.RotatePoint(keywordsList, colorLength, toNorth_x, toNorth_y, windowEnabled, out toNorth_x, out toNorth_y);
            ActionSet.RotatePoint(keywordsList, colorLength, toNorth_x1, toNorth_y1, windowEnabled, out toNorth_x1, out toNorth_y1);
            ActionSet.RotatePoint(keywordsList, colorLength, toNorth_x2, toNorth_y2, windowEnabled, out toNorth_x2, out toNorth_y2);


            ActionSet.RotatePoint(keywordsList, colorLength, toLeft_x, toLeft_y, windowEnabled, out toLeft_x, out toLeft_y);
            ActionSet.RotatePoint(keywordsList, colorLength, toLeft_x1, toLeft_y1, windowEnabled, out toLeft_x1, out toLeft_y1);
            ActionSet.RotatePoint(keywordsList, colorLength, toLeft_x2, toLeft_y2, windowEnabled, out toLeft_x2, out toLeft_y2);


            ActionSet.RotatePoint(keywordsList, colorLength, toEast_x, toEast_y, windowEnabled, out toEast_x, out toEast_y);
            ActionSet.RotatePoint(keywordsList, colorLength, toEast_x1, toEast_y1, windowEnabled, out toEast_x1, out toEast_y1);
            ActionSet.RotatePoint(keywordsList, colorLength, toEast_x2, toEast_y2, windowEnabled, out toEast_x2, out toEast_y2);


            ActionSet.RotatePoint(keywordsList, colorLength, toSouth_x, toSouth_y, windowEnabled, out toSouth_x, out toSouth_y);
            ActionSet.RotatePoint(keywordsList, colorLength, toSouth_x1, toSouth_y1, windowEnabled, out toSouth_x1, out toSouth_y1);


            // Traced from the coordinates, not the variable names: from the middle of the x+width
            // side to the middle of the y+height side, then to the middle of the x side, then to
            // the middle of the y side, and back to the start. No h is written.
            ActionSet.MoveTo(propStoreID, toWest_x, toWest_y);
            ActionSet.CurveTo(propStoreID, toWest_x1, toWest_y1, toNorth_x, toNorth_y, toNorth_x1, toNorth_y1);

            ActionSet.CurveTo(propStoreID, toNorth_x2, toNorth_y2, toLeft_x, toLeft_y, toLeft_x1, toLeft_y1);

            ActionSet.CurveTo(propStoreID, toLeft_x2, toLeft_y2, toEast_x, toEast_y, toEast_x1, toEast_y1);

            ActionSet.CurveTo(propStoreID, toEast_x2, toEast_y2, toSouth_x, toSouth_y, toSouth_x1, toSouth_y1);
        }

        /// <summary>
        /// Writes an elliptical arc in the box at (keywordsList, colorLength) sized filterDisposed
        /// by childData. It starts at windowEnabled degrees, sweeps propStoreInitialized degrees,
        /// and is rotated dataAvailable degrees about (keywordsList, colorLength). Segment math
        /// matches GetArcBezierPoints; childAddress picks the path shape.
        /// </summary>
        internal static void AddArc(Stream propStoreID, double keywordsList, double colorLength, double filterDisposed, double childData,
            double windowEnabled, double propStoreInitialized, double dataAvailable, int childAddress)
        {
            int nEdge;
            double tgEdge;
            if (Math.Abs(propStoreInitialized) <= 90)
            {
                tgEdge = propStoreInitialized;
                nEdge = 1;
            }
            else
            {
                // Example: a sweep of -270 gives 3 segments of -90; the sign stays in tgEdge and
                // sets the curve direction below.
                nEdge = (int)Math.Ceiling(Math.Abs(propStoreInitialized) / 90);
                tgEdge = propStoreInitialized / nEdge;
            }

            double rx = filterDisposed / 2;
            double ry = childData / 2;

            double ar = tgEdge * Math.PI / 360;
            double k = (double)Math.Abs(4.0 / 3 * (1 - Math.Cos(ar)) / Math.Sin(ar));

            bool firstTime = true;

            for (int i = 0; i < nEdge; i++)
            {
                double cx = keywordsList + filterDisposed / 2;
                double cy = colorLength + childData / 2;

                double c = (double)((windowEnabled + (i * tgEdge)) * Math.PI / 180);
                double n = (double)((windowEnabled + ((i + 1) * tgEdge)) * Math.PI / 180);

                double cs = (double)Math.Cos(c);
                double cs_n1 = (double)Math.Cos(n);

                double sn = (double)Math.Sin(c);
                double sn_n1 = (double)Math.Sin(n);

                double[] rem = null;

                if (tgEdge > 0)
                    rem = new double[] { cx + (rx * cs), cy - (ry * sn),
                                               cx + (rx * (cs - (k * sn))), cy - (ry * (sn + (k * cs))),
                                               cx + (rx * (cs_n1 + (k * sn_n1))), cy - (ry * (sn_n1 - (k * cs_n1))),
                                               cx + (rx * cs_n1), cy - (ry * sn_n1) };
                else
                    rem = new double[] { cx + (rx * cs), cy - (ry * sn),
                                               cx + (rx * (cs + (k * sn))), cy - (ry * (sn - (k * cs))),
                                               cx + (rx * (cs_n1 - (k * sn_n1))), cy - (ry * (sn_n1 + (k * cs_n1))),
                                               cx + (rx * cs_n1), cy - (ry * sn_n1) };

                // The centre is rotated too, because mode 1 draws a line from it.
                ActionSet.RotatePoint(keywordsList, colorLength, cx, cy, dataAvailable, out cx, out cy);
                ActionSet.RotatePoint(keywordsList, colorLength, rem[0], rem[1], dataAvailable, out rem[0], out rem[1]);
                ActionSet.RotatePoint(keywordsList, colorLength, rem[2], rem[3], dataAvailable, out rem[2], out rem[3]);
                ActionSet.RotatePoint(keywordsList, colorLength, rem[4], rem[5], dataAvailable, out rem[4], out rem[5]);
                ActionSet.RotatePoint(keywordsList, colorLength, rem[6], rem[7], dataAvailable, out rem[6], out rem[7]);

                // Only the first segment opens the subpath. Mode 0 is an open arc from its start
                // point. Mode 1 moves to the centre and lines out to the start (a pie). Mode 2
                // starts at the arc like mode 0 but is closed later. Any other mode writes no
                // move, so the curves continue from the existing current point.
                if (firstTime)
                {
                    switch (childAddress)
                    {
                        case 0:
                        case 2:
                            ActionSet.MoveTo(propStoreID, rem[0], rem[1]);
                            break;

                        case 1:
                            ActionSet.MoveTo(propStoreID, cx, cy);
                            ActionSet.LineTo(propStoreID, rem[0], rem[1]);
                            break;
                    }

                    firstTime = false;
                }

                ActionSet.CurveTo(propStoreID, rem[2], rem[3], rem[4], rem[5], rem[6], rem[7]);
            }

            // Modes 1 and 2 close back to their first point: the centre for the pie, the arc start
            // for the chord.
            if (childAddress == 1 || childAddress == 2)
                ActionSet.CloseSubpath(propStoreID);
        }

        /// <summary>
        /// New subpath at (keywordsList, colorLength) with one cubic curve: two control points,
        /// then the end point.
        /// </summary>
        internal static void AddBezier(Stream propStoreID, double keywordsList, double colorLength, double filterDisposed, double childData, double windowEnabled, double propStoreInitialized, double dataAvailable, double childAddress)
        {
            ActionSet.MoveTo(propStoreID, keywordsList, colorLength);
            ActionSet.CurveTo(propStoreID, filterDisposed, childData, windowEnabled, propStoreInitialized, dataAvailable, childAddress);
        }

        /// <summary>
        /// keywordsList holds a start point, then groups of six values (two control points and an
        /// end point) for each curve, closed with h. Its length must be 2 plus a multiple of 6, or
        /// the last group reads past the end.
        /// </summary>
        internal static void AddClosedCurve(Stream propStoreID, double[] keywordsList)
        {
            ActionSet.MoveTo(propStoreID, keywordsList[0], keywordsList[1]);

            for (int i = 2; i < keywordsList.Length; i += 6)
                ActionSet.CurveTo(propStoreID, keywordsList[i], keywordsList[i + 1], keywordsList[i + 2], keywordsList[i + 3], keywordsList[i + 4], keywordsList[i + 5]);

            ActionSet.CloseSubpath(propStoreID);
        }

        /// <summary>
        /// Draws the named XObject between q and Q. It rotates by propStoreInitialized degrees,
        /// then scales by dataAvailable*nextValues and -childAddress*managerLength, with the origin
        /// placed at a point chosen from the -1 flags below.
        /// </summary>
        internal static void DrawXObject(Stream propStoreID, string keywordsList, double colorLength, double filterDisposed, double childData, double windowEnabled, double propStoreInitialized, double dataAvailable,
            double childAddress, int managerLength, int nextValues)
        {
            // The angle is negated here, so later uses of -propStoreInitialized get back the
            // caller's value.
            propStoreInitialized = -propStoreInitialized;

            double sn = Math.Sin(Math.PI * propStoreInitialized / 180);
            double cs = Math.Cos(Math.PI * propStoreInitialized / 180);

            // Default origin: windowEnabled along the rotated y axis from (colorLength,
            // filterDisposed). Example: angle 0 gives sn=0 and cs=1, so the origin is
            // (colorLength, filterDisposed + windowEnabled).
            double x = colorLength - windowEnabled * sn;
            double y = filterDisposed + windowEnabled * cs;

            // The flags move the origin. Both -1: the point childData along x, rotated about the
            // anchor. managerLength alone -1: the anchor itself. nextValues alone -1: the opposite
            // corner (colorLength+childData, filterDisposed+windowEnabled), rotated. Any other
            // values keep the default above.
            if (managerLength == -1 && nextValues == -1)
                ActionSet.RotatePoint(colorLength, filterDisposed, colorLength + childData, filterDisposed, -propStoreInitialized, out x, out y);
            else if (managerLength == -1)
            {
                x = colorLength;
                y = filterDisposed;
            }
            else if (nextValues == -1)
                ActionSet.RotatePoint(colorLength, filterDisposed, colorLength + childData, filterDisposed + windowEnabled, -propStoreInitialized, out x, out y);

            ActionSet.SaveGraphicsState(propStoreID);
            ActionSet.ConcatenateMatrix(propStoreID, cs, sn, -sn, cs, x, y);
            // The flags also multiply the scale, so a -1 mirrors that axis; the y scale carries an
            // extra minus sign, which with managerLength 1 flips the image vertically.
            ActionSet.ConcatenateMatrix(propStoreID, dataAvailable * nextValues, 0, 0, -childAddress * managerLength, 0, 0);
            // The trailing Q closes the q written above, so the rotation and scale do not leak
            // into later content.
            PluginSite.WriteString(propStoreID, keywordsList + " Do\nQ\n");
        }

        /// <summary>
        /// Writes one complete text object: BT, the matrix and render mode, the font, the TJ array,
        /// then ET. Any other text state must be set by the caller before this runs.
        /// </summary>
        internal static void DrawText(Stream propStoreID, byte[] keywordsList, string colorLength, double filterDisposed, int childData, double windowEnabled, double propStoreInitialized, double dataAvailable)
        {
            ActionSet.BeginText(propStoreID, childData, windowEnabled, propStoreInitialized, dataAvailable);

            ActionSet.SetTextFontAndSize(propStoreID, colorLength, filterDisposed);

            ActionSet.ShowTextArray(propStoreID, keywordsList);
            ActionSet.EndText(propStoreID);
        }

        /// <summary>
        /// Opens a text object and sets the text matrix to a rotation of childData degrees at
        /// (colorLength, filterDisposed), followed by the rendering mode keywordsList.
        /// </summary>
        internal static void BeginText(Stream propStoreID, int keywordsList, double colorLength, double filterDisposed, double childData)
        {
            childData = -childData;

            double sn = Math.Sin(Math.PI * childData / 180);
            double cs = Math.Cos(Math.PI * childData / 180);

            PluginSite.WriteString(propStoreID, "BT\n");
            // For angle 0 the matrix is 1 0 0 -1 x y: the y axis is flipped, matching a page
            // already flipped by SetTopLeftOrigin so glyphs still stand upright.
            PluginSite.WriteReals(propStoreID, new double[] { cs, sn, sn, -cs, colorLength, filterDisposed });
            PluginSite.WriteString(propStoreID, "Tm\n");
            PluginSite.WriteString(propStoreID, keywordsList + " Tr\n");
        }

        /// <summary>
        /// Same Tr operator as in BeginText, with the value written through WriteIntegers.
        /// </summary>
        internal static void SetTextRenderingMode(Stream propStoreID, int keywordsList)
        {
            PluginSite.WriteIntegers(propStoreID, new long[] { keywordsList });
            PluginSite.WriteString(propStoreID, "Tr\n");
        }

        /// <summary>
        /// keywordsList is copied byte for byte between the brackets, so the caller must pass
        /// already-encoded TJ array content (strings and numeric adjustments); nothing is escaped
        /// here.
        /// </summary>
        internal static void ShowTextArray(Stream propStoreID, byte[] keywordsList)
        {
            propStoreID.WriteByte(0x5b); //[
            propStoreID.Write(keywordsList, 0, keywordsList.Length);
            PluginSite.WriteString(propStoreID, "] TJ\n");
        }

        internal static void SetWordSpacing(Stream propStoreID, double keywordsList)
        {
            PluginSite.WriteReals(propStoreID, new double[] { keywordsList });
            PluginSite.WriteString(propStoreID, "Tw\n");
        }

        /// <summary>
        /// Td moves to the start of the next line, offset from the start of the current line, not
        /// from the current glyph position.
        /// </summary>
        internal static void MoveTextPosition(Stream propStoreID, double keywordsList, double colorLength)
        {
            PluginSite.WriteReals(propStoreID, new double[] { keywordsList, colorLength });
            PluginSite.WriteString(propStoreID, "Td\n");
        }

        /// <summary>
        /// keywordsList is written verbatim as the font resource name, followed by a space and the
        /// size.
        /// </summary>
        internal static void SetTextFontAndSize(Stream propStoreID, string keywordsList, double colorLength)
        {
            PluginSite.WriteString(propStoreID, keywordsList + " ");
            PluginSite.WriteReals(propStoreID, new double[] { colorLength });
            PluginSite.WriteString(propStoreID, "Tf\n");
        }

        internal static void EndText(Stream propStoreID)
        {
            PluginSite.WriteString(propStoreID, "ET\n");
        }

        internal static void SetCharacterSpacing(Stream propStoreID, double keywordsList)
        {
            PluginSite.WriteReals(propStoreID, new double[] { keywordsList });
            PluginSite.WriteString(propStoreID, "Tc\n");
        }

        internal static void SetHorizontalScaling(Stream propStoreID, double keywordsList)
        {
            PluginSite.WriteReals(propStoreID, new double[] { keywordsList });
            PluginSite.WriteString(propStoreID, "Tz\n");
        }

        /// <summary>
        /// The tag goes through StubType.EscapeName, which is also told whether it already starts
        /// with "/". A null tag throws on StartsWith before anything is written.
        /// </summary>
        internal static void BeginMarkedContent(Stream propStoreID, string keywordsList)
        {
            string n = StubType.EscapeName(keywordsList, keywordsList.StartsWith("/"));

            PluginSite.WriteString(propStoreID, n + " BMC\n");
        }

        /// <summary>
        /// Writes the escaped tag, then the property dictionary serialized inline by its own Save,
        /// then BDC.
        /// </summary>
        internal static void BeginMarkedContent(Stream propStoreID, string keywordsList, PdfCosDictionary colorLength)
        {
            string n = StubType.EscapeName(keywordsList, keywordsList.StartsWith("/"));

            PluginSite.WriteString(propStoreID, n + " ");

            // The ControlResolver wraps the same stream, so the dictionary bytes land between the
            // tag and BDC.
            ControlResolver ctx = new ControlResolver(0, propStoreID, new WindowSerializer(), false);
            colorLength.Save(ctx, 0L);

            PluginSite.WriteString(propStoreID, " BDC\n");
        }

        /// <summary>
        /// The /OC tag is written directly, and keywordsList is written verbatim as the properties
        /// name, without the escaping used in BeginMarkedContent.
        /// </summary>
        internal static void BeginOptionalContent(Stream propStoreID, string keywordsList)
        {
            PluginSite.WriteString(propStoreID, "/OC " + keywordsList + " BDC\n");
        }

        /// <summary>
        /// Closes the innermost open BMC or BDC sequence, so calls must pair up with those writers.
        /// </summary>
        internal static void EndMarkedContent(Stream propStoreID)
        {
            PluginSite.WriteString(propStoreID, "EMC\n");
        }
    }
}
