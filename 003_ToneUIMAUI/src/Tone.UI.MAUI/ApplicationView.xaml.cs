/*
 * Fits a layout designed at 1800x985 into whatever size the outer grid has, and styles the status
 * bar once. The Loaded and SizeChanged handlers do the same two steps: rescale the inner grid
 * while auto-scaling is on, then style the status bar unless the flag shows it is already done.
 */
using Microsoft.Maui.Graphics;

namespace Tone.UI.MAUI;

public partial class ApplicationView : ContentPage
{
	/// <summary>
	/// Set by StyleStatusBar so later size changes skip restyling.
	/// </summary>
	bool mStatusBarStyled;

	readonly bool isAutoScalingEnabled = true;
    /// <summary>
    /// Design size for the inner grid; each scale factor is the outer size divided by this.
    /// </summary>
    readonly double appWidth = 1800;
    readonly double appHeight = 985;

    public ApplicationView()
	{
		InitializeComponent();
	}

    private void StaticOuterAppGrid_SizeChanged(object sender, EventArgs e)
    {
        if (isAutoScalingEnabled)
        {
            ScaleApplication();
        }

        if (!mStatusBarStyled)
        {
            StyleStatusBar();
        }
    }

    private void ScaleApplication()
    {
        var outerWidth = StaticOuterAppGrid.Width;
        var outerHeight = StaticOuterAppGrid.Height;

        var scalingValueWidth = Math.Round(outerWidth / appWidth, 2);
        var scalingValueHeight = Math.Round(outerHeight / appHeight, 2);

        // Use the lower of the two scaling values
        var minimumScalingValue = GetMinimumValue(scalingValueWidth, scalingValueHeight);

        // The inner grid is enlarged by the inverse factor so that after Scale shrinks it, it
        // fills the outer grid. For an outer grid of 900x985, the factors are 0.5 and 1.0, so the
        // minimum is 0.5. The request becomes 1800x1970, which renders as 900x985.
        DynamicInnerAppGrid.WidthRequest = StaticOuterAppGrid.Width * (1 / minimumScalingValue);
        DynamicInnerAppGrid.HeightRequest = StaticOuterAppGrid.Height * (1 / minimumScalingValue);

        DynamicInnerAppGrid.Scale = minimumScalingValue;
    }

    private void StyleStatusBar()
    {
        StatusBar.StatusBarColor = Color.FromArgb("373A36");
        StatusBar.StatusBarStyle = CommunityToolkit.Maui.Core.StatusBarStyle.LightContent;

        mStatusBarStyled = true;
    }

    private double GetMinimumValue(double value1, double value2)
    {
        return value1 <= value2 ? value1 : value2;
    }

    private void StaticOuterAppGrid_Loaded(object sender, EventArgs e)
    {
        if (isAutoScalingEnabled)
        {
            ScaleApplication();
        }

        if (!mStatusBarStyled)
        {
            StyleStatusBar();
        }
    }
}
