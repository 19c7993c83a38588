using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Graphics;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Annotations.
    public class PdfAnnotationTests
    {
        private static PdfPage ReloadPage(PdfFixedDocument document)
        {
            return PdfDocumentTests.Reload(document).Pages[0];
        }

        [Fact]
        public void MarkupAnnotationsComeBackWithTheirTypeTextAndGeometry()
        {
            var document = new PdfFixedDocument();
            var page = document.Pages.Add();
            var note = new PdfTextAnnotation { Author = "LOADER01", Contents = "Load tarped", Location = new PdfPoint(50, 60) };
            page.Annotations.Add(note);
            var square = new PdfSquareAnnotation { BorderColor = PdfRgbColor.Red, InteriorColor = PdfRgbColor.Yellow, BorderWidth = 2 };
            page.Annotations.Add(square);
            square.VisualRectangle = new PdfVisualRectangle(100, 100, 80, 40);
            var line = new PdfLineAnnotation { LineColor = PdfRgbColor.Blue, EndLineSymbol = PdfLineEndSymbol.OpenArrow };
            // its end points are page coordinates: it needs its page first
            Assert.Throws<System.ArgumentException>(() => line.StartPoint = new PdfPoint(10, 300));
            page.Annotations.Add(line);
            line.StartPoint = new PdfPoint(10, 300);
            line.EndPoint = new PdfPoint(200, 320);
            var ink = new PdfInkAnnotation { InkColor = PdfRgbColor.Green, InkWidth = 3 };
            page.Annotations.Add(ink);
            ink.Points = new[] { new[] { new PdfPoint(300, 300), new PdfPoint(320, 340), new PdfPoint(360, 310) } };

            var read = ReloadPage(document).Annotations;
            Assert.Equal(new[] { PdfAnnotationType.Text, PdfAnnotationType.Square, PdfAnnotationType.Line, PdfAnnotationType.Ink }, read.Select(a => a.Type));

            var readNote = Assert.IsType<PdfTextAnnotation>(read[0]);
            Assert.Equal("LOADER01", readNote.Author);
            Assert.Equal("Load tarped", readNote.Contents);
            Assert.Equal(50, readNote.Location.X, 3);
            Assert.Equal(60, readNote.Location.Y, 3);

            var readSquare = Assert.IsType<PdfSquareAnnotation>(read[1]);
            Assert.Equal(2, readSquare.BorderWidth);
            PdfGraphicsTests.AssertRgb(readSquare.InteriorColor, 255, 255, 0);
            Assert.Equal(100, readSquare.VisualRectangle.Left, 3);
            Assert.Equal(40, readSquare.VisualRectangle.Height, 3);

            var readLine = Assert.IsType<PdfLineAnnotation>(read[2]);
            Assert.Equal(320, readLine.EndPoint.Y, 3);
            Assert.Equal(PdfLineEndSymbol.OpenArrow, readLine.EndLineSymbol);
            Assert.Equal(PdfLineEndSymbol.None, readLine.StartLineSymbol);

            var readInk = Assert.IsType<PdfInkAnnotation>(read[3]);
            Assert.Equal(3, readInk.Points[0].Length);
            Assert.Equal(340, readInk.Points[0][1].Y, 3);
        }

        [Fact]
        public void LinkAnnotationKeepsItsUriAction()
        {
            var document = new PdfFixedDocument();
            var link = new PdfLinkAnnotation { Action = new PdfUriAction("https://portal.example/tickets/4711") };
            document.Pages.Add().Annotations.Add(link);
            link.VisualRectangle = new PdfVisualRectangle(10, 10, 100, 20);

            var read = Assert.IsType<PdfLinkAnnotation>(ReloadPage(document).Annotations.Single());
            Assert.Equal("https://portal.example/tickets/4711", Assert.IsType<PdfUriAction>(read.Action).URI);
        }

        [Fact]
        public void FileAttachmentAnnotationCarriesItsFile()
        {
            var ticket = Enumerable.Range(0, 2000).Select(i => (byte)(i * 13)).ToArray();
            var document = new PdfFixedDocument();
            document.Pages.Add().Annotations.Add(new PdfFileAttachmentAnnotation { FileName = "ticket-4711.json", Payload = ticket });

            var read = Assert.IsType<PdfFileAttachmentAnnotation>(ReloadPage(document).Annotations.Single());
            Assert.Equal("ticket-4711.json", read.FileName);
            Assert.Equal(ticket, read.Payload);
        }

        [Fact]
        public void FlagsAndRepliesAreKeptAndARemovedAnnotationIsGone()
        {
            var document = new PdfFixedDocument();
            var page = document.Pages.Add();
            var note = new PdfTextAnnotation { Contents = "Question", Location = new PdfPoint(10, 10) };
            var reply = new PdfTextAnnotation { Contents = "Answer", Location = new PdfPoint(10, 10) };
            var dropped = new PdfTextAnnotation { Contents = "Dropped", Location = new PdfPoint(10, 10) };
            page.Annotations.Add(note);
            page.Annotations.Add(reply);
            page.Annotations.Add(dropped);
            reply.InReplyTo = note;
            note.Print = false;
            note.ReadOnly = true;
            page.Annotations.Remove(dropped);

            var read = ReloadPage(document).Annotations;
            Assert.Equal(new[] { "Question", "Answer" }, read.Select(a => a.Contents));
            Assert.False(read[0].Print);
            Assert.True(read[0].ReadOnly);
            Assert.False(read[0].Hidden);
            // a reply prints by default, and is hidden on the page (shown with the one it answers)
            Assert.True(read[1].Print);
            Assert.False(read[1].ReadOnly);
            Assert.True(read[1].Hidden);
            Assert.Same(read[0], ((PdfMarkupAnnotation)read[1]).InReplyTo);
        }

        [Fact]
        public void FlattenedFreeTextBecomesPageText()
        {
            var document = new PdfFixedDocument();
            var note = new PdfFreeTextAnnotation { Contents = "Dumped at site 3 – north", Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10) };
            document.Pages.Add().Annotations.Add(note);
            note.VisualRectangle = new PdfVisualRectangle(10, 10, 150, 30);

            var read = PdfDocumentTests.Reload(document);
            var readNote = Assert.IsType<PdfFreeTextAnnotation>(Assert.Single(read.Pages[0].Annotations));
            Assert.Equal("Dumped at site 3 – north", readNote.Contents);
            readNote.Flatten();

            var flattened = PdfDocumentTests.Reload(read).Pages[0];
            Assert.Empty(flattened.Annotations);
            Assert.Contains("Dumped at site 3 – north", new Mivoza.Pdf.Content.PdfContentExtractor(flattened).ExtractText());
        }

        [Fact]
        public void StampTextMarkupCircleAndScreenComeBackWithTheirKindAndLook()
        {
            var document = new PdfFixedDocument();
            var page = document.Pages.Add();
            var stamp = new PdfRubberStampAnnotation { StampName = "Approved", Opacity = 0.5 };
            page.Annotations.Add(stamp);
            stamp.VisualRectangle = new PdfVisualRectangle(10, 10, 100, 30);
            var strike = new PdfTextMarkupAnnotation { TextMarkupType = PdfTextMarkupAnnotationType.StrikeOut, TextMarkupColor = PdfRgbColor.Red };
            page.Annotations.Add(strike);
            strike.VisualRectangle = new PdfVisualRectangle(10, 60, 100, 12);
            var circle = new PdfCircleAnnotation { BorderColor = PdfRgbColor.Green, BorderWidth = 4 };
            page.Annotations.Add(circle);
            circle.VisualRectangle = new PdfVisualRectangle(10, 100, 40, 40);
            var screen = new PdfScreenAnnotation();
            page.Annotations.Add(screen);
            screen.VisualRectangle = new PdfVisualRectangle(100, 100, 160, 90);

            var read = ReloadPage(document).Annotations;
            Assert.Equal(new[] { PdfAnnotationType.RubberStamp, PdfAnnotationType.TextMarkup, PdfAnnotationType.Circle, PdfAnnotationType.Screen }, read.Select(a => a.Type));
            var readStamp = Assert.IsType<PdfRubberStampAnnotation>(read[0]);
            Assert.Equal("Approved", readStamp.StampName);
            Assert.Equal(0.5, readStamp.Opacity);
            var readStrike = Assert.IsType<PdfTextMarkupAnnotation>(read[1]);
            Assert.Equal(PdfTextMarkupAnnotationType.StrikeOut, readStrike.TextMarkupType);
            PdfGraphicsTests.AssertRgb(readStrike.TextMarkupColor, 255, 0, 0);
            Assert.Equal(60, readStrike.VisualRectangle.Top, 3);
            var readCircle = Assert.IsType<PdfCircleAnnotation>(read[2]);
            Assert.Equal(4, readCircle.BorderWidth);
            PdfGraphicsTests.AssertRgb(readCircle.BorderColor, 0, 128, 0);
        }
    }
}
