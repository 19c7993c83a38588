/*
 * Extends ImageCollection with colour and line-style tracking, so text fragments carry the fill
 * and stroke used to paint them. HandleOperator applies colour-space, colour, line width, cap,
 * join and matrix operators to the top graphics state and returns at once. Every other operator
 * goes to the base dispatcher. SetPenAndBrush runs after the base creates each fragment and turns
 * the current text rendering mode and colours into a brush, a pen or both.
 */
using System;
using System.Collections.Generic;

using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.NetStandard;



namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// ImageCollection uses this class as the nested parser for form XObjects, so colours set
    /// inside a form reach that form's fragments.
    /// </summary>
    internal class MemoryDesigner : ImageCollection
    {
        public MemoryDesigner()
        {

        }

        /// <summary>
        /// Lets a form be parsed starting from the caller's transformed state.
        /// </summary>
        internal MemoryDesigner(PdfGraphicsState initialState)
            : base(initialState)
        {

        }

        /// <summary>
        /// Each handled branch returns at once, so these operators never reach the base dispatcher;
        /// ConcatenateMatrix calls the same handler the base would.
        /// </summary>
        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            if (!IsValidOperator(op, doubleOperands, objectOperands))
            {
                return;
            }

            ViewOptions g = context as ViewOptions;
            PdfGraphicsState gs = graphicsState.Peek();
            if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
            {
                // Colour-space operators resolve their name operand through the resources
                // currently active, which are the form's own during a form parse.
                HandleSetStrokeColorSpace(gs, g.Resources, objectOperands[0] as PdfCosName);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                HandleSetFillColorSpace(gs, g.Resources, objectOperands[0] as PdfCosName);
                return;
                }
            else if (op == PdfContentStreamOperatorType.SetStrokeColor || op == PdfContentStreamOperatorType.SetStrokeColorN)
            {
                // SC and SCN share one handler, as do sc and scn.
                HandleSetStrokeColor(gs, doubleOperands);
                return;
                }
            else if (op == PdfContentStreamOperatorType.SetFillColor || op == PdfContentStreamOperatorType.SetFillColorN)
            {
                HandleSetFillColor(gs, doubleOperands);
                return;
                }
            else if (op == PdfContentStreamOperatorType.SetRgbStroke)
            {
                HandleSetRgbStroke(gs, doubleOperands);
                return;
                }
            else if (op == PdfContentStreamOperatorType.SetRgbFill)
            {
                HandleSetRgbFill(gs, doubleOperands);
                return;
                }
            else if (op == PdfContentStreamOperatorType.SetCmykStroke)
            {
                HandleSetCmykStroke(gs, doubleOperands);
                return;
                }
            else if (op == PdfContentStreamOperatorType.SetCmykFill)
            {
                HandleSetCmykFill(gs, doubleOperands);
                return;
                }
            else if (op == PdfContentStreamOperatorType.SetGrayStroke)
            {
                HandleSetGrayStroke(gs, doubleOperands);
                return;
                }
            else if (op == PdfContentStreamOperatorType.SetGrayFill)
            {
                HandleSetGrayFill(gs, doubleOperands);
                return;
                }
            else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
            {
                HandleConcatenateMatrix(gs, doubleOperands);
                return;
                }
            else if (op == PdfContentStreamOperatorType.SetLineWidth)
            {
                HandleSetLineWidth(gs, doubleOperands);
                return;
                }
            else if (op == PdfContentStreamOperatorType.SetLineCap)
            {
                HandleSetLineCap(gs, doubleOperands);
                return;
                }
            else if (op == PdfContentStreamOperatorType.SetLineJoin)
            {
                HandleSetLineJoin(gs, doubleOperands);
                return;
            }
            base.HandleOperator(op, doubleOperands, objectOperands);
        }

        /// <summary>
        /// Fill modes get a brush and stroke modes get a pen; the fill-and-stroke modes get both.
        /// Any other mode, such as invisible or clip-only text, leaves both unset, as does a
        /// missing colour space or colour.
        /// </summary>
        protected override void SetPenAndBrush(PdfTextFragment textFragment, PdfGraphicsState gs)
        {
            if (gs.TextRenderingMode == PdfTextRenderingMode.FillText ||
                gs.TextRenderingMode == PdfTextRenderingMode.FillAndClipText ||
                gs.TextRenderingMode == PdfTextRenderingMode.FillStrokeText ||
                gs.TextRenderingMode == PdfTextRenderingMode.FillStrokeAndClipText)
            {
                if (gs.FillColorSpace != null && gs.FillColor != null)
                {
                    // A pattern colour space produces a pattern brush from the created colour cast
                    // to PdfPatternColor.
                    if (gs.FillColorSpace.Type == PdfColorSpaceType.Pattern)
                    {
                        textFragment.Brush = new PdfPatternBrush(gs.FillColorSpace.CreateColor(gs.FillColor) as PdfPatternColor);
                    }
                    else
                    {
                        textFragment.Brush = new PdfBrush(gs.FillColorSpace.CreateColor(gs.FillColor));
                    }
                }
            }

            if (gs.TextRenderingMode == PdfTextRenderingMode.StrokeText ||
                gs.TextRenderingMode == PdfTextRenderingMode.StrokeAndClipText ||
                gs.TextRenderingMode == PdfTextRenderingMode.FillStrokeText ||
                gs.TextRenderingMode == PdfTextRenderingMode.FillStrokeAndClipText)
            {
                if (gs.StrokeColorSpace != null && gs.StrokeColor != null)
                {
                    if (gs.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
                    {
                        textFragment.Pen = new PdfPatternPen(gs.StrokeColorSpace.CreateColor(gs.StrokeColor) as PdfPatternColor, gs.LineWidth);
                    }
                    else
                    {
                        textFragment.Pen = new PdfPen(gs.StrokeColorSpace.CreateColor(gs.StrokeColor), gs.LineWidth);
                    }
                    // The pen copies line cap and join, along with the width, from the state in
                    // force when the text is shown.
                    textFragment.Pen.LineCap = gs.LineCap;
                    textFragment.Pen.LineJoin = gs.LineJoin;
                }
            }
        }
    }
}
