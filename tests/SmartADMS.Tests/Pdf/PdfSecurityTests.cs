using System.IO;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Graphics;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Security (password encryption, RC4 and AES, permissions).
    public class PdfSecurityTests
    {
        private const string Text = "Load ticket 4711";

        private static byte[] SaveEncrypted(PdfStandardSecurityHandler handler)
        {
            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawString(Text, new PdfStandardFont(PdfStandardFontFace.Helvetica, 12), new PdfBrush(PdfRgbColor.Black), 50, 100);
            var stream = new MemoryStream();
            document.Save(stream, handler);
            return stream.ToArray();
        }

        private static PdfFixedDocument Open(byte[] bytes, string password)
        {
            return new PdfFixedDocument(new MemoryStream(bytes), password);
        }

        public static TheoryData<PdfStandardSecurityHandler> Handlers()
        {
            return new TheoryData<PdfStandardSecurityHandler>
            {
                new PdfRc4SecurityHandler { KeySize = 40, UserPassword = "user", OwnerPassword = "owner" },
                new PdfRc4SecurityHandler { KeySize = 128, UserPassword = "user", OwnerPassword = "owner" },
                new PdfAesSecurityHandler { KeySize = 128, UserPassword = "user", OwnerPassword = "owner" },
                new PdfAesSecurityHandler { KeySize = 256, UserPassword = "user", OwnerPassword = "owner" },
            };
        }

        [Theory]
        [MemberData(nameof(Handlers))]
        public void EncryptedDocumentOpensWithEitherPasswordAndHidesItsContent(PdfStandardSecurityHandler handler)
        {
            var bytes = SaveEncrypted(handler);
            Assert.Contains("/Encrypt", Encoding.ASCII.GetString(bytes));
            Assert.DoesNotContain(Text, Encoding.ASCII.GetString(bytes));

            foreach (var password in new[] { "user", "owner" })
            {
                var text = new PdfContentExtractor(Open(bytes, password).Pages[0]).ExtractText();
                Assert.Contains(Text, text);
            }
        }

        [Theory]
        [MemberData(nameof(Handlers))]
        public void WrongPasswordIsRefused(PdfStandardSecurityHandler handler)
        {
            var bytes = SaveEncrypted(handler);
            Assert.Throws<PdfInvalidPasswordException>(() => Open(bytes, "guess"));
            Assert.Throws<PdfInvalidPasswordException>(() => Open(bytes, null));
        }

        [Fact]
        public void EmptyUserPasswordOpensWithoutOneAndKeepsThePermissions()
        {
            var bytes = SaveEncrypted(new PdfAesSecurityHandler
            {
                KeySize = 256, OwnerPassword = "owner", EnablePrint = false, EnableContentExtraction = false,
            });

            var document = Open(bytes, null);
            Assert.Contains(Text, new PdfContentExtractor(document.Pages[0]).ExtractText());
            var read = Assert.IsAssignableFrom<PdfStandardSecurityHandler>(document.SecurityHandler);
            Assert.False(read.EnablePrint);
            Assert.False(read.EnableContentExtraction);
            Assert.True(read.EnableFormsFill);
        }

        [Fact]
        public void Aes256PasswordsAreUnicodeAndExact()
        {
            var bytes = SaveEncrypted(new PdfAesSecurityHandler { KeySize = 256, UserPassword = "Grüße€", OwnerPassword = "Ämter" });

            Assert.Contains(Text, new PdfContentExtractor(Open(bytes, "Grüße€").Pages[0]).ExtractText());
            Assert.Contains(Text, new PdfContentExtractor(Open(bytes, "Ämter").Pages[0]).ExtractText());
            Assert.Throws<PdfInvalidPasswordException>(() => Open(bytes, "Grusse€"));
            Assert.Throws<PdfInvalidPasswordException>(() => Open(bytes, "grüße€"));
        }

        [Fact]
        public void RevisionFourDocumentWithoutTheOptionalKeyLengthOpens()
        {
            var handlers = new PdfStandardSecurityHandler[]
            {
                new PdfRc4SecurityHandler { KeySize = 128, UserPassword = "user", OwnerPassword = "owner", EncryptMetadata = false },
                new PdfAesSecurityHandler { KeySize = 128, UserPassword = "user", OwnerPassword = "owner" },
            };
            foreach (var handler in handlers)
            {
                // V 4 / R 4 takes its key length from the crypt filter: blank out the encryption dictionary's /Length
                var bytes = SaveEncrypted(handler);
                int length = Encoding.ASCII.GetString(bytes).IndexOf("/Filter /Standard/Length 128 ") + "/Filter /Standard".Length;
                for (int i = 0; i < "/Length 128".Length; i++)
                {
                    bytes[length + i] = (byte)' ';
                }

                Assert.Contains(Text, new PdfContentExtractor(Open(bytes, "user").Pages[0]).ExtractText());
            }
        }

        [Fact]
        public void Rc4FortyBitKeepsPermissionsAndAesRefusesOddKeySizes()
        {
            var bytes = SaveEncrypted(new PdfRc4SecurityHandler { KeySize = 40, UserPassword = "user", OwnerPassword = "owner", EnablePrint = false, EnableDocumentChange = false });
            var read = Assert.IsAssignableFrom<PdfStandardSecurityHandler>(Open(bytes, "user").SecurityHandler);
            Assert.False(read.EnablePrint);
            Assert.False(read.EnableDocumentChange);
            Assert.True(read.EnableContentExtraction);

            Assert.Throws<System.ArgumentException>(() => new PdfAesSecurityHandler { KeySize = 192 });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MetadataIsEncryptedOnlyWhenAsked(bool encryptMetadata)
        {
            var document = new PdfFixedDocument();
            document.Pages.Add();
            document.XmpMetadata = new PdfXmpMetadata { Metadata = "<x:xmpmeta xmlns:x=\"adobe:ns:meta/\">ticket-4711</x:xmpmeta>" };
            var stream = new MemoryStream();
            document.Save(stream, new PdfAesSecurityHandler { KeySize = 128, UserPassword = "user", EncryptMetadata = encryptMetadata });

            Assert.Equal(!encryptMetadata, Encoding.ASCII.GetString(stream.ToArray()).Contains("ticket-4711"));
            Assert.Contains("ticket-4711", Open(stream.ToArray(), "user").XmpMetadata.Metadata);
        }

        [Fact]
        public void EncryptedDocumentChangedIsSavedWithItsOwnHandler()
        {
            // the loaded handler knows only the password the document was opened with
            var document = Open(SaveEncrypted(new PdfAesSecurityHandler { KeySize = 256, UserPassword = "user", OwnerPassword = "owner" }), "user");
            document.Pages[0].Graphics.DrawString("Delivered", new PdfStandardFont(PdfStandardFontFace.Helvetica, 12), new PdfBrush(PdfRgbColor.Black), 50, 200);
            var stream = new MemoryStream();
            document.Save(stream, document.SecurityHandler);

            Assert.Throws<PdfInvalidPasswordException>(() => Open(stream.ToArray(), null));
            var text = new PdfContentExtractor(Open(stream.ToArray(), "user").Pages[0]).ExtractText();
            Assert.Contains(Text, text);
            Assert.Contains("Delivered", text);
        }
    }
}
