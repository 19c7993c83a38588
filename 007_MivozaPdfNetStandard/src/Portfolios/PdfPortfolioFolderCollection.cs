/*
 * Keeps an ordered list of portfolio folder wrappers in step with the PDF's linked chain of folder
 * dictionaries. In that chain, the parent's Child entry points to the first subfolder and each
 * folder's Next entry points to its sibling. The constructor reads the chain once. After that,
 * every insert, replace and remove goes through the overridden Collection hooks, which change the
 * in-memory list first and then rewrite Child and Next so the dictionaries follow the list order.
 * BuildNavLinks relies on Items already holding the new item, while ExtractPrevFolder walks the
 * dictionary chain rather than Items to find a predecessor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Portfolios
{
    /// <summary>
    /// Represents a collection of portfolio folders.
    /// </summary>
    public class PdfPortfolioFolderCollection : Collection<PdfPortfolioFolder>
    {
        #region Members

        /// <summary>
        /// Folder whose Child entry heads the chain this collection mirrors; it is set once by the
        /// constructor.
        /// </summary>
        PdfPortfolioFolder mParentFolder;
        PdfPortfolio owner;

        #endregion //Members

        #region Constructors

        internal PdfPortfolioFolderCollection(PdfPortfolioFolder parent)
        {
            mParentFolder = parent;

            int index = 0;
            HashSet<PdfCosDictionary> visited = new HashSet<PdfCosDictionary>();
            PdfCosDictionary child = mParentFolder.Dictionary[PdfNames.Child] as PdfCosDictionary;
            // The visited set ends the walk if a Next entry loops back to an earlier folder, so a
            // cyclic chain yields each folder once instead of looping forever.
            while (child != null && visited.Add(child))
            {
                PdfPortfolioFolder item = new PdfPortfolioFolder(child);
                // The base insert is called so the override's Parent assignment and link rewriting
                // are skipped, and the chain read from the file is left as it is.
                base.InsertItem(index, item);
                index++;
                child = child[PdfNames.Next] as PdfCosDictionary;
            }
        }

        #endregion //Constructors

        #region Properties

        /// <summary>
        /// Gets the parent folder of the current collection.
        /// </summary>
        public PdfPortfolioFolder Parent
        {
            get
            {
                return mParentFolder;
            }
        }

        internal PdfPortfolio Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Inserts a folder into the collection at the specified index.
        /// </summary>
        /// <param name="index">Index at which folder has to be inserted.</param>
        /// <param name="newItem">The portfolio folder to insert.</param>
        protected override void InsertItem(int index, PdfPortfolioFolder newItem)
        {
            if (newItem == null)
            {
                throw new ArgumentNullException("folder");
            }

            base.InsertItem(index, newItem);
            newItem.Parent = mParentFolder;
            // Items already holds newItem at index here, so Count and the neighbours at index - 1
            // and index + 1 are the final ones BuildNavLinks must link.
            BuildNavLinks(index, newItem);
        }

        /// <summary>
        /// Replaces the folder at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to replace</param>
        /// <param name="newItem">The folder to replace the portfolio folder at the specified index.</param>
        protected override void SetItem(int index, PdfPortfolioFolder newItem)
        {
            if (newItem == null)
            {
                throw new ArgumentNullException("folder");
            }

            PdfPortfolioFolder oldItem = Items[index];

            // The old folder's predecessor is cut off first; BuildNavLinks then points it, or the
            // parent's Child when index is 0, at the new folder.
            PdfCosDictionary previous = ExtractPrevFolder(oldItem.Dictionary);

            if (previous != null)
            {
                previous[PdfNames.Next] = null;
            }

            // Clearing the old folder's Next detaches it, so it no longer leads into this chain.
            oldItem.Dictionary[PdfNames.Next] = null;
            oldItem.Parent = null;

            base.SetItem(index, newItem);
            newItem.Parent = mParentFolder;
            BuildNavLinks(index, newItem);
        }

        /// <summary>
        /// Removes a folder from the collection at a specified index.
        /// </summary>
        /// <param name="index">Index of the folder in the collection.</param>
        protected override void RemoveItem(int index)
        {
            PdfPortfolioFolder item = Items[index];
            base.RemoveItem(index);

            // The predecessor is found from the dictionary chain, which still contains the removed
            // folder, so this works after the base removal. Example: with chain A, B, C, removing
            // B finds A, sets A's Next to C and clears B's Next.
            PdfCosDictionary previous = ExtractPrevFolder(item.Dictionary);
            if (previous != null)
            {
                previous[PdfNames.Next] = null;
            }

            PdfCosDictionary next = item.Dictionary[PdfNames.Next] as PdfCosDictionary;
            if (previous != null && next != null)
            {
                previous[PdfNames.Next] = next;
            }

            item.Dictionary[PdfNames.Next] = null;

            // The head has no predecessor, so the parent's Child moves to the new first item, or
            // stays cleared when the list is now empty.
            if (index == 0)
            {
                mParentFolder.Dictionary[PdfNames.Child] = null;

                if (Count > 0)
                {
                    mParentFolder.Dictionary[PdfNames.Child] = Items[0].Dictionary;
                }
            }
            item.Parent = null;
        }

        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        protected override void ClearItems()
        {
            // Clear is also called on each folder's own Folders before the list itself is emptied.
            mParentFolder.Dictionary[PdfNames.Child] = null;

            foreach(PdfPortfolioFolder folder in Items)
            {
                folder.Folders.Clear();
            }

            base.ClearItems();
        }

        /// <summary>
        /// Example: with Count 3 after inserting at 1, Items[0].Next becomes the new dictionary and
        /// the new one's Next becomes Items[2]. Index 0 makes the new folder the parent's Child and
        /// links it to the old head. The last index ends the chain with a null Next.
        /// </summary>
        private void BuildNavLinks(int index, PdfPortfolioFolder newItem)
        {
            if (index == 0)
            {
                if (Count > 1)
                {
                    newItem.Dictionary[PdfNames.Next] = Items[1].Dictionary;
                }

                mParentFolder.Dictionary[PdfNames.Child] = newItem.Dictionary;
            }
            else if (index == Count - 1)
            {
                newItem.Dictionary[PdfNames.Next] = null;

                if (Count > 1)
                {
                    Items[index - 1].Dictionary[PdfNames.Next] = newItem.Dictionary;
                }
            }
            else
            {
                Items[index - 1].Dictionary[PdfNames.Next] = newItem.Dictionary;
                newItem.Dictionary[PdfNames.Next] = Items[index + 1].Dictionary;
            }
        }

        /// <summary>
        /// Walks from the parent's Child along Next until it meets folderDictionary and returns the
        /// node before it. It returns null when folderDictionary is the head or the chain is empty.
        /// If folderDictionary is absent, the walk runs to the end or to a repeated node and
        /// returns the last node seen.
        /// </summary>
        private PdfCosDictionary ExtractPrevFolder(PdfCosDictionary folderDictionary)
        {
            PdfCosDictionary child = null;

            PdfCosDictionary prev = null;

            child = mParentFolder.Dictionary[PdfNames.Child] as PdfCosDictionary;

            HashSet<PdfCosDictionary> visited = new HashSet<PdfCosDictionary>();

            while (child != null && child != folderDictionary && visited.Add(child))
            {
                prev = child;
                child = child[PdfNames.Next] as PdfCosDictionary;
            }
            return prev;
        }

        #endregion //#region Methods
    }
}
