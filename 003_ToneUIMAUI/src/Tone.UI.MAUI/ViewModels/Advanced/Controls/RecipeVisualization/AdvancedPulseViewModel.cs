/*
 * Abstract base for the blocks of a pulse chart. It stores a step's total time, pulse count, pulse
 * time and pulse type, and derives the block's Width from them once, in the constructor. Derived
 * classes get the chart heights through mTotalHeight and delayPulseHeight. Later changes to
 * TotalTime, Pulses or PulseTime do not recompute Width.
 */
namespace Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls.RecipeVisualization;

public abstract class AdvancedPulseViewModel : BaseViewModel
{
    #region attributes
    #region protected
    protected readonly double mTotalHeight;
    #endregion
    #region private
    #region simple
    /// <summary>
    /// The drawable width that all pulses share before the gaps are taken out.
    /// </summary>
    private readonly double totalWidth = 1500;
    protected readonly double delayPulseHeight = 30;
    #endregion
    #region reactive
    private AdvancedRecipePulseType type;

    private double height;
    private double width;

    private double totalTime;
    private int pulses;
    private double pulseTime;
    #endregion
    #endregion
    #region public
    #region reactive
    public AdvancedRecipePulseType Type
    {
        get => type;
        // Private setter, so the type is fixed at construction.
        private set
        {
            if (type != value)
            {
                type = value;

                OnPropertyChanged(nameof(Type));
            }
        }
    }
    public double Height
    {
        get => height;
        set
        {
            if (height != value)
            {
                height = value;

                OnPropertyChanged(nameof(Height));
            }
        }
    }
    public double Width
    {
        get => width;
        set
        {
            if (width != value)
            {
                width = value;

                OnPropertyChanged(nameof(Width));
            }
        }
    }
    public double TotalTime
    {
        get => totalTime;
        set
        {
            if (totalTime != value)
            {
                totalTime = value;

                OnPropertyChanged(nameof(TotalTime));
            }
        }
    }
    public int Pulses
    {
        get => pulses;
        set
        {
            if (pulses != value)
            {
                pulses = value;

                OnPropertyChanged(nameof(Pulses));
            }
        }
    }
    public double PulseTime
    {
        get => pulseTime;
        set
        {
            if (pulseTime != value)
            {
                pulseTime = value;

                OnPropertyChanged(nameof(PulseTime));
            }
        }
    }
    #endregion
    #endregion
    #endregion

    /// <summary>
    /// totalHeigth defaults to 230 and is kept only in the read-only mTotalHeight.
    /// </summary>
    public AdvancedPulseViewModel(double totalTime, int nPulses, double pulseTime, AdvancedRecipePulseType pulseType, double totalHeigth = 230)
    {
        TotalTime = totalTime;
        Pulses = nPulses;
        PulseTime = pulseTime;
        Type = pulseType;
        mTotalHeight = totalHeigth;

        UpdateWith();
    }

    #region private method
    #region logical
    private void UpdateWith()
    {
        // Removes a 20-unit gap for each pair of adjacent pulses, then scales by the pulse's share
        // of the total time. For example, 3 pulses of 20 in 100 give 20 / 100 × (1500 − 40) = 292.
        // A TotalTime of zero yields a non-finite Width, because double division does not throw.
        Width = PulseTime / TotalTime * (totalWidth - 20 * (Pulses - 1));
    }
    #endregion
    #endregion
}
