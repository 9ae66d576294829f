/*
 * Gives a content view a Text string backed by a two-way bindable property, which XAML markup and
 * bindings can set and read.
 */
using System;
using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI
{
public partial class SelectableWideButton : ContentView
{
public SelectableWideButton()
{
InitializeComponent();
}

public string Text
{
    get { return (string)GetValue(TextProperty); }
    set
    {
        // An exact ordinal match, case included, returns before SetValue, so setting the same
        // string raises no change.
        if (String.Equals(Text, value, StringComparison.Ordinal))
            return;
        SetValue(TextProperty, value);
        OnPropertyChanged();
    }
}

public static BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(SelectableWideButton), default(string), BindingMode.TwoWay);
}
}
