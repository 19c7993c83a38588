using System;
using System.IO;
using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Portfolios;
using Mivoza.Pdf.Core.Cos;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Portfolios and document file attachments.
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
            var taken = new DateTime(2026, 5, 1, 7, 30, 0, DateTimeKind.Local);
            var photo = new PdfPortfolioItem { FileName = "truck.jpg", Payload = Photo, Folder = folder };
            photo.CreationDate = taken;
            photo.ModifyDate = taken.AddHours(2);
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
            Assert.Equal(taken, readPhoto.CreationDate.ToLocalTime());
            Assert.Equal(taken.AddHours(2), readPhoto.ModifyDate.ToLocalTime());
            Assert.Equal("ticket.pdf", read.StartupDocument.FileName);
            Assert.Null(read.Items.Single(i => i.FileName == "ticket.pdf").Folder);
        }

        [Fact]
        public void AttributeDefinitionsItemValuesAndSortOrderComeBack()
        {
            var portfolio = new PdfPortfolio();
            portfolio.AttributeDefinitions = new PdfPortfolioAttributeDefinitions();
            portfolio.AttributeDefinitions["truck"] = new PdfPortfolioAttributeDefinition { Name = "Truck", Type = PdfPortfolioAttributeDefinitionType.String, Order = 1, Visible = true };
            portfolio.AttributeDefinitions["yards"] = new PdfPortfolioAttributeDefinition { Name = "Yards", Type = PdfPortfolioAttributeDefinitionType.Number, Order = 2, Visible = true };
            portfolio.SortInformation = new PdfPortfolioSortInformation { SortFields = new[] { "yards" }, Ascending = new[] { false } };
            var item = new PdfPortfolioItem { FileName = "ticket.pdf", Payload = new byte[] { 1 }, Attributes = new PdfPortfolioItemAttributes() };
            item.Attributes["truck"] = new PdfCosString("TRK7");
            item.Attributes["yards"] = new PdfCosNumber(12);
            portfolio.Items.Add(item);
            var stream = new MemoryStream();
            portfolio.Save(stream);
            stream.Position = 0;

            var read = new PdfPortfolio(stream);
            var yards = read.AttributeDefinitions["yards"];
            Assert.Equal("Yards", yards.Name);
            Assert.Equal(PdfPortfolioAttributeDefinitionType.Number, yards.Type);
            Assert.Equal(2, yards.Order);
            Assert.Equal(PdfPortfolioAttributeDefinitionType.String, read.AttributeDefinitions["truck"].Type);
            Assert.Null(read.AttributeDefinitions["driver"]);
            var attributes = read.Items.Single().Attributes;
            Assert.Equal("TRK7", Assert.IsType<PdfCosString>(attributes["truck"]).Value);
            Assert.Equal(12, Assert.IsType<PdfCosNumber>(attributes["yards"]).Value);
            Assert.Equal(new[] { "yards" }, read.SortInformation.SortFields);
            Assert.Equal(new[] { false }, read.SortInformation.Ascending);

            Assert.Throws<ArgumentException>(() => item.Attributes["Type"] = new PdfCosString("x"));
        }

        [Fact]
        public void DatesMimeTypeAndRelationshipComeBack()
        {
            var created = new DateTime(2026, 3, 14, 9, 26, 53, DateTimeKind.Local);
            var modified = new DateTime(2026, 11, 2, 23, 5, 0, DateTimeKind.Local);
            var document = new PdfFixedDocument();
            document.Pages.Add();
            document.FileAttachments.Add(new PdfDocumentFileAttachment(Photo)
            {
                FileName = "truck.jpg", MimeType = "image/jpeg", CreationDate = created, ModifyDate = modified,
                RelationshipToOwner = PdfFileAttachmentRelationship.Source,
            });
            var stream = new MemoryStream();
            document.Save(stream);
            stream.Position = 0;

            var read = new PdfFixedDocument(stream).FileAttachments.Single();
            Assert.Equal("image/jpeg", read.MimeType);
            Assert.Equal(created, read.CreationDate.ToLocalTime());
            Assert.Equal(modified, read.ModifyDate.ToLocalTime());
            Assert.Equal(PdfFileAttachmentRelationship.Source, read.RelationshipToOwner);
        }
    }
}
