/*
 * Builds a list-cell template whose view is chosen late: each ViewCell waits for its
 * BindingContextChanged event, passes the new context to Selector and adopts the chosen template's
 * view.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace com.alvitra.SmartADMS
{
    public class DataTemplateSelector
    {
        public Func<object, DataTemplate> Selector { get; set; }

        /// <summary>
        /// Every read creates a new DataTemplate, though all of them produce cells hooked to this
        /// selector.
        /// </summary>
        public DataTemplate Template
        {
            get
            {
                return new DataTemplate(() =>
                {
                    return GetHookedCell();
                });
            }
        }

        Cell GetHookedCell()
        {
            var cell = new ViewCell();
            cell.BindingContextChanged += OnBindingContextChanged;

            return cell;
        }

        internal void OnBindingContextChanged(object sender, EventArgs e)
        {
            var cell = (ViewCell)sender;
            // Selector must be set before any cell gets a context. The chosen template must create
            // a ViewCell, or the cast throws.
            var template = Selector(cell.BindingContext);
            cell.View = ((ViewCell)template.CreateContent()).View;
        }
    }
}
