// Stands in for Xamarin.Forms.Xaml's attributes and markup-extension interfaces (XamlCompilation, XamlFilePath,
// IMarkupExtension, IProvideValueTarget) and Xamarin.Forms.ContentProperty.
using System;

namespace Xamarin.Forms.Xaml
{
    [Flags] public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { XamlCompilationOptions = xamlCompilationOptions; }
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    public interface IMarkupExtension
    {
        object ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IMarkupExtension<out T> : IMarkupExtension
    {
        new T ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IProvideValueTarget
    {
        object TargetObject { get; }
        object TargetProperty { get; }
    }

}

namespace Xamarin.Forms.Xaml.Internals
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class XamlFilePathAttribute : Attribute
    {
        public XamlFilePathAttribute([System.Runtime.CompilerServices.CallerFilePath] string filePath = "") { FilePath = filePath; }
        public string FilePath { get; }
    }
}

namespace Xamarin.Forms
{
        [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}
