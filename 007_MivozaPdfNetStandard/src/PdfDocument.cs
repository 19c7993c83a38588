using System;
using System.IO;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.DigitalSignatures;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Implements logical structure of a PDF document which constists of several PDF elements.
	/// </summary>
	public abstract class PdfDocument
	{
		protected PdfFile pdfFile;
		protected byte[] id;
		protected PdfSecurityHandler securityHandler;
		protected PdfDocumentSecurityStore documentSecurityStore;

		/// <summary>
		/// Creates instance of the <see cref="PdfDocument"/> class.
		/// </summary>
		protected PdfDocument()
		{
			pdfFile = new PdfFile();
		}

		internal PdfFile PdfFile
		{
			get { return this.pdfFile; }
		}

		/// <summary>
		/// Gets document catalog dictionary of the current <see cref="PdfDocument"/> instance.
		/// </summary>
		public PdfCosDictionary CosDictionary
		{
			get { return this.pdfFile.Catalog; }
		}

		/// <summary>
		/// Gets document ID that allows to uniquely identify two PDF document or its versions.
		/// </summary>
		public byte[] ID
		{
			get { return this.id; }
		}

		/// <summary>
		/// Gets <see cref="PdfSecurityHandler"/> that defines security policy and encryption type for the current <see cref="PdfDocument"/> instance.
		/// </summary>
		public PdfSecurityHandler SecurityHandler
		{
			get { return this.securityHandler; }
		}

		/// <summary>
		/// Gets or sets a <see cref="PdfDocumentSecurityStore"/> that holds document wide certificates and other certificate validation information.
		/// </summary>
		public PdfDocumentSecurityStore DocumentSecurityStore
		{
			get { return this.documentSecurityStore; }
			set
			{
				this.documentSecurityStore = value;
				if (this.documentSecurityStore == null)
				{
					this.pdfFile.Catalog[PdfNames.DSS] = null;
				}
				else
				{
					this.pdfFile.Catalog[PdfNames.DSS] = this.documentSecurityStore.Dictionary;
				}
			}
		}

        /// <summary>
        /// Intializes <see cref="PdfDocument"/> instance by <see cref="Core.PdfFile"/> logical structure.
        /// </summary>
        protected virtual void InitDocument(PdfFile file)
		{
			Random random = new Random();
			id = new byte[16];
			for (int i = 0; i < id.Length; i++)
			{
				id[i] = (byte)random.Next(256);
			}
		}

		protected virtual void UpdateFileAttachments() { }

		/// <summary>
		/// Writes document as a byte stream into the specified <see cref="System.IO.Stream"/>.
		/// </summary>
		/// <param name="stream">The <see cref="System.IO.Stream"/> where document bytes should be written.</param>
		/// <exception cref="ArgumentNullException"><paramref name="stream"/> is null.</exception>
		public void Save(Stream stream)
		{
			this.Save(stream, null);
		}

		/// <summary>
		/// Writes document as a byte stream into the specified <see cref="System.IO.Stream"/>.
		/// </summary>
		/// <param name="stream">The <see cref="System.IO.Stream"/> where document bytes should be written.</param>
		/// <param name="securityHandler">Instance of <see cref="PdfStandardSecurityHandler"/> or  <see cref="PdfPublicKeySecurityHandler"/> that defines security policy and encryption type. Specify null to disable encryption.</param> 
		/// <exception cref="ArgumentNullException"><paramref name="stream"/> is null.</exception>
		public void Save(Stream stream, PdfSecurityHandler securityHandler)
		{
			this.Save(stream, securityHandler, false);
		}

		/// <summary>
		/// Writes document as a byte steam into the specified <see cref="System.IO.Stream"/>.
		/// </summary>
		/// <param name="stream">The <see cref="System.IO.Stream"/> where document bytes should be written.</param>
		/// <param name="enableObjectCompression">True to enable object compression, false to disable object compression.</param>
		/// <exception cref="ArgumentNullException">The specified <see cref="System.IO.Stream"/> is null.</exception>
		public void Save(Stream stream, bool enableObjectCompression)
		{
			Save(stream, null, enableObjectCompression);
		}

		/// <summary>
		/// Writes document as a byte steam into the specified <see cref="System.IO.Stream"/>.
		/// </summary>
		/// <param name="stream">The <see cref="System.IO.Stream"/> where document bytes should be written.</param>
		/// <param name="securityHandler">Instance of <see cref="PdfStandardSecurityHandler"/> or  <see cref="PdfPublicKeySecurityHandler"/> that defines security policy and encryption type. Specify null to disable encryption.</param> 
		/// <param name="enableObjectCompression">True to enable object compression, false to disable object compression.</param>
		/// <exception cref="ArgumentNullException"><paramref name="stream"/> is null.</exception>
		public virtual void Save(Stream stream, PdfSecurityHandler securityHandler, bool enableObjectCompression)
		{
			pdfFile.WriteFile(stream, id, securityHandler, enableObjectCompression);
		}
	}
}
