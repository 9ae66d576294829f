// Stand-in for Microsoft.Maui.Controls.VisualElement and FocusEventArgs: the size members that code-behind reads
// and writes. Nothing is laid out here, so Width and Height stay at MAUI's "not laid out" value -1.
namespace Microsoft.Maui.Controls
{
    public class VisualElement : BindableObject
    {
        public double Width { get; } = -1;

        public double Height { get; } = -1;

        public double WidthRequest { get; set; } = -1;

        public double HeightRequest { get; set; } = -1;

        public double Scale { get; set; } = 1;
    }

    public class FocusEventArgs : EventArgs
    {
    }
}
