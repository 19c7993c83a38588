/*
 * Holds optional content groups and blocks changes from callers: inserts and replacements work
 * only while InitializationMode is true, and removing or clearing always throws
 * NotSupportedException.
 */
namespace Mivoza.Pdf.Graphics.OptionalContent
{
	using System;
	using System.Collections.ObjectModel;
	using Mivoza.Pdf.Core.Cos;

	/// <summary>
	/// Represent a <see cref="PdfOptionalContentGroup"/> collection.
	/// </summary>
	public class PdfOptionalContentGroupCollection : Collection<PdfOptionalContentGroup>
	{
		private bool _initializationMode;

		internal PdfOptionalContentGroupCollection()
		{
			_initializationMode = false;
		}

		/// <summary>
		/// Must be true before Add, Insert or the indexer setter are used, since these reach
		/// InsertItem or SetItem, which throw otherwise.
		/// </summary>
		internal bool InitializationMode
		{
			get
			{
				return _initializationMode;
			}
			set
			{
				_initializationMode = value;
			}
		}

		protected override void InsertItem(int index, PdfOptionalContentGroup item)
		{
			if (!_initializationMode)
			{
				throw new NotSupportedException("Optional content groups cannot be inserted in the collection.");	
			}
			else
			{
				base.InsertItem(index, item);
			}
		}

		protected override void SetItem(int index, PdfOptionalContentGroup item)
		{
			if (!_initializationMode)
			{
				throw new NotSupportedException("Optional content groups cannot be inserted in the collection.");
			}
			else
			{
				base.SetItem(index, item);
			}
		}

		/// <summary>
		/// Clear and Remove fail even in initialization mode.
		/// </summary>
		protected override void ClearItems()
		{
			throw new NotSupportedException("Optional content groups cannot be removed.");
		}

		protected override void RemoveItem(int index)
		{
			throw new NotSupportedException("Optional content groups cannot be removed.");
		}
	}
}
