using Xamarin.Forms.Xaml;

namespace com.alvitra.SmartADMS.util
{
    public static class TranslateExtensions
    {
        /// <summary>"KEY".Translate(): the text of KEY in LocalizeResources, as {i18n:Translate KEY} gives it.</summary>
        public static string Translate(this string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
