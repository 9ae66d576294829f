/*
 * Content view whose constructor loads its XAML markup and which exposes a bindable ButtonWidth
 * double.
 */
namespace Tone.UI.MAUI;
public partial class FreestyleTeaTypeButton : ContentView
{
    public FreestyleTeaTypeButton()
    {
        InitializeComponent();
    }

    public double ButtonWidth{
        get{
            return(double)GetValue(ButtonWidthProperty);
        }
        set{
            // An equal value returns early, skipping both the store and the change notification.
            if (ButtonWidth == value) return;
            SetValue(ButtonWidthProperty, value);
            
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// No default is given, so the width starts at zero until set.
    /// </summary>
    public static BindableProperty ButtonWidthProperty = BindableProperty.Create("ButtonWidth", typeof(double), typeof(FreestyleTeaTypeButton));
}
