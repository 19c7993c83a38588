using System.Collections.Generic;
using System.IO;

using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Geometry written to or used with page content: the page's clip and coordinate system, and polygon clipping.
    /// </summary>
    internal static class PdfContentStreamExtensions
    {
        /// <summary>
        /// Clips to the page box and sets the coordinate system PdfGraphics draws in: origin at the visual top-left
        /// corner of the page, y downwards, following the page rotation (as ServerProvider maps points).
        /// </summary>
        internal static void BuildClip(Stream stream, double llx, double lly, double urx, double ury, int rotation)
        {
            PluginSite.WriteReals(stream, llx, lly, urx - llx, ury - lly);
            PluginSite.WriteString(stream, "re W n\n");
            PluginSite.WriteReals(stream, PageMatrix(llx, lly, urx, ury, rotation));
            PluginSite.WriteString(stream, "cm\n");
        }

        /// <summary>
        /// The matrix from PdfGraphics' page coordinates to the page's default space (what BuildClip sets; shading patterns need it too).
        /// </summary>
        internal static double[] PageMatrix(double llx, double lly, double urx, double ury, int rotation)
        {
            switch (((rotation % 360) + 360) % 360)
            {
                case 90: return new double[] { 0, 1, 1, 0, llx, lly };
                case 180: return new double[] { -1, 0, 0, 1, urx, lly };
                case 270: return new double[] { 0, -1, -1, 0, urx, ury };
                default: return new double[] { 1, 0, 0, -1, llx, ury };
            }
        }

        /// <summary>
        /// Clips a polygon by the rectangle given by two opposite corners (Sutherland-Hodgman); returns the vertices of
        /// the part inside, an empty array when none is.
        /// </summary>
        internal static PdfPoint[] Transform(PdfPoint[] rectangle, PdfPoint[] polygon)
        {
            double minX = System.Math.Min(rectangle[0].X, rectangle[1].X);
            double maxX = System.Math.Max(rectangle[0].X, rectangle[1].X);
            double minY = System.Math.Min(rectangle[0].Y, rectangle[1].Y);
            double maxY = System.Math.Max(rectangle[0].Y, rectangle[1].Y);

            List<PdfPoint> points = new List<PdfPoint>(polygon);
            for (int edge = 0; edge < 4 && points.Count > 0; edge++)
            {
                List<PdfPoint> clipped = new List<PdfPoint>();
                for (int i = 0; i < points.Count; i++)
                {
                    PdfPoint current = points[i];
                    PdfPoint previous = points[(i + points.Count - 1) % points.Count];
                    bool currentInside = Inside(current, edge, minX, maxX, minY, maxY);
                    bool previousInside = Inside(previous, edge, minX, maxX, minY, maxY);
                    if (currentInside)
                    {
                        if (!previousInside)
                        {
                            clipped.Add(Intersect(previous, current, edge, minX, maxX, minY, maxY));
                        }

                        clipped.Add(new PdfPoint(current.X, current.Y));
                    }
                    else if (previousInside)
                    {
                        clipped.Add(Intersect(previous, current, edge, minX, maxX, minY, maxY));
                    }
                }

                points = clipped;
            }

            return points.ToArray();
        }

        private static bool Inside(PdfPoint p, int edge, double minX, double maxX, double minY, double maxY)
        {
            switch (edge)
            {
                case 0: return p.X >= minX;
                case 1: return p.X <= maxX;
                case 2: return p.Y >= minY;
                default: return p.Y <= maxY;
            }
        }

        private static PdfPoint Intersect(PdfPoint a, PdfPoint b, int edge, double minX, double maxX, double minY, double maxY)
        {
            double t;
            switch (edge)
            {
                case 0:
                    t = (minX - a.X) / (b.X - a.X);
                    return new PdfPoint(minX, a.Y + t * (b.Y - a.Y));
                case 1:
                    t = (maxX - a.X) / (b.X - a.X);
                    return new PdfPoint(maxX, a.Y + t * (b.Y - a.Y));
                case 2:
                    t = (minY - a.Y) / (b.Y - a.Y);
                    return new PdfPoint(a.X + t * (b.X - a.X), minY);
                default:
                    t = (maxY - a.Y) / (b.Y - a.Y);
                    return new PdfPoint(a.X + t * (b.X - a.X), maxY);
            }
        }
    }
}
