using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace com.alvitra.SmartADMS
{
    /// <summary>
    /// {i18n:Translate KEY}: the text of KEY in LocalizeResources (the key itself when it has none).
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (String.IsNullOrEmpty(Text))
                return "";

            return LocalizeResources.ResourceManager.GetString(Text, LocalizeResources.Culture) ?? Text;
        }
    }
}
