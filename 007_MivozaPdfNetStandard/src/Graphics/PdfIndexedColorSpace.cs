/*
 * Models an indexed (palette) colour space stored as a four-element COS array: a name, the base
 * space, the highest index, and a lookup table given as a stream or a string. Properties read and
 * write those elements in place. Init lazily builds two caches from the table. One is an RGB byte
 * table that ConvertToRgb reads. The other is a table of 0-to-1 device components that
 * ConvertToDeviceColor reads. Each cache is built once and then reused. ConvertToRgb calls Init
 * itself, but ConvertToDeviceColor reads its cache as it stands.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System;
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics
{
    public class PdfIndexedColorSpace : PdfColorSpace
    {
        /// <summary>
        /// Can differ from the object in array element 1, because the parsing constructor swaps an
        /// ICC base for a device space.
        /// </summary>
        PdfColorSpace baseColorSpace;
        /// <summary>
        /// Holds three bytes per palette entry. It stays null until Init runs.
        /// </summary>
        byte[] rgbColorTable;
        /// <summary>
        /// Holds 0-to-1 components per entry, laid out in the base space's device space. It stays
        /// null until Init runs.
        /// </summary>
        double[] decodedColorTable;

        internal PdfIndexedColorSpace(PdfCosArray cosArray) : base(cosArray)
        {
            PdfCosObject pdfCosObject = this.ColorSpaceArray.GetElement(1);

            this.baseColorSpace = PdfColorSpace.CreateFromCosColorSpace(pdfCosObject);

            // An ICC base is replaced by a new gray, RGB or CMYK space matching the ICC
            // alternate's type. Any other alternate type keeps the ICC space. The COS array itself
            // is not changed.
            PdfIccColorSpace pdfIccColorSpace = this.baseColorSpace as PdfIccColorSpace;

            if (pdfIccColorSpace != null)
            {
                switch (pdfIccColorSpace.AlternateColorSpace.Type)
                {
                    case PdfColorSpaceType.Gray:
                        this.baseColorSpace = new PdfGrayColorSpace();
                        break;

                    case PdfColorSpaceType.Rgb:
                        this.baseColorSpace = new PdfRgbColorSpace();
                        break;

                    case PdfColorSpaceType.Cmyk:
                        this.baseColorSpace = new PdfCmykColorSpace();
                        break;
                }
            }
            this.type = PdfColorSpaceType.Indexed;
        }

        public PdfIndexedColorSpace() : base(new PdfCosArray())
        {
            // Builds [/Indexed, base, 0, table]. The highest index 0 means one colour. The table
            // is three zero bytes, giving one RGB entry of black.
            this.ColorSpaceArray.Add(PdfNames.Indexed);

            this.baseColorSpace = new PdfRgbColorSpace();
            this.ColorSpaceArray.Add(this.baseColorSpace.CosColorSpace);

            this.ColorSpaceArray.Add(new PdfCosNumber(0));

            PdfCosStream cosTable = new PdfCosStream();
            cosTable.Stream = new byte[3];
            this.ColorSpaceArray.Add(cosTable);

            this.type = PdfColorSpaceType.Indexed;
        }

        internal PdfCosArray ColorSpaceArray
        {
            get { return this.CosColorSpace as PdfCosArray; }
        }

        public PdfColorSpace BaseColorSpace
        {
            get { return this.baseColorSpace; }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("BaseColorSpace", "BaseColorSpace cannot be null");
                }

                this.baseColorSpace = value;
                // Writes the new base's COS object into element 1 so the PDF and the field agree.
                // The caches already built by Init are kept.
                this.ColorSpaceArray[1] = this.baseColorSpace.CosColorSpace;
            }
        }

        public int ColorCount
        {
            // Element 2 holds the highest valid index, so the count is that value plus one. A
            // stored 255 gives 256 colours.
            get { return (this.ColorSpaceArray.GetElementAsInt(2) + 1); }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("ColorCount", "ColorCount cannot be less than or equal to zero.");
                }

                // Stores count minus one. Setting 16 writes 15.
                this.ColorSpaceArray[2] = new PdfCosNumber(value - 1);
            }
        }

        public byte[] ColorTable
        {
            get
            {
                byte[] colorTable = null;

                // The table may be a stream, read through DecodedStream so its filters are undone,
                // or a string holding binary data. Any other kind of element yields null.
                PdfCosStream cosTable = this.ColorSpaceArray[3] as PdfCosStream;

                if (cosTable != null)
                {
                    colorTable = (cosTable.DecodedStream as PdfBlockStream).ToArray();
                }

                else
                {
                    PdfCosString cosString = this.ColorSpaceArray.GetElement(3) as PdfCosString;

                    if (cosString != null)
                    {
                        colorTable = cosString.BinaryValue;
                    }
                }

                return (colorTable);
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("ColorTable", "ColorTable cannot be null");
                }

                PdfCosStream cosTable = this.ColorSpaceArray[3] as PdfCosStream;

                if (cosTable != null)
                {
                    // Removes /Filter because the new bytes are written unencoded. A stale filter
                    // would make them decode wrongly.
                    cosTable[PdfNames.Filter] = null;
                    cosTable.Stream = value;

                }
                else
                {
                    // When element 3 is neither a stream nor a string, the new table is silently
                    // dropped.
                    PdfCosString cosString = this.ColorSpaceArray[3] as PdfCosString;

                    if (cosString != null)
                    {
                        cosString.BinaryValue = value;
                    }
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public byte[] RgbColorTable
        {
            // Stays null until Init runs. After that it holds three bytes per entry.
            get { return (this.rgbColorTable); }
        }

        internal double[] DecodedColorTable
        {
            get { return (this.decodedColorTable); }
        }

        public override int ColorComponentCount
        {
            // Always 1, because a colour here is just its index.
            get { return (1); }
        }

        internal override PdfColorSpaceType DeviceColorSpaceType
        {
            // Reports the base space's device type, which is where palette colours end up after
            // lookup.
            get { return (this.baseColorSpace.DeviceColorSpaceType); }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Init()
        {
            // Builds the RGB table only once. Later calls keep the first result even if ColorTable
            // changes.
            if (this.rgbColorTable == null)
            {
                PdfColorSpaceType base_type = this.baseColorSpace.Type;

                switch (base_type)
                {
                    case PdfColorSpaceType.Rgb:
                    case PdfColorSpaceType.CalRgb:
                        // An RGB base already stores three bytes per entry, so the table is used
                        // as it is.
                        this.rgbColorTable = this.ColorTable;
                        break;

                    case PdfColorSpaceType.Gray:
                    case PdfColorSpaceType.CalGray:
                        {
                            byte[] color_table = this.ColorTable;

                            // Repeats each gray byte for red, green and blue. Gray 0x80 becomes
                            // 0x80 0x80 0x80. This loop covers the whole table, not just
                            // ColorCount entries.
                            this.rgbColorTable = new byte[3 * color_table.Length];

                            for (int i = 0; i < color_table.Length; i++)
                            {
                                this.rgbColorTable[3 * i] = color_table[i];
                                this.rgbColorTable[3 * i + 1] = color_table[i];
                                this.rgbColorTable[3 * i + 2] = color_table[i];
                            }
                        }
                        break;

                    default:
                        {
                            byte[] color_table = this.ColorTable;

                            int numberOfComponents = this.baseColorSpace.ColorComponentCount;

                            // The entry count is limited by both ColorCount and the table length,
                            // so a short table cannot be read past its end.
                            int numberOfColors = this.GetTableColorCount(color_table, numberOfComponents);

                            this.rgbColorTable = new byte[3 * numberOfColors];

                            double[] data = new double[numberOfComponents];

                            for (int i = 0; i < numberOfColors; i++)
                            {
                                for (int j = 0; j < numberOfComponents; j++)
                                {
                                    // Scales each stored byte from 0-255 to 0-1 before it is
                                    // handed to the base space. Entry i starts at byte i times the
                                    // component count.
                                    data[j] = (double)color_table[i * numberOfComponents + j] / 255;
                                }

                                // The base space writes three bytes for entry i at offset 3i.
                                this.baseColorSpace.ConvertToRgb(data, 0, this.rgbColorTable, i * 3);
                            }
                        }
                        break;
                }
            }

            if (this.decodedColorTable == null)
            {
                PdfColorSpaceType base_type = this.baseColorSpace.Type;

                switch (base_type)
                {
                    case PdfColorSpaceType.Rgb:
                    case PdfColorSpaceType.CalRgb:
                        // For an RGB base the decoded table is the byte table scaled to 0-1, three
                        // values per entry, and the RGB cache is set from ColorTable again.
                        this.rgbColorTable = this.ColorTable;

                        this.decodedColorTable = new double[this.rgbColorTable.Length];

                        for (int i = 0; i < this.rgbColorTable.Length; i++)
                        {
                            this.decodedColorTable[i] = (double)this.rgbColorTable[i] / 255;
                        }

                        return;

                    case PdfColorSpaceType.Gray:
                    case PdfColorSpaceType.CalGray:
                        {
                            byte[] color_table = this.ColorTable;

                            // A gray base yields one 0-1 value per byte of the table.
                            this.decodedColorTable = new double[color_table.Length];

                            for (int i = 0; i < color_table.Length; i++)
                            {
                                this.decodedColorTable[i] = (double)color_table[i] / 255;
                            }
                        }
                        return;

                    case PdfColorSpaceType.DeviceN:
                        {
                            byte[] color_table = this.ColorTable;

                            // DeviceN entries decode into the alternate space, so each entry takes
                            // as many slots as the alternate has components, not as many as
                            // DeviceN has inputs.
                            int alternate_color_components = (this.baseColorSpace as PdfDeviceNColorSpace).AlternateColorSpace.ColorComponentCount;

                            int numberOfComponents = this.baseColorSpace.ColorComponentCount;

                            int numberOfColors = this.GetTableColorCount(color_table, numberOfComponents);

                            double[] data = new double[numberOfComponents];

                            this.decodedColorTable = new double[alternate_color_components * numberOfColors];

                            for (int i = 0; i < numberOfColors; i++)
                            {
                                for (int j = 0; j < numberOfComponents; j++)
                                {
                                    data[j] = (double)color_table[i * numberOfComponents + j] / 255;
                                }

                                // Entry i is written at i times the alternate's component count.
                                // With a CMYK alternate, entry 2 fills slots 8 to 11.
                                this.baseColorSpace.ConvertToDeviceColor(data, 0, this.decodedColorTable, i * alternate_color_components);
                            }
                        }
                        return;
                }

                // This path runs for every other base type. The stride is the base's own component
                // count unless the base is a Separation space.
                byte[] color_table2 = this.ColorTable;

                int numberOfComponents2 = this.baseColorSpace.ColorComponentCount;

                int numberOfColors2 = this.GetTableColorCount(color_table2, numberOfComponents2);

                double[] data2 = new double[numberOfComponents2];

                int numberOfAlternateColorComponents2 = numberOfComponents2;

                PdfSeparationColorSpace sep_cs = this.baseColorSpace as PdfSeparationColorSpace;

                if (sep_cs != null)
                {
                    // A Separation space has one input, but it decodes to its alternate's
                    // components, so the stride follows the alternate.
                    numberOfAlternateColorComponents2 = sep_cs.AlternateColorSpace.ColorComponentCount;
                }

                this.decodedColorTable = new double[numberOfAlternateColorComponents2 * numberOfColors2];

                for (int i = 0; i < numberOfColors2; i++)
                {
                    for (int j = 0; j < numberOfComponents2; j++)
                    {
                        data2[j] = (double)color_table2[i * numberOfComponents2 + j] / 255;
                    }

                    this.baseColorSpace.ConvertToDeviceColor(data2, 0, this.decodedColorTable, i * numberOfAlternateColorComponents2);
                }
            }
        }

        private int GetTableColorCount(byte[] colorTable, int componentCount)
        {
            int count = this.ColorCount;

            // Returns 0 for a missing table or a non-positive component count, so callers allocate
            // empty tables and skip their loops.
            if (count < 0 || colorTable == null || componentCount <= 0)
            {
                return (0);
            }

            // ColorCount 4 with a 10-byte table and 3 components gives min(4, 10 / 3) = min(4, 3)
            // = 3 entries.
            return (Math.Min(count, colorTable.Length / componentCount));
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            // a colour space made in code has not built its RGB table yet
            this.Init();
            // The colour value is the palette index, and any fraction is truncated.
            int table_index = (int)color[colorOffset];

            // An index outside the table leaves the three output bytes untouched. Index 2 reads
            // bytes 6 to 8.
            if (table_index >= 0 && table_index < (this.rgbColorTable.Length / 3))
            {
                table_index *= 3;

                rgb[rgbOffset] = this.rgbColorTable[table_index];
                rgb[rgbOffset + 1] = this.rgbColorTable[table_index + 1];
                rgb[rgbOffset + 2] = this.rgbColorTable[table_index + 2];
            }
        }

        internal override void ConvertToDeviceColor(double[] color, int colorOffset, double[] output, int outputOffset)
        {
            // Reads decodedColorTable, which only Init fills, so Init must have run before this is
            // called.
            int index = (int)color[colorOffset];

            // Chooses the same stride Init used: the alternate's component count for DeviceN and
            // Separation, and the base's count otherwise.
            int len = this.baseColorSpace.ColorComponentCount;

            PdfDeviceNColorSpace deviceN_cs = this.baseColorSpace as PdfDeviceNColorSpace;
            PdfSeparationColorSpace separation_cs = this.baseColorSpace as PdfSeparationColorSpace;

            if (deviceN_cs != null)
            {
                len = deviceN_cs.AlternateColorSpace.ColorComponentCount;
            }
            else if (separation_cs != null)
            {
                len = separation_cs.AlternateColorSpace.ColorComponentCount;
            }

            // The product is taken in long so a large index cannot overflow int. Any index outside
            // the table leaves output unchanged.
            if (index < 0 || (long)len * index + len > this.decodedColorTable.Length)
            {
                return;
            }

            for (int i = 0; i < len; i++)
            {
                output[outputOffset + i] = this.decodedColorTable[len * index + i];
            }
        }

        internal override PdfColor CreateColor(double[] components)
        {
            // Takes the index from the first component, truncates it, and checks it through the
            // ColorIndex setter.
            return (new PdfIndexedColor(this) { ColorIndex = (int)components[0] });
        }
    }
}
