/*
 * Gives an image stream a uniform opacity through its soft mask, reading /Width and /Height from
 * the image, with 0 when a key is absent.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class PluginInvoker
    {
        internal static void ApplyOpacity(PdfCosStream image, double opacity)
        {
            int width = image.GetKeyValueAsInt("/Width", 0);
            int height = image.GetKeyValueAsInt("/Height", 0);

            PdfCosStream smask = image[PdfNames.SMask] as PdfCosStream;
            // Without a mask, builds a Flate-encoded 8-bit DeviceGray image of width*height bytes,
            // each 255*opacity rounded, so opacity 0.5 gives 128. Opacity is expected in 0 to 1.
            if (smask == null)
            {
                PdfBlockStream _smaskStream = new PdfBlockStream();
                int index = 0;
                while (index < width * height)
                {
                    _smaskStream.WriteByte((byte)(255 * opacity + 0.5));
                    index++;
                }

                smask = new PdfCosStream();
                smask[PdfNames.Width] = new PdfCosNumber(width);
                smask[PdfNames.Height] = new PdfCosNumber(height);
                smask[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
                smask[PdfNames.Filter] = PdfNames.FlateDecode;
                smask[PdfNames.Subtype] = PdfNames.Image;
                smask[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                smask.InternalStream = LineType.FlateEncode(_smaskStream);
                smask[PdfNames.Length] = new PdfCosNumber(smask.Stream.Length);

                image[PdfNames.SMask] = smask;
            }
            else
            {
                // With an existing mask, every nonzero decoded byte becomes the same alpha and
                // zero bytes stay 0, so fully masked pixels remain hidden. The stream is then
                // re-encoded and /Length updated.
                PdfStream stream = smask.DecodedStream;
                byte alpha = (byte)(255 * opacity + 0.5);

                int index = 0;
                while (index < stream.Length)
                {
                    if (stream.Peek() != 0)
                        stream.WriteByte(alpha);
                    else
                        stream.WriteByte(0);
                    index++;
                }

                smask.InternalStream = LineType.FlateEncode(stream);
                smask[PdfNames.Length] = new PdfCosNumber(smask.Stream.Length);
            }
        }
    }
}
