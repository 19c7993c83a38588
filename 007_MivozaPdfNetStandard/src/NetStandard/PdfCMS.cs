/*
 * Produces a CMS signature over PDF content read from a ClientTree. Sign fills the shared fields:
 * certificate, digest algorithm, policy bytes, CRL and OCSP lists, content digest, signature value
 * and optional timestamp token. It hashes the stream, builds the signed attributes, signs their
 * encoding locally or through a caller callback, and can request a timestamp over the signature.
 * EncodeSignedData then reads those fields to assemble the SignedData tree and encode it, so it
 * must run after Sign. GetTimeStampToken is a separate path that timestamps the content digest
 * itself.
 */
using System;
using Mivoza.Pdf.DigitalSignatures;
using System.Security;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace Mivoza.Pdf.NetStandard
{
    internal class ConditionManager
    {
        private ClientTree _dummyStream;

        private X509Certificate2 _certificate;
        private PdfDigitalSignatureDigestAlgorithm _digestAlgorithm;
        private byte[] _results;
        private byte[] _signedDigest;

        private byte[] _signature;

        private List<byte[]> _CRLs;
        private List<byte[]> _OCSPs;

        private byte[] _timeStamp;

        /// <summary>
        /// Only the content stream is supplied here; every other field stays unset until Sign or
        /// GetTimeStampToken runs.
        /// </summary>
        internal ConditionManager(ClientTree dummyStream)
        {
            _dummyStream = dummyStream;
        }

        /// <summary>
        /// Field values taken here are read again later by CreateSignerInfo, so the same object
        /// must not be signed with different settings before EncodeSignedData runs.
        /// </summary>
        internal void Sign(PdfCmsDigitalSignature pKCS7DigitalSignature)
        {
            _certificate = pKCS7DigitalSignature.Certificate;
            _digestAlgorithm = pKCS7DigitalSignature.SignatureDigestAlgorithm;
            _signature = pKCS7DigitalSignature.SignaturePolicyIdentifier;
            _OCSPs = pKCS7DigitalSignature.OcspInformation;
            _CRLs = pKCS7DigitalSignature.CrlInformation;

            // The digest must exist before the attributes are built, because the message-digest
            // attribute embeds it and the signature covers that attribute.
            _results = ComputeContentDigest(_dummyStream, _digestAlgorithm);
            WindowContext signedAttributes = CreateSignedAttributes(_results, _CRLs, _OCSPs, _signature);

            //signed attributes are encoded as a set for signing
            ActionQueue signedAttributesSet = new ActionQueue();
            // Only the wrapper differs from the WindowContext that CreateSignerInfo later embeds;
            // the attribute children are the same, so the signed bytes match what the SignerInfo
            // carries.
            for (int i = 0; i < signedAttributes.Children.Count; i++)
            {
                signedAttributesSet.Children.Add(signedAttributes.Children[i]);
            }
            byte[] data = signedAttributesSet.GetEncoded();


            // With no OnComputeSignature handler the certificate's own private key signs;
            // otherwise the handler produces the signature value.
            if (pKCS7DigitalSignature.OnComputeSignature == null)
            {



                using (HashAlgorithm signatureHashAlgorithm = CreateHashAlgorithm(_digestAlgorithm))
                {

                    // The hash is taken over the encoded attribute set, not the content; the
                    // content is covered only through its digest inside that set.
                    byte[] dataDigest = signatureHashAlgorithm.ComputeHash(data);
                    String digestOID = GetDigestAlgorithmOid(_digestAlgorithm);


                    AsymmetricAlgorithm privateKey = _certificate.PrivateKey;

                    bool signed = false;


                    // Three routes are tried in order (exportable RSA provider, exportable DSA
                    // provider, then a PKCS#1 formatter); the signed flag stops later routes once
                    // one succeeds.
                    RSACryptoServiceProvider cpholder1 = privateKey as RSACryptoServiceProvider;


                    if (cpholder1 != null)
                    {
                        // Only an exportable key can be copied. The private parameters go into a
                        // fresh provider with PersistKeyInCsp false, so the copy is not kept in a
                        // key container once disposed.
                        if (cpholder1.CspKeyContainerInfo.Exportable)
                        {
                            using (RSACryptoServiceProvider __csp = new RSACryptoServiceProvider())
                            {
                                __csp.PersistKeyInCsp = false;
                                __csp.ImportParameters(cpholder1.ExportParameters(true));


                                // SignHash takes the digest already computed above together with
                                // the digest OID, so the algorithm named here must match the one
                                // used to hash.
                                _signedDigest = __csp.SignHash(dataDigest, digestOID);

                                signed = true;
                            }
                        }
                    }

                    if (!signed)
                    {
                        // Reached only when the RSA route did not sign, either because the key is
                        // not an RSA provider or because it cannot be exported.
                        DSACryptoServiceProvider cpholder2 = privateKey as DSACryptoServiceProvider;


                        if (cpholder2 != null)
                        {
                            if (cpholder2.CspKeyContainerInfo.Exportable)
                            {
                                using (DSACryptoServiceProvider __csp = new DSACryptoServiceProvider())
                                {
                                    __csp.PersistKeyInCsp = false;
                                    __csp.ImportParameters(cpholder2.ExportParameters(true));


                                    _signedDigest = __csp.SignHash(dataDigest, digestOID);

                                    signed = true;
                                }
                            }
                        }
                    }

                    if (!signed)
                    {
                        // Fallback for any key the two provider routes did not handle; the
                        // formatter is given the key object directly.
                        RSAPKCS1SignatureFormatter __rsafrmt = new RSAPKCS1SignatureFormatter(privateKey);

                        // An enum value outside these four cases leaves the formatter's hash name
                        // unset.
                        switch (_digestAlgorithm)
                        {

                            case PdfDigitalSignatureDigestAlgorithm.Sha1:
                                __rsafrmt.SetHashAlgorithm("SHA1");
                                break;
                            case PdfDigitalSignatureDigestAlgorithm.Sha256:
                                __rsafrmt.SetHashAlgorithm("SHA256");
                                break;
                            case PdfDigitalSignatureDigestAlgorithm.Sha384:
                                __rsafrmt.SetHashAlgorithm("SHA384");
                                break;
                            case PdfDigitalSignatureDigestAlgorithm.Sha512:
                                __rsafrmt.SetHashAlgorithm("SHA512");
                                break;
                        }


                        _signedDigest = __rsafrmt.CreateSignature(dataDigest);
                    }
                }
            }
            else
            {
                // The handler receives both the content digest and the encoded signed attributes;
                // whatever it stores in Signature becomes the signature value, and a null value
                // skips the timestamp step below.
                PdfComputeSignatureEventData args = new PdfComputeSignatureEventData(_results, data);

                pKCS7DigitalSignature.OnComputeSignature(pKCS7DigitalSignature, args);

                _signedDigest = args.Signature;
            }

            // A timestamp is requested only when a handler is registered and a signature value
            // exists.
            if (pKCS7DigitalSignature.OnSignatureTimestampNeeded != null && _signedDigest != null)
            {
                // Passing true makes CreateTimeStampRequest hash the signature bytes with the
                // timestamp algorithm before building the request.
                PdfTimeStampEventData args = CreateTimeStampRequest(_signedDigest, pKCS7DigitalSignature.TimestampDigestAlgorithm, true);
                pKCS7DigitalSignature.OnSignatureTimestampNeeded(args);


                // With no response, _timeStamp keeps its earlier value and CreateSignerInfo adds
                // unsigned attributes only if that value is non-null.
                if (args.TimeStampResponse != null)
                {
                    _timeStamp = ExtractTimeStampToken(args.TimeStampResponse);
                }
            }
        }

        /// <summary>
        /// Timestamps the content directly rather than a signature. The digest is recomputed with
        /// the given algorithm and written to _results, which any later CreateSignerInfo call
        /// embeds as the message digest.
        /// </summary>
        internal byte[] GetTimeStampToken(PdfDigitalSignatureDigestAlgorithm digestAlgorithm, SignatureTimestampNeeded onSignatureTimestampNeeded)
        {
            if (onSignatureTimestampNeeded != null)
            {
                _results = ComputeContentDigest(_dummyStream, digestAlgorithm);
                // False means the content digest goes into the request as computed, without a
                // second hash.
                PdfTimeStampEventData args = CreateTimeStampRequest(_results, digestAlgorithm, false);
                onSignatureTimestampNeeded(args);

                if (args.TimeStampResponse != null)
                {
                    _timeStamp = ExtractTimeStampToken(args.TimeStampResponse);
                }
            }

            // The returned value may be one stored by an earlier call, or null, when no handler is
            // given or the handler supplies no response.
            return _timeStamp;

        }

        /// <summary>
        /// Reads fields filled by Sign: certificate, digest algorithm, content digest, signature
        /// value, revocation lists and timestamp.
        /// </summary>
        internal byte[] EncodeSignedData(PdfX509CertificateIncludeOption includeOption)
        {
            EmulatorScope root = new EmulatorScope();


            root.Children.Add(new ConnectionEditor("1.2.840.113549.1.7.2"));//signedData

            // Everything after the type OID sits under this WindowContext(0) wrapper, which holds
            // a single scope for the signed-data fields.
            WindowContext __column1 = new WindowContext(0);
            root.Children.Add(__column1);


            EmulatorScope rowHolder = new EmulatorScope();
            __column1.Children.Add(rowHolder );

            rowHolder.Children.Add(new PageStream(1)); //version


            //digestAlgorithms
            rowHolder.Children.Add(CreateDigestAlgorithms());


            //encapContentInfo
            EmulatorScope rowHolderCerts = new EmulatorScope();

            // Only the content-type OID is added, with no content bytes, so the signed PDF data
            // itself is not embedded in the output.
            rowHolderCerts.Children.Add(new ConnectionEditor("1.2.840.113549.1.7.1")); //data
            rowHolder.Children.Add(rowHolderCerts);

            //certificates
            WindowContext thecerts = new WindowContext(0);


            // The certificates node is added before the switch, so it is present even when the
            // option adds no certificate.
            rowHolder.Children.Add(thecerts);

            switch (includeOption)
            {
                case PdfX509CertificateIncludeOption.WholeChain:
                case PdfX509CertificateIncludeOption.ExcludeRoot:
                    {
                        // ChainElements runs from the signing certificate first to the root last,
                        // so index 0 is always the end certificate.
                        X509Chain chain = new X509Chain();
                        bool r = chain.Build(_certificate);

                        for (int i = 0; i < chain.ChainElements.Count; i++)
                        {
                            thecerts.Children.Add(new ActivatorStream(chain.ChainElements[i].Certificate.RawData));
                        }

                        //the root is the last element of the chain
                        if (includeOption == PdfX509CertificateIncludeOption.ExcludeRoot)
                        {
                            // A chain of one element keeps that element, so the signing
                            // certificate is never dropped.
                            if (thecerts.Children.Count > 1)
                            {
                                thecerts.Children.RemoveAt(thecerts.Children.Count - 1);
                            }
                        }
                    }
                    break;
                case PdfX509CertificateIncludeOption.EndCertOnly:
                    {
                        thecerts.Children.Add(new ActivatorStream(_certificate.RawData));
                    }
                    break;
                // Any other option value leaves the certificates node empty.
                default:
                    {
                        //dont add any certificate
                    }
                    break;
            }


            //signerInfos
            ActionQueue __keeper = new ActionQueue();
            rowHolder.Children.Add(__keeper);

            // The ActionQueue holds exactly one signer entry, built from the current field values.
            __keeper.Children.Add(CreateSignerInfo());


            return root.GetEncoded();

        }
        /// <summary>
        /// Builds an ActionQueue holding one scope with the digest OID followed by an
        /// ActivityDesigner, used for the top-level digest list and, unwrapped, inside the signer
        /// entry.
        /// </summary>
        private ActionQueue CreateDigestAlgorithms()
        {

            ActionQueue __keeper = new ActionQueue();

            EmulatorScope rowHolderSignerFragment1 = new EmulatorScope();


            //AlgorithmIdentifier = (oid)
            String digestOID = GetDigestAlgorithmOid(_digestAlgorithm);


            rowHolderSignerFragment1.Children.Add(new ConnectionEditor(digestOID));

            //parameters = null
            rowHolderSignerFragment1.Children.Add(new ActivityDesigner());

            __keeper.Children.Add(rowHolderSignerFragment1);
            return __keeper;
        }


        /// <summary>
        /// Shared by signing, attribute building and timestamp requests, so the four cases must
        /// stay in step with CreateHashAlgorithm; any other enum value falls through and returns
        /// the initial value.
        /// </summary>
        internal static String GetDigestAlgorithmOid(PdfDigitalSignatureDigestAlgorithm digestAlgorithm)
        {
            String result = "";


            switch (digestAlgorithm)
            {

                case PdfDigitalSignatureDigestAlgorithm.Sha1:
                    result = "1.3.14.3.2.26";
                    break;
                case PdfDigitalSignatureDigestAlgorithm.Sha256:
                    result = "2.16.840.1.101.3.4.2.1";
                    break;
                case PdfDigitalSignatureDigestAlgorithm.Sha384:
                    result = "2.16.840.1.101.3.4.2.2";
                    break;
                case PdfDigitalSignatureDigestAlgorithm.Sha512:
                    result = "2.16.840.1.101.3.4.2.3";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Child order is fixed: version, issuer and serial, digest algorithm, signed attributes,
        /// signature algorithm, signature value, then optional unsigned attributes.
        /// </summary>
        private EmulatorScope CreateSignerInfo()
        {



            EmulatorScope fragmentTwoHolder = new EmulatorScope();



            //sid = IssuerAndSerialNumber
            EmulatorScope fragmentTwoHolder2vAndN = new EmulatorScope();

            fragmentTwoHolder.Children.Add(new PageStream(1)); //version

            fragmentTwoHolder.Children.Add(fragmentTwoHolder2vAndN);


            // The issuer's raw encoded name and the certificate serial identify which certificate
            // produced the signature.
            fragmentTwoHolder2vAndN.Children.Add(new ActivatorStream(_certificate.IssuerName.RawData));
            fragmentTwoHolder2vAndN.Children.Add(new PageStream(_certificate.SerialNumber));



            //digestAlgorithm = (oid)

            ActionQueue handler2 = CreateDigestAlgorithms();

            // A fresh CreateDigestAlgorithms result is built and its single child taken, so the
            // node is not shared with the top-level digest list.
            fragmentTwoHolder.Children.Add(handler2.Children[0]);


            //signedAttrs
            fragmentTwoHolder.Children.Add(CreateSignedAttributes(_results, _CRLs, _OCSPs, _signature));


            //signatureAlgorithm = (oid)

            EmulatorScope fragmentTwoHolder4 = new EmulatorScope();
            // The signature algorithm is taken from the public key's OID rather than from the
            // digest setting, and an ActivityDesigner follows it as parameters.
            fragmentTwoHolder4.Children.Add(new ConnectionEditor(_certificate.PublicKey.Oid.Value));
            fragmentTwoHolder4.Children.Add(new ActivityDesigner());
            fragmentTwoHolder.Children.Add(fragmentTwoHolder4);




            //signature = (STRING)
            fragmentTwoHolder.Children.Add(new PackageLoader(_signedDigest));


            // Unsigned attributes exist only for a timestamp token, so a signature without one
            // carries no unsigned set.
            if (_timeStamp != null)
            {
                fragmentTwoHolder.Children.Add(CreateUnsignedAttributes());
            }



            return fragmentTwoHolder;

        }


        /// <summary>
        /// Called twice, from Sign and CreateSignerInfo; both calls must give the same children for
        /// the embedded attributes to match the signed bytes. CRLs and OCSPs must be non-null
        /// lists, because Count is read without a null check.
        /// </summary>
        private WindowContext CreateSignedAttributes(byte[] digest, List<byte[]> CRLs, List<byte[]> OCSPs, byte[] signature)
        {
            WindowContext fragmentThree = new WindowContext(0);

            fragmentThree.Children.Add(CreateContentTypeAttribute());
            fragmentThree.Children.Add(CreateMessageDigestAttribute(digest));
            // Reads _certificate and _digestAlgorithm directly rather than taking them as
            // parameters.
            fragmentThree.Children.Add(CreateSigningCertificateAttribute(_certificate, _digestAlgorithm));

            if (signature != null)
            {
                fragmentThree.Children.Add(CreateSignaturePolicyAttribute(signature));

            }

            // Empty CRL and OCSP lists together omit the revocation attribute entirely; one
            // non-empty list is enough to add it.
            if (CRLs.Count > 0 || OCSPs.Count > 0)
            {
                fragmentThree.Children.Add(CreateRevocationInfoAttribute(CRLs, OCSPs));
            }




            return fragmentThree;
        }

        private EmulatorScope CreateContentTypeAttribute()
        {

            EmulatorScope theReturn = new EmulatorScope();

            theReturn.Children.Add(new ConnectionEditor("1.2.840.113549.1.9.3"));

            ActionQueue fragmentThreeAttributesetSub = new ActionQueue();



            fragmentThreeAttributesetSub.Children.Add(new ConnectionEditor("1.2.840.113549.1.7.1"));

            theReturn.Children.Add(fragmentThreeAttributesetSub);
            return theReturn;

        }

        /// <summary>
        /// The digest bytes are wrapped in a PackageLoader inside the attribute's value set.
        /// </summary>
        private EmulatorScope CreateMessageDigestAttribute(byte[] Data)
        {
            EmulatorScope theReturn = new EmulatorScope();

            theReturn.Children.Add(new ConnectionEditor("1.2.840.113549.1.9.4"));

            ActionQueue fragmentThreeAttributesetSub = new ActionQueue();

            fragmentThreeAttributesetSub.Children.Add(new PackageLoader(Data));

            theReturn.Children.Add(fragmentThreeAttributesetSub);
            return theReturn;

        }

        /// <summary>
        /// Binds the signature to the signing certificate by embedding a hash of its full encoded
        /// form alongside the hash algorithm's OID.
        /// </summary>
        internal EmulatorScope CreateSigningCertificateAttribute(X509Certificate2 certificate, PdfDigitalSignatureDigestAlgorithm digestAlgorithm)
        {
            byte[] hashed = null;
            using (HashAlgorithm HashAlgorithmUsed = CreateHashAlgorithm(digestAlgorithm))
            {
                // The hash covers RawData, the whole encoded certificate, with the same algorithm
                // that hashes the content.
                hashed = HashAlgorithmUsed.ComputeHash(certificate.RawData);

            }


            EmulatorScope theReturn = new EmulatorScope();

            theReturn.Children.Add(new ConnectionEditor("1.2.840.113549.1.9.16.2.47"));

            ActionQueue attributeValues = new ActionQueue();

            theReturn.Children.Add(attributeValues);

            EmulatorScope signingCertificate = new EmulatorScope();

            attributeValues.Children.Add(signingCertificate);

            EmulatorScope certificates = new EmulatorScope();

            signingCertificate.Children.Add(certificates);

            // Nesting here is attributeValues, then signingCertificate, then certificates, then
            // hashColumn holding the algorithm scope and the hash bytes.
            EmulatorScope hashColumn = new EmulatorScope();

            certificates.Children.Add(hashColumn);

            EmulatorScope hashOid = new EmulatorScope();

            hashOid.Children.Add(new ConnectionEditor(GetDigestAlgorithmOid(digestAlgorithm)));

            hashColumn.Children.Add(hashOid);


            hashColumn.Children.Add(new PackageLoader(hashed));


            return theReturn;
        }

        private EmulatorScope CreateSignaturePolicyAttribute(byte[] Data)
        {
            EmulatorScope theReturn = new EmulatorScope();

            theReturn.Children.Add(new ConnectionEditor("1.2.840.113549.1.9.16.2.15"));

            ActionQueue fragmentThreeAttributesetSub = new ActionQueue();



            // Policy bytes are inserted as given through ActivatorStream, the same way
            // certificates and CRLs are, rather than wrapped like digests.
            fragmentThreeAttributesetSub.Children.Add(new ActivatorStream(Data));

            theReturn.Children.Add(fragmentThreeAttributesetSub);
            return theReturn;

        }

        /// <summary>
        /// Each list becomes its own WindowContext, 0 for CRLs and 1 for OCSP responses, and is
        /// added only when non-empty, so the status scope holds one or two entries.
        /// </summary>
        internal EmulatorScope CreateRevocationInfoAttribute(List<byte[]> CRLs, List<byte[]> OCSPs)
        {

            EmulatorScope theReturn = new EmulatorScope();
            theReturn.Children.Add(new ConnectionEditor("1.2.840.113583.1.1.8"));

            ActionQueue fragmentThreeAttributesetSub = new ActionQueue();

            theReturn.Children.Add(fragmentThreeAttributesetSub);

            EmulatorScope __status = new EmulatorScope();

            fragmentThreeAttributesetSub.Children.Add(__status);

            if (CRLs.Count > 0)
            {
                WindowContext crlsColumn = new WindowContext(0);
                __status.Children.Add(crlsColumn);

                EmulatorScope crlHolder = new EmulatorScope();

                crlsColumn.Children.Add(crlHolder);

                for (int i = 0; i < CRLs.Count; i++)
                {
                    // Each CRL is inserted as given, in list order.
                    crlHolder.Children.Add(new ActivatorStream(CRLs[i]));

                }

            }

            if (OCSPs.Count > 0)
            {
                WindowContext OCSPsColumn = new WindowContext(1);
                __status.Children.Add(OCSPsColumn);

                EmulatorScope oscpHolder = new EmulatorScope();

                OCSPsColumn.Children.Add(oscpHolder);

                for (int i = 0; i < OCSPs.Count; i++)
                {
                    oscpHolder.Children.Add(new ActivatorStream(OCSPs[i]));

                }

            }

            return theReturn;


        }

        /// <summary>
        /// Uses WindowContext(1), unlike the signed attributes' WindowContext(0), and holds only
        /// the timestamp attribute.
        /// </summary>
        private WindowContext CreateUnsignedAttributes()
        {
            WindowContext fragmentFour = new WindowContext(1);

            fragmentFour.Children.Add(CreateTimeStampAttribute(_timeStamp));

            return fragmentFour;
        }

        /// <summary>
        /// The token bytes are inserted unchanged through ActivatorStream inside the attribute's
        /// value set.
        /// </summary>
        internal EmulatorScope CreateTimeStampAttribute(byte[] Data)
        {
            EmulatorScope theReturn = new EmulatorScope();

            theReturn.Children.Add(new ConnectionEditor("1.2.840.113549.1.9.16.2.14"));

            ActionQueue fragmentSigAttrSub = new ActionQueue();

            fragmentSigAttrSub.Children.Add(new ActivatorStream(Data));

            theReturn.Children.Add(fragmentSigAttrSub);
            return theReturn;

        }

        /// <summary>
        /// Hashes the stream in 16 KB chunks so the whole content never has to be held in memory.
        /// </summary>
        private byte[] ComputeContentDigest(ClientTree stream, PdfDigitalSignatureDigestAlgorithm digestAlgorithm)
        {
            Byte[] digestTemp = null;


            using (HashAlgorithm digestAlgorithmUsed = CreateHashAlgorithm(digestAlgorithm))
            {
                byte[] buffer = new byte[16384];

                int read;
                int counter = 0;
                while ((read = stream.ReadRange(buffer, 0, buffer.Length)) > 0)
                {

                    // The counter counts reads shorter than the buffer.
                    if (read < buffer.Length)
                    {
                        counter++;
                    }

                    // Only the second short read goes through TransformFinalBlock; every other
                    // chunk goes through TransformBlock, whose output is written back into the
                    // same buffer.
                    if (counter == 2)
                    {
                        byte[] dummyResultArray = digestAlgorithmUsed.TransformFinalBlock(buffer, 0, read);
                    }
                    else
                    {
                        int written = digestAlgorithmUsed.TransformBlock(buffer, 0, read, buffer, 0);
                    }
                }


                // Hash is read after the loop, once the final block has been processed.
                digestTemp = digestAlgorithmUsed.Hash;
            }

            return digestTemp;
        }

        /// <summary>
        /// Returns a new instance that the caller owns and disposes; any enum value outside the
        /// four cases returns null.
        /// </summary>
        internal static HashAlgorithm CreateHashAlgorithm(PdfDigitalSignatureDigestAlgorithm digestAlgorithm)
        {
            HashAlgorithm digestAlgorithmUsed = null;
            switch (digestAlgorithm)
            {

                case PdfDigitalSignatureDigestAlgorithm.Sha1:
                    digestAlgorithmUsed = new SHA1CryptoServiceProvider();
                    break;
                case PdfDigitalSignatureDigestAlgorithm.Sha256:
                    digestAlgorithmUsed = new SHA256CryptoServiceProvider();
                    break;
                case PdfDigitalSignatureDigestAlgorithm.Sha384:
                    digestAlgorithmUsed = new SHA384CryptoServiceProvider();
                    break;
                case PdfDigitalSignatureDigestAlgorithm.Sha512:
                    digestAlgorithmUsed = new SHA512CryptoServiceProvider();
                    break;
            }

            return digestAlgorithmUsed;
        }

        /// <summary>
        /// Returns the digest actually sent together with the encoded request. With shouldHashData
        /// true the input is hashed first, so a signature value becomes a digest of that signature.
        /// </summary>
        internal PdfTimeStampEventData CreateTimeStampRequest(byte[] digest, PdfDigitalSignatureDigestAlgorithm digestAlgorithm, bool shouldHashData)
        {

            byte[] originalDigest = digest;
            if (shouldHashData)
            {
                using (HashAlgorithm HashAlgorithmUsed = CreateHashAlgorithm(digestAlgorithm))
                {
                    originalDigest = HashAlgorithmUsed.ComputeHash(digest);

                }
            }




            // Inner scope holds the algorithm OID and an ActivityDesigner; the middle scope pairs
            // that with the digest bytes.
            EmulatorScope fragmentMsgImprintContent2 = new EmulatorScope();
            fragmentMsgImprintContent2.Children.Add(new ConnectionEditor(GetDigestAlgorithmOid(digestAlgorithm)));
            fragmentMsgImprintContent2.Children.Add(new ActivityDesigner());

            EmulatorScope fragmentMsgImprintContent1 = new EmulatorScope();
            fragmentMsgImprintContent1.Children.Add(fragmentMsgImprintContent2);
            fragmentMsgImprintContent1.Children.Add(new PackageLoader(originalDigest));


            EmulatorScope fragmentMsgImprintContent = new EmulatorScope();

            // Request child order is version, the digest scope, nonce, then ConnectionSet(true).
            fragmentMsgImprintContent.Children.Add(new PageStream(1)); //version

            fragmentMsgImprintContent.Children.Add(fragmentMsgImprintContent1);


            byte[] nonceBytes = new byte[4];
            using (RandomNumberGenerator rand = RandomNumberGenerator.Create())
            {
                rand.GetBytes(nonceBytes);
            }
            // Masking clears the sign bit so the nonce is never negative; bytes giving -1
            // (0xFFFFFFFF) become 0x7FFFFFFF, which is 2147483647.
            int nonce = BitConverter.ToInt32(nonceBytes, 0) & 0x7FFFFFFF;

            fragmentMsgImprintContent.Children.Add(new PageStream(nonce));

            fragmentMsgImprintContent.Children.Add(new ConnectionSet(true));

            return new PdfTimeStampEventData(originalDigest, fragmentMsgImprintContent.GetEncoded());
        }

        /// <summary>
        /// Returns the encoded second child of the response's first element only when that
        /// element's first child passes both checks; any exception while reading returns null.
        /// </summary>
        internal byte[] ExtractTimeStampToken(byte[] Data)
        {
            byte[] timestampData = null;
            try
            {
                // The response is read to depth 2, then the first child's content is read again to
                // depth 1 to reach the value being checked.
                List<ClientEditor> root = ReferenceToken.ReadElements(Data, 2);

                List<ClientEditor> signatureData = ReferenceToken.ReadElements(root[0].Children[0].Content, 1);
                if (signatureData[0].Tag == 2)
                {
                    if (signatureData[0].Encoded[2] == 0)
                    {
                        // Encoded gives that child's full encoding, which Sign and
                        // GetTimeStampToken store in _timeStamp.
                        timestampData = root[0].Children[1].Encoded;
                    }
                }
            }
            catch
            {
                //not proper timestamp received
            }

            return timestampData;
        }


        /// <summary>
        /// Builds a big-endian integer from length bytes starting at offset: bytes 0x01 0x02 give
        /// 0x0102, which is 258. With more than four bytes the earlier high bytes are shifted out.
        /// </summary>
        private int ReadInteger(byte[] popBuffer, int offset, int length)
        {
            int result = 0;


            for (int i = 0; i < length; i++)
            {
                result = result << 8;

                result = result | popBuffer[offset + i];
            }

            return result;
        }
    }
}
