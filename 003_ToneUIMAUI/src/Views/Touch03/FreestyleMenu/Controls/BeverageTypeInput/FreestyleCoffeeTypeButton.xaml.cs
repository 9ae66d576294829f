/*
 * A XAML content view with a bindable double width whose setter stores only changed values.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI;

public partial class FreestyleCoffeeTypeButton : ContentView
{
	public static BindableProperty ButtonWidthProperty =
		BindableProperty.Create(
			"ButtonWidth",
			typeof(double),
			typeof(FreestyleCoffeeTypeButton)
		);

	public FreestyleCoffeeTypeButton()
	{
		InitializeComponent();
	}

	public double ButtonWidth
	{
		get => (double)GetValue(ButtonWidthProperty);

		set
		{
			// Equal values return early and skip the notification; bindings write through SetValue
			// directly and so bypass this check.
			if (ButtonWidth == value)
				return;
			SetValue(ButtonWidthProperty, value);
			OnPropertyChanged(nameof(ButtonWidth));
		}
	}
}
