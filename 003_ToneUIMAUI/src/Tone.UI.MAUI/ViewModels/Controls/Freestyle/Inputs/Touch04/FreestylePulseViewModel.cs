/*
 * Drives one pulse block on a freestyle brew timeline, turning the pulse model's times and flow
 * into drawable widths and heights. Pulse and delay times map linearly to widths at 1500 units per
 * 200 s, and the flow maps linearly onto a height between 60 and 260. Each width is also published
 * multiplied by a scale factor that is set through ScaleWidth. The Update methods write edited
 * values into the model, which is also exposed as Pulse, and recompute only the geometry that
 * depends on them. Selection swaps the background between a highlight color and the model's own
 * color.
 */
using System;
using Microsoft.Maui.Graphics;
using Tone.Recipe.Values;
using Tone.UI.MAUI.Models.Freestyle;
using Tone.UI.MAUI.Models.Freestyle.Touch04;
using Tone.UI.MAUI.ViewModels.Bases.Freestyle.Controls;

namespace Tone.UI.MAUI.Touch04
{
    public class FreestylePulseViewModel : FreestylePulseViewModelBase
    {
        public Color BackgroundColor
        {
            get => mBackgroundColor;
            set
            {
                if (Equals(mBackgroundColor, value)) return;
                mBackgroundColor = value;
                OnPropertyChanged();
            }
        }
        private Color mBackgroundColor;

        /// <summary>
        /// Setting true paints the highlight color and setting false restores mModel.Color, so the
        /// model must be assigned before this setter runs.
        /// </summary>
        public override bool IsSelected {
            get => mIsSelected;
            set
            {
                if (mIsSelected == value) return;
                mIsSelected = value;
                OnPropertyChanged();
                if (mIsSelected)
                {
                    BackgroundColor = Tone.UI.MAUI.Resources.Styles.Colors.ToneCoolBlue;
                }
                else
                {
                    BackgroundColor = mModel.Color;
                }
            }
        }
        private bool mIsSelected;
        /// <summary>
        /// These are the heights drawn for the value manager's lowest and highest flow limits.
        /// </summary>
        private readonly double minHeight = 60;
        private readonly double maxHeight = 260;
        /// <summary>
        /// Width and time span of the timeline: 1500 / 200 gives 7.5 width units per second.
        /// </summary>
        private readonly double totalWidth = 1500;
        private readonly double totalTimeInS = 200;
        /// <summary>
        /// Horizontal gap placed between the delay and the pulse when a delay is present.
        /// </summary>
        private readonly double gabWith = 10;

        public override double DelayHeight
        {
            get => mDelayHeight;
            set
            {
                if (mDelayHeight == value) return;
                mDelayHeight = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Unscaled widths feed TotalWidth, while the Scaled properties carry these values
        /// multiplied by mScaleFactor.
        /// </summary>
        private double mDelayWidth;
        
        public override double ScaledDelayWidth
        {
            get => mDelayWidthScaled;
            set
            {
                if (mDelayWidthScaled == value) return;
                mDelayWidthScaled = value;
                OnPropertyChanged();
            }
        }

        public override double PulseHeight
        {
            get => mPulseHeight;
            set
            {
                if (mPulseHeight == value) return;
                mPulseHeight = value;
                OnPropertyChanged();
            }
        }

        private double mPulseWidth;
        public override double ScaledPulseWidth
        {
            get => mPulseWidthScaled;
            set
            {
                if (mPulseWidthScaled == value) return;
                mPulseWidthScaled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Unscaled sum of delay, gap and pulse; for example, delay 75, gap 10 and pulse 150 give
        /// 235, and at factor 0.5 TotalScaledWidth is 117.5.
        /// </summary>
        public override double TotalWidth => mDelayWidth + mInnerPulseGap + mPulseWidth;
        public override double TotalScaledWidth => mScaleFactor * TotalWidth;

        public override double ScaledInnerPulseGap
        {
            get => mInnerPulseGapScaled;
            set
            {
                if (mInnerPulseGapScaled == value) return;
                mInnerPulseGapScaled = value;
                OnPropertyChanged();
            }
        }

        private double mInnerPulseGap;
        private double mScaleFactor = 1;
        private double mDelayHeight;
        private double mDelayWidthScaled;
        private double mPulseHeight;
        private double mPulseWidthScaled;
        private double mInnerPulseGapScaled;

        public Touch04FreeestylePulseModel Pulse => mModel;
        private Touch04FreeestylePulseModel mModel;
        private AdvancedRecipeValueManagerBase mAdvancedRecipeValueManager;

        public virtual Microsoft.Maui.Controls.Command SelectCommand { get; }
        /// <summary>
        /// Empty default handlers let Select(this) run without a null check when nothing has
        /// subscribed.
        /// </summary>
        public event Action<FreestylePulseViewModel> Select = (pulse) => { };
        public event Action<FreestylePulseViewModel> Remove = (pulse) => { };
        public event Action<FreestylePulseViewModel> Add = (pulse) => { };

        public FreestylePulseViewModel(AdvancedRecipeValueManagerBase valueManager, Touch04FreeestylePulseModel model, bool isSelected = false)
        {
            mAdvancedRecipeValueManager = valueManager;
            mModel = model;
            // The color is set before IsSelected because the IsSelected setter returns early when
            // the value is unchanged, and for false it would otherwise leave BackgroundColor
            // unset.
            BackgroundColor = mModel.Color;
            IsSelected = isSelected;
            UpdatePulseWith();
            UpdateDelayWith();
            PulseHeight = CalculateHeight(mModel.Flow);
            // The delay bar always uses the minimum height.
            DelayHeight = minHeight;
            SelectCommand = new Microsoft.Maui.Controls.Command(() =>
            {
                Select(this);
            });
            // The gap is computed after the delay width because it depends on whether that width
            // is zero.
            UpdateGap();
        }

        /// <summary>
        /// Stores the factor and republishes every scaled width; the unscaled widths stay the same.
        /// </summary>
        public void ScaleWidth(double factor)
        {
            mScaleFactor = factor;
            UpdatePulseWith();
            UpdateDelayWith();
            UpdateGap();
        }

        /// <summary>
        /// Only the model is updated, because brewing state and temperature do not affect the drawn
        /// geometry.
        /// </summary>
        public void UpdateIsBrewing(bool isBrewing)
        {
            mModel.IsBrewing = isBrewing;
        }

        /// <summary>
        /// After the volume is written, the width is rebuilt from mModel.PulseTime.
        /// </summary>
        public void UpdateVolume(double volume)
        {
            mModel.Volume = volume;
            UpdatePulseWith();
        }

        public void UpdateTemperature(double temperature)
        {
            mModel.Temperature = temperature;
        }

        /// <summary>
        /// The gap is refreshed as well, since a delay of 0 removes it.
        /// </summary>
        public void UpdateDelayTime(double delayTime)
        {
            mModel.DelayTime = delayTime;
            UpdateDelayWith();
            UpdateGap();
        }

        /// <summary>
        /// A flow change sets the height directly and rebuilds the width from mModel.PulseTime.
        /// </summary>
        public void UpdateFlow(double flow)
        {
            mModel.Flow = flow;
            PulseHeight = CalculateHeight(flow);
            UpdatePulseWith();
        }

        private void UpdatePulseWith()
        {
            mPulseWidth = CalculateWidth(mModel.PulseTime);
            ScaledPulseWidth = mScaleFactor * mPulseWidth; 
        }

        private void UpdateDelayWith()
        {
            mDelayWidth = CalculateWidth(mModel.DelayTime);
            ScaledDelayWidth = mScaleFactor * mDelayWidth;
        }

        /// <summary>
        /// Straight line through (MinFlow, 60) and (MaxFlow, 260). With MinFlow 2 and MaxFlow 10,
        /// the intercept is (2*260 - 10*60) / (2 - 10) = 10 and the slope is (60 - 10) / 2 = 25, so
        /// flow 2 gives 60, 6 gives 160 and 10 gives 260.
        /// </summary>
        private double CalculateHeight(double flow)
        {
            double intercept = (mAdvancedRecipeValueManager.MinFlow * maxHeight -
                                mAdvancedRecipeValueManager.MaxFlow * minHeight)
                               / (mAdvancedRecipeValueManager.MinFlow - mAdvancedRecipeValueManager.MaxFlow);
            return (minHeight - intercept) / mAdvancedRecipeValueManager.MinFlow * flow + intercept;
        }

        /// <summary>
        /// For example, 20 s gives 1500 / 200 * 20 = 150.
        /// </summary>
        private double CalculateWidth(double time)
        {
            return totalWidth / totalTimeInS * time;
        }

        /// <summary>
        /// For example, a delay width of 75 yields a gap of 10, scaled to 5 at factor 0.5, while a
        /// delay width of 0 yields no gap.
        /// </summary>
        private void UpdateGap()
        {
            if (mDelayWidth != 0)
            {
                mInnerPulseGap = gabWith;
            }
            else
            {
                mInnerPulseGap = 0;
            }
            ScaledInnerPulseGap = mInnerPulseGap * mScaleFactor;
        }
    }
}
