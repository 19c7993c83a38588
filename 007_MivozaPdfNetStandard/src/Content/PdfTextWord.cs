/*
 * Holds one word's text and, once its fragments are assigned, derives the word's four corner
 * points from the first and last fragments; the collection type exposes a list of words read-only.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// PdfTextWord class represent text word.
    /// </summary>
    public class PdfTextWord
    {
        #region Private members
        private string mMatchingText;
        private PdfTextFragmentCollection mMatchingTextFragments;

        private PdfPoint[] mWordCorners;
        #endregion

        internal PdfTextWord(string text)
        {
            mMatchingText = text;
            mWordCorners = new PdfPoint[4];
        }

        /// <summary>
        /// Gets text word.
        /// </summary>
        public string Text
        {
            get { return mMatchingText; }
        }

        /// <summary>
        /// List of text fragments that contains the word.
        /// </summary>
        public PdfTextFragmentCollection TextFragments
        {
            get { return mMatchingTextFragments; }
            internal set 
            { 
                mMatchingTextFragments = value;

                // Corners 0 and 3 come from the first fragment and corners 1 and 2 from the last,
                // so the word spans the leading edge of its first fragment to the trailing edge of
                // its last; a single fragment supplies all four. At least one fragment is
                // required, since index 0 is read.
                mWordCorners[0] = new PdfPoint(mMatchingTextFragments[0].FragmentCorners[0]);
                mWordCorners[3] = new PdfPoint(mMatchingTextFragments[0].FragmentCorners[3]);
                mWordCorners[1] = new PdfPoint(mMatchingTextFragments[mMatchingTextFragments.Count - 1].FragmentCorners[1]);
                mWordCorners[2] = new PdfPoint(mMatchingTextFragments[mMatchingTextFragments.Count - 1].FragmentCorners[2]);
            }
        }

        /// <summary>
        /// Gets word bounds.
        /// </summary>
        public PdfPoint[] WordCorners
        {
            get
            {
                // The array itself is returned, so replacing an element changes this word's
                // corners.
                return mWordCorners;
            }
        }

        public override string ToString()
        {
            return mMatchingText;
        }
    }

    /// <summary>
    /// Represents a collection of PdfTextWord objects.
    /// </summary>
    public sealed class PdfTextWordCollection : System.Collections.ObjectModel.ReadOnlyCollection<PdfTextWord>
    {
        /// <summary>
        /// ReadOnlyCollection wraps the given list without copying, so later changes to that list
        /// show through.
        /// </summary>
        internal PdfTextWordCollection(IList<PdfTextWord> results)
            : base(results)
        {
        }
    }
}
