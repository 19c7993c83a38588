using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Exceptions;

namespace Mivoza.Pdf.Standards
{
    /// <summary>
    /// Represents the PDF aggregate exception.
    /// </summary>
    public class PdfAAggregateException : PdfAException
    {
        private PdfAExceptionCollection mInnerExceptions;

        internal PdfAAggregateException(PdfAError errorCode, string message, List<PdfAException> innerExceptions)
            : base(errorCode, message)
        {
            // The caller must pass a non-null list and should stop changing it once the exception
            // is built.
            mInnerExceptions = new PdfAExceptionCollection(innerExceptions);
        }

        /// <summary>
        /// Gets inner exceptions.
        /// </summary>
        public PdfAExceptionCollection InnerExceptions
        {
            get
            {
                return mInnerExceptions;
            }
        }
    }




   
    /// <summary>
    /// Represents the PDF/A exception.
    /// </summary>
    public class PdfAException : PdfException
    {
        private PdfAError mErrorCode;

        /// <summary>
        /// Creates new instance of the PdfAException class.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="message">The error message.</param>
        public PdfAException(PdfAError errorCode, string message) : base(message)
        {
            mErrorCode = errorCode;
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        public PdfAError ErrorCode
        {
            // The code is fixed at construction and never changes afterwards.
            get { return mErrorCode; }
        }
    }

/// <summary>
/// Represents a read-only collection of PDF/A exceptions.
/// </summary>
    public class PdfAExceptionCollection : ReadOnlyCollection<PdfAException>
    {
        /// <summary>
        /// The base class wraps the list instead of copying it, so later changes to that list show
        /// through this collection, and a null list throws ArgumentNullException.
        /// </summary>
        internal PdfAExceptionCollection(List<PdfAException> innerExceptions) : base(innerExceptions)
        {
        }
    }
}
