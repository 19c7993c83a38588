using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.DigitalSignatures
{
    /// <summary>
    /// Digital signature of a PDF document: the signature dictionary (/V of a signature field).
    /// Signatures loaded from a file are instances of this class; new signatures are
    /// <see cref="PdfCmsDigitalSignature"/> or <see cref="PdfDocumentTimeStamp"/>.
    /// </summary>
    public class PdfDigitalSignature
    {
        // "[0 n n n]" is written over this placeholder once the file offsets are known
        private const string ByteRangePlaceholder = "[                                ]";

        private PdfCosDictionary signatureDictionary;
        private X509Certificate2 certificate;
        private int signatureSize;

        /// <summary>
        /// Initializes a new signature with an empty signature dictionary.
        /// </summary>
        protected PdfDigitalSignature()
        {
            PdfCosSignatureDictionary dictionary = new PdfCosSignatureDictionary(this);
            dictionary[PdfNames.Type] = PdfNames.Sig;
            dictionary["/Filter"] = new PdfCosName("/Adobe.PPKLite");
            dictionary["/ByteRange"] = new PdfCosRawString(ByteRangePlaceholder);
            this.signatureDictionary = dictionary;
        }

        /// <summary>
        /// Initializes a signature read from a document.
        /// </summary>
        internal PdfDigitalSignature(PdfCosDictionary signatureDictionary)
        {
            this.signatureDictionary = signatureDictionary;
            PdfCosString contents = signatureDictionary[PdfNames.Contents] as PdfCosString;
            if (contents != null)
            {
                this.certificate = ReadSignerCertificate(contents.BinaryValue);
            }
        }

        /// <summary>
        /// Gets or sets the certificate used to sign. For a loaded signature it is the first certificate
        /// in the signature's CMS data, or null.
        /// </summary>
        public X509Certificate2 Certificate
        {
            get { return this.certificate; }
            set { this.certificate = value; }
        }

        /// <summary>
        /// Gets or sets the reason for signing.
        /// </summary>
        public string Reason
        {
            get { return this.GetText("/Reason"); }
            set { this.SetText("/Reason", value); }
        }

        /// <summary>
        /// Gets or sets the place where the document was signed.
        /// </summary>
        public string Location
        {
            get { return this.GetText("/Location"); }
            set { this.SetText("/Location", value); }
        }

        /// <summary>
        /// Gets or sets how to contact the signer.
        /// </summary>
        public string ContactInfo
        {
            get { return this.GetText("/ContactInfo"); }
            set { this.SetText("/ContactInfo", value); }
        }

        /// <summary>
        /// Gets the signature dictionary.
        /// </summary>
        internal PdfCosDictionary SignatureDictionary
        {
            get { return this.signatureDictionary; }
        }

        /// <summary>
        /// Gets the number of bytes reserved in /Contents for the signature.
        /// </summary>
        internal int SignatureSize
        {
            get { return this.signatureSize; }
        }

        /// <summary>
        /// Gets the file offset of /Contents (its '&lt;'), known once the dictionary is written; 0 otherwise.
        /// </summary>
        internal long ContentsOffset
        {
            get
            {
                PdfCosSignatureDictionary written = this.signatureDictionary as PdfCosSignatureDictionary;
                return written == null ? 0 : written.ContentsOffset;
            }
        }

        /// <summary>
        /// Gets the file offset just after the /Contents value.
        /// </summary>
        internal long ContentsEndOffset
        {
            get
            {
                PdfCosSignatureDictionary written = this.signatureDictionary as PdfCosSignatureDictionary;
                return written == null ? 0 : written.ContentsEndOffset;
            }
        }

        /// <summary>
        /// Gets the file offset of the /ByteRange placeholder.
        /// </summary>
        internal long ByteRangeOffset
        {
            get
            {
                PdfCosSignatureDictionary written = this.signatureDictionary as PdfCosSignatureDictionary;
                return written == null ? 0 : written.ByteRangeOffset;
            }
        }

        /// <summary>
        /// Gets the number of bytes to reserve in /Contents (used when the dictionary is written).
        /// </summary>
        internal int GetSignatureSize()
        {
            return this.signatureSize;
        }

        /// <summary>
        /// Fills the dictionary entries known before the document is written: signing time and signer name.
        /// </summary>
        internal virtual void PrepareDictionary()
        {
            this.signatureDictionary[PdfNames.M] = new PdfCosString(ProjectTable.FormatPdfDate(DateTime.Now));
            if (this.certificate != null && this.signatureDictionary["/Name"] == null)
            {
                string name = this.certificate.GetNameInfo(X509NameType.SimpleName, false);
                if (!string.IsNullOrEmpty(name))
                {
                    this.signatureDictionary["/Name"] = new PdfCosString(name);
                }
            }
        }

        /// <summary>
        /// Reserves the space for the signature in /Contents.
        /// </summary>
        internal void ReserveSignatureSpace()
        {
            this.signatureSize = this.EstimateSignatureSize();
        }

        /// <summary>
        /// Returns the number of bytes the signature may need.
        /// </summary>
        internal virtual int EstimateSignatureSize()
        {
            return 8192;
        }

        /// <summary>
        /// Computes the signature of the signed byte ranges; null when this signature cannot sign.
        /// </summary>
        internal virtual byte[] Sign(ClientTree signedData)
        {
            return null;
        }

        /// <summary>
        /// Makes this a certification signature (DocMDP) allowing the given changes.
        /// </summary>
        internal void AddDocMdpReference(PdfDigitalSignatureAllowedChanges allowedChanges)
        {
            PdfCosDictionary transformParams = new PdfCosDictionary();
            transformParams[PdfNames.Type] = new PdfCosName("/TransformParams");
            transformParams["/P"] = new PdfCosNumber((int)allowedChanges);
            transformParams["/V"] = new PdfCosName("/1.2");

            PdfCosDictionary reference = new PdfCosDictionary();
            reference[PdfNames.Type] = new PdfCosName("/SigRef");
            reference["/TransformMethod"] = new PdfCosName("/DocMDP");
            reference["/TransformParams"] = transformParams;

            PdfCosArray references = new PdfCosArray();
            references.Add(reference);
            this.signatureDictionary["/Reference"] = references;
        }

        private string GetText(string key)
        {
            PdfCosString text = this.signatureDictionary[key] as PdfCosString;
            return text == null ? null : text.Value;
        }

        private void SetText(string key, string value)
        {
            this.signatureDictionary[key] = value == null ? null : new PdfCosString(value);
        }

        /// <summary>
        /// Reads the first certificate of a CMS SignedData structure.
        /// </summary>
        private static X509Certificate2 ReadSignerCertificate(byte[] cms)
        {
            if (cms == null || cms.Length == 0)
            {
                return null;
            }
            try
            {
                // ContentInfo { contentType, [0] { SignedData { version, digestAlgorithms, encapContentInfo, [0] certificates, ... } } }
                List<ClientEditor> contentInfo = ReferenceToken.ReadElements(cms, 4);
                ClientEditor signedData = contentInfo[0].Children[1].Children[0];
                foreach (ClientEditor item in signedData.Children)
                {
                    if (item.Tag == 0xA0)
                    {
                        List<ClientEditor> certificates = ReferenceToken.ReadElements(item.Content, 1);
                        return certificates.Count > 0 ? new X509Certificate2(certificates[0].Encoded) : null;
                    }
                }
            }
            catch (Exception)
            {
                // not a CMS signature the library can read (e.g. adbe.x509.rsa_sha1): no certificate
            }
            return null;
        }
    }
}
