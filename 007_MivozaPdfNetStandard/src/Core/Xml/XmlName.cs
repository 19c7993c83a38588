using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.Core.Xml
{
    /// <summary>
    /// A qualified XML name as written ("prefix:local" or "local"). Two names are equal when their text is equal.
    /// </summary>
    internal sealed class XmlName : IEquatable<XmlName>
    {
        private readonly string value;
        private readonly string prefix;
        private readonly string localName;

        internal XmlName(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            this.value = value;
            int colon = value.IndexOf(':');
            this.prefix = colon < 0 ? string.Empty : value.Substring(0, colon);
            this.localName = colon < 0 ? value : value.Substring(colon + 1);
        }

        /// <summary>
        /// Gets the name as written.
        /// </summary>
        internal string Value
        {
            get { return this.value; }
        }

        /// <summary>
        /// Gets the prefix, or an empty string.
        /// </summary>
        internal string Prefix
        {
            get { return this.prefix; }
        }

        /// <summary>
        /// Gets the part after the prefix.
        /// </summary>
        internal string LocalName
        {
            get { return this.localName; }
        }

        public bool Equals(XmlName other)
        {
            return other != null && string.Equals(this.value, other.value, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as XmlName);
        }

        public override int GetHashCode()
        {
            return StringComparer.Ordinal.GetHashCode(this.value);
        }

        public override string ToString()
        {
            return this.value;
        }
    }

    /// <summary>
    /// Hands out one XmlName instance per name text.
    /// </summary>
    internal sealed class XmlNameCache
    {
        private readonly Dictionary<string, XmlName> names = new Dictionary<string, XmlName>(StringComparer.Ordinal);

        internal XmlName GetName(string value)
        {
            XmlName name;
            if (!this.names.TryGetValue(value, out name))
            {
                name = new XmlName(value);
                this.names[value] = name;
            }

            return name;
        }
    }
}
