using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Core.Security
{
	/// <summary>
	/// Base class for the security handlers that define the encryption of a PDF document.
	/// </summary>
	public abstract class PdfSecurityHandler
	{
		#region fields

		/// <summary>
		/// First part of the document file identifier, used to compute the encryption keys.
		/// </summary>
		protected byte[] documentID;

		// stream data collected between OrderPartition and AllocateClient
		private MemoryStream pendingData;
		private int pendingNumber;
		private int pendingGeneration;

		#endregion

		#region constructors

		/// <summary>
		/// Initializes instance of PdfSecurityHandler class.
		/// </summary>
		protected PdfSecurityHandler()
		{
		}

		#endregion

		#region properties

		/// <summary>
		/// Gets or sets the document file identifier.
		/// </summary>
		internal byte[] DocumentID
		{
			get { return documentID; }
			set { documentID = value; }
		}

		/// <summary>
		/// Gets or sets the document file identifier (name used by the document save code).
		/// </summary>
		internal byte[] FileID
		{
			get { return documentID; }
			set { documentID = value; }
		}

		#endregion

		#region methods

		/// <summary>
		/// Prepares the encryption keys before the document is written.
		/// </summary>
		internal abstract void Initialize();

		/// <summary>
		/// Encrypts the data of a string or stream that belongs to the given object.
		/// </summary>
		internal abstract byte[] Encrypt(byte[] bytes, int number, int generation);

		/// <summary>
		/// Decrypts the data of a string or stream that belongs to the given object.
		/// </summary>
		internal abstract byte[] Decrypt(byte[] bytes, int number, int generation);

		/// <summary>
		/// Builds the /Encrypt dictionary written in the file trailer.
		/// </summary>
		internal abstract PdfCosDictionaryContainer GetEncryptionDictionary();

		/// <summary>
		/// Prepares the encryption keys (called by the document before writing).
		/// </summary>
		internal void PrepareEncryption()
		{
			Initialize();
		}

		/// <summary>
		/// Gets the /Encrypt dictionary for the file trailer.
		/// </summary>
		internal PdfCosDictionaryContainer CreateEncryptDictionary()
		{
			return GetEncryptionDictionary();
		}

		/// <summary>
		/// Encrypts string data while the document is written.
		/// </summary>
		internal byte[] EncryptObjectData(byte[] bytes, int number, int generation)
		{
			if (bytes == null)
			{
				return null;
			}
			return Encrypt(bytes, number, generation);
		}

		/// <summary>
		/// Encrypts stream data while the document is written. The data is read from the current position.
		/// </summary>
		internal virtual Stream EncryptObjectData(Stream stream, int number, int generation)
		{
			if (stream == null)
			{
				return null;
			}
			return ToBlockStream(Encrypt(ReadToEnd(stream), number, generation));
		}

		/// <summary>
		/// Decrypts string data read from a document.
		/// </summary>
		internal byte[] DecryptObjectData(byte[] bytes, int number, int generation)
		{
			if (bytes == null)
			{
				return null;
			}
			return Decrypt(bytes, number, generation);
		}

		/// <summary>
		/// Decrypts stream data read from a document. The data is read from the current position.
		/// </summary>
		internal virtual Stream DecryptObjectData(Stream stream, int number, int generation)
		{
			if (stream == null)
			{
				return null;
			}
			return ToBlockStream(Decrypt(ReadToEnd(stream), number, generation));
		}

		/// <summary>
		/// Begins the encryption of stream data written in pieces (AddPackage) for the given object.
		/// </summary>
		internal virtual void BeginEncryptedStream(int number, int generation)
		{
			pendingData = new MemoryStream();
			pendingNumber = number;
			pendingGeneration = generation;
		}

		/// <summary>
		/// Adds a piece of the stream data begun with OrderPartition. The encrypted data is written to output
		/// by AllocateClient, since the encryption of the whole stream depends on all of it.
		/// </summary>
		internal virtual void WriteEncryptedStreamPart(byte[] buffer, int offset, int count, Stream output)
		{
			if (pendingData == null)
			{
				throw new InvalidOperationException("OrderPartition must be called before AddPackage.");
			}
			pendingData.Write(buffer, offset, count);
		}

		/// <summary>
		/// Ends the stream data begun with OrderPartition: writes its encryption to output.
		/// </summary>
		internal virtual void EndEncryptedStream(Stream output)
		{
			if (pendingData == null)
			{
				throw new InvalidOperationException("OrderPartition must be called before AllocateClient.");
			}
			byte[] encrypted = Encrypt(pendingData.ToArray(), pendingNumber, pendingGeneration);
			pendingData = null;
			if (encrypted != null)
			{
				output.Write(encrypted, 0, encrypted.Length);
			}
		}

		/// <summary>
		/// Encrypts the data of input, from its current position, and writes it to output.
		/// </summary>
		internal virtual void EncryptStream(Stream input, Stream output, int number, int generation)
		{
			byte[] encrypted = Encrypt(ReadToEnd(input), number, generation);
			if (encrypted != null)
			{
				output.Write(encrypted, 0, encrypted.Length);
			}
		}

		private static byte[] ReadToEnd(Stream stream)
		{
			MemoryStream buffer = new MemoryStream();
			stream.CopyTo(buffer);
			return buffer.ToArray();
		}

		private static PdfBlockStream ToBlockStream(byte[] data)
		{
			PdfBlockStream result = new PdfBlockStream();
			if (data != null && data.Length > 0)
			{
				result.Write(data, 0, data.Length);
			}
			result.Position = 0;
			return result;
		}

		#endregion
	}
}
