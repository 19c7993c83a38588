using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.Graphics;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Actions, destinations and outlines.
    public class PdfActionTests
    {
        private static PdfFixedDocument ThreePages()
        {
            var document = new PdfFixedDocument();
            for (int i = 0; i < 3; i++)
            {
                document.Pages.Add();
            }
            return document;
        }

        [Fact]
        public void OutlineKeepsItsTreeStylesAndTargetPages()
        {
            var document = ThreePages();
            var tickets = new PdfOutlineItem { Title = "Tickets", Color = new PdfRgbColor(0, 0, 255), VisualStyle = PdfOutlineItemVisualStyle.Bold };
            tickets.Destination = new PdfPageDirectDestination { Page = document.Pages[0], ZoomMode = PdfDestinationZoomMode.Fit };
            document.Outline.Add(tickets);
            var second = new PdfOutlineItem { Title = "Ticket 4712" };
            second.Action = new PdfGoToAction { Destination = new PdfPageDirectDestination { Page = document.Pages[2], ZoomMode = PdfDestinationZoomMode.XYZ, Top = 100, Zoom = 150 } };
            tickets.Items.Add(second);
            tickets.Expanded = true;
            document.Outline.Add(new PdfOutlineItem { Title = "Portal", Action = new PdfUriAction("https://portal.example/") });

            var read = PdfDocumentTests.Reload(document);
            Assert.Equal(new[] { "Tickets", "Portal" }, read.Outline.Select(o => o.Title));
            var readTickets = read.Outline[0];
            Assert.Equal(PdfOutlineItemVisualStyle.Bold, readTickets.VisualStyle);
            Assert.Equal(255, readTickets.Color.B);
            Assert.True(readTickets.Expanded);
            var fit = Assert.IsType<PdfPageDirectDestination>(readTickets.Destination);
            Assert.Same(read.Pages[0], fit.Page);
            Assert.Equal(PdfDestinationZoomMode.Fit, fit.ZoomMode);

            var child = Assert.Single(readTickets.Items);
            Assert.Equal("Ticket 4712", child.Title);
            Assert.Same(readTickets, child.Parent);
            var xyz = Assert.IsType<PdfPageDirectDestination>(Assert.IsType<PdfGoToAction>(child.Action).Destination);
            Assert.Same(read.Pages[2], xyz.Page);
            Assert.Equal(100, xyz.Top, 3);
            Assert.Equal(150, xyz.Zoom, 3);

            Assert.Equal("https://portal.example/", Assert.IsType<PdfUriAction>(read.Outline[1].Action).URI);
        }

        [Fact]
        public void NamedDestinationsAndLinksResolveToTheirPages()
        {
            var document = ThreePages();
            document.NamedDestinations.Add(new PdfNamedDestination { Name = "photos", Destination = new PdfPageDirectDestination { Page = document.Pages[1] } });
            var link = new PdfLinkAnnotation { Action = new PdfGoToAction { Destination = new PdfPageDirectDestination { Page = document.Pages[2] } } };
            document.Pages[0].Annotations.Add(link);
            link.VisualRectangle = new PdfVisualRectangle(10, 10, 50, 20);

            var read = PdfDocumentTests.Reload(document);
            var named = read.NamedDestinations["photos"];
            Assert.NotNull(named);
            Assert.Same(read.Pages[1], Assert.IsType<PdfPageDirectDestination>(named.Destination).Page);
            Assert.Null(read.NamedDestinations["nowhere"]);

            var readLink = Assert.IsType<PdfLinkAnnotation>(read.Pages[0].Annotations.Single());
            Assert.Same(read.Pages[2], ((PdfPageDirectDestination)((PdfGoToAction)readLink.Action).Destination).Page);
        }

        [Fact]
        public void DocumentActionsAndChainedActionsAreKept()
        {
            var document = ThreePages();
            var open = new PdfJavaScriptAction { Script = "app.alert('Ticket 4711');" };
            // the actions that follow it
            open.Actions = new PdfActionCollection { new PdfNamedAction { NamedAction = PdfActionName.LastPage } };
            document.OpenAction = open;
            document.BeforePrintAction = new PdfJavaScriptAction { Script = "this.print" };

            var read = PdfDocumentTests.Reload(document);
            var readOpen = Assert.IsType<PdfJavaScriptAction>(read.OpenAction);
            Assert.Equal("app.alert('Ticket 4711');", readOpen.Script);
            Assert.Equal(PdfActionName.LastPage, Assert.IsType<PdfNamedAction>(Assert.Single(readOpen.Actions)).NamedAction);
            Assert.Equal("this.print", read.BeforePrintAction.Script);
            Assert.Null(read.AfterPrintAction);
        }

        [Fact]
        public void ChainedActionReplacedInALoadedDocumentIsSaved()
        {
            var document = ThreePages();
            document.OpenAction = new PdfJavaScriptAction { Script = "app.alert('Ticket 4711');" };
            document.OpenAction.Actions = new PdfActionCollection { new PdfNamedAction { NamedAction = PdfActionName.LastPage } };

            var read = PdfDocumentTests.Reload(document);
            read.OpenAction.Actions[0] = new PdfNamedAction { NamedAction = PdfActionName.FirstPage };

            var readAgain = PdfDocumentTests.Reload(read);
            Assert.Equal(PdfActionName.FirstPage, Assert.IsType<PdfNamedAction>(Assert.Single(readAgain.OpenAction.Actions)).NamedAction);
        }

        [Fact]
        public void OpenActionOfALoadedDocumentPointsAtItsPage()
        {
            var document = ThreePages();
            document.OpenAction = new PdfGoToAction { Destination = new PdfPageDirectDestination { Page = document.Pages[1], ZoomMode = PdfDestinationZoomMode.Fit } };

            var read = PdfDocumentTests.Reload(document);
            Assert.Same(read.Pages[1], ((PdfPageDirectDestination)((PdfGoToAction)read.OpenAction).Destination).Page);
            // saved again, it points at the page in the page tree, not at a copy of it
            var again = PdfDocumentTests.Reload(read);
            Assert.Same(again.Pages[1], ((PdfPageDirectDestination)((PdfGoToAction)again.OpenAction).Destination).Page);
        }

        [Fact]
        public void RemovingAPageClearsTheOutlineDestinationsToIt()
        {
            var document = ThreePages();
            document.Outline.Add(new PdfOutlineItem { Title = "Photos", Destination = new PdfPageDirectDestination { Page = document.Pages[1] } });
            document.Outline.Add(new PdfOutlineItem { Title = "Summary", Action = new PdfGoToAction { Destination = new PdfPageDirectDestination { Page = document.Pages[2] } } });
            document.Outline[1].Items.Add(new PdfOutlineItem { Title = "Photo 1", Destination = new PdfPageDirectDestination { Page = document.Pages[1] } });

            var read = PdfDocumentTests.Reload(document);
            read.Pages.RemoveAt(1);
            Assert.Null(((PdfPageDirectDestination)read.Outline[1].Items[0].Destination).Page);
            Assert.Null(((PdfPageDirectDestination)read.Outline[0].Destination).Page);
            Assert.Same(read.Pages[1], ((PdfPageDirectDestination)((PdfGoToAction)read.Outline[1].Action).Destination).Page);
        }

        [Fact]
        public void RemoteLaunchFormAndHideActionsKeepTheirTargets()
        {
            var document = ThreePages();
            var actions = new PdfAction[]
            {
                new PdfRemoteGoToAction { FileName = "ticket-4712.pdf", Destination = new PdfPageNumberDestination { PageNumber = 3 }, NewWindow = true },
                new PdfLaunchAction { FileName = "viewer.exe", Parameters = "ticket.pdf" },
                new PdfSubmitFormAction { Url = "https://portal.example/submit", DataFormat = PdfSubmitDataFormat.HTML, Fields = new List<string> { "truck", "material" } },
                new PdfResetFormAction { Fields = new List<string> { "truck" } },
                new PdfHideAction { FieldName = "truck", Hide = true },
            };
            for (int i = 0; i < actions.Length; i++)
            {
                var link = new PdfLinkAnnotation { Action = actions[i] };
                document.Pages[0].Annotations.Add(link);
                link.VisualRectangle = new PdfVisualRectangle(10, 10 + 30 * i, 50, 20);
            }

            var read = PdfDocumentTests.Reload(document).Pages[0].Annotations.Cast<PdfLinkAnnotation>().Select(l => l.Action).ToList();
            var remote = Assert.IsType<PdfRemoteGoToAction>(read[0]);
            Assert.Equal("ticket-4712.pdf", remote.FileName);
            Assert.Equal(3, remote.Destination.PageNumber);
            Assert.True(remote.NewWindow);
            var launch = Assert.IsType<PdfLaunchAction>(read[1]);
            Assert.Equal("viewer.exe", launch.FileName);
            Assert.Equal("ticket.pdf", launch.Parameters);
            var submit = Assert.IsType<PdfSubmitFormAction>(read[2]);
            Assert.Equal("https://portal.example/submit", submit.Url);
            Assert.Equal(PdfSubmitDataFormat.HTML, submit.DataFormat);
            Assert.Equal(new[] { "truck", "material" }, submit.Fields);
            Assert.Equal(new[] { "truck" }, Assert.IsType<PdfResetFormAction>(read[3]).Fields);
            var hide = Assert.IsType<PdfHideAction>(read[4]);
            Assert.Equal("truck", hide.FieldName);
            Assert.True(hide.Hide);
        }
    }
}
