/*
 * Selects the entry's text from the start when it gains focus, and drops the selection when focus
 * leaves.
 */
namespace Tone.UI.MAUI.Touch04;

public partial class ValueInput : ContentView
{
	public ValueInput()
	{
		InitializeComponent();
	}

    private void Entry_Focused(object sender, FocusEventArgs e)
    {
        ValueInputEntry.CursorPosition = 0;
        // Selecting MaxLength characters from position zero covers whatever text the entry can
        // hold.
        ValueInputEntry.SelectionLength = ValueInputEntry.MaxLength;
    }

    private void Entry_Unfocused(object sender, FocusEventArgs e)
    {
        ValueInputEntry.CursorPosition = 1;
        ValueInputEntry.SelectionLength = 0;
    }
}
