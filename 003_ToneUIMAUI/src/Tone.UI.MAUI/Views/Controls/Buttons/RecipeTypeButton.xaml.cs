/*
 * A reusable MAUI view exposing its width and colour as bindable properties, so pages can set or
 * bind them from XAML. Each setter returns early when the value is unchanged, and otherwise stores
 * it and then raises a change notification.
 */
using Microsoft.Maui.Graphics;

namespace Tone.UI.MAUI;

public partial class RecipeTypeButton : ContentView
{
    public static BindableProperty ButtonWidthProperty =
        BindableProperty.Create(nameof(ButtonWidth), typeof(double), typeof(RecipeTypeButton));

    public double ButtonWidth
    {
        get => (double)GetValue(ButtonWidthProperty);
        set
        {
            // XAML bindings write through SetValue directly, so this guard only affects
            // assignments made in code.
            if(ButtonWidth == value)
            {
                return;
            }
            SetValue(ButtonWidthProperty, value);
            OnPropertyChanged();
        }
    }
    
    public static BindableProperty ButtonColorProperty =
        BindableProperty.Create(nameof(ButtonColor), typeof(Color), typeof(RecipeTypeButton));

    public Color ButtonColor
    {
        get => (Color)GetValue(ButtonColorProperty);
        set
        {
            // The static Equals call tolerates a null current or new colour.
            if(Equals(ButtonColor, value))
            {
                return;
            }
            SetValue(ButtonColorProperty, value);
            OnPropertyChanged();
        }
    }

    public RecipeTypeButton()
    {
        // Builds the child elements declared in the paired XAML file.
        InitializeComponent();
    }
}
