/*
 * Holds a PDF metadata stream and keeps its XMP packet consistent with the document information
 * dictionary. Content can be read or replaced wholesale as UTF-8 text through the Metadata
 * property, or rebuilt by SyncWithDocumentInformation. That method parses any existing packet,
 * wraps or reuses its root, and makes sure an rdf:RDF element exists. It then creates or updates
 * three rdf:Description blocks for the dc, pdf and xmp namespaces, and optionally adds PDF/A
 * identification from the part and conformance fields. Finally it rewrites the stream as an
 * xpacket-wrapped XML document. The private helpers all work on the same name cache, so nodes
 * created across calls share XmlName instances.
 */
namespace Mivoza.Pdf
{
    using System;
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.Core.Xml;
    using Mivoza.Pdf.NetStandard;

    /// <summary>
    /// Wraps one PdfCosStream; all reads and writes go through that stream, so a caller holding
    /// CosStream sees every change made here.
    /// </summary>
    public class PdfXmpMetadata
    {
        /// <summary>
        /// XML fragment appended raw under rdf:RDF when PDF/A output is enabled and no extension
        /// description exists yet. The first description declares extension schemas for the pdf,
        /// xmpMM and pdfaid prefixes. The second holds the identification values, where {0} is
        /// replaced by the part and {1} by the conformance. It contains no other braces, so
        /// string.Format only touches those two placeholders.
        /// </summary>
        private const string PdfAExtensionTemplate =
            "<rdf:Description rdf:about=\"\"\r\n" +
            "    xmlns:pdfaExtension=\"http://www.aiim.org/pdfa/ns/extension/\"" +
            "    xmlns:pdfaSchema=\"http://www.aiim.org/pdfa/ns/schema#\"" +
            "    xmlns:pdfaProperty=\"http://www.aiim.org/pdfa/ns/property#\">\r\n" +
            "<pdfaExtension:schemas>\r\n" +
            "   <rdf:Bag>\r\n" +
            "      <rdf:li rdf:parseType=\"Resource\">\r\n" +
            "         <pdfaSchema:namespaceURI>http://ns.adobe.com/pdf/1.3/</pdfaSchema:namespaceURI>\r\n" +
            "         <pdfaSchema:prefix>pdf</pdfaSchema:prefix>\r\n" +
            "         <pdfaSchema:schema>Adobe PDF Schema</pdfaSchema:schema>\r\n" +
            "         <pdfaSchema:property>\r\n" +
            "            <rdf:Seq>\r\n" +
            "               <rdf:li rdf:parseType=\"Resource\">\r\n" +
            "                  <pdfaProperty:category>internal</pdfaProperty:category>\r\n" +
            "                  <pdfaProperty:description>A name object indicating whether the document has been modified to include trapping information</pdfaProperty:description>\r\n" +
            "                  <pdfaProperty:name>Trapped</pdfaProperty:name>\r\n" +
            "                  <pdfaProperty:valueType>Text</pdfaProperty:valueType>\r\n" +
            "               </rdf:li>\r\n" +
            "            </rdf:Seq>\r\n" +
            "         </pdfaSchema:property>\r\n" +
            "      </rdf:li>\r\n" +
            "      <rdf:li rdf:parseType=\"Resource\">\r\n" +
            "         <pdfaSchema:namespaceURI>http://ns.adobe.com/xap/1.0/mm/</pdfaSchema:namespaceURI>\r\n" +
            "         <pdfaSchema:prefix>xmpMM</pdfaSchema:prefix>\r\n" +
            "         <pdfaSchema:schema>XMP Media Management Schema</pdfaSchema:schema>\r\n" +
            "         <pdfaSchema:property>\r\n" +
            "            <rdf:Seq>\r\n" +
            "               <rdf:li rdf:parseType=\"Resource\">\r\n" +
            "                  <pdfaProperty:category>internal</pdfaProperty:category>\r\n" +
            "                  <pdfaProperty:description>UUID based identifier for specific incarnation of a document</pdfaProperty:description>\r\n" +
            "                  <pdfaProperty:name>InstanceID</pdfaProperty:name>\r\n" +
            "                  <pdfaProperty:valueType>URI</pdfaProperty:valueType>\r\n" +
            "               </rdf:li>\r\n" +
            "            </rdf:Seq>\r\n" +
            "         </pdfaSchema:property>\r\n" +
            "      </rdf:li>\r\n" +
            "      <rdf:li rdf:parseType=\"Resource\">\r\n" +
            "         <pdfaSchema:namespaceURI>http://www.aiim.org/pdfa/ns/id/</pdfaSchema:namespaceURI>\r\n" +
            "         <pdfaSchema:prefix>pdfaid</pdfaSchema:prefix>\r\n" +
            "         <pdfaSchema:schema>PDF/A ID Schema</pdfaSchema:schema>\r\n" +
            "         <pdfaSchema:property>\r\n" +
            "            <rdf:Seq>\r\n" +
            "               <rdf:li rdf:parseType=\"Resource\">\r\n" +
            "                  <pdfaProperty:category>internal</pdfaProperty:category>\r\n" +
            "                  <pdfaProperty:description>Part of PDF/A standard</pdfaProperty:description>\r\n" +
            "                  <pdfaProperty:name>part</pdfaProperty:name>\r\n" +
            "                  <pdfaProperty:valueType>Integer</pdfaProperty:valueType>\r\n" +
            "               </rdf:li>\r\n" +
            "               <rdf:li rdf:parseType=\"Resource\">\r\n" +
            "                  <pdfaProperty:category>internal</pdfaProperty:category>\r\n" +
            "                  <pdfaProperty:description>Amendment of PDF/A standard</pdfaProperty:description>\r\n" +
            "                  <pdfaProperty:name>amd</pdfaProperty:name>\r\n" +
            "                  <pdfaProperty:valueType>Text</pdfaProperty:valueType>\r\n" +
            "               </rdf:li>\r\n" +
            "               <rdf:li rdf:parseType=\"Resource\">\r\n" +
            "                  <pdfaProperty:category>internal</pdfaProperty:category>\r\n" +
            "                  <pdfaProperty:description>Conformance level of PDF/A standard</pdfaProperty:description>\r\n" +
            "                  <pdfaProperty:name>conformance</pdfaProperty:name>\r\n" +
            "                  <pdfaProperty:valueType>Text</pdfaProperty:valueType>\r\n" +
            "               </rdf:li>\r\n" +
            "            </rdf:Seq>\r\n" +
            "         </pdfaSchema:property>\r\n" +
            "      </rdf:li>\r\n" +
            "   </rdf:Bag>\r\n" +
            "</pdfaExtension:schemas>\r\n" +
            "</rdf:Description>\r\n" +
            "<rdf:Description rdf:about=\"\" xmlns:pdfaid=\"http://www.aiim.org/pdfa/ns/id/\">\r\n" +
            "    <pdfaid:part>{0}</pdfaid:part>\r\n" +
            "    <pdfaid:conformance>{1}</pdfaid:conformance>\r\n" +
            "</rdf:Description>\r\n";

        /// <summary>
        /// Either created fresh by the default constructor or supplied by the caller. Its
        /// InternalStream is truncated and rewritten on every sync and every Metadata assignment.
        /// </summary>
        private PdfCosStream metadataStream; // metadata stream

        /// <summary>
        /// Read only by SyncWithDocumentInformation; when false, no pdfaid or pdfaExtension content
        /// is added or changed.
        /// </summary>
        private bool enablePdfAExtension; // generate XMP extension and identification for PDFA/1b
        private string pdfAPart; // "1"
        private string pdfAConformance; // "B"

        /// <summary>
        /// Constructs default metadata
        /// </summary>
        public PdfXmpMetadata()
        {
            // The stream is marked as a Metadata/XML stream and given an empty block stream. As a
            // result, the first sync sees length 0 and builds a new packet.
            metadataStream = new PdfCosStream();
            metadataStream[PdfNames.Type] = PdfNames.Metadata;
            metadataStream[PdfNames.Subtype] = PdfNames.XML;
            metadataStream.InternalStream = new PdfBlockStream();
            // Defaults used by the PDF/A template and by UpdatePdfAIdentification, producing part
            // 1, conformance B unless changed.
            pdfAPart = "1";
            pdfAConformance = "B";
        }

        /// <summary>
        /// Constructs metadata from stream
        /// </summary>
        internal PdfXmpMetadata(PdfCosStream metadataStream)
        {
            // Only the stream is stored here, so pdfAPart and pdfAConformance stay null until set.
            // string.Format then writes null values as empty text.
            this.metadataStream = metadataStream;
        }

        /// <summary>
        /// Returns XMP metadata stream
        /// </summary>
        internal PdfCosStream CosStream
        {
            get
            {
                // Returns the live stream, not a copy.
                return metadataStream;
            }
        }

        /// <summary>
        /// Enables/disables XMP extension upgrade
        /// </summary>
        internal bool EnablePdfAExtension
        {
            get
            {
                return enablePdfAExtension;
            }

            set
            {
                enablePdfAExtension = value;
            }
        }

        /// <summary>
        /// PDF/A part identification
        /// </summary>
        internal string PdfAPart
        {
            get
            {
                return pdfAPart;
            }
            set
            {
                pdfAPart = value;
            }
        }

        /// <summary>
        /// PDF/A conformance level identification, "A", "B", "U"
        /// </summary>
        internal string PdfAConformance
        {
            get
            {
                return pdfAConformance;
            }

            set
            {
                pdfAConformance = value;
            }
        }

        /// <summary>
        /// Gets/Sets metadata content
        /// </summary>
        public string Metadata
        {
            get
            {
                // Reads the decoded form, so the string is the text after any filter on the stream
                // has been applied.
                PdfBlockStream stream = metadataStream.DecodedStream as PdfBlockStream;
                byte[] content = stream.ToArray();
                // Bytes are taken as UTF-8 whole, from offset 0 to the full array length, with no
                // trimming of an xpacket wrapper.
                string result = System.Text.Encoding.UTF8.GetString(content, 0, content.Length);
                return result;
            }

            set
            {
                PdfBlockStream stream;
                byte[] content;

                // A null assignment stores an empty stream rather than failing.
                if (value == null)
                {
                    value = "";
                }

                // UTF-8 encoding, so a character such as "é" becomes two bytes in the stream.
                content = System.Text.Encoding.UTF8.GetBytes(value);
                // The new bytes are written unencoded, so the Filter entry is cleared along with
                // them.
                metadataStream[PdfNames.Filter] = null;

                stream = (PdfBlockStream)metadataStream.InternalStream;
                // Truncating first makes the stream hold exactly the new content, with no leftover
                // tail from longer previous text.
                stream.SetLength(0);
                stream.Write(content, 0, content.Length);
            }
        }

        /// <summary>
        /// Synchronizes xmp metadata with Document Information dictionary 
        /// </summary>
        internal void SyncWithDocumentInformation(PdfDocumentInformation documentInformation)
        {
            // xmp starts empty and is replaced by the loaded document only when that document's
            // root is xmpmeta. xmpSource keeps any other loaded root so it can be wrapped later.
            XmlDocument xmp = new XmlDocument();
            XmlDocument xmpSource = new XmlDocument();
            XmlNode node;
            XmlNode nd;
            XmlNode ns;
            System.Xml.XmlWriterSettings set;

            // Every exception from parsing, tree edits or writing is caught and discarded, so
            // callers get no signal of failure. The stream keeps whatever had been written when
            // the exception occurred.
            try
            {
                XmlNameCache xmlNameCache = new XmlNameCache();

                // load previous xmp metadata
                if (metadataStream.InternalStream.Length > 0)
                {
                    // Parses the decoded bytes, so filtered metadata from an existing file is read
                    // in its plain form.
                    xmpSource.Load(metadataStream.DecodedStream);

                    // if xmpmeta tag exist then use loaded xmp
                    if (xmpSource.Root != null)
                    {
                        // Only the local name is compared, so x:xmpmeta and an xmpmeta element
                        // with any prefix are both accepted.
                        if (xmpSource.Root.Name.LocalName == "xmpmeta")
                        {
                            xmp = xmpSource;
                            // Clearing xmpSource here keeps the wrapping branch below from adding
                            // the same root twice.
                            xmpSource = null;
                        }
                    }
                }

                // Reached with an empty root either because the stream was empty or because the
                // loaded root was not xmpmeta. Either way, a new x:xmpmeta root with the
                // adobe:ns:meta/ namespace is built.
                if (xmp.Root == null)
                {
                    // create new xmp
                    xmp.Root = new XmlNode(xmlNameCache.GetName("x:xmpmeta"));
                    xmp.Root.Attributes = new System.Collections.Generic.Dictionary<XmlName, string>();
                    xmp.Root.Attributes[xmlNameCache.GetName("xmlns:x")] = "adobe:ns:meta/";
                    xmp.Root.XmlNamespace = xmlNameCache.GetName("xmlns:x");

                    // if xmp tag doesn't exist, but another root tag does, add it to xmp node
                    if (xmpSource != null)
                    {
                        // Example: a loaded packet whose root is rdf:RDF becomes the child of the
                        // new x:xmpmeta. The lookup just below then finds it instead of creating a
                        // second rdf:RDF.
                        if (xmpSource.Root != null)
                        {
                            xmp.Root.ChildNodes.Add(xmpSource.Root);
                            xmpSource.Root.ParentNode = xmp.Root;
                            xmpSource = null;
                        }
                    }
                }

                // The descriptions below are all attached to this element, so it has to exist
                // before any of them is looked up.
                XmlNode rdf = xmp.Root.SelectSingleNode(new string[] { "rdf:RDF" });
                if (rdf == null)
                {
                    rdf = new XmlNode(xmlNameCache.GetName("rdf:RDF"));
                    rdf.Attributes = new System.Collections.Generic.Dictionary<XmlName, string>();
                    rdf.Attributes[xmlNameCache.GetName("xmlns:rdf")] = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
                    rdf.XmlNamespace = xmlNameCache.GetName("xmlns:rdf");
                    xmp.Root.ChildNodes.Add(rdf);
                    rdf.ParentNode = xmp.Root;
                }

                // update/create Document Information part

                node = rdf.SelectSingleNode("rdf:Description", "xmlns:dc", null);

                if (node == null)
                {
                    node = new XmlNode(xmlNameCache.GetName("rdf:Description"));
                    node.Attributes = new System.Collections.Generic.Dictionary<XmlName, string>();
                    node.Attributes[xmlNameCache.GetName("rdf:about")] = "";
                    node.Attributes[xmlNameCache.GetName("xmlns:dc")] = "http://purl.org/dc/elements/1.1/";
                    rdf.ChildNodes.Add(node);
                    node.ParentNode = rdf;

                    // dc:format is added only when the block is created; an existing block keeps
                    // whatever format it already has.
                    XmlNode format = new XmlNode(xmlNameCache.GetName("dc:format"));
                    format.Content = "application/pdf";
                    node.ChildNodes.Add(format);
                    format.ParentNode = node;
                }
                // Runs for both found and new blocks, so title, description, creator and keywords
                // always reflect the current document information.
                UpdateDublinCore(node, xmlNameCache, documentInformation);

                // The same find-or-create pattern, keyed on xmlns:pdf, for Keywords and Producer.
                nd = rdf.SelectSingleNode("rdf:Description", "xmlns:pdf", null);
                if (nd == null)
                {
                    nd = new XmlNode(xmlNameCache.GetName("rdf:Description"));
                    nd.Attributes = new System.Collections.Generic.Dictionary<XmlName, string>();
                    nd.Attributes[xmlNameCache.GetName("rdf:about")] = "";
                    nd.Attributes[xmlNameCache.GetName("xmlns:pdf")] = "http://ns.adobe.com/pdf/1.3/";
                    rdf.ChildNodes.Add(nd);
                    nd.ParentNode = rdf;
                }
                UpdatePdfSchema(nd, xmlNameCache, documentInformation);

                // The same pattern again, keyed on xmlns:xmp, for the creator tool and the dates.
                ns = rdf.SelectSingleNode("rdf:Description", "xmlns:xmp", null);
                if (ns == null)
                {
                    ns = new XmlNode(xmlNameCache.GetName("rdf:Description"));
                    ns.Attributes = new System.Collections.Generic.Dictionary<XmlName, string>();
                    ns.Attributes[xmlNameCache.GetName("rdf:about")] = "";
                    ns.Attributes[xmlNameCache.GetName("xmlns:xmp")] = "http://ns.adobe.com/xap/1.0/";
                    rdf.ChildNodes.Add(ns);
                    ns.ParentNode = rdf;
                }
                UpdateXmpSchema(ns, xmlNameCache, documentInformation);

                // With an extension description already present, the identification values are
                // written into it. Otherwise the full template is appended.
                if (enablePdfAExtension)
                {
                    node = rdf.SelectSingleNode("rdf:Description", "xmlns:pdfaExtension", null);
                    if (node != null)
                    {
                        // A separate pdfaid description would duplicate the part and conformance
                        // about to be written into the extension node, so it is removed first. The
                        // check against node keeps a single description that declares both
                        // namespaces.
                        XmlNode pdfaid = rdf.SelectSingleNode("rdf:Description", "xmlns:pdfaid", null);
                        if (pdfaid != null && pdfaid != node)
                        {
                            bool remove = rdf.ChildNodes.Remove(pdfaid);
                        }
                        UpdatePdfAIdentification(node, xmlNameCache);
                    }
                    else
                    {
                        // Example: with part "1" and conformance "B", the raw text gets
                        // <pdfaid:part>1</pdfaid:part> and
                        // <pdfaid:conformance>B</pdfaid:conformance>.
                        node = new XmlRawNode(string.Format(PdfAExtensionTemplate, pdfAPart, pdfAConformance));
                        rdf.ChildNodes.Add(node);
                        node.ParentNode = rdf;
                    }
                }

                // write xmp to stream
                metadataStream.InternalStream.SetLength(0);

                // Header written as plain text before the XML writer starts; the writer adds
                // nothing ahead of it because the XML declaration is omitted.
                PluginSite.WriteString(metadataStream.InternalStream, "<?xpacket begin=\"\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>\r\n");

                set = new System.Xml.XmlWriterSettings();
                set.Encoding = System.Text.Encoding.UTF8;
                set.Indent = true;
                // With character checking off, values from the document information are written
                // even if they contain characters XML would otherwise reject.
                set.CheckCharacters = false;
                set.OmitXmlDeclaration = true;

                // The writer targets the same InternalStream and is flushed, not disposed, so the
                // trailer can still be appended after it.
                System.Xml.XmlWriter xw = System.Xml.XmlWriter.Create(metadataStream.InternalStream, set);
                xmp.Root.Save(xw);
                xw.Flush();

                // Closing marker written after the flushed XML, completing the packet around the
                // serialized root.
                PluginSite.WriteString(metadataStream.InternalStream, "\r\n<?xpacket end=\"w\"?>");
            }
            catch
            {
            }
        }

        private void UpdateDublinCore(XmlNode description, XmlNameCache nameCache, PdfDocumentInformation documentInformation)
        {
            // Each dc property is looked up before being created, so repeated syncs reuse one
            // element instead of adding duplicates.
            XmlNode title = description.SelectSingleNode(new string[] { "dc:title" });
            if (title == null)
            {
                title = new XmlNode(nameCache.GetName("dc:title"));
                description.ChildNodes.Add(title);
                title.ParentNode = description;
            }
            // Clearing the old children replaces any language alternatives with a single x-default
            // entry holding the current title.
            title.ChildNodes.Clear();

            XmlNode alt = new XmlNode(nameCache.GetName("rdf:Alt"));
            title.ChildNodes.Add(alt);
            alt.ParentNode = title;

            XmlNode li = new XmlNode(nameCache.GetName("rdf:li"));
            alt.ChildNodes.Add(li);
            li.ParentNode = alt;
            li.Attributes = new System.Collections.Generic.Dictionary<XmlName, string>();
            li.Attributes[nameCache.GetName("xml:lang")] = "x-default";
            // Title and, below, subject are each stored as an rdf:Alt with one x-default rdf:li,
            // built the same way.
            li.Content = documentInformation.Title;

            XmlNode dcDescription = description.SelectSingleNode(new string[] { "dc:description" });
            if (dcDescription == null)
            {
                dcDescription = new XmlNode(nameCache.GetName("dc:description"));
                description.ChildNodes.Add(dcDescription);
                dcDescription.ParentNode = description;
            }
            dcDescription.ChildNodes.Clear();

            alt = new XmlNode(nameCache.GetName("rdf:Alt"));
            dcDescription.ChildNodes.Add(alt);
            alt.ParentNode = dcDescription;

            li = new XmlNode(nameCache.GetName("rdf:li"));
            alt.ChildNodes.Add(li);
            li.ParentNode = alt;
            li.Attributes = new System.Collections.Generic.Dictionary<XmlName, string>();
            li.Attributes[nameCache.GetName("xml:lang")] = "x-default";
            li.Content = documentInformation.Subject;

            // With empty keywords, an existing dc:subject is left untouched rather than cleared or
            // removed.
            if (documentInformation.Keywords.Length > 0)
            {
                XmlNode subject = description.SelectSingleNode(new string[] { "dc:subject" });
                if (subject == null)
                {
                    subject = new XmlNode(nameCache.GetName("dc:subject"));
                    description.ChildNodes.Add(subject);
                    subject.ParentNode = description;
                }
                subject.ChildNodes.Clear();

                XmlNode bag = new XmlNode(nameCache.GetName("rdf:Bag"));
                subject.ChildNodes.Add(bag);
                bag.ParentNode = subject;

                // Both comma and semicolon separate keywords, and each piece is trimmed. Example:
                // "pdf, xmp;meta" gives three items, "pdf", "xmp" and "meta". "a,,b" gives an
                // empty item between "a" and "b".
                string[] words = documentInformation.Keywords.Split(new char[] { ',', ';' });
                for (int i = 0; i < words.Length; i++)
                {
                    li = new XmlNode(nameCache.GetName("rdf:li"));
                    bag.ChildNodes.Add(li);
                    li.ParentNode = bag;
                    li.Content = words[i].Trim();
                }
            }

            // The author goes into an rdf:Seq with one entry, replacing any earlier list of
            // creators.
            XmlNode creator = description.SelectSingleNode(new string[] { "dc:creator" });
            if (creator == null)
            {
                creator = new XmlNode(nameCache.GetName("dc:creator"));
                description.ChildNodes.Add(creator);
                creator.ParentNode = description;
            }
            creator.ChildNodes.Clear();

            // The variable is reused, but the container created here is rdf:Seq, not rdf:Alt.
            alt = new XmlNode(nameCache.GetName("rdf:Seq"));
            creator.ChildNodes.Add(alt);
            alt.ParentNode = creator;

            li = new XmlNode(nameCache.GetName("rdf:li"));
            alt.ChildNodes.Add(li);
            li.ParentNode = alt;
            li.Content = documentInformation.Author;
        }

        private void UpdatePdfSchema(XmlNode description, XmlNameCache nameCache, PdfDocumentInformation documentInformation)
        {
            // The pdf properties are simple text elements, so only their Content is overwritten.
            // The elements themselves are kept and not rebuilt.
            XmlNode keywords = description.SelectSingleNode(new string[] { "pdf:Keywords" });
            if (keywords == null)
            {
                keywords = new XmlNode(nameCache.GetName("pdf:Keywords"));
                description.ChildNodes.Add(keywords);
                keywords.ParentNode = description;
            }
            // Keeps the keyword string as one unsplit value, unlike the dc:subject bag built from
            // the same source.
            keywords.Content = documentInformation.Keywords;

            XmlNode producer = description.SelectSingleNode(new string[] { "pdf:Producer" });
            if (producer == null)
            {
                producer = new XmlNode(nameCache.GetName("pdf:Producer"));
                description.ChildNodes.Add(producer);
                producer.ParentNode = description;
            }
            producer.Content = documentInformation.Producer;
        }

        private void UpdateXmpSchema(XmlNode description, XmlNameCache nameCache, PdfDocumentInformation documentInformation)
        {
            XmlNode creator = description.SelectSingleNode(new string[] { "xmp:CreatorTool" });
            if (creator == null)
            {
                creator = new XmlNode(nameCache.GetName("xmp:CreatorTool"));
                description.ChildNodes.Add(creator);
                creator.ParentNode = description;
            }
            // The Creator entry of the document information maps to xmp:CreatorTool.
            creator.Content = documentInformation.Creator;

            XmlNode createDate = description.SelectSingleNode(new string[] { "xmp:CreateDate" });
            if (createDate == null)
            {
                createDate = new XmlNode(nameCache.GetName("xmp:CreateDate"));
                description.ChildNodes.Add(createDate);
                createDate.ParentNode = description;
            }
            // Both dates are converted to XMP text by the same formatter and overwritten on every
            // sync.
            createDate.Content = ProjectTable.FormatXmpDate(documentInformation.CreationDate);

            XmlNode modifyDate = description.SelectSingleNode(new string[] { "xmp:ModifyDate" });
            if (modifyDate == null)
            {
                modifyDate = new XmlNode(nameCache.GetName("xmp:ModifyDate"));
                description.ChildNodes.Add(modifyDate);
                modifyDate.ParentNode = description;
            }
            modifyDate.Content = ProjectTable.FormatXmpDate(documentInformation.ModifyDate);
        }

        private void UpdatePdfAIdentification(XmlNode description, XmlNameCache nameCache)
        {
            // Makes sure the extension description declares all three PDF/A prefixes, whichever of
            // them it had before.
            SetNamespace(description, "pdfaid", "http://www.aiim.org/pdfa/ns/id/", nameCache);
            SetNamespace(description, "pdfaSchema", "http://www.aiim.org/pdfa/ns/schema#", nameCache);
            SetNamespace(description, "pdfaProperty", "http://www.aiim.org/pdfa/ns/property#", nameCache);

            // Part and conformance are written from the fields each sync, overwriting any earlier
            // values in the node.
            XmlNode part = SetChildContent(description, "pdfaid:part", pdfAPart, nameCache);
            XmlNode conf = SetChildContent(description, "pdfaid:conformance", pdfAConformance, nameCache);

            // Creates an empty pdfaExtension:schemas element only when none exists; an existing
            // one is returned unchanged.
            XmlNode extension = GetOrCreateChild(description, "pdfaExtension:schemas", nameCache);
        }

        private void SetNamespace(XmlNode node, string prefix, string namespaceUri, XmlNameCache nameCache)
        {
            XmlName name;

            // Namespace declarations are held as attributes named xmlns:prefix, taken from the
            // shared cache so the key matches names created elsewhere.
            name = nameCache.GetName("xmlns:" + prefix);

            // Whether or not the attribute exists, it ends up equal to namespaceUri; it is written
            // only when missing or different.
            if (node.Attributes.ContainsKey(name))
            {
                if (node.Attributes[name] != namespaceUri)
                {
                    node.Attributes[name] = namespaceUri;
                }
            }
            else
            {
                node.Attributes[name] = namespaceUri;
            }
        }

        private XmlNode GetOrCreateChild(XmlNode parent, string childName, XmlNameCache nameCache)
        {
            // Finds the first direct match for childName.
            XmlNode node = parent.SelectSingleNode(new string[] { childName });
            if (node == null)
            {
                // New children are appended at the end of the parent's child list. Unlike the
                // nodes built in the Update methods, they are not given a ParentNode here.
                node = new XmlNode(nameCache.GetName(childName));
                parent.ChildNodes.Add(node);
            }
            return node;
        }

        private XmlNode SetChildContent(XmlNode parent, string childName, string content, XmlNameCache nameCache)
        {
            // Reuses an existing child when present, so calling this twice with the same name
            // changes content without adding elements.
            XmlNode node = GetOrCreateChild(parent, childName, nameCache);
            node.Content = content;
            return node;
        }
    }
}
