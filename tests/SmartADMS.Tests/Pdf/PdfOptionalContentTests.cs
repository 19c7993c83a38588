using System;
using System.IO;
using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.OptionalContent;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Optional content (layers).
    public class PdfOptionalContentTests
    {
        private static readonly PdfStandardFont Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
        private static readonly PdfBrush Black = new PdfBrush(PdfRgbColor.Black);

        private static PdfFixedDocument Layered()
        {
            var document = new PdfFixedDocument();
            document.OptionalContentProperties = new PdfOptionalContentProperties();
            var page = document.Pages.Add();
            var photos = new PdfOptionalContentGroup { Name = "Photos", PrintState = PdfOptionalContentGroupPrintState.NeverPrint };
            var notes = new PdfOptionalContentGroup { Name = "Notes", DefaultState = PdfOptionalContentGroupDefaultState.Off };

            page.Graphics.DrawString("Always shown", Font, Black, 50, 50);
            page.Graphics.BeginOptionalContentGroup(photos);
            page.Graphics.DrawString("Photo strip", Font, Black, 50, 100);
            page.Graphics.EndOptionalContentGroup();
            page.Graphics.BeginOptionalContentGroup(notes);
            page.Graphics.DrawString("Internal note", Font, Black, 50, 150);
            page.Graphics.EndOptionalContentGroup();

            var layers = new PdfOptionalContentDisplayTreeNode("Ticket layers");
            layers.Nodes.Add(new PdfOptionalContentDisplayTreeNode(photos));
            layers.Nodes.Add(new PdfOptionalContentDisplayTreeNode(notes));
            document.OptionalContentProperties.DisplayTree.Nodes.Add(layers);
            return document;
        }

        [Fact]
        public void GroupsKeepTheirStatesAndDisplayTree()
        {
            var read = PdfDocumentTests.Reload(Layered());

            var groups = read.Pages[0].OptionalContentGroups;
            Assert.Equal(new[] { "Photos", "Notes" }, groups.Select(g => g.Name));
            Assert.Equal(PdfOptionalContentGroupDefaultState.On, groups[0].DefaultState);
            Assert.Equal(PdfOptionalContentGroupPrintState.NeverPrint, groups[0].PrintState);
            Assert.Equal(PdfOptionalContentGroupDefaultState.Off, groups[1].DefaultState);

            var root = Assert.Single(read.OptionalContentProperties.DisplayTree.Nodes);
            Assert.Equal("Ticket layers", root.Label);
            Assert.Equal(new[] { "Photos", "Notes" }, root.Nodes.Select(n => n.Group.Name));
        }

        [Fact]
        public void GroupsSwitchedInAnOpenedDocumentKeepTheirNewStates()
        {
            var read = PdfDocumentTests.Reload(Layered());
            read.Pages[0].OptionalContentGroups[0].DefaultState = PdfOptionalContentGroupDefaultState.Off;
            read.Pages[0].OptionalContentGroups[1].DefaultState = PdfOptionalContentGroupDefaultState.On;

            var groups = PdfDocumentTests.Reload(read).Pages[0].OptionalContentGroups;
            Assert.Equal(PdfOptionalContentGroupDefaultState.Off, groups[0].DefaultState);
            Assert.Equal(PdfOptionalContentGroupDefaultState.On, groups[1].DefaultState);
        }

        [Fact]
        public void TheDisplayTreeIsReadWhenThePagesAreNotLoaded()
        {
            var stream = new MemoryStream();
            Layered().Save(stream);
            stream.Position = 0;

            var read = new PdfFixedDocument(stream, new PdfDocumentFeatures { EnablePages = false });
            Assert.Equal("Ticket layers", Assert.Single(read.OptionalContentProperties.DisplayTree.Nodes).Label);
        }

        [Fact]
        public void AGroupsContentIsExtractedApartFromTheRest()
        {
            var page = PdfDocumentTests.Reload(Layered()).Pages[0];
            var extractor = new PdfContentExtractor(page);
            string all = extractor.ExtractText();
            Assert.Contains("Always shown", all);
            Assert.Contains("Photo strip", all);
            Assert.Contains("Internal note", all);

            // the group's content, drawn on a page of its own, holds only its text
            var notes = extractor.ExtractOptionalContentGroup("Notes");
            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawFormXObject(notes, 0, 0, notes.Width, notes.Height);
            string text = new PdfContentExtractor(PdfDocumentTests.Reload(document).Pages[0]).ExtractText();
            Assert.Contains("Internal note", text);
            Assert.DoesNotContain("Photo strip", text);
            Assert.DoesNotContain("Always shown", text);
            Assert.Null(extractor.ExtractOptionalContentGroup("Nowhere"));
        }

        [Fact]
        public void OptionalContentNeedsThePageInADocument()
        {
            var page = new PdfPage();
            Assert.Throws<InvalidOperationException>(() => page.Graphics.BeginOptionalContentGroup(new PdfOptionalContentGroup { Name = "Loose" }));
        }
    }
}
