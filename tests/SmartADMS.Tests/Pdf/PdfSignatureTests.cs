using System;
using System.Formats.Asn1;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using Mivoza.Pdf;
using Mivoza.Pdf.DigitalSignatures;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Digital signatures (CMS signature over the byte ranges, certification).
    public class PdfSignatureTests
    {
        private static X509Certificate2 SelfSigned(RSA key)
        {
            var request = new CertificateRequest("CN=SmartADMS Test Signer", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
        }

        private static byte[] SignedTicket(X509Certificate2 certificate, PdfDigitalSignatureAllowedChanges? certify = null, PdfDigitalSignatureDigestAlgorithm digest = PdfDigitalSignatureDigestAlgorithm.Sha256)
        {
            var document = new PdfFixedDocument();
            var page = document.Pages.Add();
            page.Graphics.DrawString("Load ticket 4711", new PdfStandardFont(PdfStandardFontFace.Helvetica, 12), new PdfBrush(PdfRgbColor.Black), 50, 100);
            // the field comes with its one widget, placed once the field is on its page
            var field = new PdfSignatureField("signature");
            page.Fields.Add(field);
            field.Widgets.Single().VisualRectangle = new PdfVisualRectangle(50, 150, 200, 50);
            field.Signature = new PdfCmsDigitalSignature
            {
                Certificate = certificate,
                IncludeOption = PdfX509CertificateIncludeOption.EndCertOnly,
                SignatureDigestAlgorithm = digest,
                Reason = "Ticket delivered",
                Location = "Dump site 3",
            };
            if (certify.HasValue)
            {
                document.CertifyDocument(field, certify.Value);
            }
            var stream = new MemoryStream();
            document.Save(stream);
            return stream.ToArray();
        }

        // The bytes the signature covers (per /ByteRange) and the CMS data in /Contents.
        private static (byte[] Signed, byte[] Cms) Split(byte[] file)
        {
            var match = Regex.Match(Encoding.ASCII.GetString(file), @"/ByteRange\s*\[\s*0\s+(\d+)\s+(\d+)\s+(\d+)\s*\]");
            Assert.True(match.Success);
            int a = int.Parse(match.Groups[1].Value), b = int.Parse(match.Groups[2].Value), c = int.Parse(match.Groups[3].Value);
            Assert.Equal(file.Length, b + c);
            Assert.Equal((byte)'<', file[a]);
            Assert.Equal((byte)'>', file[b - 1]);
            var signed = file.Take(a).Concat(file.Skip(b).Take(c)).ToArray();
            var cms = Convert.FromHexString(Encoding.ASCII.GetString(file, a + 1, b - a - 2));
            return (signed, cms);
        }

        // Checks a CMS SignedData (RFC 5652) made with RSA and the given digest against the signed bytes.
        private static bool Verifies(byte[] cms, byte[] signed, RSA publicKey, string digestName = "SHA256")
        {
            var contentInfo = new AsnReader(cms, AsnEncodingRules.BER).ReadSequence();
            Assert.Equal("1.2.840.113549.1.7.2", contentInfo.ReadObjectIdentifier());
            var signedData = contentInfo.ReadSequence(new Asn1Tag(TagClass.ContextSpecific, 0)).ReadSequence();
            signedData.ReadInteger();
            signedData.ReadSetOf();
            signedData.ReadSequence();
            while (signedData.PeekTag().TagClass == TagClass.ContextSpecific)
            {
                signedData.ReadEncodedValue();
            }
            var signerInfo = signedData.ReadSetOf().ReadSequence();
            signerInfo.ReadInteger();
            signerInfo.ReadEncodedValue();
            signerInfo.ReadSequence();
            byte[] toVerify = signed;
            if (signerInfo.PeekTag().HasSameClassAndValue(new Asn1Tag(TagClass.ContextSpecific, 0)))
            {
                byte[] attributes = signerInfo.ReadEncodedValue().ToArray();
                var set = new AsnReader(attributes, AsnEncodingRules.BER).ReadSetOf(new Asn1Tag(TagClass.ContextSpecific, 0));
                byte[] digest = null;
                while (set.HasData)
                {
                    var attribute = set.ReadSequence();
                    if (attribute.ReadObjectIdentifier() == "1.2.840.113549.1.9.4")
                    {
                        digest = attribute.ReadSetOf().ReadOctetString();
                    }
                }
                using var hash = IncrementalHash.CreateHash(new HashAlgorithmName(digestName));
                hash.AppendData(signed);
                if (digest == null || !digest.SequenceEqual(hash.GetHashAndReset()))
                {
                    return false;
                }
                attributes[0] = 0x31; // signed as a SET OF
                toVerify = attributes;
            }
            signerInfo.ReadSequence();
            byte[] signature = signerInfo.ReadOctetString();
            return publicKey.VerifyData(toVerify, signature, new HashAlgorithmName(digestName), RSASignaturePadding.Pkcs1);
        }

        [Fact]
        public void SignatureCoversTheFileAndVerifiesWithTheSignersKey()
        {
            using var key = RSA.Create(2048);
            using var certificate = SelfSigned(key);
            var (signed, cms) = Split(SignedTicket(certificate));

            Assert.True(Verifies(cms, signed, key));

            signed[signed.Length / 2] ^= 0x20;
            Assert.False(Verifies(cms, signed, key));

            using var other = RSA.Create(2048);
            Assert.False(Verifies(cms, Split(SignedTicket(certificate)).Signed, other));
        }

        [Fact]
        public void ReopenedSignatureGivesItsSignerReasonAndLocation()
        {
            using var key = RSA.Create(2048);
            using var certificate = SelfSigned(key);
            var document = new PdfFixedDocument(new MemoryStream(SignedTicket(certificate)));

            var field = Assert.IsType<PdfSignatureField>(document.Form.Fields["signature"]);
            Assert.Equal(certificate.Thumbprint, field.Signature.Certificate.Thumbprint);
            Assert.Equal("Ticket delivered", field.Signature.Reason);
            Assert.Equal("Dump site 3", field.Signature.Location);
        }

        [Fact]
        public void CertificationRecordsTheAllowedChanges()
        {
            using var key = RSA.Create(2048);
            using var certificate = SelfSigned(key);
            var bytes = SignedTicket(certificate, PdfDigitalSignatureAllowedChanges.AllowFormFilling);
            var text = Encoding.ASCII.GetString(bytes);

            Assert.Matches(@"/Perms\s*<<\s*/DocMDP", text);
            Assert.Matches(@"/TransformMethod\s*/DocMDP", text);
            Assert.Matches(@"/P\s+2\b", text);
            var (signed, cms) = Split(bytes);
            Assert.True(Verifies(cms, signed, key));
        }

        [Theory]
        [InlineData(PdfDigitalSignatureDigestAlgorithm.Sha1, "SHA1")]
        [InlineData(PdfDigitalSignatureDigestAlgorithm.Sha384, "SHA384")]
        [InlineData(PdfDigitalSignatureDigestAlgorithm.Sha512, "SHA512")]
        public void SignatureUsesTheChosenDigest(PdfDigitalSignatureDigestAlgorithm digest, string digestName)
        {
            using var key = RSA.Create(2048);
            using var certificate = SelfSigned(key);
            var (signed, cms) = Split(SignedTicket(certificate, null, digest));

            Assert.True(Verifies(cms, signed, key, digestName));
            Assert.False(Verifies(cms, signed, key, "SHA256"));
        }

        [Fact]
        public void LoadedDocumentCanBeSigned()
        {
            using var key = RSA.Create(2048);
            using var certificate = SelfSigned(key);
            var original = new MemoryStream();
            var first = new PdfFixedDocument();
            first.Pages.Add().Graphics.DrawString("Load ticket 4711", new PdfStandardFont(PdfStandardFontFace.Helvetica, 12), new PdfBrush(PdfRgbColor.Black), 50, 100);
            first.Save(original);

            var document = new PdfFixedDocument(new MemoryStream(original.ToArray()));
            var field = new PdfSignatureField("signature");
            document.Pages[0].Fields.Add(field);
            field.Widgets.Single().VisualRectangle = new PdfVisualRectangle(50, 150, 200, 50);
            field.Signature = new PdfCmsDigitalSignature { Certificate = certificate, IncludeOption = PdfX509CertificateIncludeOption.EndCertOnly };
            var signedStream = new MemoryStream();
            document.Save(signedStream);
            var signedFile = signedStream.ToArray();

            var (signed, cms) = Split(signedFile);
            Assert.True(Verifies(cms, signed, key));
            var reread = new PdfFixedDocument(new MemoryStream(signedFile));
            Assert.Contains("Load ticket 4711", new Mivoza.Pdf.Content.PdfContentExtractor(reread.Pages[0]).ExtractText());
            Assert.Equal(certificate.Thumbprint, Assert.IsType<PdfSignatureField>(reread.Form.Fields["signature"]).Signature.Certificate.Thumbprint);
        }
    }
}
