namespace Mivoza.Pdf.Annotations
{
    public class PdfRubberStampAnnotationName
    {
        #region Public Fields

        public const string Approved = "Approved";
        public const string AsIs = "AsIs";
        public const string Confidential = "Confidential";
        public const string Departmental = "Departmental";
        public const string Draft = "Draft";
        public const string Experimental = "Experimental";
        public const string Expired = "Expired";
        public const string Final = "Final";
        public const string ForComment = "ForComment";
        public const string ForPublicRelease = "ForPublicRelease";
        public const string NotApproved = "NotApproved";
        public const string NotForPublicRelease = "NotForPublicRelease";
        public const string Sold = "Sold";
        public const string TopSecret = "TopSecret";

        #endregion Public Fields

        #region Private Constructor

        /// <summary>
        /// Utility class. Contains stamp names.
        /// Default appearance of the rubber stamp annotation is defined by its Name property, which shall be one of the
        /// following names: Approved, AsIs, Confidential, Departmental, Draft, Experimental, Expired,
        /// Final, ForComment, ForPublicRelease, NotApproved, NotForPublicRelease, Sold, TopSecret.
        /// </summary>
        private PdfRubberStampAnnotationName()
        {
        }

        #endregion Private Constructor

        #region Internal Methods

        internal static bool IsStandardStampName(string stampName)
        {
            if (stampName != null && (
                stampName == Approved ||
                stampName == AsIs ||
                stampName == Confidential ||
                stampName == Departmental ||
                stampName == Draft ||
                stampName == Experimental ||
                stampName == Expired ||
                stampName == Final ||
                stampName == ForComment ||
                stampName == ForPublicRelease ||
                stampName == NotApproved ||
                stampName == NotForPublicRelease ||
                stampName == Sold ||
                stampName == TopSecret))
            {
                return true;
            }
            return false;
        }

        #endregion Internal Methods
    }
}
