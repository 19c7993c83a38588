/*
 * Keeps a list of named destinations in step with a flat PDF array that alternates name and
 * destination entries. The constructor fills that array from the catalog's Dests dictionary if
 * there is one; otherwise it walks the Names/Dests name tree. It then turns each entry into a
 * PdfNamedDestination and can build a name index. The overridden insert, set, remove and clear
 * methods edit the list, the flat array and the optional index together, so the item at index k
 * maps to array slots 2k and 2k+1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Destinations
{
	public class PdfNamedDestinationCollection : Collection<PdfNamedDestination>
	{
		/// <summary>
		/// Name lookup index; it stays null unless the constructor was asked to create it, and then
		/// the string indexer falls back to a linear scan.
		/// </summary>
		private Dictionary<string, PdfNamedDestination> m_namedDestinationsDictionary;
		/// <summary>
		/// Flat name/value array exposed through NamesArray; the collection overrides write into
		/// it.
		/// </summary>
		private PdfCosArray m_namedDestinations;

		internal PdfNamedDestinationCollection(PdfCosDictionary catalogDictionary,bool CreateDictionary)
		{
			PdfCosDictionary destsDictionary = catalogDictionary[PdfNames.Dests] as PdfCosDictionary;

			if (destsDictionary != null)
			{
				// Each key/value pair of the direct Dests dictionary becomes a string name
				// followed by its value, in the dictionary's enumeration order.
				m_namedDestinations = new PdfCosArray();
				foreach (var pair in destsDictionary.Items)
				{
					m_namedDestinations.Add(new PdfCosString(pair.Key.Value));
					m_namedDestinations.Add(pair.Value);
				}
			}
			else
			{
				PdfCosDictionary namesDictionary = catalogDictionary[PdfNames.Names] as PdfCosDictionary;
				if (namesDictionary != null)
				{
					destsDictionary = namesDictionary[PdfNames.Dests] as PdfCosDictionary;
					if (destsDictionary != null)
					{
						m_namedDestinations = BuildNamesArray(destsDictionary);
					}
				}
			}

			// With neither source present, an empty array is used so that later inserts have
			// somewhere to write.
			if (m_namedDestinations == null)
			{
				m_namedDestinations = new PdfCosArray();
			}

			int namedDestinationIndex = 0;
			for (int i = 0; i < m_namedDestinations.Length; i += 2)
			{
				// A bare destination array is wrapped in a new dictionary under D, so every item
				// is built from a dictionary; values of any other type produce no item.
				PdfCosDictionary namedDestinationDictionary = m_namedDestinations[i + 1] as PdfCosDictionary;
				if (namedDestinationDictionary == null)
				{
					PdfCosArray namedDestinationArray = m_namedDestinations[i + 1] as PdfCosArray;
					if (namedDestinationArray != null)
					{
						namedDestinationDictionary = new PdfCosDictionary();
						namedDestinationDictionary[PdfNames.D] = namedDestinationArray;
					}
				}
				if (namedDestinationDictionary != null)
				{
					PdfNamedDestination namedDestination = new PdfNamedDestination(namedDestinationDictionary);
					namedDestination.NameObject = m_namedDestinations[i] as PdfCosString;
					// The base insert is called directly because the override would insert the
					// pair into the array a second time.
					base.InsertItem(namedDestinationIndex, namedDestination);
					namedDestinationIndex++;
				}
			}
			if (CreateDictionary)
			{
				m_namedDestinationsDictionary = new Dictionary<string, PdfNamedDestination>();
				for (int i = 0; i < Count; i++)
				{
					// Duplicate names keep the last item: for names "a", "b", "a", the index maps
					// "a" to item 2.
					m_namedDestinationsDictionary[this[i].Name] = this[i];
				}
			}
		}

		internal PdfCosArray NamesArray { get { return m_namedDestinations; } }


		private PdfCosArray BuildNamesArray(PdfCosDictionary catalogDictionary)
		{
			PdfCosArray destinationsArray = new PdfCosArray();
			ExtractNames(destinationsArray, catalogDictionary);
			return destinationsArray;
		}

		private void ExtractNames(PdfCosArray destinationsArray, PdfCosDictionary catalogDictionary)
		{
			// Leaf nodes contribute Names pairs; pairs whose key is not a string or whose value is
			// neither a dictionary nor an array are dropped.
			PdfCosArray namesArray = catalogDictionary[PdfNames.Names] as PdfCosArray;
			if (namesArray != null)
			{
				int count = namesArray.Length / 2;
				for (int i = 0; i < count; i++)
				{
					PdfCosString key = namesArray[2 * i] as PdfCosString;
					PdfCosObject value = namesArray[2 * i + 1] as PdfCosDictionary;
					if (value == null)
						value = namesArray[2 * i + 1] as PdfCosArray;
					if ((key != null) && (value != null))
					{
						destinationsArray.Add(key);
						destinationsArray.Add(value);
					}
				}
			}

			// Kids are walked depth-first in order, so leaf names are appended in tree order.
			PdfCosArray kidsArray = catalogDictionary[PdfNames.Kids] as PdfCosArray;
			if (kidsArray != null)
			{
				for (int i = 0; i < kidsArray.Length; i++)
				{
					PdfCosDictionary kidDictionary = kidsArray[i] as PdfCosDictionary;
					ExtractNames(destinationsArray, kidDictionary);
				}
			}
		}

		protected override void InsertItem(int index, PdfNamedDestination newItem)
		{
			// An item that is already in the collection is ignored silently.
			if (IndexOf(newItem) == -1)
			{
				base.InsertItem(index, newItem);
				if (m_namedDestinationsDictionary != null && newItem.Name != null)
				{
					m_namedDestinationsDictionary[newItem.Name] = newItem;
				}
				// An unnamed item gets a generated name built from the current tick count plus the
				// new Count, which fills its name slot.
				if (string.IsNullOrEmpty(newItem.Name))
				{
					m_namedDestinations.Insert(index * 2, new PdfCosString(DateTime.Now.Ticks.ToString() + Count.ToString()));
				}
				else
				{
					m_namedDestinations.Insert(index * 2, newItem.NameObject);
				}
				m_namedDestinations.Insert(index * 2 + 1, newItem.DestinationDictionary);
			}
		}

		protected override void SetItem(int index, PdfNamedDestination newItem)
		{
			PdfNamedDestination oldItem = this[index];
			// The base set runs first so that ForgetName sees the old item as gone from the list.
			base.SetItem(index, newItem);
			ForgetName(oldItem);
			if (m_namedDestinationsDictionary != null && newItem.Name != null)
			{
				m_namedDestinationsDictionary[newItem.Name] = newItem;
			}
			m_namedDestinations[index * 2] = newItem.NameObject;
			m_namedDestinations[index * 2 + 1] = newItem.DestinationDictionary;
		}

		protected override void RemoveItem(int index)
		{
			PdfNamedDestination oldItem = this[index];
			base.RemoveItem(index);
			ForgetName(oldItem);
			// The value slot is removed before the name slot so the lower index stays valid; for
			// index 1, slot 3 goes first and then slot 2.
			m_namedDestinations.RemoveAt(index * 2 + 1);
			m_namedDestinations.RemoveAt(index * 2);
		}

		protected override void ClearItems()
		{
			m_namedDestinations.Clear();
			base.ClearItems();
			if (m_namedDestinationsDictionary != null)
			{
				m_namedDestinationsDictionary.Clear();
			}
		}

		private void ForgetName(PdfNamedDestination item)
		{
			PdfNamedDestination found;
			// A name is dropped only if the item is no longer in the list and the index still maps
			// that name to this item, so a reused name that now points to another item survives.
			if (m_namedDestinationsDictionary != null && item != null && item.Name != null && IndexOf(item) == -1
				&& m_namedDestinationsDictionary.TryGetValue(item.Name, out found) && found == item)
			{
				m_namedDestinationsDictionary.Remove(item.Name);
			}
		}

		/// <summary>
		/// Uses a bubble sort through the indexer, so each swap goes through SetItem and the array
		/// is reordered along with the list; order comes from culture-sensitive string.CompareTo.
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
						PdfNamedDestination temporaryNamedDestination = this[i];
						this[i] = this[i + 1];
						this[i + 1] = temporaryNamedDestination;
						sorted = false;
					}
				}
			}
		}

		/// <summary>
		/// Returns null when no item has the name.
		/// </summary>
		public PdfNamedDestination this[string name]
		{
			get
			{
				PdfNamedDestination namedDestination = null;
				if (m_namedDestinationsDictionary != null)
				{
					if (m_namedDestinationsDictionary.ContainsKey(name))
					{
						namedDestination = m_namedDestinationsDictionary[name];
					}
				}
				else
				{
					for (int i = 0; i < Count; i++)
					{
						if (this[i].Name == name)
						{
							namedDestination = this[i];
							break;
						}
					}
				}
				return namedDestination;
			}
		}
	}
}
