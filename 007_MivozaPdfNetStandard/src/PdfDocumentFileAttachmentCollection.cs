/*
 * Mirrors a list of attachments into two PDF arrays: a flat name array of alternating key strings
 * and file specification dictionaries, and the catalog's /AF array when it exists. The constructor
 * flattens the catalog's /Names /EmbeddedFiles name tree into the flat array and builds one
 * attachment per pair. After that, the insert, set, remove and clear overrides keep item i at
 * positions 2i and 2i+1. SortByName reorders through the indexer, so the arrays follow each swap.
 */
using System;
using System.Collections.ObjectModel;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
	public class PdfDocumentFileAttachmentCollection : Collection<PdfDocumentFileAttachment>
	{
		private PdfCosArray associatedFiles;
		private PdfCosArray embeddedFiles;

		internal PdfDocumentFileAttachmentCollection(PdfCosDictionary catalog)
		{
			PdfCosDictionary names = catalog[PdfNames.Names] as PdfCosDictionary;
			if (names != null)
			{
				PdfCosDictionary embeddedFilesTree = names[PdfNames.EmbeddedFiles] as PdfCosDictionary;
				if (embeddedFilesTree != null)
					this.embeddedFiles = this.FlattenNameTree(embeddedFilesTree);
			}

			// Without an embedded files tree, the name array starts empty and is built up by later
			// inserts.
			if (this.embeddedFiles == null)
				this.embeddedFiles = new PdfCosArray();

			// associatedFiles stays null when the catalog has no /AF array, and every /AF update
			// below is then skipped.
			this.associatedFiles = catalog["/AF"] as PdfCosArray;

			for (int i = 0; i < this.embeddedFiles.Length; i += 2)
			{
				PdfDocumentFileAttachment attachment = new PdfDocumentFileAttachment(this.embeddedFiles[i + 1] as PdfCosDictionary);
				attachment.EmbeddedName = this.embeddedFiles[i] as PdfCosString;
				// Calls the base method so the pairs already in the flat array are not inserted a
				// second time by the override.
				base.InsertItem(i / 2, attachment);
			}
		}

		internal PdfCosArray Names
		{
			get { return this.embeddedFiles; }
		}

		private PdfCosArray FlattenNameTree(PdfCosDictionary rootNode)
		{
			PdfCosArray entries = new PdfCosArray();

			this.CollectNameTreeEntries(entries, rootNode);
			
			return entries;
		}

		/// <summary>
		/// Visits a node's own /Names pairs before its /Kids, depth first, so entries keep the
		/// tree's left-to-right order. A pair whose value is not a dictionary is dropped along with
		/// its key.
		/// </summary>
		private void CollectNameTreeEntries(PdfCosArray entries, PdfCosDictionary node)
		{
			PdfCosArray names = node[PdfNames.Names] as PdfCosArray;
			if (names != null)
			{
				for (int i = 0; i < names.Length; i += 2)
				{
					PdfCosString key = names[i] as PdfCosString;
					PdfCosDictionary fileSpec = names[i + 1] as PdfCosDictionary;
					if (fileSpec != null)
					{
						entries.Add(key);
						entries.Add(fileSpec);
					}
				}
			}
			
			PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;
			if (kids != null)
			{
				
				for (int i = 0; i < kids.Length; i++)
				{
					PdfCosDictionary kid = kids[i] as PdfCosDictionary;
					this.CollectNameTreeEntries(entries, kid);
				}
			}
		}

		protected override void InsertItem(int index, PdfDocumentFileAttachment newItem)
		{
			// An attachment already in the collection is ignored without error.
			if (IndexOf(newItem) == -1)
			{
				base.InsertItem(index, newItem);

				if (String.IsNullOrEmpty(newItem.EmbeddedName.Value))
				{
					// A generated name joins the current tick count with the item count after
					// insertion, for example the ticks followed by "3" when this is the third
					// item.
					newItem.EmbeddedName.Value = DateTime.Now.Ticks.ToString() + this.Count.ToString();
				}
				
				// Item index 1 goes to positions 2 and 3 of the flat array, shifting the later
				// pairs along.
				embeddedFiles.Insert(index * 2, newItem.EmbeddedName);
				embeddedFiles.Insert(index * 2 + 1, newItem.FileSpecification.Dictionary);
				if (associatedFiles != null)
				{
					if (associatedFiles.IndexOf(newItem.FileSpecification.Dictionary) == -1)
					{
						associatedFiles.Add(newItem.FileSpecification.Dictionary);
					}
				}
			}
		}

		protected override void SetItem(int index, PdfDocumentFileAttachment newItem)
		{
			PdfDocumentFileAttachment oldItem = this[index];
			base.SetItem(index, newItem);
			
			embeddedFiles[index * 2] = newItem.EmbeddedName;
			embeddedFiles[index * 2 + 1] = newItem.FileSpecification.Dictionary;
			if (associatedFiles != null)
			{
				// The old dictionary leaves /AF only when the old attachment no longer appears
				// anywhere in the collection.
				if (IndexOf(oldItem) == -1 && associatedFiles.IndexOf(oldItem.FileSpecification.Dictionary) != -1)
				{
					associatedFiles.Remove(oldItem.FileSpecification.Dictionary);
				}
				if (associatedFiles.IndexOf(newItem.FileSpecification.Dictionary) == -1)
				{
					associatedFiles.Add(newItem.FileSpecification.Dictionary);
				}
			}
		}

		protected override void RemoveItem(int index)
		{
			PdfDocumentFileAttachment removedItem = this[index];
			base.RemoveItem(index);

			// Removes the dictionary first so that the key is still at index * 2 when it is
			// removed.
			embeddedFiles.RemoveAt(index * 2 + 1);
			embeddedFiles.RemoveAt(index * 2);
			if (associatedFiles != null)
			{
				if (associatedFiles.IndexOf(removedItem.FileSpecification.Dictionary) != -1)
				{
					associatedFiles.Remove(removedItem.FileSpecification.Dictionary);
				}
			}
		}

		protected override void ClearItems()
		{
			// Clears the whole /AF array, not only the entries added by this collection.
			embeddedFiles.Clear();
			if (associatedFiles != null)
			{
				associatedFiles.Clear();
			}
			base.ClearItems();
		}

		internal void SortByName()
		{
			bool sorted = false;
			
			NetStandard.NetworkToken converter = NetStandard.NetworkToken.Instance;

			for (int i = 0; i < this.Count; ++i)
			{
				// Each name is replaced by the result of NetworkToken's Encode followed by Decode
				// before any comparison.
				this[i].EmbeddedName.Value = converter.Decode(converter.Encode(this[i].EmbeddedName.Value));
			}

			while (sorted == false)
			{
				sorted = true;
				
				for (int i = 0; i < this.Count - 1; i++)
				{
					// Bubble sort by ordinal comparison, so "B" sorts before "a". Each swap goes
					// through SetItem, and the first assignment leaves the earlier attachment
					// briefly outside the collection. Its dictionary is therefore removed from /AF
					// and appended again, which can change the /AF order.
					if (String.CompareOrdinal(this[i].EmbeddedName.Value, this[i + 1].EmbeddedName.Value) > 0)
					{
						PdfDocumentFileAttachment temp = this[i];
						this[i] = this[i + 1];
						this[i + 1] = temp;
						
						sorted = false;
					}
				}
			}
		}

		/// <summary>
		/// Gets instance of the <see cref="PdfDocumentFileAttachment"/>  class by the specified name.
		/// </summary>
		public PdfDocumentFileAttachment this[string name]
		{
			get
			{
				PdfDocumentFileAttachment attachment = null;
				
				for (int i = 0; i < this.Count; ++i)
				{
					// Returns the first attachment whose key matches exactly and case-sensitively,
					// or null when none matches.
					if (this[i].EmbeddedName.Value == name)
					{
						attachment = this[i];
						break;
					}
				}
				
				return attachment;
			}
		}
	}
}
