// Stands in for Xamarin.Forms' platform-specifics (Xamarin.Forms.PlatformConfiguration and its WindowsSpecific /
// TizenSpecific namespaces) as far as the app calls them: ListView.On<Windows>().SetSelectionMode(...). On Android
// these settings have no effect; they are kept on the element.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms
{
    public interface IConfigPlatform { }
    public interface IConfigElement<out T> where T : Element { T Element { get; } }
    public interface IPlatformElementConfiguration<out TPlatform, out TElement> : IConfigElement<TElement>
        where TPlatform : IConfigPlatform where TElement : Element { }
    public interface IElementConfiguration<out TElement> where TElement : Element
    {
        IPlatformElementConfiguration<T, TElement> On<T>() where T : IConfigPlatform;
    }

    internal sealed class PlatformConfigurationRegistry<TElement> where TElement : Element
    {
        readonly TElement element;
        readonly Dictionary<Type, object> configs = new Dictionary<Type, object>();
        public PlatformConfigurationRegistry(TElement element) { this.element = element; }
        public IPlatformElementConfiguration<T, TElement> On<T>() where T : IConfigPlatform
        {
            if (!configs.TryGetValue(typeof(T), out var c)) configs[typeof(T)] = c = new Configuration<T>(element);
            return (IPlatformElementConfiguration<T, TElement>)c;
        }
        sealed class Configuration<T> : IPlatformElementConfiguration<T, TElement> where T : IConfigPlatform
        {
            public Configuration(TElement element) { Element = element; }
            public TElement Element { get; }
        }
    }
}

namespace Xamarin.Forms.PlatformConfiguration
{
    public sealed class Android : IConfigPlatform { }
    public sealed class iOS : IConfigPlatform { }
    public sealed class Windows : IConfigPlatform { }
    public sealed class Tizen : IConfigPlatform { }
}

namespace Xamarin.Forms.PlatformConfiguration.WindowsSpecific
{
    public enum ListViewSelectionMode { Accessible, Inaccessible }

    /// <summary>Xamarin.Forms names this class ListView; a distinct name keeps unqualified `ListView` unambiguous in files that import this namespace.</summary>
    public static class ListViewWindowsSpecific
    {
        public static readonly BindableProperty SelectionModeProperty =
            BindableProperty.CreateAttached("SelectionMode", typeof(ListViewSelectionMode), typeof(ListViewWindowsSpecific), ListViewSelectionMode.Accessible);

        public static IPlatformElementConfiguration<Windows, Xamarin.Forms.ListView> SetSelectionMode(
            this IPlatformElementConfiguration<Windows, Xamarin.Forms.ListView> config, ListViewSelectionMode value)
        {
            config.Element.SetValue(SelectionModeProperty, value);
            return config;
        }

        public static ListViewSelectionMode GetSelectionMode(this IPlatformElementConfiguration<Windows, Xamarin.Forms.ListView> config)
            => (ListViewSelectionMode)config.Element.GetValue(SelectionModeProperty);
    }
}

namespace Xamarin.Forms.PlatformConfiguration.TizenSpecific
{
    /// <summary>Tizen's font weights (the namespace is imported by the app; nothing in it is called).</summary>
    public static class FontWeight
    {
        public const string None = "None";
        public const string Normal = "Normal";
        public const string Bold = "Bold";
    }
}
