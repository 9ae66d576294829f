// Stand-in for Microsoft.Maui.Controls.Xaml (XamlCompilation, IMarkupExtension) and
// Microsoft.Maui.Controls.ContentPropertyAttribute: the attributes and interfaces that views and markup extensions use.
namespace Microsoft.Maui.Controls.Xaml
{
    public enum XamlCompilationOptions
    {
        /// <summary>
        /// Only Compile exists here. MAUI's enum also has Skip, which leaves the XAML to be parsed
        /// at run time.
        /// </summary>
        Compile = 2
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly | AttributeTargets.Module)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationOptions XamlCompilationOptions { get; }

        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions)
        {
            XamlCompilationOptions = xamlCompilationOptions;
        }
    }

    public interface IMarkupExtension
    {
        object ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IMarkupExtension<out T> : IMarkupExtension
    {
        new T ProvideValue(IServiceProvider serviceProvider);
    }
}

namespace Microsoft.Maui.Controls
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public string Name { get; }

        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }
    }
}
