/*
 * Holds the widgets of one PdfField and keeps the PDF structure in step with the list. Adding a
 * widget checks that it has no field yet and matches the field type, links its dictionary into
 * /Kids with a /Parent back-reference, and then sets its Field. Removing undoes those links and
 * also takes the widget off its page, and SetItem and ClearItems are built from these two steps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Forms;

namespace Mivoza.Pdf.Forms
{
	public class PdfFieldWidgetCollection : Collection<PdfFieldWidget>
	{
		private PdfField field;

		internal PdfFieldWidgetCollection(PdfField field)
		{
			this.field = field;
		}

		protected override void InsertItem(int index, PdfFieldWidget newItem)
		{
			if (newItem.Field != null)
			{
				if (newItem.Field == field)
				{
					throw new ArgumentException("The field widget cannot be added twice to the same field");
				}
				else
				{
					throw new ArgumentException("The field widget already belongs to another field. First remove the widget from the first field and then add it to this field.");
				}
			}

			if (field.Type != PdfFieldType.Signature && newItem is PdfSignatureWidget)
			{
				throw new ArgumentException("A PdfSignatureWidget can be added only to a PdfSignatureField.");
			}

			if (field.Type != PdfFieldType.TextBox && newItem is PdfTextBoxWidget)
			{
				throw new ArgumentException("A PdfTextBoxWidget can be added only to a PdfTextBoxField.");
			}

			if (field.Type != PdfFieldType.PushButton && newItem is PdfPushButtonWidget)
			{
				throw new ArgumentException("A PdfPushButtonWidget can be added only to a PdfPushButtonField.");
			}

			if (field.Type != PdfFieldType.ComboBox && newItem is PdfComboBoxWidget)
			{
				throw new ArgumentException("A PdfDropDownListWidget can be added only to a PdfDropDownListField.");
			}

			if (field.Type != PdfFieldType.CheckBox && newItem is PdfCheckBoxWidget)
			{
				throw new ArgumentException("A PdfCheckBoxWidget can be added only to a PdfCheckBoxField.");
			}

			if (newItem is PdfRadioButtonWidget)
			{
				if (field.Type != PdfFieldType.RadioButton)
				{
					throw new ArgumentException("A PdfRadioButtonItem can be added only to a PdfRadioButtonListField.");
				}
				else
				{
					// Radio-button widgets are linked into /Kids only when that array already
					// exists.
					PdfCosArray kids = field.FieldDictionary[PdfNames.Kids] as PdfCosArray;

					if (kids != null)
					{
						if (kids.IndexOf(newItem.ViewProcess) == -1)
						{
							kids.Add(newItem.ViewProcess);
							newItem.ViewProcess[PdfNames.Parent] = field.FieldDictionary;
						}
					}
				}
			}

			if (this.IndexOf(newItem) == -1)
			{
				// A widget whose dictionary is not the field dictionary itself triggers
				// SeparateWidget, and /Kids is then read and expected to exist before the widget
				// is linked.
				if (newItem.ViewProcess != field.FieldDictionary)
				{
					field.SeparateWidget();
					PdfCosArray kids = field.FieldDictionary[PdfNames.Kids] as PdfCosArray;

					if (kids.IndexOf(newItem.ViewProcess) == -1)
					{
						kids.Add(newItem.ViewProcess);
						newItem.ViewProcess[PdfNames.Parent] = field.FieldDictionary;
					}
				}

				base.InsertItem(index, newItem);
				newItem.Field = field;
				PdfAnnotationAppearance naNe = newItem.NormalAppearance;
			}
		}

		protected override void SetItem(int index, PdfFieldWidget newItem)
		{
			if (this.Items[index] == newItem)
			{
				return;
			}

			// The new widget is inserted after the old one and the old one is then removed, so the
			// new widget ends up at index.
			InsertItem(index + 1, newItem);
			RemoveItem(index);
		}

		protected override void RemoveItem(int index)
		{
			PdfFieldWidget widget = this.Items[index];

			// SeparateWidget runs before the widget's dictionary is taken out of /Kids and its
			// /Parent is cleared.
			widget.Field.SeparateWidget();
			widget.Field = null;

			(this.field.FieldDictionary[PdfNames.Kids] as PdfCosArray).Remove(widget.ViewProcess);
			widget.ViewProcess[PdfNames.Parent] = null;

			if (widget.Page != null)
			{
				widget.Page.Annotations.Remove(widget);
			}

			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			// Removing from the end lets each RemoveItem unlink its widget, so base.ClearItems
			// then works on an empty list.
			while (this.Count > 0)
			{
				RemoveItem(this.Count - 1);
			}

			base.ClearItems();
		}
	}
}
