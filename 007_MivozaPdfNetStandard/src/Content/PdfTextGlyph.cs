/*
 * Models one decoded glyph: the character code read from the string bytes, how many bytes that
 * code used, the Unicode text it maps to and its four frame corners. Width and Height are
 * Euclidean distances from corner 0 to corners 1 and 3, so they stay correct when the frame is
 * rotated. PdfTextGlyphCollection is read-only to outside callers, while internal code can insert
 * and remove glyphs in the wrapped list.
 */
using Mivoza.Pdf.Graphics;
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents a text glyph.
    /// </summary>
    public sealed class PdfTextGlyph
    {
        #region Private members
        private int mCharCode;
        /// <summary>
        /// Number of source bytes behind CharCode; it defaults to 1, and DriveService sets 2 for
        /// two-byte codes.
        /// </summary>
        private int mCharCodeLength;
        private string mText;
        private PdfPoint[] mGlyphCorners;
        #endregion

        internal PdfTextGlyph()
        {
            // Four default points let Width and Height index the corners before any frame is
            // assigned.
            mGlyphCorners = new PdfPoint[4]  { new PdfPoint(), new PdfPoint(), new PdfPoint(), new PdfPoint()};

            mCharCodeLength = 1;
        }

        #region Public members
        internal int CharCode
        {
            get { return mCharCode; }
            set { mCharCode = value; }
        }

        internal int CharCodeLength
        {
            get { return mCharCodeLength; }
            set { mCharCodeLength = value; }
        }
        /// <summary>
        /// Gets glyph text.
        /// </summary>
        public string Text
        {
            get { return mText; }
            internal set { mText = value; }
        }

        /// <summary>
        /// Gets glyph frame.
        /// </summary>
        public PdfPoint[] GlyphCorners
        {
            get { return mGlyphCorners; }
            internal set { mGlyphCorners = value; }
        }

        /// <summary>
        /// Gets glyph width.
        /// </summary>
        public double Width
        {
            // Example: corner 0 at (0, 0) and corner 1 at (3, 4) give a width of 5.
            get { return Math.Sqrt((mGlyphCorners[0].X - mGlyphCorners[1].X) * (mGlyphCorners[0].X - mGlyphCorners[1].X) + (mGlyphCorners[0].Y - mGlyphCorners[1].Y) * (mGlyphCorners[0].Y - mGlyphCorners[1].Y)); }
        }

        /// <summary>
        /// Gets glyph height.
        /// </summary>
        public double Height
        {
            get { return Math.Sqrt((mGlyphCorners[0].X - mGlyphCorners[3].X) * (mGlyphCorners[0].X - mGlyphCorners[3].X) + (mGlyphCorners[0].Y - mGlyphCorners[3].Y) * (mGlyphCorners[0].Y - mGlyphCorners[3].Y)); }
        }

        public override string ToString()
        {
            return mText;
        }
        #endregion
    }

    /// <summary>
    /// Represents a collection of text glyphs.
    /// </summary>
    public sealed class PdfTextGlyphCollection : System.Collections.ObjectModel.ReadOnlyCollection<PdfTextGlyph>
    {
        internal PdfTextGlyphCollection(System.Collections.Generic.IList<PdfTextGlyph> glyphs)
            : base(glyphs)
        {
        }

        /// <summary>
        /// Items is the wrapped list, so the collection changes in place; the list must be
        /// growable, such as the List built in GetSubFragment.
        /// </summary>
        internal void InsertGlyph(int index, PdfTextGlyph item)
        {
            Items.Insert(index, item);
        }

        internal void RemoveGlyphAt(int index)
        {
            Items.RemoveAt(index);
        }
    }
}
