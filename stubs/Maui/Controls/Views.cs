// Stand-in for Microsoft.Maui.Controls ContentView, ContentPage, Grid and Entry: the base classes of the views and
// the controls that the views name with x:Name, with the members their code-behind uses.
namespace Microsoft.Maui.Controls
{
    public class ContentView : VisualElement
    {
    }

    public class ContentPage : Page
    {
    }

    public class Grid : VisualElement
    {
    }

    public class Entry : VisualElement
    {
        public int MaxLength { get; set; } = int.MaxValue;

        public int CursorPosition { get; set; }

        public int SelectionLength { get; set; }
    }
}
