using System;
using System.Globalization;
using System.IO;
using Mivoza.Pdf;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // XMP metadata.
    public class PdfXmpTests
    {
        private static PdfFixedDocument Reload(PdfFixedDocument document)
        {
            var stream = new MemoryStream();
            document.Save(stream);
            stream.Position = 0;
            return new PdfFixedDocument(stream);
        }

        [Fact]
        public void DocumentInformationIsMirroredIntoTheXmp()
        {
            var document = new PdfFixedDocument();
            document.Pages.Add();
            document.DocumentInformation = new PdfDocumentInformation { Title = "Load ticket 4711", Author = "Crew 12" };
            document.XmpMetadata = new PdfXmpMetadata();

            var xmp = Reload(document).XmpMetadata.Metadata;
            Assert.Contains("<x:xmpmeta", xmp);
            Assert.Matches("<dc:title>[\\s\\S]*Load ticket 4711[\\s\\S]*</dc:title>", xmp);
            Assert.Matches("<dc:creator>[\\s\\S]*Crew 12[\\s\\S]*</dc:creator>", xmp);
        }

        [Fact]
        public void CustomMetadataComesBackAsWritten()
        {
            const string packet = "<?xpacket begin=\"\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?><x:xmpmeta xmlns:x=\"adobe:ns:meta/\">" +
                "<rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\"><rdf:Description rdf:about=\"\" xmlns:adms=\"urn:smartadms\">" +
                "<adms:ticket>4711 – Grüße</adms:ticket></rdf:Description></rdf:RDF></x:xmpmeta><?xpacket end=\"w\"?>";
            var document = new PdfFixedDocument();
            document.Pages.Add();
            document.XmpMetadata = new PdfXmpMetadata { Metadata = packet };

            Assert.Equal(packet, Reload(document).XmpMetadata.Metadata);
        }

        [Fact]
        public void DocumentWithoutMetadataReadsBackWithout()
        {
            var document = new PdfFixedDocument();
            document.Pages.Add();
            Assert.Null(Reload(document).XmpMetadata);
        }

        [Fact]
        public void MetadataOfALoadedDocumentCanBeReplaced()
        {
            var document = new PdfFixedDocument();
            document.Pages.Add();
            document.XmpMetadata = new PdfXmpMetadata { Metadata = "<x:xmpmeta xmlns:x=\"adobe:ns:meta/\">first</x:xmpmeta>" };
            var loaded = Reload(document);

            loaded.XmpMetadata.Metadata = "<x:xmpmeta xmlns:x=\"adobe:ns:meta/\">second</x:xmpmeta>";
            Assert.Contains(">second<", Reload(loaded).XmpMetadata.Metadata);
        }

        [Fact]
        public void DatesAndKeywordsAreMirroredWithTheirOffset()
        {
            var created = new DateTime(2026, 3, 14, 9, 26, 53, DateTimeKind.Local);
            var document = new PdfFixedDocument();
            document.Pages.Add();
            document.DocumentInformation = new PdfDocumentInformation { Keywords = "ticket; hauler", CreationDate = created, ModifyDate = created.AddMinutes(5) };
            document.XmpMetadata = new PdfXmpMetadata();

            var read = Reload(document);
            var xmp = read.XmpMetadata.Metadata;
            Assert.Contains("<xmp:CreateDate>" + new DateTimeOffset(created).ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture) + "</xmp:CreateDate>", xmp);
            Assert.Contains("<pdf:Keywords>ticket; hauler</pdf:Keywords>", xmp);
            Assert.Equal(created, read.DocumentInformation.CreationDate.ToLocalTime());
            Assert.Equal(created.AddMinutes(5), read.DocumentInformation.ModifyDate.ToLocalTime());
        }
    }
}
