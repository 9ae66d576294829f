/*
 * XAML markup extension that binds an element to a translated string. Name is the content
 * property. ProvideValue returns a one-way binding with path "[Name]" on
 * LanguageResourceManager.Instance; e.g. Name "Save" gives path "[Save]". The text therefore
 * updates whenever the culture changes.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Tone.UI.MAUI.Services.Settings
{
    [ContentProperty(nameof(Name))]
    public class TranslateExtension : IMarkupExtension<BindingBase>
    {
        public string Name { get; set; }
        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            Binding binding = new Binding();
            binding.Mode = BindingMode.OneWay;
            binding.Path = $"[{Name}]";
            binding.Source = LanguageResourceManager.Instance;
            return binding;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
