/*
 * Code-behind for a content view whose entry highlights its text from the start when it gains
 * focus and drops the highlight when focus leaves.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Text;

namespace Tone.UI.MAUI.Touch04
{
    public partial class SmallRecipeValueInput : ContentView
    {
        public SmallRecipeValueInput()
        {
            InitializeComponent();
        }

        void Entry_Focused(object sender, FocusEventArgs e)
        {
            ValueInputEntry.CursorPosition = 0;
            // The selection covers at most ten characters, counted from the cursor position set
            // just above.
            ValueInputEntry.SelectionLength = 10;
        }

        void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            ValueInputEntry.CursorPosition = 1;
            ValueInputEntry.SelectionLength = 0;
        }
    }
}
