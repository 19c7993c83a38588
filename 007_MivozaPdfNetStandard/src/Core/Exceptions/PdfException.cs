using System;

namespace Mivoza.Pdf.Core.Exceptions
{
    /// <summary>
    /// Base class of the exceptions thrown by the library.
    /// </summary>
    public class PdfException : Exception
    {
        /// <summary>
        /// Creates a new PdfException with the given message.
        /// </summary>
        /// <param name="message">Error message.</param>
        public PdfException(string message) : base(message)
        {
        }

        /// <summary>
        /// Creates a new PdfException with the given message and the exception that caused it.
        /// </summary>
        /// <param name="message">Error message.</param>
        /// <param name="innerException">The cause.</param>
        public PdfException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// This exception is thrown when PDF data (file structure, objects, encoded streams) is invalid.
    /// </summary>
    public class PdfInvalidDataException : PdfException
    {
        /// <summary>
        /// Creates a new PdfInvalidDataException with the given message.
        /// </summary>
        /// <param name="message">Error message.</param>
        public PdfInvalidDataException(string message) : base(message)
        {
        }

        /// <summary>
        /// Creates a new PdfInvalidDataException with the given message and the exception that caused it.
        /// </summary>
        /// <param name="message">Error message.</param>
        /// <param name="innerException">The cause.</param>
        public PdfInvalidDataException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// This exception is thrown when a page content stream cannot be parsed.
    /// </summary>
    public class PdfInvalidPageContentException : PdfException
    {
        /// <summary>
        /// Creates a new PdfInvalidPageContentException with the given message.
        /// </summary>
        /// <param name="message">Error message.</param>
        public PdfInvalidPageContentException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// This exception is thrown when the data is valid PDF but uses a feature the library does not support.
    /// </summary>
    public class PdfUnsupportedDataException : PdfException
    {
        /// <summary>
        /// Creates a new PdfUnsupportedDataException with the given message.
        /// </summary>
        /// <param name="message">Error message.</param>
        public PdfUnsupportedDataException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// This exception is thrown when flow document content cannot be laid out in the available space.
    /// </summary>
    public class PdfInvalidFlowLayoutException : PdfException
    {
        /// <summary>
        /// Creates a new PdfInvalidFlowLayoutException with the given message.
        /// </summary>
        /// <param name="message">Error message.</param>
        public PdfInvalidFlowLayoutException(string message) : base(message)
        {
        }
    }
}
