// Stand-in for Microsoft.Maui.Controls.BindableObject and BindableProperty: values of bindable properties are kept
// per object; SetValue of a changed value calls OnPropertyChanged, which raises PropertyChanged.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Microsoft.Maui.Controls
{
    public class BindableObject : INotifyPropertyChanged
    {
        private readonly Dictionary<BindableProperty, object> mValues = new();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// In this stub it is plain storage. In MAUI, setting it applies the bindings, passes the
        /// context on to child elements and raises BindingContextChanged.
        /// </summary>
        public object BindingContext { get; set; }

        public object GetValue(BindableProperty property)
        {
            return mValues.TryGetValue(property, out var value) ? value : property.DefaultValue;
        }

        public void SetValue(BindableProperty property, object value)
        {
            // MAUI also converts a value of the wrong type or rejects it with ArgumentException;
            // this stub stores any object.
            if (Equals(GetValue(property), value))
                return;

            mValues[property] = value;
            OnPropertyChanged(property.PropertyName);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public sealed class BindableProperty
    {
        public string PropertyName { get; }

        public object DefaultValue { get; }

        public BindingMode DefaultBindingMode { get; }

        private BindableProperty(string propertyName, object defaultValue, BindingMode defaultBindingMode)
        {
            PropertyName = propertyName;
            DefaultValue = defaultValue;
            DefaultBindingMode = defaultBindingMode;
        }

        // As in MAUI, a value type without a default value starts at its own default (0 for double).
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType,
            object defaultValue = null, BindingMode defaultBindingMode = BindingMode.OneWay)
        {
            if (defaultValue == null && returnType.IsValueType)
                defaultValue = Activator.CreateInstance(returnType);

            return new BindableProperty(propertyName, defaultValue, defaultBindingMode);
        }
    }
}
