/*
 * Selects the start of the entry's text on focus and clears the selection on unfocus.
 */
namespace Tone.UI.MAUI;
public partial class SmallRecipeValueInput : ContentView
{
	public SmallRecipeValueInput()
	{
		InitializeComponent();
	}

    private void Entry_Focused(object sender, FocusEventArgs e)
    {
        ValueInputEntry.CursorPosition = 0;
        // Typing then overwrites up to the first ten characters instead of inserting.
        ValueInputEntry.SelectionLength = 10;
    }

    private void Entry_Unfocused(object sender, FocusEventArgs e)
    {
        ValueInputEntry.CursorPosition = 1; 
        ValueInputEntry.SelectionLength = 0;
    }
}
