/*
 * A brush that paints with a colored tiling pattern whose single tile it draws itself. Each
 * constructor ends in the full constructor, which wraps a new tiling pattern of the given size in
 * a pattern color space. It then sets the fields and calls InitializePattern. The Style,
 * HatchColor and HatchBackgroundColor setters call InitializePattern again, which redraws the tile
 * from the current fields. Width and Height are read from that pattern rather than stored, so they
 * stay fixed after construction. The defaults are a 20 by 20 tile, the Cross style, a black pen of
 * width 1 and no background.
 */
namespace Mivoza.Pdf.Graphics
{
    public class PdfHatchBrush : PdfPatternBrush
    {
        #region PdfHatchBrush(...)

        public PdfHatchBrush() : this(20, 20)
        {            
        }

        /// <summary>
        /// this() first builds and draws a default Cross tile. Setting Style afterwards redraws
        /// only when the requested style differs from Cross.
        /// </summary>
        public PdfHatchBrush(PdfHatchBrushStyle style) : this()
        {
            Style = style;
        }

        public PdfHatchBrush(double width, double height) : this(width, height, PdfHatchBrushStyle.Cross)
        {
        }

        /// <summary>
        /// The fields must be assigned before InitializePattern, because it reads all three of
        /// them.
        /// </summary>
        public PdfHatchBrush(double width, double height, PdfHatchBrushStyle style)
            : base(new PdfPatternColor(new PdfPatternColorSpace(new PdfColoredTilingPattern(width, height))))
        {
            m_hatchBrushStyle = style;
            m_hatchColor = new PdfPen(PdfRgbColor.Black, 1);
            m_hatchBackgroundColor = null;
            InitializePattern();
        }

        #endregion

        #region Properties

        public PdfHatchBrushStyle Style
        {
            get { return m_hatchBrushStyle; }
            set
            {
                // Assigning the current style again skips the redraw.
                if (m_hatchBrushStyle != value)
                {
                    m_hatchBrushStyle = value;
                    InitializePattern();
                }
            }
        }

        public PdfPen HatchColor
        {
            get { return m_hatchColor; }
            set
            {
                // Every assignment redraws the tile, even when the same pen is assigned again. A
                // null pen leaves only the background in the tile.
                m_hatchColor = value;
                InitializePattern();
            }
        }

        public PdfBrush HatchBackgroundColor
        {
            get { return m_hatchBackgroundColor; }
            set
            {
                m_hatchBackgroundColor = value;
                InitializePattern();
            }
        }

        public double Width
        {
            // This cast chain relies on the brush's color still holding the colored tiling pattern
            // made in the constructor. Any other pattern makes a cast yield null and the access
            // throw.
            get { return ((Color.ColorSpace as PdfPatternColorSpace).Pattern as PdfColoredTilingPattern).Width; }
        }

        public double Height
        {
            get { return ((Color.ColorSpace as PdfPatternColorSpace).Pattern as PdfColoredTilingPattern).Height; }
        }

        #endregion

        #region private methods

        /// <summary>
        /// The background is drawn before the style's shapes so they paint over it. With no hatch
        /// pen, the method returns after the background. A style not listed in the switch also
        /// leaves only the background.
        /// </summary>
        private void InitializePattern()
        {
            double width = Width;
            double height = Height;

            PdfGraphics pg = ((Color.ColorSpace as PdfPatternColorSpace).Pattern as PdfColoredTilingPattern).Graphics;
            pg.Reset();
            pg.Container.RestoreVisualCoordinateSystem();

            if (m_hatchBackgroundColor != null)
            {
                pg.DrawRectangle(m_hatchBackgroundColor, 0, 0, width, height);
            }

            if (m_hatchColor == null)
            {
                return;
            }

            switch (m_hatchBrushStyle)
            {
                case PdfHatchBrushStyle.Cross:
                    DrawHatchCross(pg, width, height);
                    break;
                case PdfHatchBrushStyle.DiagonalCross:
                    DrawDiagonalCross(pg, width, height);
                    break;
                case PdfHatchBrushStyle.ForwardDiagonal:
                    DrawForwardDiagonal(pg, width, height);
                    break;
                case PdfHatchBrushStyle.BackwardDiagonal:
                    DrawBackwardDiagonal(pg, width, height);
                    break;
                case PdfHatchBrushStyle.Horizontal:
                    DrawHorizontal(pg, width, height);
                    break;
                case PdfHatchBrushStyle.Vertical:
                    DrawVertical(pg, width, height);
                    break;
                case PdfHatchBrushStyle.CheckerBoard:
                    DrawCheckerBoard(pg, width, height);
                    break;
                case PdfHatchBrushStyle.LargeDiamond:
                    DrawDiamond(pg, 0, 0, width, height);
                    break;
                case PdfHatchBrushStyle.SmallDiamond:
                    // Small variants use the centre quarter of the tile. For a 20 by 20 tile that
                    // is offset 5,5 with size 10 by 10.
                    DrawDiamond(pg, width / 4.0, height / 4.0, width / 2.0, height / 2.0);
                    break;
                case PdfHatchBrushStyle.LargeDisc:
                    DrawDisc(pg, 0, 0, width, height);
                    break;
                case PdfHatchBrushStyle.SmallDisc:
                    DrawDisc(pg, width / 4.0, height / 4.0, width / 2.0, height / 2.0);
                    break;
                case PdfHatchBrushStyle.LargeCircle:
                    DrawCircle(pg, 0, 0, width, height);
                    break;
                case PdfHatchBrushStyle.SmallCircle:
                    DrawCircle(pg, width / 4.0, height / 4.0, width / 2.0, height / 2.0);
                    break;
            }
        }

        private void DrawHatchCross(PdfGraphics graphicsContext, double w, double h)
        {
            graphicsContext.DrawLine(m_hatchColor, w / 2, 0, w / 2, h);
            graphicsContext.DrawLine(m_hatchColor, 0, h / 2, w, h / 2);
        }

        private void DrawDiagonalCross(PdfGraphics graphicsContext, double w, double h)
        {
            graphicsContext.DrawLine(m_hatchColor, 0, 0, w, h);
            graphicsContext.DrawLine(m_hatchColor, 0, h, w, 0);
        }

        private void DrawForwardDiagonal(PdfGraphics graphicsContext, double w, double h)
        {
            // The middle line joins (0,h) to (w,0). The outer lines have the same slope and pass
            // through the corners (0,0) and (w,h), so the stroke is also drawn near those corners.
            graphicsContext.DrawLine(m_hatchColor, -w, h, w, -h);
            graphicsContext.DrawLine(m_hatchColor, 0, h, w, 0);
            graphicsContext.DrawLine(m_hatchColor, 0, 2 * h, 2 * w, 0);
        }

        private void DrawBackwardDiagonal(PdfGraphics graphicsContext, double w, double h)
        {
            // The middle line joins (0,0) to (w,h). The outer lines are parallel to it and pass
            // through the corners (0,h) and (w,0).
            graphicsContext.DrawLine(m_hatchColor, -w, 0, w, 2 * h);
            graphicsContext.DrawLine(m_hatchColor, 0, 0, w, h);
            graphicsContext.DrawLine(m_hatchColor, 0, -h, 2 * w, h);
        }

        private void DrawHorizontal(PdfGraphics graphicsContext, double w, double h)
        {
            graphicsContext.DrawLine(m_hatchColor, 0, h / 2, w, h / 2);
        }

        private void DrawVertical(PdfGraphics graphicsContext, double w, double h)
        {
            graphicsContext.DrawLine(m_hatchColor, w / 2, 0, w / 2, h);
        }

        private void DrawCheckerBoard(PdfGraphics graphicsContext, double w, double h)
        {
            PdfBrush b = null;
            // A pattern colored pen needs a PdfPatternBrush for filling; any other color becomes a
            // plain PdfBrush. The diamond and disc methods make the same choice.
            PdfPatternColor pc = m_hatchColor.Color as PdfPatternColor;
            if (pc != null)
            {
                b = new PdfPatternBrush(pc);
            }
            else
            {
                b = new PdfBrush(m_hatchColor.Color);
            }
            // Fills the lower-left and upper-right quarters. For a 20 by 20 tile these are
            // (0,0,10,10) and (10,10,10,10).
            graphicsContext.DrawRectangle(b, 0, 0, w / 2, h / 2);
            graphicsContext.DrawRectangle(b, w / 2, h / 2, w / 2, h / 2);
        }

        private void DrawDiamond(PdfGraphics graphicsContext, double xOff, double yOff, double w, double h)
        {
            PdfBrush b = null;
            PdfPatternColor pc = m_hatchColor.Color as PdfPatternColor;
            if (pc != null)
            {
                b = new PdfPatternBrush(pc);
            }
            else
            {
                b = new PdfBrush(m_hatchColor.Color);
            }
            PdfPath p = new PdfPath();
            // The vertices are the midpoints of the box's left, bottom, right and top edges. For
            // LargeDiamond on 20 by 20 they are (0,10), (10,0), (20,10) and (10,20).
            p.StartSubpath(xOff, yOff + h / 2);
            p.AddLineTo(xOff + w / 2, yOff);
            p.AddLineTo(xOff + w, yOff + h / 2);
            p.AddLineTo(xOff + w / 2, yOff + h);
            p.CloseSubpath();
            graphicsContext.DrawPath(b, p);
        }

        private void DrawDisc(PdfGraphics graphicsContext, double x, double y, double w, double h)
        {
            PdfBrush b = null;
            PdfPatternColor pc = m_hatchColor.Color as PdfPatternColor;
            if (pc != null)
            {
                b = new PdfPatternBrush(pc);
            }
            else
            {
                b = new PdfBrush(m_hatchColor.Color);
            }
            graphicsContext.DrawEllipse(b, x, y, w, h);
        }

        private void DrawCircle(PdfGraphics graphicsContext, double x, double y, double w, double h)
        {
            // Circles stroke only an outline with the hatch pen, while discs fill the same ellipse
            // with a brush.
            graphicsContext.DrawEllipse(m_hatchColor, x, y, w, h);
        }

        #endregion

        #region private fields

        private PdfHatchBrushStyle m_hatchBrushStyle;
        private PdfPen m_hatchColor;
        private PdfBrush m_hatchBackgroundColor;

        #endregion
    }
}
