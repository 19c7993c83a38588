using System.Collections.Generic;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// PdfTextExtractionOptions class defines specified parameters for text extraction.
    /// </summary>
    public class PdfTextExtractionOptions
    {
        #region Private members
        private PdfVisualRectangle mVisualExtractionBounds;
        private PdfStandardRectangle mExtractionBounds;
        private bool mIncludePartialMatches;
        #endregion

        /// <summary>
        /// Create new instance with default values.
        /// </summary>
        public PdfTextExtractionOptions()
        {
            // Partial matches are included by default; the bounds are left at their field
            // defaults.
            mIncludePartialMatches = true;
        }

        /// <summary>
        /// Create new instance with specified parameters, all other parameters has default values.
        /// </summary>
        /// <param name="visualExtractionBounds">Specifies a visual bounds within which text should be extracted.</param>
        public PdfTextExtractionOptions(PdfVisualRectangle visualExtractionBounds)
            : this()
        {
            // Chained to the default constructor so IncludePartialMatches stays true.
            mVisualExtractionBounds = visualExtractionBounds;
        }

        /// <summary>
        /// Gets or sets visual extraction bounds, the bounds within which text should be performed.
        /// </summary>
        public PdfVisualRectangle VisualExtractionBounds
        {
            get { return mVisualExtractionBounds; }
            set { mVisualExtractionBounds = value; }
        }

        /// <summary>
        /// Neither constructor sets this; it is kept apart from VisualExtractionBounds.
        /// </summary>
        internal PdfStandardRectangle ExtractionBounds
        {
            get { return mExtractionBounds; }
            set { mExtractionBounds = value; }
        }

        /// <summary>
        /// Specifies whether text search results should contain results which are only partially in bounds.
        /// </summary>
        public bool IncludePartialMatches
        {
            get { return mIncludePartialMatches; }
            set { mIncludePartialMatches = value; }
        }
    }

    /// <summary>
    /// PdfTextSearchResult class represent text search result.
    /// </summary>
    public class PdfTextSearchResult
    {
        #region Private members
        private string mMatchingText;
        private PdfTextFragmentCollection mMatchingTextFragments;
        #endregion

        /// <summary>
        /// TextFragments is left unset here and must be assigned internally before VisualBounds is
        /// read.
        /// </summary>
        internal PdfTextSearchResult(string text)
        {
            mMatchingText = text;
        }

        /// <summary>
        /// Gets text result.
        /// </summary>
        public string Text
        {
            get { return mMatchingText; }
        }

        /// <summary>
        /// List of matching text fragments.
        /// </summary>
        public PdfTextFragmentCollection TextFragments
        {
            get { return mMatchingTextFragments; }
            internal set { mMatchingTextFragments = value; }
        }

        /// <summary>
        /// Gets visual bounds of the search result.
        /// </summary>
        public PdfVisualRectangle VisualBounds
        {
            get
            {
                // Needs at least one fragment: a null or empty TextFragments throws here. Corners
                // 0 and 3 come from the first fragment and 1 and 2 from the last, so with one
                // fragment all four are its own.
                var firstFragCorners = mMatchingTextFragments[0].FragmentCorners;
                var lastFragCorners = mMatchingTextFragments[mMatchingTextFragments.Count - 1].FragmentCorners;
                // Min and max over the four corners give an axis-aligned box around them, even if
                // the corners are not axis-aligned. E.g. corners (10,20), (50,20), (50,30),
                // (10,30) give x 10, y 20, width 40, height 10.
                double xMin = System.Math.Min(System.Math.Min(firstFragCorners[0].X, lastFragCorners[1].X), System.Math.Min(lastFragCorners[2].X, firstFragCorners[3].X));
                double yMin = System.Math.Min(System.Math.Min(firstFragCorners[0].Y, lastFragCorners[1].Y), System.Math.Min(lastFragCorners[2].Y, firstFragCorners[3].Y));
                double xMax = System.Math.Max(System.Math.Max(firstFragCorners[0].X, lastFragCorners[1].X), System.Math.Max(lastFragCorners[2].X, firstFragCorners[3].X));
                double yMax = System.Math.Max(System.Math.Max(firstFragCorners[0].Y, lastFragCorners[1].Y), System.Math.Max(lastFragCorners[2].Y, firstFragCorners[3].Y));
                // Width and height are max minus min, so they are never negative.
                return new PdfVisualRectangle(xMin, yMin, xMax - xMin, yMax - yMin);
            }
        }

        public override string ToString()
        {
            return mMatchingText;
        }
    }

    /// <summary>
    /// Represents a collection of PdfTextSearchResult objects.
    /// </summary>
    public sealed class PdfTextSearchResultCollection : System.Collections.ObjectModel.ReadOnlyCollection<PdfTextSearchResult>
    {
        internal PdfTextSearchResultCollection(IList<PdfTextSearchResult> results)
            : base(results)
        {
        }
    }
}
