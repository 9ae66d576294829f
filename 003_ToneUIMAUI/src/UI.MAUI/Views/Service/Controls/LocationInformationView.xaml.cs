namespace Tone.UI.MAUI.Views.Service.Controls;
/// <summary>
/// This is the view of the location details. Displaying a border with information.
/// </summary>
public partial class LocationInformationView : ContentView
{
	public LocationInformationView()
	{
		// Loads the XAML layout; named elements are null until this runs.
		InitializeComponent();
	}
}
