/*
 * Holds one run of decoded text: its glyphs, PostScript font name, font sizes, pen and brush, the
 * four corners of its frame and the font dictionary it was drawn with. Assigning Glyphs rebuilds
 * Text from the glyph texts, so the two stay in step. GetSubFragment copies the font and paint
 * state into a new fragment over a glyph range, assigns the glyphs and then calls
 * UpdateFragmentCorners to take the frame from the first and last glyph. FriendlyFontName derives
 * a display name from the PostScript name, and GetEmbeddedFontData pulls the raw font program out
 * of the font dictionary. PdfTextFragmentCollection exposes a list of fragments without letting
 * callers change it.
 */
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents text fragment.
    /// </summary>
    public sealed class PdfTextFragment
    {
        #region Private members
        private string mText;
        private string mPSFontName;
		private double mFontSize;
		/// <summary>
		/// Reset to mFontSize whenever FontSize is set, so a later TransformedFontSize assignment
		/// is the only way to make the two differ.
		/// </summary>
		private double mScaledFontSize;
        /// <summary>
        /// Index 0 and 3 come from the first glyph and 1 and 2 from the last glyph; see
        /// UpdateFragmentCorners.
        /// </summary>
        private PdfPoint[] mTextFragmentCorners;
        private PdfTextGlyphCollection mGlyphs;
        private PdfPen mPen;
        private PdfBrush mBrush;
        /// <summary>
        /// Read by GetEmbeddedFontData; GetSubFragment hands the same dictionary instance to every
        /// sub-fragment.
        /// </summary>
        private PdfCosDictionary mTextFont;

        #endregion

        internal PdfTextFragment()
        {
            // Four default points exist from the start, so UpdateFragmentCorners can write into
            // indices 0 to 3 without allocating.
            mTextFragmentCorners = new PdfPoint[4]
                {
                    new PdfPoint(), new PdfPoint(), new PdfPoint(), new PdfPoint()
                };           
        }
        #region Public methods

        /// <summary>
        /// Gets text value.
        /// </summary>
        public string Text
        {
            get { return mText; }
            internal set
            {
                mText = value;
            }
        }

        public string PostScriptFontName
        {
            get { return mPSFontName; }
            internal set
            {
                mPSFontName = value;             
            }
        }

        /// <summary>
        /// Builds a display name by normalising Oblique to Italic, stripping one style suffix per
        /// kind, then appending slash markers. Example: "Helvetica-BoldOblique" becomes
        /// "Helvetica-BoldItalic", loses the 11-character "-BoldItalic" tail and ends as
        /// "Helvetica/Bold/Italic". Each suffix test runs once, in the order BoldItalic, Bold,
        /// SemiBold, Italic.
        /// </summary>
        public string FriendlyFontName
        {
            get 
            {
                var result = mPSFontName;
                var bold = false;
                var italic = false;
                var demi = false;

                if (result.IndexOf("-BoldOblique") != -1)
                {
                    result = result.Replace("-BoldOblique", "-BoldItalic");
                }

                if (result.IndexOf("-Oblique") != -1)
                {
                    result = result.Replace("-Oblique", "-Italic");
                }

                if (result.EndsWith("-BoldItalic"))
                {
                    bold = true;
                    italic = true;
                    result = result.Remove(result.Length - 11, 11);
                }
                if (result.EndsWith("-Bold"))
                {
                    bold = true;
                    result = result.Remove(result.Length - 5, 5);
                }
                if (result.EndsWith("-SemiBold"))
                {
                    demi = true;
                    result = result.Remove(result.Length - 9, 9);
                }
                if (result.EndsWith("-Italic"))
                {
                    italic = true;
                    result = result.Remove(result.Length - 7, 7);
                }
                // MT and PS tails are stripped only after the style suffixes, so "ArialMT-Bold"
                // first loses "-Bold" and then "MT", giving "Arial/Bold".
                if (result.EndsWith("MT"))
                {
                    result = result.Remove(result.Length - 2, 2);
                }
                if (result.EndsWith("PS"))
                {
                    result = result.Remove(result.Length - 2, 2);
                }
                // Removes only the first "MT-" found inside the name.
                var mtIndex = result.IndexOf("MT-");
                if (mtIndex != -1)
                {
                    result = result.Remove(mtIndex, 3);
                }

                // Markers are appended in the fixed order Bold, SemiBold, Italic.
                if (bold)
                {
                    result += "/Bold";
                }
                if (demi)
                {
                    result += "/SemiBold";
                }
                if (italic)
                {
                    result += "/Italic";
                }
               
                return result;
            }            
        }
		/// <summary>
		/// Gets the size of the fragment's font.
		/// </summary>
		public double FontSize
		{
			get { return mFontSize; }
			internal set
			{
				// Setting FontSize also overwrites the transformed size, so TransformedFontSize
				// must be assigned after FontSize, as GetSubFragment does.
				mFontSize = value;
				mScaledFontSize = mFontSize;
			}
		}

		/// <summary>
		/// Gets the scaled size of the fragment's font.
		/// </summary>
		public double TransformedFontSize
		{
			get { return mScaledFontSize; }
			internal set
			{
				mScaledFontSize = value;
			}
		}
        /// <summary>
        /// Gets the fragment text frame.
        /// </summary>
        public PdfPoint[] FragmentCorners
        {
            get { return mTextFragmentCorners; }
			internal set
			{
				mTextFragmentCorners = value;
			}
        }

        /// <summary>
        /// Gets the collection of text fragment glyphs.
        /// </summary>
        public PdfTextGlyphCollection Glyphs
        {
            get { return mGlyphs; }
            internal set
            {
                // Text is overwritten with the concatenated glyph texts; a glyph whose Text is
                // null adds nothing. Corners are not recomputed here, so callers follow with
                // UpdateFragmentCorners.
                mGlyphs = value;
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < mGlyphs.Count; ++i)
                        sb.Append(mGlyphs[i].Text);
                    mText = sb.ToString();
                }
            }
        }

        /// <summary>
        /// Gets the fragment text stroke color.
        /// </summary>
        public PdfPen Pen
        {
            get { return mPen; }
			internal set { mPen = value; }
        }

		/// <summary>
		/// Gets the fragment text fill color.
		/// </summary>
		public PdfBrush Brush
        {
            get { return mBrush; }
			internal set { mBrush = value; }
        }

		internal PdfCosDictionary FontDictionary
        {
            get { return mTextFont; }
            set { mTextFont = value; }
        }

        public override string ToString()
        {
            return mText;
        }

        /// <summary>
        /// Gets font program data if embedded.
        /// </summary>
        /// <returns>Font program data.</returns>
        public byte[] GetEmbeddedFontData()
        {
            byte[] result = null;
            var fontDict = mTextFont;
            // For a composite font the descriptor sits on the first descendant font, so the search
            // moves to DescendantFonts[0] when that array is non-empty; if that element is not a
            // dictionary, fontDict becomes null and the method returns null.
            var fonts = fontDict[PdfNames.DescendantFonts] as PdfCosArray;
            if (fonts != null)
            {
                if (fonts.Length > 0)
                {
                    fontDict = fonts[0] as PdfCosDictionary;
                }
            }            

            if (fontDict != null)
            {
                var fontDescriptor = fontDict[PdfNames.FontDescriptor] as PdfCosDictionary;
                if(fontDescriptor != null)
                {
                    // FontFile, FontFile2 and FontFile3 are tried in turn and the first stream
                    // found is used; with none present the result stays null.
                    var fontFile = fontDescriptor[PdfNames.FontFile] as PdfCosStream;
                    if(fontFile == null)
                    {
                        fontFile = fontDescriptor[PdfNames.FontFile2] as PdfCosStream;
                        if (fontFile == null)
                        {
                            fontFile = fontDescriptor[PdfNames.FontFile3] as PdfCosStream;
                        }
                    }

                    if(fontFile != null)
                    {
                        // The decoded stream is read into an array sized to its length and then
                        // rewound, so the next reader of the same stream starts at position 0.
                        var fontProgramm = fontFile.DecodedStream;
                        result = new byte[fontProgramm.Length];
                        fontProgramm.Read(result, 0, result.Length);
                        fontProgramm.Position = 0;
                    }
                }
            }

            return result;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Clamps the range to the glyph list: a negative start becomes 0 and a count that runs
        /// past the end is cut. Example with 10 glyphs: (8, 5) gives count 2 and copies glyphs 8
        /// and 9. When the clamped range covers every glyph, the fragment itself is returned rather
        /// than a copy.
        /// </summary>
        internal PdfTextFragment GetSubFragment(int startIndex, int count)
        {
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            if ((startIndex + count) > mGlyphs.Count)
            {
                count = mGlyphs.Count - startIndex;
            }
            if (startIndex == 0)
            {
                if (count == mGlyphs.Count)
                {
                    return this;
                }
            }
            var textFragment = new PdfTextFragment();            
			// Glyph objects, pen, brush and font dictionary are shared by reference with this
			// fragment, not duplicated.
			textFragment.PostScriptFontName = mPSFontName;
			textFragment.FontSize = mFontSize;
			textFragment.TransformedFontSize = mScaledFontSize;
			textFragment.FontDictionary = mTextFont;
			textFragment.Pen = mPen;
			textFragment.Brush = mBrush;
            var glyphList = new List<PdfTextGlyph>();
            for (var i = startIndex; i < startIndex + count; ++i)
                glyphList.Add(mGlyphs[i]);
            textFragment.Glyphs = new PdfTextGlyphCollection(glyphList);
            // The new fragment starts with default corners, so its frame must be derived from its
            // own glyphs here.
            textFragment.UpdateFragmentCorners();
            return textFragment;
        }

        /// <summary>
        /// The frame takes corners 0 and 3 from the first glyph and corners 1 and 2 from the last
        /// glyph. Points are written into the existing array, so an array obtained earlier from
        /// FragmentCorners sees the new values. With no glyphs all four corners become (0, 0).
        /// </summary>
        internal void UpdateFragmentCorners()
        {
            if (mGlyphs.Count > 0)
            {
                mTextFragmentCorners[0] = mGlyphs[0].GlyphCorners[0];                
                mTextFragmentCorners[1] = mGlyphs[mGlyphs.Count - 1].GlyphCorners[1];
                mTextFragmentCorners[2] = mGlyphs[mGlyphs.Count - 1].GlyphCorners[2];
                mTextFragmentCorners[3] = mGlyphs[0].GlyphCorners[3];
            }
            else
            {
                mTextFragmentCorners[0] = new PdfPoint(0, 0);
                mTextFragmentCorners[1] = new PdfPoint(0, 0);
                mTextFragmentCorners[2] = new PdfPoint(0, 0);                
                mTextFragmentCorners[3] = new PdfPoint(0, 0);
            }
        }
        #endregion
    }

    /// <summary>
    /// Represents a collection of text fragments.
    /// </summary>
    public sealed class PdfTextFragmentCollection : System.Collections.ObjectModel.ReadOnlyCollection<PdfTextFragment>
    {
        /// <summary>
        /// ReadOnlyCollection wraps the given list without copying it, so later changes to that
        /// list show through.
        /// </summary>
        internal PdfTextFragmentCollection(System.Collections.Generic.IList<PdfTextFragment> fragments)
            : base(fragments)
        {
        }
    }
}
