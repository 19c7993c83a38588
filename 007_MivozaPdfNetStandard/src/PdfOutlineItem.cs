/*
 * Models the outline (bookmark) tree of a PDF document. Each PdfOutlineItem wraps an outline COS
 * dictionary and parses its action and destination once, at construction. It exposes title, color,
 * style and expanded state as views over that dictionary. PdfOutlineItemCollection holds an item's
 * children and, as items are inserted, replaced or removed, rewrites the /Prev, /Next, /First,
 * /Last, /Parent and /Count entries so the dictionaries form the linked list the file format
 * stores. A collection with no parent item stands for the top level and works on the catalog's
 * /Outlines dictionary, so its Document must be set before it is changed.
 */
using System.Collections.ObjectModel;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf
{
    /// <summary>
    /// Represents an element of the outline tree.
    /// </summary>
    public class PdfOutlineItem
    {
        /// <summary>
        /// Source of truth for title, color, flags and count; action and destination are cached
        /// separately in the fields below.
        /// </summary>
        PdfCosDictionary dictionary;
        PdfOutlineItem parent;
        PdfOutlineItemCollection items;
        PdfAction action;
        PdfDestination destination;


        /// <summary>
        /// Creates a new instance of the PdfOutline class.
        /// </summary>
        public PdfOutlineItem()
            : this(new PdfCosDictionaryContainer())
        {
            // A zero /Count makes a new item read as expanded and with no children.
            dictionary[PdfNames.Count] = new PdfCosNumber(0);
        }


        internal PdfOutlineItem(PdfCosDictionary dictionary)            
        {
            // The child collection starts empty even when the dictionary already has /First and
            // /Last entries; this constructor does not walk existing children.
            items = new PdfOutlineItemCollection(this);

            this.dictionary = dictionary;

            if (dictionary[PdfNames.A] != null)
            {
                // Only an /A entry that is a dictionary yields an action; any other object type
                // passes null to the factory.
                action = PdfAction.CreateAction(dictionary[PdfNames.A] as PdfCosDictionary);
            }

            if (dictionary[PdfNames.Dest] != null)
            {
                PdfCosArray dest = dictionary[PdfNames.Dest] as PdfCosArray;

                if (dest != null)
                {
                    // A numeric first element marks a page given by index, for example [0 /Fit];
                    // any other first element, such as a page reference, is treated as a direct
                    // page destination.
                    if (dest[0] is PdfCosNumber)
                    {
                        destination = new PdfPageNumberDestination(dest);
                    }
                    else
                    {
                        destination = new PdfPageDirectDestination(dest);
                    }
                }
                else
                {
                    // Named destinations can be stored as a string or as a name; both end up as a
                    // string NameObject so the rest of the code deals with one form.
                    PdfCosString strDest = dictionary[PdfNames.Dest] as PdfCosString;

                    if (strDest != null)
                    {
                        destination = new PdfNamedDestination();
                        ((PdfNamedDestination)destination).NameObject = strDest;
                    }
                    else
                    {
                        PdfCosName nameDest = dictionary[PdfNames.Dest] as PdfCosName;

                        if (nameDest != null)
                        {
                            destination = new PdfNamedDestination();
                            ((PdfNamedDestination)destination).NameObject = new PdfCosString(nameDest.Value);
                        }
                    }
                }
            }
        }

        internal PdfCosDictionary Dictionary
        {
            get
            {
                return dictionary;
            }
            set
            {
                // Only the dictionary reference is swapped; the cached action, destination and
                // child collection are left as they were.
                dictionary = value;
            }
        }


        /// <summary>
        /// Gets the underlying COS dictionary of the outline item.
        /// </summary>
        public PdfCosDictionary CosDictionary
        {
            get
            {
                return dictionary;
            }
        }


        /// <summary>
        /// Gets or sets the value specifying the outline item title.
        /// </summary>
        public string Title
        {
            get
            {
                return dictionary.GetKeyValueAsString("/Title", null);
            }
            set
            {
                if (value == null)
                {
                    dictionary[PdfNames.Title] = null;
                }
                else
                {
                    dictionary[PdfNames.Title] = new PdfCosString(value);
                }
            }
        }


        /// <summary>
        /// Gets the parent of the outline item.
        /// </summary>
        public PdfOutlineItem Parent
        {
            get
            {
                return parent;
            }
            internal set
            {
                 // Writing /Parent only when the parent actually changes avoids rewriting the
                 // entry on repeated assignments.
                 if (value != parent)
                {
                    parent = value;

                    if (parent != null)
                    {
                        dictionary[PdfNames.Parent] = parent.Dictionary;
                    }
                    else
                    {
                        dictionary[PdfNames.Parent] = null;
                    }
                }
            }
        }


        /// <summary>
        /// Gets the outline items collection.
        /// </summary>
        /// 
        public PdfOutlineItemCollection Items
        {
            get
            {
                return items;
            }
        }


        /// <summary>
        /// Gets or set the outline item color.
        /// </summary>
        public Graphics.PdfRgbColor Color
        {
            get
            {
                PdfCosArray color = dictionary[PdfNames.C] as PdfCosArray;
                if (color != null)
                {
                    // Only a three-component array is read as RGB; anything else falls through to
                    // black. Each component in 0..1 is scaled and rounded, so 0.5 gives 255 * 0.5
                    // + 0.5 = 128.
                    if (color.Length == 3)
                    {
                        double[] colors = color.ToDoubleArray();
                        return new Graphics.PdfRgbColor((byte)(255 * colors[0] + 0.5), (byte)(255 * colors[1] + 0.5), (byte)(255 * colors[2] + 0.5));
                    }
                }

                return new Graphics.PdfRgbColor(0, 0, 0); // black
            }
            set
            {
                if (value != null)
                {
                    dictionary[PdfNames.C] = new PdfCosArray(value.Components);
                }
                else
                {
                    dictionary[PdfNames.C] = null;
                }
            }
        }


        /// <summary>
        /// Gets or sets the outline item flags.
        /// </summary>
        /// 
        public PdfOutlineItemVisualStyle VisualStyle
        {
            get
            {

                // /F values above 3 are read as 0, so a stored 5 reports the default style.
                int flags = dictionary.GetKeyValueAsInt("/F", 0);
                if (flags > 3)
                {
                    flags = 0;
                }

                return (PdfOutlineItemVisualStyle)flags;
            }
            set
            {
                if (value != this.VisualStyle)
                {
                    int flags = (int)value;
                    // Any style outside 0..3 is stored as 0; the entry is written only when the
                    // style differs from what the getter currently reports.
                    if (flags < 0 || flags > 3)
                    {
                        flags = 0;
                    }

                    dictionary[PdfNames.F] = new PdfCosNumber(flags);
                }
            }
        }

        /// <summary>
        /// Gets or sets the action of the outline item.
        /// </summary>
        public PdfAction Action
        {
            get
            {
                return action;
            }
            set
            {
                // The comparison is by reference, so assigning the same action object again writes
                // nothing.
                if (action != value)
                {
                    action = value;

                    if (action == null)
                    {
                        dictionary[PdfNames.A] = null;
                    }
                    else
                    {
                        // An item carries either an action or a destination, so storing an action
                        // removes /Dest and the cached destination.
                        dictionary[PdfNames.A] = this.action.CosAction;
                        dictionary[PdfNames.Dest] = null;
                        this.destination = null;
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the destination of the outline item.
        /// </summary>
        public PdfDestination Destination
        {
            get
            {
                return destination;
            }
            set
            {
                if (destination != value)
                {
                    destination = value;

                    if (destination == null)
                    {
                        dictionary[PdfNames.Dest] = null;
                    }
                    else
                    {
                        PdfNamedDestination named = value as PdfNamedDestination;

                        // A named destination is stored as its name string, while every other kind
                        // stores its destination array.
                        if (named != null)
                        {
                            dictionary[PdfNames.Dest] = named.NameObject;
                        }
                        else
                        {
                            dictionary[PdfNames.Dest] = destination.DestinationArray;
                        }

                        // Mirror of the Action setter: storing a destination removes /A and the
                        // cached action.
                        dictionary[PdfNames.A] = null;
                        this.action = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets value specifying whether the outline item will be expanded when the outlines panel will be opened. 
        /// </summary>
        public bool Expanded
        {
            get
            {
                // The sign of /Count holds the expanded state; a zero count reads as expanded.
                return Count >= 0;
            }
            set
            {
                if (value != Expanded)
                {
                    // Toggling negates the count, so 3 becomes -3 when collapsing. With a count of
                    // 0 the negation changes nothing, and such an item keeps reading as expanded.
                    Count = -Count; 
                }
            }
        }


        internal int Count
        {
            get
            {
                return dictionary.GetKeyValueAsInt("/Count", 0);
            }
            set
            {
                // Writes only on change, so setting the same count leaves the dictionary
                // untouched.
                if (value != Count)
                {
                    dictionary[PdfNames.Count] = new PdfCosNumber(value);
                }
            }
        }

        /// <summary>
        /// Returns string representation of the PdfOutline instance.
        /// </summary>
        /// <returns>Gets string representation of the PdfOutline instance.</returns>
        public override string ToString()
        {
            // Returns null when the item has no /Title.
            return Title;
        }
    }

    /// <summary>
    /// Contains collection of outline items.
    /// </summary>
    public class PdfOutlineItemCollection : Collection<PdfOutlineItem>
    {
        /// <summary>
        /// Null for the top-level collection, whose links and count then live in the catalog's
        /// /Outlines dictionary.
        /// </summary>
        PdfOutlineItem parentItem;
        /// <summary>
        /// Used only when parentItem is null, to reach the catalog's /Outlines dictionary.
        /// </summary>
        PdfFixedDocument document;
        /// <summary>
        /// When true, InsertItem leaves the parent's /Count alone; RemoveItem and ClearItems do not
        /// check it.
        /// </summary>
        bool skipCountUpdate;


        internal PdfOutlineItemCollection(PdfOutlineItem parentItem)
        {
            this.parentItem = parentItem;
            this.skipCountUpdate = false;
        }


        internal PdfOutlineItem ParentItem
        {
            get
            {
                return parentItem;
            }
            set
            {
                parentItem = value;
            }
        }


        internal PdfFixedDocument Document
        {
            get
            {
                return document;
            }
            set
            {
                document = value;
            }
        }      
        

        internal bool SkipCountUpdate
        {
            get
            {
                return skipCountUpdate;
            }
            set
            {
                skipCountUpdate = value;
            }
        }


        /// <summary>
        /// Inserts an element into the collection at specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert an element.</param>
        /// <param name="newItem">The element to insert.</param>
        protected override void InsertItem(int index, PdfOutlineItem newItem)
        {
            if (newItem == null) throw new System.ArgumentNullException("outline");

            // The base insert runs first so that Count and Items already include the new item when
            // UpdateLinks picks its case.
            base.InsertItem(index, newItem);

            newItem.Parent = parentItem;

            // Top-level items get /Parent pointing at the /Outlines dictionary, because they have
            // no PdfOutlineItem parent to reference.
            if (parentItem == null)
            {
                PdfCosDictionary outlines = document.PdfFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;
                if (outlines != null)
                {
                    newItem.Dictionary[PdfNames.Parent] = outlines;
                }
            }

            // correct prev/next links in the list of items.                                    
            UpdateLinks(index, newItem);            

            PdfCosDictionary parent = null;

            if (parentItem != null)
            {
                parent = parentItem.Dictionary;
            }
            else
            {
                parent = document.PdfFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;                
            }

            if (!skipCountUpdate)
            {
                // The count grows away from zero and keeps its sign, counting only this direct
                // child. For example 2 becomes 3, -2 becomes -3, and 0 becomes -1, so a parent
                // receiving its first child through here reads as collapsed.
                int parentCount = parent.GetKeyValueAsInt("/Count", 0);

                if (parentCount > 0)
                {
                    parentCount++; // add new item
                }
                else
                {
                    parentCount--; // add new item
                }

                parent[PdfNames.Count] = new PdfCosNumber(parentCount);                
            }
        }

        /// <summary>
        /// Replaces the element at specific index with a new value.
        /// </summary>
        /// <param name="index">The zero-based index of the element to replace.</param>
        /// <param name="newItem">The new value for the element to replace.</param>
        protected override void SetItem(int index, PdfOutlineItem newItem)
        {
            if (newItem == null) throw new System.ArgumentNullException("outline");
             
            // The replaced item is fully unlinked before the swap so it carries no stale /Prev,
            // /Next or /Parent. /Count is not touched because the number of children stays the
            // same.
            PdfOutlineItem currentItem = Items[index];
            currentItem.Dictionary[PdfNames.Prev] = null;
            currentItem.Dictionary[PdfNames.Next] = null;
            currentItem.Parent = null;

            base.SetItem(index, newItem);

            newItem.Parent = parentItem;
            UpdateLinks(index, newItem);
        }

        /// <summary>
        /// Removes an element from the collection at specific index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        protected override void RemoveItem(int index)
        {
            PdfOutlineItem outline = Items[index];

            // After the base removal, Count is the new size, which the First/Last checks below
            // rely on.
            base.RemoveItem(index);

            // remove and correct prev/next links in the Prev/Next of Items
            PdfCosDictionary prev = outline.Dictionary[PdfNames.Prev] as PdfCosDictionary;
            // The removed item's own /Prev and /Next still name its neighbors. Both sides are
            // cleared first, and only when both neighbors exist are they joined to each other.
            if (prev != null)
            {
                prev[PdfNames.Next] = null;                
            }

            PdfCosDictionary next = outline.Dictionary[PdfNames.Next] as PdfCosDictionary;
            if (next != null)
            {
                next[PdfNames.Prev] = null;                
            }

            if (prev != null && next != null)
            {
                prev[PdfNames.Next] = outline.Dictionary[PdfNames.Next];
                next[PdfNames.Prev] = outline.Dictionary[PdfNames.Prev];
            }

            // correct Prev/Next for removed item.
            outline.Dictionary[PdfNames.Prev] = null;
            // Clearing the removed item's links leaves it free to be inserted elsewhere.
            outline.Dictionary[PdfNames.Next] = null;
            
            // correct First/Last for Root Outlines Dictionary or Parent.
            PdfCosDictionary parent = null;

            if (parentItem != null)
            {
                parent = parentItem.Dictionary;
            }
            else
            {
                parent = document.PdfFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;               
            }

            // Removing index 0 moves /First to the new first item, or clears it when the list is
            // now empty.
            if (index == 0)
            {
                parent[PdfNames.First] = null;

                if (Count > 0)
                {
                    parent[PdfNames.First] = Items[0].Dictionary;
                }
            }

            // Since Count already dropped by one, index == Count means the last item was removed.
            // For example, removing index 2 from three items leaves Count 2, so /Last becomes
            // Items[1].
            if (index == Count)
            {
                parent[PdfNames.Last] = null;

                if (Count > 0)
                {
                    parent[PdfNames.Last] = Items[Count - 1].Dictionary;
                }
            }


            int parentCount = parent.GetKeyValueAsInt("/Count", 0);

            // The count shrinks toward zero keeping its sign: 3 becomes 2 and -3 becomes -2, while
            // 0 is not positive and so becomes 1.
            if (parentCount > 0)
            {
                parentCount--; // remove item.
            }
            else
            {
                parentCount++; // remove item.
            }

            parent[PdfNames.Count] = new PdfCosNumber(parentCount);


            outline.Parent = null;
        }

        /// <summary>
        /// Clears all elements from the collection.
        /// </summary>
        protected override void ClearItems()
        {
            PdfCosDictionary parent = null;
            if (parentItem != null)
            {
                parent = parentItem.Dictionary;
            }
            else
            {
                parent = document.PdfFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;                
            }

            // The parent's list entries and count are reset before the children are dropped.
            parent[PdfNames.First] = null;
            parent[PdfNames.Last] = null;
            parent[PdfNames.Count] = new PdfCosNumber(0);

            // Each child's own subtree is cleared first, which in turn resets that child's /First,
            // /Last and /Count.
            foreach (PdfOutlineItem item in this.Items)
            {
                item.Items.Clear();
            }

            base.ClearItems();
        }


        /// <summary>
        /// Called after the item is already at its index, so Count includes it. Up to two of the
        /// branches below can run: for a single item both the first and last branches run, while an
        /// interior item is handled only by the third branch.
        /// </summary>
        void UpdateLinks(int index, PdfOutlineItem item)
        {
            if (index == 0)
            {
                // correct prev link                                        
                item.Dictionary[PdfNames.Prev] = null;

                // With more than one item the old first element is now at index 1 and becomes the
                // new item's successor.
                if (Count > 1)
                {
                    // correct next
                    item.Dictionary[PdfNames.Next] = Items[1].Dictionary;
                    Items[1].Dictionary[PdfNames.Prev] = item.Dictionary;
                    // Resets the neighbor's modified flag right after its /Prev entry is written.
                    Items[1].Dictionary.IsModified = false;
                }
                else
                {
                    item.Dictionary[PdfNames.Next] = null;
                }

                PdfCosDictionary parentDict = null;

                if (this.parentItem != null)
                {
                    parentDict = this.parentItem.Dictionary;
                }
                else
                {
                    // A top-level collection uses the catalog's /Outlines dictionary as the parent
                    // holding /First and /Last.
                    parentDict = this.document.PdfFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;
                    
                }

                // correct first element for the parent.                
                parentDict[PdfNames.First] = item.Dictionary;
            }

            if (index == Count - 1)
            {
                // correct next                        
                item.Dictionary[PdfNames.Next] = null;

                // The former last element now sits at index - 1 and becomes the new item's
                // predecessor.
                if (Count > 1)
                {
                    // correct prev.
                    item.Dictionary[PdfNames.Prev] = Items[index - 1].Dictionary;
                    Items[index - 1].Dictionary[PdfNames.Next] = item.Dictionary;
                    Items[index - 1].Dictionary.IsModified = false;
                }
                else
                {
                    item.Dictionary[PdfNames.Prev] = null;
                }

                PdfCosDictionary parentDict = null;

                if (this.parentItem != null)
                {
                    parentDict = this.parentItem.Dictionary;
                }
                else
                {
                    parentDict = this.document.PdfFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;
                }

                // correct last element for the parent.                
                parentDict[PdfNames.Last] = item.Dictionary;
            }

            if (index > 0)
            {
                // Interior positions link to both neighbors. For example, inserting at index 1
                // into three items (Count 4) links Items[0] and Items[2].
                if (index < Count - 1)
                {
                    // correct next and prev given item.
                    item.Dictionary[PdfNames.Prev] = Items[index - 1].Dictionary;
                    Items[index - 1].Dictionary[PdfNames.Next] = item.Dictionary;
                    Items[index - 1].Dictionary.IsModified = false;

                    item.Dictionary[PdfNames.Next] = Items[index + 1].Dictionary;
                    Items[index + 1].Dictionary[PdfNames.Prev] = item.Dictionary;
                    Items[index + 1].Dictionary.IsModified = false;
                }
            }
        }        
    }
}
