/*
 * Wraps PDF JavaScript action dictionaries and keeps a collection of them in step with a flat
 * name/value array read from the catalog's Names/JavaScript name tree. The collection flattens
 * that tree by walking Names and Kids recursively, then builds one block per key/dictionary pair.
 * Inserts, replacements, removals and clears on the collection are mirrored into the array at
 * positions index*2 and index*2+1. Script text lives in the block's JS stream and is
 * flate-compressed when longer than 32 bytes or when the stream already declares a filter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf
{
    /// <summary>
    /// Represents a JavaScript code.
    /// </summary>
    public class PdfJavaScriptBlock
    {
        /// <summary>
        /// Action dictionary for this block; the collection inserts this same object into its
        /// entries array.
        /// </summary>
        PdfCosDictionary dictionary;
        /// <summary>
        /// Name-tree key; it starts as an empty string and is replaced when the block is read from
        /// a tree or added to a collection.
        /// </summary>
        PdfCosString name;


        /// <summary>
        /// Creates a new instance of the PdfJavaScriptBlock class.
        /// </summary>
        public PdfJavaScriptBlock()
        {
            PdfCosStream js = new PdfCosStream();

            // S and a JS stream are always set, so SourceCode can cast the JS entry to
            // PdfCosStream.
            dictionary = new PdfCosDictionaryContainer();

            dictionary[PdfNames.S] = PdfNames.JavaScript;
            dictionary[PdfNames.JS] = js;

            name = new PdfCosString();
        }


        /// <summary>
        /// Creates a new instance of the PdfJavaScriptBlock class.
        /// </summary>
        /// <param name="javaScript">A value specifying the java script code.</param>
        public PdfJavaScriptBlock(string javaScript)
            : this()
        {
            SourceCode = javaScript;
        }


        /// <summary>
        /// Only the JS entry of javaScriptDictionary is carried over; the block keeps the new
        /// dictionary made by this(), with S set to JavaScript.
        /// </summary>
        internal PdfJavaScriptBlock(PdfCosDictionary javaScriptDictionary)            
            : this()
        {
            PdfCosObject js = javaScriptDictionary[PdfNames.JS];

            // A missing JS entry leaves the block with an empty stream.
            if (js == null)
            {
                js = new PdfCosStream();
                this.dictionary[PdfNames.JS] = js;
            }
            else if (js is PdfCosString)
            {
                // A string-valued JS entry is turned into a stream so the SourceCode getter's cast
                // holds; the text is written back through the SourceCode setter, which may
                // compress it.
                PdfCosString jsString = (PdfCosString)js;
                js = new PdfCosStream();
                this.dictionary[PdfNames.JS] = js;
                SourceCode = jsString.Value;
            }
            else
            {
                // Any other value is reused as it is, keeping its existing data and filter.
                this.dictionary[PdfNames.JS] = js;
            }
        }


        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return dictionary;
            }
        }


        /// <summary>
        /// The collection writes this same object into its entries array, so key changes made
        /// through Name are visible there as well.
        /// </summary>
        internal PdfCosString NameKey
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }


        /// <summary>
        /// Gets the name of the java script code.
        /// </summary>
        public string Name
        {
            get
            {
                return name.Value;
            }
            set
            {
                // Null or empty names are rejected, so a name cannot be cleared through this
                // property.
                if (string.IsNullOrEmpty(value)) throw new ArgumentNullException("Name");

                name.Value = value;
            }
        }


        /// <summary>
        /// Gets or sets the source code of the java script.
        /// </summary>
        public string SourceCode
        {
            get
            {
                // Reads the decoded stream data, then turns the bytes into text with
                // ProjectTable.DecodeTextString.
                PdfBlockStream m = (dictionary[PdfNames.JS] as PdfCosStream).DecodedStream as PdfBlockStream;

                byte[] buff = m.ToArray();
                return ProjectTable.DecodeTextString(buff, 0, buff.Length);
            }
            set
            {
                if (value == null) throw new ArgumentNullException("Script", "script cannot be null.");

                // The text is encoded with NetworkToken.Instance before it is buffered.
                byte[] data = NetworkToken.Instance.Encode(value);
                PdfBlockStream m = new PdfBlockStream();
                m.Write(data, 0, data.Length);
                data = null;

                PdfCosStream js = dictionary[PdfNames.JS] as PdfCosStream;

                // A 40-byte script is compressed and Filter is set to FlateDecode; a 10-byte
                // script is still compressed if the stream already has a Filter, so the data
                // matches the declared filter.
                if (m.Length > 32 || js[PdfNames.Filter] != null)
                {
                    // use deflate compression
                    m = LineType.FlateEncode(m);
                    js[PdfNames.Filter] = PdfNames.FlateDecode;
                }

                js.InternalStream = m;
            }
        }
    }


    /// <summary>
    /// Represents a collection of java script objects.
    /// </summary>
    public class PdfJavaScriptBlockCollection : Collection<PdfJavaScriptBlock>
    {
        /// <summary>
        /// Flat key/value list [name0, dict0, name1, dict1, ...]; item i sits at 2i and 2i+1.
        /// </summary>
        PdfCosArray entries;


        internal PdfJavaScriptBlockCollection(PdfCosDictionary catalog)
        {
            PdfCosDictionary namesDictionary = catalog[PdfNames.Names] as PdfCosDictionary;

            if (namesDictionary != null)
            {
                PdfCosDictionary javascriptDictionary = namesDictionary[PdfNames.JavaScript] as PdfCosDictionary;

                if (javascriptDictionary != null)
                {
                    this.entries = FlattenNameTree(javascriptDictionary);
                }
            }

            // With no Names or JavaScript entry, the collection starts from an empty, unattached
            // array.
            if (this.entries == null)
            {
                this.entries = new PdfCosArray();
            }

            // Steps through pairs: an array of length 4 gives items 0 and 1. base.InsertItem is
            // used so the override does not add the pairs to entries a second time.
            for (int i = 0; i < this.entries.Length; i += 2)
            {
                PdfJavaScriptBlock item = new PdfJavaScriptBlock(this.entries[i + 1] as PdfCosDictionary);
                item.NameKey = this.entries[i] as PdfCosString;
                base.InsertItem(i / 2, item);
            }
        }


        internal PdfCosArray Names
        {
            get
            {
                return entries;
            }
        }


        PdfCosArray FlattenNameTree(PdfCosDictionary root)
        {
            PdfCosArray names = new PdfCosArray();

            CollectNames(names, root);

            return names;
        }


        void CollectNames(PdfCosArray target, PdfCosDictionary node)
        {
            CollectNames(target, node, new HashSet<PdfCosDictionary>());
        }


        void CollectNames(PdfCosArray target, PdfCosDictionary node, HashSet<PdfCosDictionary> visited)
        {
            // The visited set stops the walk when a node is reached again through Kids, such as in
            // a cyclic tree.
            if (!visited.Add(node))
            {
                return;
            }

            PdfCosArray namesArray = node[PdfNames.Names] as PdfCosArray;

            if (namesArray != null)
            {
                // A trailing unpaired element is ignored: a Names array of length 5 yields count
                // 2. Pairs with a non-string key or non-dictionary value are skipped.
                int count = namesArray.Length / 2;

                for (int i = 0; i < count; i++)
                {
                    PdfCosString name = namesArray[2 * i] as PdfCosString;
                    PdfCosDictionary javascript = namesArray[2 * i + 1] as PdfCosDictionary;

                    if (name != null && javascript != null)
                    {
                        target.Add(name);
                        target.Add(javascript);
                    }
                }
            }

            PdfCosArray kidsArray = node[PdfNames.Kids] as PdfCosArray;

            if (kidsArray != null)
            {
                for (int i = 0; i < kidsArray.Length; i++)
                {
                    PdfCosDictionary kid = kidsArray[i] as PdfCosDictionary;
                    CollectNames(target, kid, visited);
                }
            }
        }

        /// <summary>
        /// Inserts an element at specified index in the collection.
        /// </summary>
        /// <param name="index">The index to insert element at.</param>
        /// <param name="newItem">The element to insert.</param>
        protected override void InsertItem(int index, PdfJavaScriptBlock newItem)
        {
            // Adding a block that is already present is silently ignored.
            if (IndexOf(newItem) == -1)
            {
                base.InsertItem(index, newItem);

                if (string.IsNullOrEmpty(newItem.Name))
                {
                    // Count already includes the new item here, so the generated key is the
                    // current tick count followed by the new size.
                    newItem.NameKey = new PdfCosString(DateTime.Now.Ticks.ToString() + Count.ToString());
                    entries.Insert(index * 2, newItem.NameKey);
                }
                else
                {
                    entries.Insert(index * 2, newItem.NameKey);
                }

                // The key goes in before the dictionary, keeping the key/value order at 2*index.
                entries.Insert(index * 2 + 1, newItem.CosDictionary);
            }
           
        }

        /// <summary>
        /// Sets an item at the specific location in the collection.
        /// </summary>
        /// <param name="index">The index of the element to set.</param>
        /// <param name="newItem">The value of the element to set.</param>
        protected override void SetItem(int index, PdfJavaScriptBlock newItem)
        {
            // Replaces both halves of the pair; SortByName's swaps go through here, so entries is
            // reordered with the items.
            base.SetItem(index, newItem);

            entries[index * 2] = newItem.NameKey;
            entries[index * 2 + 1] = newItem.CosDictionary;
        }

        /// <summary>
        /// Removes an element at specific location in the collection.
        /// </summary>
        /// <param name="index"></param>
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);

            // The value at 2*index+1 is removed before the key at 2*index, so the key's position
            // is not shifted first: for index 1, element 3 is removed, then element 2.
            entries.RemoveAt(index * 2 + 1);
            entries.RemoveAt(index * 2);
        }


        /// <summary>
        /// Clears the all elements from collection.
        /// </summary>
        protected override void ClearItems()
        {
            entries.Clear();

            base.ClearItems();
        }


        /// <summary>
        /// Bubble sort by Name using string.CompareTo; passes repeat until one makes no swap.
        /// </summary>
        internal void SortByName()
        {
            bool sorted = false;

            while (!sorted)
            {
                sorted = true;

                for (int i = 0; i < Count - 1; i++)
                {
                    if (this[i].Name.CompareTo(this[i + 1].Name) > 0)
                    {
                        PdfJavaScriptBlock temp = this[i];
                        this[i] = this[i + 1];
                        this[i + 1] = temp;
                        sorted = false;
                        continue;
                    }
                }
            }
        }


        /// <summary>
        /// Adds the java script file into the java script collection.
        /// </summary>
        /// <param name="javaScript">The string value specifying the java script to add.</param>
        public void Add(string javaScript)
        {
            // The new block has an empty name, so InsertItem gives it a generated key.
            PdfJavaScriptBlock item = new PdfJavaScriptBlock();
            item.SourceCode = javaScript;
            Add(item);
        }


        /// <summary>
        /// Gets the java script block from the collection by the specific name.
        /// </summary>
        /// <param name="name">Name of the java script block.</param>
        /// <returns>PdfJavaScriptBlock object.</returns>
        public PdfJavaScriptBlock this[string name]
        {
            // Linear search that returns the first block with a matching name, or null if none
            // matches.
            get
            {
                PdfJavaScriptBlock block = null;

                for (int i = 0; i < Count; i++)
                {
                    if (this[i].Name == name)
                    {
                        block = this[i];
                        break;
                    }
                }

                return block;
            }
        }
    }
}
