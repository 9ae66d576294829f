// Stand-in for Microsoft.Maui.Controls.ResourceDictionary: the base class of the resource-dictionary XAML classes.
namespace Microsoft.Maui.Controls
{
    public class ResourceDictionary
    {
    }
}
