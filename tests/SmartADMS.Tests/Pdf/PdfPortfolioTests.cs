using System;
using System.IO;
using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Portfolios;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Job 40: portfolios and document file attachments.
    public class PdfPortfolioTests
    {
        private static readonly byte[] Photo = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();

        [Fact]
        public void AttachmentsComeBackWithTheirDataAndDescription()
        {
            var document = new PdfFixedDocument();
            document.Pages.Add();
            document.FileAttachments.Add(new PdfDocumentFileAttachment(Photo) { FileName = "truck.jpg", MimeType = "image/jpeg", Description = "Truck photo" });
            document.FileAttachments.Add(new PdfDocumentFileAttachment(new byte[] { 42 }) { FileName = "ticket.json" });
            var stream = new MemoryStream();
            document.Save(stream);
            stream.Position = 0;

            var read = new PdfFixedDocument(stream).FileAttachments;
            Assert.Equal(2, read.Count);
            var photo = read.Single(a => a.FileName == "truck.jpg");
            Assert.Equal(Photo, photo.Payload);
            Assert.Equal("Truck photo", photo.Description);
            Assert.Equal(new byte[] { 42 }, read.Single(a => a.FileName == "ticket.json").Payload);
        }

        [Fact]
        public void PortfolioKeepsItsItemsFoldersAndStartupDocument()
        {
            var portfolio = new PdfPortfolio();
            var folder = new PdfPortfolioFolder("Photos");
            portfolio.Folders.Add(folder);
            var ticket = new PdfPortfolioItem { FileName = "ticket.pdf", Payload = new byte[] { 37, 80, 68, 70 } };
            var photo = new PdfPortfolioItem { FileName = "truck.jpg", Payload = Photo, Folder = folder };
            portfolio.Items.Add(ticket);
            portfolio.Items.Add(photo);
            portfolio.StartupDocument = ticket;
            var stream = new MemoryStream();
            portfolio.Save(stream);
            stream.Position = 0;

            var read = new PdfPortfolio(stream);
            Assert.Equal(2, read.Items.Count);
            Assert.Equal("Photos", read.Folders.Single().Name);
            var readPhoto = read.Items.Single(i => i.FileName == "truck.jpg");
            Assert.Equal(Photo, readPhoto.Payload);
            Assert.Equal("Photos", readPhoto.Folder.Name);
            Assert.Equal("ticket.pdf", read.StartupDocument.FileName);
            Assert.Null(read.Items.Single(i => i.FileName == "ticket.pdf").Folder);
        }
    }
}
