using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Tone.UI.MAUI.Views.Service.Touch04.Controls;

public partial class TemperatureCorrectionView : ContentView
{
    #region Constructor(s)
    /// <summary>
    /// Initializes a new instance of the <see cref="TemperatureCorrectionView"/> class.
    /// </summary>
    public TemperatureCorrectionView()
    {
        // Builds the XAML-defined layout; named elements stay null until this runs.
        InitializeComponent();
    }
    #endregion

}
