/*
 * Keeps a list of actions and the PDF array that stores them in step. Each insert, replace, remove
 * or clear is mirrored onto the backing array. Reading an existing array wraps each dictionary
 * element through PdfAction.CreateAction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
	public class PdfActionCollection : Collection<PdfAction>
	{
		private PdfCosArray cosArray;

		public PdfActionCollection()
		{
			this.cosArray = new PdfCosArray();
		}

		/// <summary>
		/// Non-dictionary elements are skipped, so list positions can differ from array positions.
		/// It calls base.InsertItem because the dictionaries are already in the array.
		/// </summary>
		internal PdfActionCollection(PdfCosArray cosArray)
		{
			this.cosArray = cosArray;
			int i = 0;
			while (i < cosArray.Length) {
				PdfCosDictionary cosAction = cosArray [i] as PdfCosDictionary;
				if (cosAction != null) {
					PdfAction newItem = PdfAction.CreateAction (cosAction);
					base.InsertItem (this.Count, newItem);
				}
				i++;
			}
		}

		internal PdfCosArray CosArray {
			get {
				return this.cosArray;
			}
		}

		protected override void InsertItem (int index, PdfAction newAction)
		{
			base.InsertItem (index, newAction);
			// A dictionary already in the array is not added again. Otherwise it goes in at the
			// same index as in the list.
			if (this.cosArray.IndexOf (newAction.CosAction) == -1) {
				this.cosArray.Insert (index, newAction.CosAction);
			}
		}

		protected override void SetItem (int index, PdfAction action)
		{
			PdfAction oldAction = this [index];
			base.SetItem (index, action);
			// The replacement takes the old dictionary's array position, not the list index. If
			// the old dictionary is not in the array, only the list changes.
			int pos = this.cosArray.IndexOf (oldAction.CosAction);
			if (pos != -1) {
				this.cosArray.Remove (oldAction.CosAction);
				this.cosArray.Insert (pos, action.CosAction);
			}
		}

		protected override void RemoveItem (int index)
		{
			PdfAction action = this [index];
			base.RemoveItem (index);
			// Removes by dictionary value, not by position.
			this.cosArray.Remove (action.CosAction);
		}

		protected override void ClearItems ()
		{
			base.ClearItems ();
			this.cosArray.Clear ();
		}
	}
}
