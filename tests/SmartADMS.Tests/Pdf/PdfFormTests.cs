using System.IO;
using System.Linq;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Form fields.
    public class PdfFormTests
    {
        // A text box, check box or combo box field comes with its one widget; it is placed once the field is on its page.
        private static T AddField<T>(PdfPage page, T field, double y) where T : PdfField
        {
            page.Fields.Add(field);
            field.Widgets.Single().VisualRectangle = new PdfVisualRectangle(50, y, 150, 20);
            return field;
        }

        private static PdfFixedDocument TicketForm()
        {
            var document = new PdfFixedDocument();
            var page = document.Pages.Add();
            AddField(page, new PdfTextBoxField("truck") { Text = "T-1042", MaxLength = 10 }, 50);
            AddField(page, new PdfCheckBoxField("tarped"), 80).Checked = true;
            var material = AddField(page, new PdfComboBoxField("material"), 110);
            material.Items.Add(new PdfListItem("Vegetative", "VEG"));
            material.Items.Add(new PdfListItem("C&D", "CD"));
            material.SelectedIndex = 1;
            var site = new PdfRadioButtonField("site");
            // a radio button field has a widget per choice, told apart by its export value
            site.Widgets.Add(new PdfRadioButtonWidget { ExportValue = "north" });
            site.Widgets.Add(new PdfRadioButtonWidget { ExportValue = "south" });
            page.Fields.Add(site);
            site.Widgets[0].VisualRectangle = new PdfVisualRectangle(50, 140, 20, 20);
            site.Widgets[1].VisualRectangle = new PdfVisualRectangle(80, 140, 20, 20);
            site.SelectedIndex = 1;
            return document;
        }

        [Fact]
        public void FieldsComeBackByNameWithTheirValuesAndWidgets()
        {
            var read = PdfDocumentTests.Reload(TicketForm());

            Assert.Equal(new[] { "truck", "tarped", "material", "site" }, Enumerable.Range(0, read.Form.Fields.Count).Select(i => read.Form.Fields[i].Name));
            var truck = Assert.IsType<PdfTextBoxField>(read.Form.Fields["truck"]);
            Assert.Equal("T-1042", truck.Text);
            Assert.Equal(10, truck.MaxLength);
            Assert.NotNull(truck.Widgets[0]);
            Assert.NotNull(truck.Widgets[0].VisualRectangle);
            Assert.Equal(50, truck.Widgets[0].VisualRectangle.Top, 3);
            Assert.Same(read.Pages[0], truck.Widgets[0].Page);
            // the page's annotation is the field's own widget, so a value set after opening is what the page shows
            Assert.Same(truck.Widgets[0], read.Pages[0].Annotations[0]);
            Assert.True(Assert.IsType<PdfCheckBoxField>(read.Form.Fields["tarped"]).Checked);
            var material = Assert.IsType<PdfComboBoxField>(read.Form.Fields["material"]);
            Assert.Equal(2, material.Items.Count);
            Assert.Equal(1, material.SelectedIndex);
            Assert.Equal("CD", material.SelectedItem.Value);
            // an editable combo keeps a value its list doesn't hold, in place of the selected item
            material.Editable = true;
            material.Value = "Mixed";
            Assert.Equal(-1, material.SelectedIndex);
            Assert.Equal("Mixed", material.Value);
            var site = Assert.IsType<PdfRadioButtonField>(read.Form.Fields["site"]);
            Assert.Equal(2, site.Widgets.Count);
            Assert.Equal(1, site.SelectedIndex);
            Assert.Equal("south", site.Value);
        }

        [Fact]
        public void FlattenedFieldsLeaveTheirValueAsPageContent()
        {
            var document = TicketForm();
            document.Form.FlattenFields();

            var read = PdfDocumentTests.Reload(document);
            Assert.Equal(0, read.Form.Fields.Count);
            Assert.Empty(read.Pages[0].Annotations);
            Assert.Contains("T-1042", new PdfContentExtractor(read.Pages[0]).ExtractText());
        }

        [Fact]
        public void FormDataExportsAsXfdfAndImportsIntoAnotherCopy()
        {
            var source = TicketForm();
            ((PdfTextBoxField)source.Form.Fields["truck"]).Text = "T-2001";
            var data = new MemoryStream();
            source.Form.ExportData(data, PdfFormDataFormat.XFDF, "ticket.pdf");
            string xfdf = Encoding.UTF8.GetString(data.ToArray());
            Assert.Contains("<field name=\"truck\">", xfdf);
            Assert.Contains("T-2001", xfdf);

            var target = PdfDocumentTests.Reload(TicketForm());
            data.Position = 0;
            target.Form.ImportData(data, PdfFormDataFormat.XFDF);
            Assert.Equal("T-2001", ((PdfTextBoxField)PdfDocumentTests.Reload(target).Form.Fields["truck"]).Text);
        }

        [Fact]
        public void ARemovedFieldTakesItsWidgetOffThePage()
        {
            var document = TicketForm();
            document.Pages[0].Fields.Remove(document.Form.Fields["tarped"]);

            var read = PdfDocumentTests.Reload(document);
            Assert.Null(read.Form.Fields["tarped"]);
            Assert.Equal(3, read.Form.Fields.Count);
            // truck, material and the two site buttons
            Assert.Equal(4, read.Pages[0].Annotations.Count);
            Assert.All(read.Pages[0].Annotations, a => Assert.IsAssignableFrom<PdfFieldWidget>(a));
        }

        [Fact]
        public void ListBoxCheckBoxAndPushButtonKeepTheirOwnSettings()
        {
            var document = new PdfFixedDocument();
            var page = document.Pages.Add();
            var materials = AddField(page, new PdfListBoxField("materials") { MultiSelect = true }, 50);
            foreach (string name in new[] { "Vegetative", "C&D", "White goods" })
            {
                materials.Items.Add(new PdfListItem(name, name.Substring(0, 2)));
            }
            materials.SelectedIndexes = new[] { 2, 0 };
            var tarped = AddField(page, new PdfCheckBoxField("tarped"), 80);
            ((PdfCheckWidget)tarped.Widgets[0]).ExportValue = "Tarped";
            tarped.Checked = true;
            var send = AddField(page, new PdfPushButtonField("send"), 110);
            ((PdfPushButtonWidget)send.Widgets[0]).Caption = "Send";
            send.Widgets[0].MouseUp = new Mivoza.Pdf.Actions.PdfUriAction("https://portal.example/send");

            var read = PdfDocumentTests.Reload(document).Form.Fields;
            var readMaterials = Assert.IsType<PdfListBoxField>(read["materials"]);
            Assert.True(readMaterials.MultiSelect);
            Assert.Equal(new[] { 0, 2 }, readMaterials.SelectedIndexes);
            Assert.Equal("Tarped", read["tarped"].Value);
            var readSend = Assert.IsType<PdfPushButtonWidget>(read["send"].Widgets[0]);
            Assert.Equal("Send", readSend.Caption);
            Assert.Equal("https://portal.example/send", Assert.IsType<Mivoza.Pdf.Actions.PdfUriAction>(readSend.MouseUp).URI);
        }

        [Fact]
        public void FormDataRoundTripsThroughFdfAndExportsAsXml()
        {
            var document = TicketForm();
            var data = new MemoryStream();
            document.Form.ExportData(data, PdfFormDataFormat.FDF, "ticket.pdf");
            Assert.StartsWith("%FDF-1.2", Encoding.ASCII.GetString(data.ToArray()));

            var truck = (PdfTextBoxField)document.Form.Fields["truck"];
            truck.Text = "changed";
            data.Position = 0;
            document.Form.ImportData(data, PdfFormDataFormat.FDF);
            Assert.Equal("T-1042", truck.Text);

            var xml = new MemoryStream();
            document.Form.ExportData(xml, PdfFormDataFormat.XML, "ticket.pdf");
            Assert.Contains("<truck>T-1042</truck>", Encoding.UTF8.GetString(xml.ToArray()));
        }
    }
}
