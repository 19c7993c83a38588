using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace com.alvitra.SmartADMS.Droid
{
    /// <summary>Writes a photo's EXIF block (orientation and GPS position), as Android's ExifInterface does: a JPEG gets
    /// a new APP1 "Exif" segment after its start marker, in place of any it had.</summary>
    internal static class Exif
    {
        const ushort Byte = 1, Ascii = 2, Short = 3, Long = 4, Rational = 5;

        sealed class Entry
        {
            public ushort Tag, Type;
            public uint Count;
            public byte[] Value;
        }

        /// <summary>The JPEG with the new EXIF block; null when the bytes are not a JPEG.</summary>
        public static byte[] WithExif(byte[] jpeg, ExifData exif)
        {
            if (jpeg == null || jpeg.Length < 4 || jpeg[0] != 0xFF || jpeg[1] != 0xD8)
                return null;
            byte[] tiff = Tiff(exif);
            var output = new MemoryStream();
            output.Write(jpeg, 0, 2);
            int length = 2 + 6 + tiff.Length;
            output.Write(new byte[] { 0xFF, 0xE1, (byte)(length >> 8), (byte)length }, 0, 4);
            output.Write(Encoding.ASCII.GetBytes("Exif\0\0"), 0, 6);
            output.Write(tiff, 0, tiff.Length);
            // the other segments up to the image data, old EXIF blocks left out
            int pos = 2;
            while (pos + 4 <= jpeg.Length && jpeg[pos] == 0xFF && jpeg[pos + 1] != 0xDA && jpeg[pos + 1] != 0xD9)
            {
                int segment = 2 + ((jpeg[pos + 2] << 8) | jpeg[pos + 3]);
                bool oldExif = jpeg[pos + 1] == 0xE1 && pos + 10 <= jpeg.Length && Encoding.ASCII.GetString(jpeg, pos + 4, 6) == "Exif\0\0";
                if (!oldExif)
                    output.Write(jpeg, pos, Math.Min(segment, jpeg.Length - pos));
                pos += segment;
            }
            if (pos < jpeg.Length)
                output.Write(jpeg, pos, jpeg.Length - pos);
            return output.ToArray();
        }

        static byte[] Tiff(ExifData exif)
        {
            var ifd0 = new List<Entry>();
            if (exif.Orientation >= 1 && exif.Orientation <= 8)
                ifd0.Add(new Entry { Tag = 0x0112, Type = Short, Count = 1, Value = U16(exif.Orientation) });
            List<Entry> gps = null;
            if (exif.Latitude != 0 || exif.Longitude != 0)
            {
                gps = new List<Entry>
                {
                    new Entry { Tag = 0x0000, Type = Byte, Count = 4, Value = new byte[] { 2, 2, 0, 0 } },
                    Text(0x0001, exif.GetLatitudeRef()),
                    new Entry { Tag = 0x0002, Type = Rational, Count = 3, Value = Dms(exif.Latitude) },
                    Text(0x0003, exif.GetLongitudeRef()),
                    new Entry { Tag = 0x0004, Type = Rational, Count = 3, Value = Dms(exif.Longitude) },
                    new Entry { Tag = 0x0005, Type = Byte, Count = 1, Value = new byte[] { (byte)(exif.Altitude < 0 ? 1 : 0) } },
                    new Entry { Tag = 0x0006, Type = Rational, Count = 1, Value = Rationals(((uint)Math.Round(Math.Abs(exif.Altitude) * 100), 100u)) },
                };
                if (exif.GPSDateTime.Ticks > 0)
                {
                    DateTime t = exif.GPSDateTime;
                    gps.Add(new Entry { Tag = 0x0007, Type = Rational, Count = 3, Value = Rationals(((uint)t.Hour, 1u), ((uint)t.Minute, 1u), ((uint)t.Second, 1u)) });
                    gps.Add(Text(0x001D, t.ToString("yyyy:MM:dd")));
                }
                ifd0.Add(new Entry { Tag = 0x8825, Type = Long, Count = 1, Value = new byte[4] });
            }

            int gpsOffset = 8 + IfdSize(ifd0);
            int dataOffset = gpsOffset + (gps == null ? 0 : IfdSize(gps));
            if (gps != null)
                ifd0.Last().Value = U32((uint)gpsOffset);

            var tiff = new MemoryStream();
            var data = new MemoryStream();
            tiff.Write(new byte[] { (byte)'M', (byte)'M', 0, 42, 0, 0, 0, 8 }, 0, 8);
            WriteIfd(tiff, data, ifd0, dataOffset);
            if (gps != null)
                WriteIfd(tiff, data, gps, dataOffset);
            data.WriteTo(tiff);
            return tiff.ToArray();
        }

        static int IfdSize(List<Entry> entries) => 2 + 12 * entries.Count + 4;

        static void WriteIfd(Stream ifd, MemoryStream data, List<Entry> entries, int dataOffset)
        {
            ifd.Write(U16(entries.Count), 0, 2);
            foreach (var e in entries.OrderBy(e => e.Tag))
            {
                ifd.Write(U16(e.Tag), 0, 2);
                ifd.Write(U16(e.Type), 0, 2);
                ifd.Write(U32(e.Count), 0, 4);
                if (e.Value.Length <= 4)
                {
                    var field = new byte[4];
                    Array.Copy(e.Value, field, e.Value.Length);
                    ifd.Write(field, 0, 4);
                }
                else
                {
                    ifd.Write(U32((uint)(dataOffset + data.Length)), 0, 4);
                    data.Write(e.Value, 0, e.Value.Length);
                    if (data.Length % 2 == 1) data.WriteByte(0);
                }
            }
            ifd.Write(U32(0), 0, 4);
        }

        static Entry Text(ushort tag, string text)
        {
            byte[] value = Encoding.ASCII.GetBytes(text + "\0");
            return new Entry { Tag = tag, Type = Ascii, Count = (uint)value.Length, Value = value };
        }

        /// <summary>Degrees, minutes and seconds (in thousandths), as ExifData.GetDMS writes them.</summary>
        static byte[] Dms(double coordinate)
        {
            coordinate = Math.Abs(coordinate);
            uint degrees = (uint)coordinate;
            double rest = (coordinate - degrees) * 60;
            uint minutes = (uint)rest;
            uint seconds = (uint)((rest - minutes) * 60 * 1000);
            return Rationals((degrees, 1u), (minutes, 1u), (seconds, 1000u));
        }

        static byte[] Rationals(params (uint numerator, uint denominator)[] values) =>
            values.SelectMany(v => U32(v.numerator).Concat(U32(v.denominator))).ToArray();

        static byte[] U16(int value) => new[] { (byte)(value >> 8), (byte)value };

        static byte[] U32(uint value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
    }
}
