using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Mivoza.Pdf.Core.Xml
{
    /// <summary>
    /// Element or text node of the library's small XML DOM (XMP, SVG, XFDF and XFA data). Element names and
    /// attribute names are kept as written, prefixes included; namespace declarations are ordinary attributes.
    /// </summary>
    internal class XmlNode
    {
        private const string XmlNamespaceUri = "http://www.w3.org/XML/1998/namespace";
        private const string XmlnsNamespaceUri = "http://www.w3.org/2000/xmlns/";
        private static readonly XmlName TextName = new XmlName("#text");
        private static readonly XmlName StyleName = new XmlName("style");

        private XmlAttributes attributes = new XmlAttributes();
        private readonly List<XmlNode> childNodes = new List<XmlNode>();
        private string text;

        /// <summary>
        /// Creates an element.
        /// </summary>
        internal XmlNode(XmlName name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            this.Name = name;
            this.Type = XmlNodeType.Element;
        }

        /// <summary>
        /// Creates a text node.
        /// </summary>
        internal static XmlNode CreateText(string text)
        {
            XmlNode node = new XmlNode(TextName);
            node.Type = XmlNodeType.Text;
            node.text = text;
            return node;
        }

        internal XmlName Name { get; private set; }

        internal XmlNodeType Type { get; private set; }

        /// <summary>
        /// Gets the document the node was read from, or null for nodes made in code.
        /// </summary>
        internal XmlDocument Document { get; set; }

        internal XmlNode ParentNode { get; set; }

        /// <summary>
        /// Gets or sets the name of the attribute declaring the element's namespace (e.g. "xmlns:x").
        /// </summary>
        internal XmlName XmlNamespace { get; set; }

        /// <summary>
        /// Gets or sets the attributes; a missing attribute reads as null.
        /// </summary>
        internal XmlAttributes Attributes
        {
            get { return this.attributes; }
            set { this.attributes = value ?? new XmlAttributes(); }
        }

        /// <summary>
        /// Gets the child elements and text nodes.
        /// </summary>
        internal List<XmlNode> ChildNodes
        {
            get { return this.childNodes; }
        }

        /// <summary>
        /// Gets or sets the text: for an element, the text of its text children (setting it replaces them).
        /// </summary>
        internal string Content
        {
            get
            {
                if (this.Type == XmlNodeType.Text)
                {
                    return this.text;
                }

                StringBuilder sb = null;
                string single = null;
                foreach (XmlNode child in this.childNodes)
                {
                    if (child.Type != XmlNodeType.Text)
                    {
                        continue;
                    }

                    if (single == null && sb == null)
                    {
                        single = child.text;
                    }
                    else
                    {
                        if (sb == null)
                        {
                            sb = new StringBuilder(single);
                        }

                        sb.Append(child.text);
                    }
                }

                return sb != null ? sb.ToString() : (single ?? string.Empty);
            }

            set
            {
                if (this.Type == XmlNodeType.Text)
                {
                    this.text = value;
                    return;
                }

                this.childNodes.RemoveAll(n => n.Type == XmlNodeType.Text);
                if (!string.IsNullOrEmpty(value))
                {
                    XmlNode textNode = CreateText(value);
                    textNode.ParentNode = this;
                    textNode.Document = this.Document;
                    this.childNodes.Insert(0, textNode);
                }
            }
        }

        /// <summary>
        /// Gets the declarations of the style attribute ("name: value; ..."), or null when there is none.
        /// </summary>
        internal IDictionary<string, string> Style
        {
            get
            {
                string style = this.attributes[StyleName];
                return style == null ? null : ParseDeclarations(style);
            }
        }

        /// <summary>
        /// Returns the first child element with the given name.
        /// </summary>
        internal XmlNode SelectSingleNode(string name)
        {
            return this.SelectSingleNode(new string[] { name });
        }

        /// <summary>
        /// Follows a path of child element names and returns the element reached, or null.
        /// </summary>
        internal XmlNode SelectSingleNode(string[] path)
        {
            XmlNode node = this;
            foreach (string step in path)
            {
                XmlNode next = null;
                foreach (XmlNode child in node.childNodes)
                {
                    if (child.Type == XmlNodeType.Element && child.IsNamed(step))
                    {
                        next = child;
                        break;
                    }
                }

                if (next == null)
                {
                    return null;
                }

                node = next;
            }

            return node;
        }

        /// <summary>
        /// Returns the first child element with the given name that has the attribute; when attributeValue is not
        /// null the attribute must also have that value.
        /// </summary>
        internal XmlNode SelectSingleNode(string name, string attributeName, string attributeValue)
        {
            XmlName attribute = new XmlName(attributeName);
            foreach (XmlNode child in this.childNodes)
            {
                if (child.Type != XmlNodeType.Element || !child.IsNamed(name))
                {
                    continue;
                }

                string value = child.attributes[attribute];
                if (value != null && (attributeValue == null || value == attributeValue))
                {
                    return child;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the child elements with the given name.
        /// </summary>
        internal List<XmlNode> SelectNodes(string name)
        {
            List<XmlNode> result = new List<XmlNode>();
            foreach (XmlNode child in this.childNodes)
            {
                if (child.Type == XmlNodeType.Element && child.IsNamed(name))
                {
                    result.Add(child);
                }
            }

            return result;
        }

        /// <summary>
        /// Writes the node and its children.
        /// </summary>
        internal virtual void Save(System.Xml.XmlWriter writer)
        {
            if (this.Type == XmlNodeType.Text)
            {
                writer.WriteString(this.text ?? string.Empty);
                return;
            }

            string prefix = this.Name.Prefix;
            string ns = this.LookupNamespace(prefix);
            writer.WriteStartElement(prefix.Length == 0 ? null : prefix, this.Name.LocalName, ns);

            foreach (KeyValuePair<XmlName, string> attribute in this.attributes)
            {
                XmlName name = attribute.Key;
                if (name.Value == "xmlns")
                {
                    if (ns.Length > 0 && prefix.Length == 0)
                    {
                        // already declared by WriteStartElement
                        continue;
                    }

                    writer.WriteAttributeString("xmlns", attribute.Value);
                }
                else if (name.Prefix == "xmlns")
                {
                    writer.WriteAttributeString("xmlns", name.LocalName, XmlnsNamespaceUri, attribute.Value);
                }
                else if (name.Prefix.Length > 0)
                {
                    writer.WriteAttributeString(name.Prefix, name.LocalName, this.LookupNamespace(name.Prefix), attribute.Value);
                }
                else
                {
                    writer.WriteAttributeString(name.LocalName, attribute.Value);
                }
            }

            foreach (XmlNode child in this.childNodes)
            {
                child.Save(writer);
            }

            writer.WriteEndElement();
        }

        private bool IsNamed(string name)
        {
            return this.Name.Value == name || (name.IndexOf(':') < 0 && this.Name.LocalName == name);
        }

        /// <summary>
        /// Finds the namespace bound to a prefix by the declarations on this node and its ancestors.
        /// A prefix declared nowhere gets a placeholder namespace so that it can still be written.
        /// </summary>
        private string LookupNamespace(string prefix)
        {
            if (prefix == "xml")
            {
                return XmlNamespaceUri;
            }

            XmlName declaration = new XmlName(prefix.Length == 0 ? "xmlns" : "xmlns:" + prefix);
            for (XmlNode node = this; node != null; node = node.ParentNode)
            {
                string value = node.attributes[declaration];
                if (value != null)
                {
                    return value;
                }
            }

            return prefix.Length == 0 ? string.Empty : "urn:undeclared:" + prefix;
        }

        /// <summary>
        /// Parses CSS declarations "name: value; name: value".
        /// </summary>
        internal static Dictionary<string, string> ParseDeclarations(string text)
        {
            Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (string declaration in text.Split(';'))
            {
                int colon = declaration.IndexOf(':');
                if (colon <= 0)
                {
                    continue;
                }

                string name = declaration.Substring(0, colon).Trim();
                string value = declaration.Substring(colon + 1).Trim();
                if (name.Length > 0)
                {
                    result[name] = value;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// A node holding XML text that is written as it is.
    /// </summary>
    internal class XmlRawNode : XmlNode
    {
        private static readonly XmlName RawName = new XmlName("#raw");
        private readonly string xml;

        internal XmlRawNode(string xml)
            : base(RawName)
        {
            this.xml = xml;
        }

        internal override void Save(System.Xml.XmlWriter writer)
        {
            writer.WriteRaw(this.xml);
        }
    }

    /// <summary>
    /// The attributes of an element. Reading a missing attribute gives null.
    /// A Dictionary&lt;XmlName, string&gt; can be assigned where attributes are expected; its entries are copied.
    /// </summary>
    internal sealed class XmlAttributes : IEnumerable<KeyValuePair<XmlName, string>>
    {
        private readonly Dictionary<XmlName, string> items = new Dictionary<XmlName, string>();
        private readonly List<XmlName> order = new List<XmlName>();

        internal int Count
        {
            get { return this.items.Count; }
        }

        internal string this[XmlName name]
        {
            get
            {
                string value;
                return this.items.TryGetValue(name, out value) ? value : null;
            }

            set
            {
                if (!this.items.ContainsKey(name))
                {
                    this.order.Add(name);
                }

                this.items[name] = value;
            }
        }

        internal bool ContainsKey(XmlName name)
        {
            return this.items.ContainsKey(name);
        }

        internal bool TryGetValue(XmlName name, out string value)
        {
            return this.items.TryGetValue(name, out value);
        }

        internal bool Remove(XmlName name)
        {
            this.order.Remove(name);
            return this.items.Remove(name);
        }

        public static implicit operator XmlAttributes(Dictionary<XmlName, string> dictionary)
        {
            if (dictionary == null)
            {
                return null;
            }

            XmlAttributes attributes = new XmlAttributes();
            foreach (KeyValuePair<XmlName, string> item in dictionary)
            {
                attributes[item.Key] = item.Value;
            }

            return attributes;
        }

        public IEnumerator<KeyValuePair<XmlName, string>> GetEnumerator()
        {
            foreach (XmlName name in this.order)
            {
                yield return new KeyValuePair<XmlName, string>(name, this.items[name]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
