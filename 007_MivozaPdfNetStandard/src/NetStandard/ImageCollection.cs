/*
 * Turns a PDF content stream's text operators into positioned text fragments. HandleOperator keeps
 * the graphics-state stack and the text state. Each show-text operator decodes its bytes with the
 * font decoder cached in the shared ViewOptions context, builds a PdfTextFragment and appends it
 * to fragments. LayoutTextFragment gives every glyph four device-space corners, advances the text
 * line matrix Tlm, can drop glyphs outside the extraction bounds, and rebuilds the fragment text
 * with inferred spaces. Form XObjects are parsed by a nested MemoryDesigner that shares the same
 * context, and its fragments are appended once it finishes. A font operator must come before any
 * show-text operator, because text decoding and layout read the decoder and metrics it caches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;



namespace Mivoza.Pdf.NetStandard 
{
	internal class ImageCollection : PdfContentParser
	{
		/// <summary>
		/// Fragments produced so far, in content-stream order; a nested form parse appends its
		/// fragments at the point where the form is drawn.
		/// </summary>
		protected List<PdfTextFragment> fragments;

        private PdfContentStreamOperatorType prevOp;

        public ImageCollection()
        {
            fragments = new List<PdfTextFragment>();
            prevOp = PdfContentStreamOperatorType.Stroke;
        }

        /// <summary>
        /// Seeds the graphics-state stack with a given state, which is how a form XObject is parsed
        /// under the caller's transformed CTM.
        /// </summary>
        internal ImageCollection(PdfGraphicsState initialState)
            : base(initialState)
        {
            fragments = new List<PdfTextFragment>();
            prevOp = PdfContentStreamOperatorType.Stroke;
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers see fragments added later.
        /// </summary>
        internal List<PdfTextFragment> Fragments
		{
            get { return fragments; }
		}

        /// <summary>
        /// Dispatches one operator. Graphics-state and text-state operators update the state on top
        /// of the stack in place; only q pushes a copy, so changes made after q are discarded by
        /// the matching Q.
        /// </summary>
        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            // Operators rejected by IsValidOperator are dropped without touching the state or
            // prevOp.
            if (!IsValidOperator(op, doubleOperands, objectOperands))
            {
                return;
            }

            ViewOptions g = context as ViewOptions;
            PdfGraphicsState currentState = graphicsState.Peek();

            if (op == PdfContentStreamOperatorType.SaveGraphicsState)
            {
                // Pushes a copy so that the entry below keeps the values in force at q.
                graphicsState.Push(new PdfGraphicsState(currentState));
            }
            else if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
            {
                graphicsState.Pop();
            }
            else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
            {
                HandleConcatenateMatrix(currentState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.BeginText)
            {
                HandleBeginText(currentState);
            }
            else if (op == PdfContentStreamOperatorType.SetTextMatrix)
            {
                HandleSetTextMatrix(currentState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveTextPosition)
            {
                HandleMoveTextPosition(currentState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
            {
                HandleMoveTextPositionSetLeading(currentState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveStartNextTextLine)
            {
                HandleMoveStartNextTextLine(currentState);
            }
            else if (op == PdfContentStreamOperatorType.SetCharacterSpacing)
            {
                HandleSetCharacterSpacing(currentState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetWordSpacing)
            {
                HandleSetWordSpacing(currentState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextHorizontalScaling)
            {
                HandleSetTextHorizontalScaling(currentState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextLeading)
            {
                HandleSetTextLeading(currentState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextRendering)
            {
                HandleSetTextRendering(currentState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextRise)
            {
                HandleSetTextRise(currentState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.BeginImage)
            {
                // An inline image is passed the current resources wrapped in a container; this
                // branch produces no fragment.
                HandleInlineImage(new PdfContentStreamContainer(((context as ViewOptions).Resources as PdfCosDictionaryContainer)), null, false);
            }
            else if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                g = context as ViewOptions;
                PdfCosDictionary resources = g.Resources;

                // The XObject is looked up by its name operand in the resources currently active,
                // which are the form's own resources when this parse runs inside a form.
                PdfCosName xObjectName = objectOperands[0] as PdfCosName;
                PdfCosStream xObject = FindXObjectInResources(resources, xObjectName);

                if (xObject != null)
                {
                    string subtype = xObject.GetKeyValueAsString("/Subtype", "");
                    // FormsInUse.Add returns false for a form that is already being parsed higher
                    // up. A form that draws itself, directly or through another form, is therefore
                    // skipped instead of recursing without end.
                    if (subtype == "/Form" && g.FormsInUse.Add(xObject))
                    {
                        PdfCosArray xObjectMatrix = xObject[PdfNames.Matrix] as PdfCosArray;
                        if (xObjectMatrix != null)
                        {
                            PdfMatrix m = new PdfMatrix(xObjectMatrix.ToDoubleArray());
                            // The state is copied before the form Matrix is multiplied in, so the
                            // caller's stack entry keeps its original CTM.
                            currentState = new PdfGraphicsState(currentState);
                            currentState.CTM.Multiply(m);
                        }
                        // The nested parser starts from this state and shares context g, so fonts
                        // cached inside the form are reused outside it.
                        MemoryDesigner fp = new MemoryDesigner(currentState);
                        // While the form is parsed, its stream is the active resource dictionary
                        // and the outer resources are linked under Parent; both are reset after
                        // the parse.
                        xObject[PdfNames.Parent] = resources;
                        g.Resources = xObject;
                        fp.Context = g;
                        try
                        {
                            fp.ParseContent(xObject.DecodedStream, true, true);
                        }
                        finally
                        {
                            // Removing the form in finally lets the same form be drawn again
                            // later, even if its parse throws.
                            g.FormsInUse.Remove(xObject);
                        }
                        xObject[PdfNames.Parent] = null;
                        g.Resources = resources;
                        // The form's fragments keep their own order and follow every fragment
                        // emitted before the Do operator.
                        for (int i = 0; i < fp.Fragments.Count; i++)
                        {
                            fragments.Add(fp.Fragments[i]);
                        }
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.SetTextFontAndSize)
            {
                g = context as ViewOptions;
                // The size is the second operand and the font resource name is the first; a first
                // operand that is not a name leaves FontDictionaryID empty.
                currentState.FontSize = doubleOperands[1];
                PdfCosName fontName = objectOperands[0] as PdfCosName;
                currentState.FontDictionaryID = fontName != null ? fontName.Value : "";
                currentState.FontDictionary = FindFontInResources(g.Resources, fontName);
                if (currentState.FontDictionary != null)
                {
                    // The decoder and the metrics are each built once per font dictionary and
                    // cached in the shared context.
                    if (!g.FontDecoders.ContainsKey(currentState.FontDictionary))
                    {
                        g.FontDecoders[currentState.FontDictionary] = new DriveService(currentState.FontDictionary, g.Encodings);
                    }

                    if (!g.FontMetrics.ContainsKey(currentState.FontDictionary))
                    {
                        PdfFontMetrics fm = PdfFontMetrics.CreateFromFontDictionary(currentState.FontDictionary, g.FontDecoders[currentState.FontDictionary].DecodingEncoding);
                        // Metrics are cached only when they could be built. Without them,
                        // show-text operators still add fragments but skip layout, so no Text is
                        // set and Tlm does not advance.
                        if (fm != null)
                        {
                            g.FontMetrics[currentState.FontDictionary] = fm;
                        }
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.ShowText)
            {
                PdfCosString pdfString = objectOperands[0] as PdfCosString;
                HandleShowText(currentState, context as ViewOptions, pdfString, op);
            }
            else if (op == PdfContentStreamOperatorType.ShowText3)
            {
                // The ' operator moves to the next line first, so the string is laid out on the
                // new line.
                HandleMoveStartNextTextLine(currentState);
                PdfCosString pdfString = objectOperands[0] as PdfCosString;
                HandleShowText(currentState, context as ViewOptions, pdfString, op);
            }
            else if (op == PdfContentStreamOperatorType.ShowText4)
            {
                // The " operator also sets word and character spacing before the line move, so
                // this string's layout already uses the new values.
                currentState.WordSpacing = doubleOperands[1];
                currentState.CharacterSpacing = doubleOperands[2];
                HandleMoveStartNextTextLine(currentState);
                PdfCosString pdfString = objectOperands[0] as PdfCosString;
                HandleShowText(currentState, context as ViewOptions, pdfString, op);
            }
            else if (op == PdfContentStreamOperatorType.ShowText2)
            {
                // For TJ, strings and numeric adjustments alternate in the array, and all of the
                // strings become one fragment.
                PdfCosArray pdfArray = objectOperands[0] as PdfCosArray;
                g = context as ViewOptions;
                if (currentState.FontDictionary != null)
                {
                    if (g.FontDecoders.ContainsKey(currentState.FontDictionary))
                    {
                        List<PdfTextGlyph> glyphs = new List<PdfTextGlyph>();
                        DriveService ep = g.FontDecoders[currentState.FontDictionary];

                        // tdX sums every adjustment seen so far and is stored in the first corner
                        // X of each glyph, which LayoutTextFragment subtracts from the running
                        // advance. delta counts only the adjustments after the latest string.
                        double tdX = 0;
                        double delta = 0;
                        for (int i = 0; i < pdfArray.Length; i++)
                        {
                            PdfCosString pdfObject = pdfArray[i] as PdfCosString;
                            if (pdfObject != null)
                            {
                                List<PdfTextGlyph> newGlyphs = ep.DecodeGlyphs(pdfObject.BinaryValue);
                                for (int k = 0; k < newGlyphs.Count; k++)
                                {
                                    // Example: [(A) 120 (B)] gives A an offset of 0 and B an
                                    // offset of 120, so B is placed 120 thousandths of an em
                                    // further left than its plain advance would put it.
                                    newGlyphs[k].GlyphCorners[0].X = tdX;
                                }
                                // Resetting delta keeps only the adjustments after the last
                                // string, because LayoutTextFragment advances Tlm only to the end
                                // of the last glyph.
                                delta = 0;
                                glyphs.AddRange(newGlyphs);
                            }
                            else
                            {
                                PdfCosNumber adjustment = pdfArray[i] as PdfCosNumber;
                                if (adjustment != null)
                                {
                                    tdX += adjustment.Value;
                                    delta += adjustment.Value;
                                }
                            }
                        }

                        // The transformed font size uses the vertical scale of CTM times Tm; for
                        // example, size 12 under a 2x vertical scale gives 24.
                        PdfMatrix m = new PdfMatrix(currentState.CTM);
                        m.Multiply(currentState.Tm);
                        PdfPoint baselineScale = m.GetScaleFactors();

                        PdfTextFragment textFragment = new PdfTextFragment();
                        textFragment.FontSize = currentState.FontSize;
                        textFragment.TransformedFontSize = currentState.FontSize * baselineScale.Y;
                        textFragment.PostScriptFontName = currentState.GetFontName();
                        textFragment.FontDictionary = currentState.FontDictionary as PdfCosDictionary;
                        textFragment.Glyphs = new PdfTextGlyphCollection(glyphs);
                        fragments.Add(textFragment);
                        SetPenAndBrush(textFragment, currentState);
                        if (g.FontMetrics.ContainsKey(currentState.FontDictionary))
                        {
                            PdfFontMetrics fm = g.FontMetrics[currentState.FontDictionary];
                            LayoutTextFragment(textFragment, currentState, fm, g.ExtractionOptions);

                        }

                        // Trailing adjustments move the line matrix. For example, a trailing -250
                        // at size 10 with HorizontalScaling 1 translates Tlm by +2.5.
                        if (delta != 0)
                        {
                            currentState.Tlm.Translate((-delta) * currentState.FontSize / (1000) * currentState.HorizontalScaling, 0);
                        }
                    }
                }
            }
            prevOp = op;
        }

        /// <summary>
        /// Serves Tj, ' and ": decodes the whole string with the cached decoder of the current font
        /// and appends one fragment. Nothing is added when no font is set or no decoder was cached
        /// for it.
        /// </summary>
        protected internal virtual void HandleShowText(PdfGraphicsState gs, ViewOptions g, PdfCosString text, PdfContentStreamOperatorType operatorType)
        {
            byte[] binaryString = text.BinaryValue;

            if (gs.FontDictionary != null)
            {
                if (g.FontDecoders.ContainsKey(gs.FontDictionary))
                {
                    List<PdfTextGlyph> glyphs = g.FontDecoders[gs.FontDictionary].DecodeGlyphs(binaryString);

                    PdfMatrix m = new PdfMatrix(gs.CTM);
                    m.Multiply(gs.Tm);
                    PdfPoint baselineScale = m.GetScaleFactors();

                    PdfTextFragment textFragment = new PdfTextFragment();
                    textFragment.FontSize = gs.FontSize;
                    textFragment.TransformedFontSize = gs.FontSize * baselineScale.Y;
                    textFragment.PostScriptFontName = gs.GetFontName();
                    textFragment.FontDictionary = gs.FontDictionary as PdfCosDictionary;
                    textFragment.Glyphs = new PdfTextGlyphCollection(glyphs);
                    fragments.Add(textFragment);
                    SetPenAndBrush(textFragment, gs);
                    if (g.FontMetrics.ContainsKey(gs.FontDictionary))
                    {
                        PdfFontMetrics fm = g.FontMetrics[gs.FontDictionary];
                        LayoutTextFragment(textFragment, gs, fm, g.ExtractionOptions);
                    }
                }
            }
        }

        /// <summary>
        /// Hook for subclasses to attach a pen and a brush; it runs after the fragment joins
        /// fragments and before layout.
        /// </summary>
        protected virtual void SetPenAndBrush(PdfTextFragment textFragment, PdfGraphicsState gs)
        {

        }

        /// <summary>
        /// Computes device-space corners for each glyph, advances Tlm past the fragment, applies
        /// the extraction area filter, and sets Text with spaces inserted at wide gaps. Offsets and
        /// widths stay in thousandths of an em until they are multiplied by scale.
        /// </summary>
        protected void LayoutTextFragment(PdfTextFragment textFragment, PdfGraphicsState gs, PdfFontMetrics fm, PdfTextExtractionOptions op)
		{
			PdfTextGlyphCollection glyphs = textFragment.Glyphs;
			double x = 0;
			double width = 0;
			// An ascent of 1 or less is treated as missing and replaced by 750, which sets the
			// height of every glyph box.
			double ascent = fm.Ascent > 1 ? fm.Ascent : 750;
			double scale = gs.FontSize / 1000;

			// Holds one pair per glyph, in glyph order: the glyph's start offset and its advance,
			// both in glyph units.
			double[] widths = new double[glyphs.Count * 2];
			

			// Corners are built in text space and mapped through CTM times Tlm, shifted up by
			// TextRise.
			PdfMatrix transform = new PdfMatrix(gs.CTM);
			transform.Multiply(gs.Tlm);
			transform.Translate(0, gs.TextRise);
			PdfPoint[] corners = null;
			for (int i = 0; i < glyphs.Count; i++)
			{

				corners = glyphs[i].GlyphCorners;
				// Character spacing is given in unscaled text units, so it is converted to glyph
				// units; for example, Tc 0.6 at size 12 adds 50.
				width = fm.GetWidth(glyphs[i].CharCode) + (gs.CharacterSpacing * 1000 / gs.FontSize);

				// Word spacing applies only to code 32 when it decodes to a single space; a code
				// 32 with other text gets none.
				if (glyphs[i].CharCode == 32)
				{
					if (glyphs[i].Text == " ")
					{
						width += (gs.WordSpacing * 1000 / gs.FontSize);
					}
				}
				// The start is the running advance minus any TJ offset stored in the first corner.
				widths[i * 2] = x - corners[0].X;
				widths[i * 2 + 1] = width;

				// Example: at size 10 with HorizontalScaling 1, a 500-unit glyph starting at 1000
				// spans x 10 to 15 and is 7.5 high with the default ascent. Corners run
				// bottom-left, bottom-right, top-right, top-left.
				corners[0].X = (x - corners[0].X) * scale * gs.HorizontalScaling;
				corners[0].Y = 0;

				corners[1].X = corners[0].X + width * scale * gs.HorizontalScaling;
				corners[1].Y = 0;

				corners[2].X = corners[1].X;
				corners[2].Y = ascent * scale;

				corners[3].X = corners[0].X;
				corners[3].Y = ascent * scale;

				x += width;
				transform.TransformPoints(corners);
			}
			// Tlm moves to the end of the last glyph, which is its start plus its width; an empty
			// fragment leaves Tlm unchanged.
			double delta = 0;
			if (glyphs.Count > 0)
			{
				delta = widths[widths.Length - 2] + widths[widths.Length - 1];
			}
			gs.Tlm.Translate(delta * scale * gs.HorizontalScaling, 0);
			// Filtering runs after Tlm advances, so glyphs that are dropped still count toward the
			// text position.
			if (op != null && op.ExtractionBounds != null)
			{
				widths = FilterGlyphsByArea(glyphs, op.ExtractionBounds, op.IncludePartialMatches, widths);
			}

            StringBuilder sb = new StringBuilder();
            List<int> listspacelist = new List<int>();
            // A gap of more than 170 glyph units between a glyph's start and the previous glyph's
            // end adds a space, unless either glyph is already a space. Example: previous start 0
            // and width 500, next start 700, gap 200, so a space is added.
            for (int i = 0; i < widths.Length; i += 2)
			{
				if (i != 0)
				{
					if((widths[i] - (widths[i-2] + widths[i-1])) > 170)
                    {
                        if (glyphs[i/2].Text != " ") {
                            if (glyphs[((i-2)/2)].Text != " ")
                            {
                                sb.Append(" ");
								listspacelist.Add(i/2);
                            }
                        }
                    }
				}
				sb.Append(glyphs[i / 2].Text);
			}
			// Spaces are inserted after the text is built, and each earlier insertion shifts later
			// indexes by one, hence +j. For example, recorded indexes 3 and 7 insert at 3 and then
			// at 8.
			for (int j = 0; j < listspacelist.Count; j++)
			{
				InsertSpaceGlyph(glyphs,listspacelist[j]+j);
			}
			
			textFragment.Text = sb.ToString();
        }

		/// <summary>
		/// Adds a synthetic space glyph, marked by CharCode 0, so the glyph list matches the spaces
		/// added to Text. Its box spans from the previous glyph's right edge to the next glyph's
		/// left edge; at index 0 it spans from X 0 to the first glyph's left edge.
		/// </summary>
		private void InsertSpaceGlyph(PdfTextGlyphCollection glyphs, int index)
		{
            PdfTextGlyph glyph = new PdfTextGlyph();
            glyph.Text = " ";
            glyph.CharCode = 0;
            glyph.CharCodeLength = 1;
            glyph.GlyphCorners = new PdfPoint[] { new PdfPoint(), new PdfPoint(), new PdfPoint(), new PdfPoint() };
            if(index==0)
            {
                glyph.GlyphCorners[0].X = 0;
                glyph.GlyphCorners[0].Y = glyphs[0].GlyphCorners[0].Y;
                glyph.GlyphCorners[1].X = glyphs[0].GlyphCorners[0].X;
                glyph.GlyphCorners[1].Y = glyphs[0].GlyphCorners[0].Y;
                glyph.GlyphCorners[2].X = glyphs[0].GlyphCorners[3].X;
                glyph.GlyphCorners[2].Y = glyphs[0].GlyphCorners[3].Y;
                glyph.GlyphCorners[3].X = 0;
                glyph.GlyphCorners[3].Y = glyphs[0].GlyphCorners[3].Y;
            }
            else
            {
                glyph.GlyphCorners[0].X = glyphs[index-1].GlyphCorners[1].X;
                glyph.GlyphCorners[0].Y = glyphs[index-1].GlyphCorners[1].Y;
                glyph.GlyphCorners[1].X = glyphs[index].GlyphCorners[0].X;
                glyph.GlyphCorners[1].Y = glyphs[index].GlyphCorners[0].Y;
                glyph.GlyphCorners[2].X = glyphs[index].GlyphCorners[3].X;
                glyph.GlyphCorners[2].Y = glyphs[index].GlyphCorners[3].Y;
                glyph.GlyphCorners[3].X = glyphs[index-1].GlyphCorners[2].X;
                glyph.GlyphCorners[3].Y = glyphs[index-1].GlyphCorners[2].Y;
            }
            glyphs.InsertGlyph(index, glyph);
        }

		/// <summary>
		/// Removes glyphs outside area and returns the width pairs of the kept glyphs, compacted. A
		/// glyph is kept when all four corners lie inside, or when any one does and partial matches
		/// are included.
		/// </summary>
		private double[] FilterGlyphsByArea(PdfTextGlyphCollection glyphs, PdfStandardRectangle area, bool includePartialMatches, double[] widths)
		{
            int i;
            int j;
            int count = 0;
            List<double> list = new List<double>(widths.Length);

            // Walking backwards lets RemoveGlyphAt run without shifting indexes not yet visited;
            // inserting each kept pair at the front keeps the pairs in glyph order.
            for (i = glyphs.Count - 1; i >= 0; i--)
            {
                count = 0;
                for (j = 0; j < glyphs[i].GlyphCorners.Length; j++)
                {
                    if (area.IsPointInRectangle(glyphs[i].GlyphCorners[j]))
                    {
                        count++;
                        if (includePartialMatches)
                        {
                            break;
                        }
                    }
                }
                if (count == 4 || (count > 0 && includePartialMatches))
                {
                    list.Insert(0, widths[i * 2]);
                    list.Insert(1, widths[i * 2 + 1]);
                }
                else
                {
                    glyphs.RemoveGlyphAt(i);
                }
            }
            widths = list.ToArray();
            // Only the starts are shifted, so the first kept glyph starts at 0 and the gaps
            // between kept glyphs stay the same. Example: starts 1000 and 1600 become 0 and 600.
            if (widths.Length != 0)
            {
                double deltaX = widths[0];
                for (i = 0; i < widths.Length; i += 2)
                {
                    widths[i] = widths[i] - deltaX;
                }
            }
            return widths;
        }
	}
}
