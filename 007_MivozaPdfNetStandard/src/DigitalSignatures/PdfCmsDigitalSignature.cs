using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.DigitalSignatures
{
    /// <summary>
    /// CMS (PKCS#7 detached) digital signature: /SubFilter /adbe.pkcs7.detached.
    /// </summary>
    public class PdfCmsDigitalSignature : PdfDigitalSignature
    {
        private PdfDigitalSignatureDigestAlgorithm signatureDigestAlgorithm = PdfDigitalSignatureDigestAlgorithm.Sha256;
        private PdfDigitalSignatureDigestAlgorithm timestampDigestAlgorithm = PdfDigitalSignatureDigestAlgorithm.Sha256;
        private PdfX509CertificateIncludeOption includeOption = PdfX509CertificateIncludeOption.ExcludeRoot;
        private byte[] signaturePolicyIdentifier;
        private List<byte[]> ocspInformation = new List<byte[]>();
        private List<byte[]> crlInformation = new List<byte[]>();

        /// <summary>
        /// Initializes a new instance of the PdfCmsDigitalSignature class (SHA-256 digests).
        /// </summary>
        public PdfCmsDigitalSignature()
            : base()
        {
            this.SignatureDictionary["/SubFilter"] = new PdfCosName("/adbe.pkcs7.detached");
        }

        /// <summary>
        /// Gets or sets the digest algorithm of the signature.
        /// </summary>
        public PdfDigitalSignatureDigestAlgorithm SignatureDigestAlgorithm
        {
            get { return this.signatureDigestAlgorithm; }
            set { this.signatureDigestAlgorithm = value; }
        }

        /// <summary>
        /// Gets or sets the digest algorithm of the signature time-stamp request.
        /// </summary>
        public PdfDigitalSignatureDigestAlgorithm TimestampDigestAlgorithm
        {
            get { return this.timestampDigestAlgorithm; }
            set { this.timestampDigestAlgorithm = value; }
        }

        /// <summary>
        /// Gets or sets which certificates of the signer's chain are embedded in the signature.
        /// </summary>
        public PdfX509CertificateIncludeOption IncludeOption
        {
            get { return this.includeOption; }
            set { this.includeOption = value; }
        }

        /// <summary>
        /// Gets or sets the DER encoded signature policy identifier (signed attribute id-aa-ets-sigPolicyId), or null.
        /// </summary>
        public byte[] SignaturePolicyIdentifier
        {
            get { return this.signaturePolicyIdentifier; }
            set { this.signaturePolicyIdentifier = value; }
        }

        /// <summary>
        /// Gets the DER encoded OCSP responses embedded in the signature (revocation information).
        /// </summary>
        public List<byte[]> OcspInformation
        {
            get { return this.ocspInformation; }
        }

        /// <summary>
        /// Gets the DER encoded CRLs embedded in the signature (revocation information).
        /// </summary>
        public List<byte[]> CrlInformation
        {
            get { return this.crlInformation; }
        }

        /// <summary>
        /// Gets or sets the method that computes the signature value; when null, the certificate's private key signs.
        /// </summary>
        public ComputeSignature OnComputeSignature { get; set; }

        /// <summary>
        /// Gets or sets the method that obtains a time-stamp for the signature value; when null, no time-stamp is added.
        /// </summary>
        public SignatureTimestampNeeded OnSignatureTimestampNeeded { get; set; }

        internal override int EstimateSignatureSize()
        {
            int size = 4096;
            X509Certificate2 signer = this.Certificate;
            if (signer != null)
            {
                size += signer.RawData.Length;
                if (this.includeOption != PdfX509CertificateIncludeOption.EndCertOnly)
                {
                    try
                    {
                        X509Chain chain = new X509Chain();
                        chain.Build(signer);
                        foreach (X509ChainElement element in chain.ChainElements)
                        {
                            size += element.Certificate.RawData.Length;
                        }
                    }
                    catch (Exception)
                    {
                        size += 4 * signer.RawData.Length;
                    }
                }
            }
            foreach (byte[] ocsp in this.ocspInformation)
            {
                size += ocsp.Length + 16;
            }
            foreach (byte[] crl in this.crlInformation)
            {
                size += crl.Length + 16;
            }
            if (this.signaturePolicyIdentifier != null)
            {
                size += this.signaturePolicyIdentifier.Length + 32;
            }
            if (this.OnSignatureTimestampNeeded != null)
            {
                size += 12288;
            }
            return size;
        }

        /// <summary>
        /// Builds the CMS SignedData over the signed byte ranges.
        /// </summary>
        internal override byte[] Sign(ClientTree signedData)
        {
            if (this.Certificate == null)
            {
                return null;
            }
            ConditionManager cms = new ConditionManager(signedData);
            cms.Sign(this);
            return cms.EncodeSignedData(this.includeOption);
        }
    }
}
