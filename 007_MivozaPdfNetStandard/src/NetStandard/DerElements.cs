using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// ASN.1 element written with the distinguished encoding rules (DER), used to build CMS signatures
    /// and RFC 3161 time-stamp requests.
    /// </summary>
    internal abstract class DerElement
    {
        /// <summary>
        /// Returns the DER encoding of the element: tag, length and content.
        /// </summary>
        internal abstract byte[] GetEncoded();

        internal static byte[] Encode(int tag, byte[] content)
        {
            MemoryStream output = new MemoryStream(content.Length + 6);
            output.WriteByte((byte)tag);
            WriteLength(output, content.Length);
            output.Write(content, 0, content.Length);
            return output.ToArray();
        }

        private static void WriteLength(Stream output, int length)
        {
            if (length < 0x80)
            {
                output.WriteByte((byte)length);
                return;
            }
            int bytes = 0;
            for (int value = length; value > 0; value >>= 8)
            {
                bytes++;
            }
            output.WriteByte((byte)(0x80 | bytes));
            for (int i = bytes - 1; i >= 0; i--)
            {
                output.WriteByte((byte)(length >> (8 * i)));
            }
        }
    }

    /// <summary>
    /// Constructed ASN.1 element: its content is the encoding of its children, in order.
    /// </summary>
    internal abstract class DerConstructed : DerElement
    {
        private readonly int tag;
        private readonly List<DerElement> children = new List<DerElement>();

        protected DerConstructed(int tag)
        {
            this.tag = tag;
        }

        /// <summary>
        /// Gets the child elements.
        /// </summary>
        internal List<DerElement> Children
        {
            get { return this.children; }
        }

        internal override byte[] GetEncoded()
        {
            MemoryStream content = new MemoryStream();
            foreach (DerElement child in this.children)
            {
                byte[] encoded = child.GetEncoded();
                content.Write(encoded, 0, encoded.Length);
            }
            return Encode(this.tag, content.ToArray());
        }
    }

    /// <summary>
    /// ASN.1 SEQUENCE.
    /// </summary>
    internal class EmulatorScope : DerConstructed
    {
        internal EmulatorScope()
            : base(0x30)
        {
        }
    }

    /// <summary>
    /// ASN.1 SET; the children are written in the order they were added.
    /// </summary>
    internal class ActionQueue : DerConstructed
    {
        internal ActionQueue()
            : base(0x31)
        {
        }
    }

    /// <summary>
    /// Constructed context-specific element [n] (explicit tag, or implicit SET/SEQUENCE OF).
    /// </summary>
    internal class WindowContext : DerConstructed
    {
        internal WindowContext(int tagNumber)
            : base(0xA0 | (tagNumber & 0x1F))
        {
        }
    }

    /// <summary>
    /// ASN.1 OBJECT IDENTIFIER from its dotted form, e.g. "1.2.840.113549.1.7.2".
    /// </summary>
    internal class ConnectionEditor : DerElement
    {
        private readonly string oid;

        internal ConnectionEditor(string oid)
        {
            if (string.IsNullOrEmpty(oid))
            {
                throw new ArgumentException("Object identifier cannot be empty.", "oid");
            }
            this.oid = oid;
        }

        internal override byte[] GetEncoded()
        {
            string[] parts = this.oid.Split('.');
            if (parts.Length < 2)
            {
                throw new ArgumentException("Invalid object identifier: " + this.oid);
            }
            MemoryStream content = new MemoryStream();
            WriteArc(content, ulong.Parse(parts[0], CultureInfo.InvariantCulture) * 40 + ulong.Parse(parts[1], CultureInfo.InvariantCulture));
            for (int i = 2; i < parts.Length; i++)
            {
                WriteArc(content, ulong.Parse(parts[i], CultureInfo.InvariantCulture));
            }
            return Encode(0x06, content.ToArray());
        }

        private static void WriteArc(Stream output, ulong value)
        {
            int groups = 1;
            for (ulong rest = value >> 7; rest > 0; rest >>= 7)
            {
                groups++;
            }
            for (int i = groups - 1; i >= 0; i--)
            {
                byte b = (byte)((value >> (7 * i)) & 0x7F);
                output.WriteByte(i > 0 ? (byte)(b | 0x80) : b);
            }
        }
    }

    /// <summary>
    /// ASN.1 INTEGER.
    /// </summary>
    internal class PageStream : DerElement
    {
        private readonly byte[] value;

        internal PageStream(long value)
        {
            byte[] bytes = new byte[8];
            for (int i = 0; i < 8; i++)
            {
                bytes[i] = (byte)(value >> (8 * (7 - i)));
            }
            this.value = Minimal(bytes);
        }

        /// <summary>
        /// Integer from hexadecimal digits, most significant first (as X509Certificate2.SerialNumber); it is positive.
        /// </summary>
        internal PageStream(string hexValue)
        {
            if (string.IsNullOrEmpty(hexValue))
            {
                throw new ArgumentException("Integer value cannot be empty.", "hexValue");
            }
            if (hexValue.Length % 2 != 0)
            {
                hexValue = "0" + hexValue;
            }
            byte[] bytes = new byte[hexValue.Length / 2 + 1];
            for (int i = 0; i < hexValue.Length / 2; i++)
            {
                bytes[i + 1] = byte.Parse(hexValue.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            this.value = Minimal(bytes);
        }

        // removes the leading bytes that do not change the two's complement value
        private static byte[] Minimal(byte[] bytes)
        {
            int start = 0;
            while (start < bytes.Length - 1
                && ((bytes[start] == 0x00 && (bytes[start + 1] & 0x80) == 0)
                || (bytes[start] == 0xFF && (bytes[start + 1] & 0x80) != 0)))
            {
                start++;
            }
            byte[] result = new byte[bytes.Length - start];
            Array.Copy(bytes, start, result, 0, result.Length);
            return result;
        }

        internal override byte[] GetEncoded()
        {
            return Encode(0x02, this.value);
        }
    }

    /// <summary>
    /// An element that is already DER encoded (certificate, name, CRL, OCSP response, time-stamp token).
    /// </summary>
    internal class ActivatorStream : DerElement
    {
        private readonly byte[] encoded;

        internal ActivatorStream(byte[] encoded)
        {
            if (encoded == null)
            {
                throw new ArgumentNullException("encoded");
            }
            this.encoded = encoded;
        }

        internal override byte[] GetEncoded()
        {
            return (byte[])this.encoded.Clone();
        }
    }

    /// <summary>
    /// ASN.1 NULL.
    /// </summary>
    internal class ActivityDesigner : DerElement
    {
        internal ActivityDesigner()
        {
        }

        internal override byte[] GetEncoded()
        {
            return new byte[] { 0x05, 0x00 };
        }
    }

    /// <summary>
    /// ASN.1 OCTET STRING.
    /// </summary>
    internal class PackageLoader : DerElement
    {
        private readonly byte[] value;

        internal PackageLoader(byte[] value)
        {
            this.value = value ?? new byte[0];
        }

        internal override byte[] GetEncoded()
        {
            return Encode(0x04, this.value);
        }
    }

    /// <summary>
    /// ASN.1 BOOLEAN.
    /// </summary>
    internal class ConnectionSet : DerElement
    {
        private readonly bool value;

        internal ConnectionSet(bool value)
        {
            this.value = value;
        }

        internal override byte[] GetEncoded()
        {
            return new byte[] { 0x01, 0x01, this.value ? (byte)0xFF : (byte)0x00 };
        }
    }

    /// <summary>
    /// ASN.1 element read by <see cref="ReferenceToken"/>.
    /// </summary>
    internal class ClientEditor
    {
        private readonly int tag;
        private readonly byte[] content;
        private readonly byte[] encoded;
        private readonly List<ClientEditor> children = new List<ClientEditor>();

        internal ClientEditor(int tag, byte[] content, byte[] encoded)
        {
            this.tag = tag;
            this.content = content;
            this.encoded = encoded;
        }

        /// <summary>
        /// Gets the identifier octet (e.g. 0x02 INTEGER, 0x30 SEQUENCE, 0xA0 [0]).
        /// </summary>
        internal int Tag
        {
            get { return this.tag; }
        }

        /// <summary>
        /// Gets the content octets.
        /// </summary>
        internal byte[] Content
        {
            get { return this.content; }
        }

        /// <summary>
        /// Gets the whole encoding: identifier, length and content.
        /// </summary>
        internal byte[] Encoded
        {
            get { return this.encoded; }
        }

        /// <summary>
        /// Gets the child elements of a constructed element (read only as deep as asked).
        /// </summary>
        internal List<ClientEditor> Children
        {
            get { return this.children; }
        }
    }

    /// <summary>
    /// ASN.1 BER/DER reader.
    /// </summary>
    internal static class ReferenceToken
    {
        /// <summary>
        /// Reads the elements in data; constructed elements get their children read, down to depth levels in all.
        /// </summary>
        internal static List<ClientEditor> ReadElements(byte[] data, int depth)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int position = 0;
            return Read(data, ref position, data.Length, depth, false);
        }

        private static List<ClientEditor> Read(byte[] data, ref int position, int end, int depth, bool untilEndOfContents)
        {
            List<ClientEditor> elements = new List<ClientEditor>();
            while (position < end)
            {
                if (untilEndOfContents && position + 1 < end && data[position] == 0 && data[position + 1] == 0)
                {
                    position += 2;
                    return elements;
                }
                if (!untilEndOfContents && data[position] == 0)
                {
                    break; // zero padding after the data, as in a signature's /Contents
                }

                int start = position;
                int tag = data[position++];
                if ((tag & 0x1F) == 0x1F)
                {
                    // high tag number: base-128 digits follow
                    while (Next(data, ref position, end) >= 0x80)
                    {
                    }
                }

                int first = Next(data, ref position, end);
                bool constructed = (tag & 0x20) != 0;
                List<ClientEditor> children = null;
                int contentStart = position;
                int contentEnd;
                if (first == 0x80)
                {
                    if (!constructed)
                    {
                        throw new FormatException("Indefinite length on a primitive ASN.1 element.");
                    }
                    children = Read(data, ref position, end, depth - 1, true);
                    contentEnd = position - 2;
                }
                else
                {
                    int length = first;
                    if (first > 0x80)
                    {
                        int count = first & 0x7F;
                        if (count > 4)
                        {
                            throw new FormatException("ASN.1 length too large.");
                        }
                        length = 0;
                        for (int i = 0; i < count; i++)
                        {
                            length = (length << 8) | Next(data, ref position, end);
                        }
                        contentStart = position;
                    }
                    if (length < 0 || contentStart + length > end)
                    {
                        throw new FormatException("ASN.1 length beyond the end of the data.");
                    }
                    contentEnd = contentStart + length;
                    position = contentEnd;
                    if (constructed && depth > 1)
                    {
                        int childPosition = contentStart;
                        children = Read(data, ref childPosition, contentEnd, depth - 1, false);
                    }
                }

                byte[] content = new byte[contentEnd - contentStart];
                Array.Copy(data, contentStart, content, 0, content.Length);
                byte[] encoded = new byte[position - start];
                Array.Copy(data, start, encoded, 0, encoded.Length);
                ClientEditor element = new ClientEditor(tag, content, encoded);
                if (children != null && depth > 1)
                {
                    element.Children.AddRange(children);
                }
                elements.Add(element);
            }
            if (untilEndOfContents)
            {
                throw new FormatException("ASN.1 end-of-contents missing.");
            }
            return elements;
        }

        private static int Next(byte[] data, ref int position, int end)
        {
            if (position >= end)
            {
                throw new FormatException("Truncated ASN.1 data.");
            }
            return data[position++];
        }
    }
}
