// Stand-in for Microsoft.Maui.Controls.Binding, BindingBase and BindingMode: a binding's description (mode, path,
// source), as a markup extension hands it to the XAML.
namespace Microsoft.Maui.Controls
{
    public enum BindingMode
    {
        TwoWay = 1,
        OneWay = 2
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public string Path { get; set; }

        public object Source { get; set; }
    }
}
