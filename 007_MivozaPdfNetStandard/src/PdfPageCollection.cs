using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics.OptionalContent;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Represents the collection of pages in fixed PDF document.
	/// </summary>
	public class PdfPageCollection : Collection<PdfPage>
	{
		private PdfFixedDocument _document;
		private PdfCosDictionaryContainer _pages;

		internal PdfPageCollection(PdfFixedDocument document, bool initializeResources, bool initializeContent, bool useExternalContent)
		{
			_document = document;
			_pages = _document.PdfFile.Catalog[PdfNames.Pages] as PdfCosDictionaryContainer;

			int itemCount = _pages.GetKeyValueAsInt("/Count", 0);

			var kidsArray = _pages[PdfNames.Kids] as PdfCosArray;
			if (kidsArray == null)
			{
				kidsArray = new PdfCosArray();
				_pages[PdfNames.Kids] = kidsArray;
				_pages[PdfNames.Count] = new PdfCosNumber(0);
			}

			if (document.PdfFile.ObjectStore != null)
			{
				itemCount = document.PdfFile.ObjectStore.PageCount;
			}

			for (int i = 0; i < itemCount; i++)
			{
				var page = new PdfPage(document.PdfFile.ObjectStore.LoadPage(i, true, false) as PdfCosDictionaryContainer,
										initializeResources, initializeContent, useExternalContent);
				page.Document = document;
				page.ContentStreamContainer.IsModified = false;
				base.InsertItem(i, page);
				ReplaceLoadedPage(_pages, page.CosDictionary as PdfCosDictionaryContainer);
			}
		}

		// A loaded page is a clone of its page-tree node: it takes the node's place, so what is done to it is saved.
		private static bool ReplaceLoadedPage(PdfCosDictionary node, PdfCosDictionaryContainer page)
		{
			var kids = node[PdfNames.Kids] as PdfCosArray;
			for (int i = 0; page != null && kids != null && i < kids.Length; i++)
			{
				var kid = kids[i] as PdfCosDictionaryContainer;
				if (kid != null && kid[PdfNames.Kids] == null && kid.OriginalObjectNumber == page.OriginalObjectNumber)
				{
					kids[i] = page;
					page[PdfNames.Parent] = node;
					return true;
				}
				if (kid != null && kid[PdfNames.Kids] != null && ReplaceLoadedPage(kid, page))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Inserts an item into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="newItem">The page to insert.</param>
		protected override void InsertItem(int index, PdfPage newItem)
		{
			var kidsArray = _pages[PdfNames.Kids] as PdfCosArray;

			if (kidsArray.IndexOf(newItem.ContentStreamContainer) == -1)
			{
				base.InsertItem(index, newItem);

				//insert page cos dictionary
				if (kidsArray.Length == 0)
				{
					//if document does not contain any pages yet, just insert page cos dictionary to kids array of document's pages vertex
					kidsArray.Insert(index, newItem.ContentStreamContainer);
					newItem.ContentStreamContainer[PdfNames.Parent] = _pages;
					_pages[PdfNames.Count] = new PdfCosNumber(kidsArray.Length);
				}
				else
				{
					InsertPageCosDictionary(index, newItem.CosDictionary);
				}

				newItem.Document = _document;

				//reconnect fields (fields in collection are disconected)		
				for (int i = 0; i < newItem.Fields.Count; i++)
				{
					PdfField exitingField = _document.Form.Fields[newItem.Fields[i].Name];
					_document.Form.Fields.AddToForm(newItem.Fields[i]);
					if (exitingField != null)
					{
						newItem.Fields.RemoveItemOnly(newItem.Fields[i]);
						newItem.Fields.InsertItemOnly(i, exitingField);
					}
				}

				//connect optional content groups and initialize optional content properties if not initalized yet
				if (newItem.OptionalContentGroups.Count > 0)
				{
					if (_document.OptionalContentProperties == null)
					{
						_document.OptionalContentProperties = new PdfOptionalContentProperties();
					}

					for (int i = 0; i < newItem.OptionalContentGroups.Count; i++)
					{
						PdfOptionalContentGroup existingOptionalGroup = _document.OptionalContentProperties.OptionalContentGroups.GetOptionalContentGroupForCosObject(newItem.OptionalContentGroups[i].CosObject);

						if (existingOptionalGroup == null)
						{
							_document.OptionalContentProperties.OptionalContentGroups.Add(newItem.OptionalContentGroups[i]);
						}
						else
						{
							newItem.OptionalContentGroups.InitializationMode = true;

							newItem.OptionalContentGroups[i] = existingOptionalGroup;

							newItem.OptionalContentGroups.InitializationMode = false;
						}
					}
				}
			}
		}


		/// <summary>
		/// Sets the item at the specified index to the specified value.
		/// </summary>
		/// <param name="index">The zero-based index of the item to replace.</param>
		/// <param name="newItem">The page to insert.</param>
		protected override void SetItem(int index, PdfPage newItem)
		{
			var oldDictionary = this[index].ContentStreamContainer;
			PdfCosDictionary parent = oldDictionary[PdfNames.Parent] as PdfCosDictionary;
			if (parent == null)
			{
				parent = _pages;
			}
			base.SetItem(index, newItem);
			var kidsArray = parent[PdfNames.Kids] as PdfCosArray;
			kidsArray[kidsArray.IndexOf(oldDictionary)] = newItem.ContentStreamContainer;
			newItem.ContentStreamContainer[PdfNames.Parent] = parent;
			_pages[PdfNames.Count] = new PdfCosNumber(Count);
			newItem.Document = _document;
		}

		/// <summary>
		/// Removes the item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to remove.</param>
		protected override void RemoveItem(int index)
		{
			this[index].Fields.Clear();
			this[index].Document = null;

			PdfPage page = this[index];
			base.RemoveItem(index);

			//remove page cos dictionary
			RemovePageCosDictionary(page);

			//process outline items
			ClearOutlineDestinations(_document.Outline, page);
		}

		/// <summary>
		/// Removes all items from the collection.
		/// </summary>
		protected override void ClearItems()
		{
			base.ClearItems();
			(_pages[PdfNames.Kids] as PdfCosArray).Clear();
			_pages[PdfNames.Count] = new PdfCosNumber(0);
		}

		private void InsertPageCosDictionary(int index, PdfCosDictionary pageCosDictionary)
		{
			PdfPage nextPage = null;
			int nextIndex = 1;
			if (index > 0)
			{
				nextPage = this[index - 1];
				nextIndex = 1;
			}
			else
			{
				nextPage = this[index + 1];
				nextIndex = -1;
			}

			PdfCosDictionary itemParent = nextPage.CosDictionary[PdfNames.Parent] as PdfCosDictionary;
			if (itemParent != null)
			{
				var kidsArray = itemParent[PdfNames.Kids] as PdfCosArray;
				if (kidsArray != null)
				{
					int nextPageKidsIndex = kidsArray.IndexOf(nextPage.CosDictionary);
					if (nextPageKidsIndex == 0 && nextIndex == -1)
					{
						nextIndex = 0;
					}
					kidsArray.Insert(nextPageKidsIndex + nextIndex, pageCosDictionary);
					pageCosDictionary[PdfNames.Parent] = itemParent;
				}
				while (itemParent != null)
				{
					//update number of vertex items for all ancestors.
					var countNumber = itemParent[PdfNames.Count] as PdfCosNumber;
					if (countNumber != null)
					{
						itemParent[PdfNames.Count] = new PdfCosNumber(countNumber.Value + 1);
					}
					itemParent = itemParent[PdfNames.Parent] as PdfCosDictionary;
				};
			}
		}

		private void RemovePageCosDictionary(PdfPage page)
		{
			PdfCosDictionary lastOutlineContainer = null;
			var itemCosDictionary = page.CosDictionary;

			var itemParent = itemCosDictionary[PdfNames.Parent] as PdfCosDictionary;
			while (itemParent != null)
			{
				lastOutlineContainer = null;
				//update number of vertex items for all ancestors.
				var countNumber = itemParent[PdfNames.Count] as PdfCosNumber;
				if (countNumber != null)
				{
					double newValue = countNumber.Value - 1;
					itemParent[PdfNames.Count] = new PdfCosNumber(newValue);

					//an emptied pages vertex is removed from its parent as well.
					if (newValue == 0)
					{
						lastOutlineContainer = itemParent;
					}
				}

				//remove current vertex item from kids array
				var itemParentKidsArray = itemParent[PdfNames.Kids] as PdfCosArray;
				if (itemParentKidsArray != null && itemCosDictionary != null)
				{
					itemParentKidsArray.Remove(itemCosDictionary);
					itemCosDictionary[PdfNames.Parent] = null;
				}

				//move one level up
				itemCosDictionary = lastOutlineContainer;
				itemParent = itemParent[PdfNames.Parent] as PdfCosDictionary;
			};
		}

		private void ClearOutlineDestinations(PdfOutlineItemCollection outlineItems, PdfPage page)
		{
			for (int i = 0; i < outlineItems.Count; i++)
			{
				PdfPageDirectDestination directDestination = null;
				var goToAction = outlineItems[i].Action as PdfGoToAction;
				if (goToAction != null)
				{
					directDestination = goToAction.Destination as PdfPageDirectDestination;
				}
				else
				{
					directDestination = outlineItems[i].Destination as PdfPageDirectDestination;
				}
				if (directDestination != null)
				{
					if (directDestination.Page == page)
					{
						directDestination.Page = null;
					}
				}
				ClearOutlineDestinations(outlineItems[i].Items, page);
			}
		}

		internal int IndexOf(PdfCosDictionary dictionary)
		{
			for (int i = 0; i < Count; i++)
			{
				if (IsPage(this[i], dictionary))
				{
					return i;
				}
			}
			return -1;
		}

		// A loaded page is a copy of the dictionary that destinations point to: the object it was read from tells.
		internal static bool IsPage(PdfPage page, PdfCosDictionary dictionary)
		{
			var copy = page.ContentStreamContainer as PdfCosDictionaryContainer;
			var other = dictionary as PdfCosDictionaryContainer;
			return page.ContentStreamContainer == dictionary || (copy != null && other != null && copy.OriginalObjectNumber > 0 && copy.OriginalObjectNumber == other.OriginalObjectNumber);
		}

		/// <summary>
		/// Adds new blank PdfPage to the end of the collection.
		/// </summary>
		/// <returns>Initialized PdfPage.</returns>
		public PdfPage Add()
		{
			var newPage = new PdfPage();

			Add(newPage);

			return newPage;
		}
	}
}
