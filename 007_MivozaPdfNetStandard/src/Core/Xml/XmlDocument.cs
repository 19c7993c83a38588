using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Mivoza.Pdf.Core.Xml
{
    /// <summary>
    /// An XML document of the library's small DOM. Loading keeps names as written, skips comments, processing
    /// instructions and white-space-only text, and collects the CSS rules of &lt;style&gt; elements (SVG) in Css.
    /// </summary>
    internal class XmlDocument
    {
        private readonly XmlNameCache names = new XmlNameCache();

        internal XmlNode Root { get; set; }

        /// <summary>
        /// Gets the CSS rules by selector ("rect", ".class", "#id"), or null when the document has no style sheet.
        /// </summary>
        internal Dictionary<string, Dictionary<string, string>> Css { get; private set; }

        /// <summary>
        /// Reads the document from a stream; the stream is not closed.
        /// </summary>
        internal void Load(Stream stream)
        {
            System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(stream);
            reader.Namespaces = false;
            reader.DtdProcessing = System.Xml.DtdProcessing.Ignore;
            reader.XmlResolver = null;
            reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;

            this.Root = null;
            this.Css = null;
            XmlNode current = null;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        XmlNode element = new XmlNode(this.names.GetName(reader.Name));
                        element.Document = this;
                        bool isEmpty = reader.IsEmptyElement;
                        if (reader.MoveToFirstAttribute())
                        {
                            do
                            {
                                element.Attributes[this.names.GetName(reader.Name)] = reader.Value;
                            }
                            while (reader.MoveToNextAttribute());
                            reader.MoveToElement();
                        }

                        string prefix = element.Name.Prefix;
                        XmlName declaration = this.names.GetName(prefix.Length == 0 ? "xmlns" : "xmlns:" + prefix);
                        if (element.Attributes.ContainsKey(declaration))
                        {
                            element.XmlNamespace = declaration;
                        }

                        if (current == null)
                        {
                            if (this.Root == null)
                            {
                                this.Root = element;
                            }
                        }
                        else
                        {
                            element.ParentNode = current;
                            current.ChildNodes.Add(element);
                        }

                        if (!isEmpty)
                        {
                            current = element;
                        }

                        break;

                    case System.Xml.XmlNodeType.EndElement:
                        if (current != null)
                        {
                            if (current.Name.LocalName == "style")
                            {
                                this.AddStyleSheet(current.Content);
                            }

                            current = current.ParentNode;
                        }

                        break;

                    case System.Xml.XmlNodeType.Text:
                    case System.Xml.XmlNodeType.CDATA:
                    case System.Xml.XmlNodeType.SignificantWhitespace:
                        if (current != null && reader.Value.Trim().Length > 0)
                        {
                            XmlNode textNode = XmlNode.CreateText(reader.Value);
                            textNode.Document = this;
                            textNode.ParentNode = current;
                            current.ChildNodes.Add(textNode);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Adds the rules of a CSS style sheet: "selector[, selector] { name: value; ... }".
        /// </summary>
        private void AddStyleSheet(string css)
        {
            if (string.IsNullOrEmpty(css))
            {
                return;
            }

            // drop comments
            StringBuilder sb = new StringBuilder(css.Length);
            for (int i = 0; i < css.Length; i++)
            {
                if (css[i] == '/' && i + 1 < css.Length && css[i + 1] == '*')
                {
                    int end = css.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? css.Length : end + 1;
                    continue;
                }

                sb.Append(css[i]);
            }

            css = sb.ToString();
            int position = 0;
            while (position < css.Length)
            {
                int open = css.IndexOf('{', position);
                if (open < 0)
                {
                    break;
                }

                int close = css.IndexOf('}', open + 1);
                if (close < 0)
                {
                    close = css.Length;
                }

                Dictionary<string, string> declarations = XmlNode.ParseDeclarations(css.Substring(open + 1, close - open - 1));
                foreach (string selector in css.Substring(position, open - position).Split(','))
                {
                    string key = selector.Trim();
                    if (key.Length == 0)
                    {
                        continue;
                    }

                    if (this.Css == null)
                    {
                        this.Css = new Dictionary<string, Dictionary<string, string>>(StringComparer.Ordinal);
                    }

                    Dictionary<string, string> rule;
                    if (!this.Css.TryGetValue(key, out rule))
                    {
                        rule = new Dictionary<string, string>(StringComparer.Ordinal);
                        this.Css[key] = rule;
                    }

                    foreach (KeyValuePair<string, string> declaration in declarations)
                    {
                        rule[declaration.Key] = declaration.Value;
                    }
                }

                position = close + 1;
            }
        }
    }
}
