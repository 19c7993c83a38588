using System;

namespace Mivoza.Pdf.Core.Exceptions
{
	/// <summary>
	/// This exception is thrown when the encryption of a PDF file is unknown or damaged.
	/// </summary>
	public class PdfEncryptionException : PdfException
	{
		/// <summary>
		/// Creates a new PdfEncryptionException with the given message.
		/// </summary>
		/// <param name="message">Error message.</param>
		public PdfEncryptionException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// This exception is thrown when an encrypted PDF file is opened with a wrong password.
	/// </summary>
	public class PdfInvalidPasswordException : PdfException
	{
		/// <summary>
		/// Creates a new PdfInvalidPasswordException with the given message.
		/// </summary>
		/// <param name="message">Error message.</param>
		public PdfInvalidPasswordException(string message) : base(message)
		{
		}
	}
}
