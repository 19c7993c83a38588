using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Reads an FDF file (forms data format): header, indirect objects and trailer.
    /// The objects are parsed with the library's PDF object parser; references are resolved,
    /// so the /Root dictionary holds direct objects.
    /// </summary>
    internal class FdfReader
    {
        private static readonly Regex objectHeader = new Regex(@"(?<![0-9])([0-9]+)[ \t\r\n\f\0]+([0-9]+)[ \t\r\n\f\0]+obj\b", RegexOptions.CultureInvariant);

        private readonly Stream source;
        private byte[] data;
        private string text;
        private BitmapAttribute parser;
        private ImageToken syntax;
        private readonly byte[] buffer = new byte[1024 * 1024];
        private readonly Dictionary<long, PdfCosObject> objects = new Dictionary<long, PdfCosObject>();
        private string version;
        private PdfCosDictionary trailer;
        private PdfCosDictionary root;

        internal FdfReader(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            this.source = stream;
        }

        /// <summary>
        /// Gets the FDF version from the header, e.g. "1.2".
        /// </summary>
        internal string Version
        {
            get { return this.version; }
        }

        /// <summary>
        /// Gets the catalog (/Root of the trailer), or null before ReadTrailer.
        /// </summary>
        internal PdfCosDictionary Root
        {
            get { return this.root; }
        }

        /// <summary>
        /// Reads the file from startPosition and checks that it starts with the %FDF- header.
        /// </summary>
        internal bool IsFdf(long startPosition)
        {
            this.source.Position = startPosition;
            MemoryStream copy = new MemoryStream();
            this.source.CopyTo(copy);
            this.data = copy.ToArray();
            this.text = Encoding.GetEncoding("ISO-8859-1").GetString(this.data);
            this.syntax = new ImageToken(new MemoryStream(this.data, false));
            this.parser = new BitmapAttribute(this.syntax);

            int header = this.text.IndexOf("%FDF-", StringComparison.Ordinal);
            if (header < 0 || header > 1024)
            {
                throw new PdfInvalidDataException("The stream is not an FDF file: %FDF- header not found.");
            }
            return true;
        }

        /// <summary>
        /// Reads the version from the %FDF-n.m header.
        /// </summary>
        internal void ReadHeader()
        {
            this.EnsureLoaded();
            Match match = Regex.Match(this.text, @"%FDF-([0-9]+\.[0-9]+)");
            if (!match.Success)
            {
                throw new PdfInvalidDataException("Invalid FDF header.");
            }
            this.version = match.Groups[1].Value;
        }

        /// <summary>
        /// Builds the object table. FDF files rarely have a cross-reference table, so the file is scanned
        /// for "n g obj" headers; a later definition of an object replaces an earlier one (incremental updates).
        /// </summary>
        internal void ParseXref()
        {
            this.EnsureLoaded();
            this.objects.Clear();
            foreach (Match match in objectHeader.Matches(this.text))
            {
                this.syntax.Seek(match.Index, SeekOrigin.Begin);
                PdfCosObject cosObject = null;
                try
                {
                    cosObject = this.parser.ParseIndirectObject(this.buffer);
                }
                catch (Exception)
                {
                    cosObject = null;
                }
                if (cosObject != null)
                {
                    this.objects[long.Parse(match.Groups[1].Value)] = cosObject;
                }
            }
        }

        /// <summary>
        /// Reads the last trailer dictionary and resolves its /Root entry.
        /// </summary>
        internal void ReadTrailer()
        {
            this.EnsureLoaded();
            int index = this.text.LastIndexOf("trailer", StringComparison.Ordinal);
            if (index < 0)
            {
                throw new PdfInvalidDataException("FDF trailer not found.");
            }
            this.syntax.Seek(index + "trailer".Length, SeekOrigin.Begin);
            this.trailer = this.parser.ParseObject(this.buffer, 0) as PdfCosDictionary;
            if (this.trailer == null)
            {
                throw new PdfInvalidDataException("Invalid FDF trailer.");
            }

            this.root = this.Resolve(this.trailer[PdfNames.Root], new HashSet<PdfCosObject>()) as PdfCosDictionary;
            if (this.root == null)
            {
                throw new PdfInvalidDataException("The FDF trailer has no /Root dictionary.");
            }
        }

        private void EnsureLoaded()
        {
            if (this.data == null)
            {
                this.IsFdf(this.source.Position);
            }
        }

        /// <summary>
        /// Replaces references by the objects they point to, in place for arrays and dictionaries.
        /// </summary>
        private PdfCosObject Resolve(PdfCosObject value, HashSet<PdfCosObject> visited)
        {
            ProjectAttribute reference = value as ProjectAttribute;
            if (reference != null)
            {
                PdfCosObject target;
                if (!this.objects.TryGetValue(reference.ObjectNumber, out target))
                {
                    return null;
                }
                value = target;
            }
            if (value == null || !visited.Add(value))
            {
                return value;
            }

            PdfCosArray array = value as PdfCosArray;
            if (array != null)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    PdfCosObject item = array[i];
                    PdfCosObject resolved = this.Resolve(item, visited);
                    if (!ReferenceEquals(item, resolved))
                    {
                        array[i] = resolved ?? new PdfCosNull();
                    }
                }
                return array;
            }

            PdfCosDictionary dictionary = value as PdfCosDictionary;
            if (dictionary != null)
            {
                foreach (string key in dictionary.Keys)
                {
                    if (key == "/Parent")
                    {
                        continue;
                    }
                    PdfCosObject item = dictionary[key];
                    PdfCosObject resolved = this.Resolve(item, visited);
                    if (!ReferenceEquals(item, resolved))
                    {
                        dictionary[key] = resolved;
                    }
                }
            }
            return value;
        }
    }
}
