/*
 * Turns one pulse model into the sizes and colour that a pulse bar is drawn with. Delay and pulse
 * widths grow linearly with their times, and the pulse height grows linearly with flow. All widths
 * are multiplied by a scale factor that the owning menu sets through ScaleWidth. The Update
 * methods write a value into the model and then recompute the dimensions that depend on it. The
 * bound properties raise change notifications only when their value really changes.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using Tone.Recipe.Models.Touch03;
using Tone.Recipe.Values;
using Tone.UI.MAUI.Models.Freestyle;
using Tone.UI.MAUI.ViewModels.Bases.Freestyle.Controls;
namespace Tone.UI.MAUI
{
    public class FreestylePulseViewModel : FreestylePulseViewModelBase
    {
        /// <summary>
        /// Heights in drawing units: a flow equal to the manager's MinFlow gives minHeight, and
        /// MaxFlow gives maxHeight. The delay bar always uses minHeight.
        /// </summary>
        private readonly double minHeight = 60;
        private readonly double maxHeight = 300;
        /// <summary>
        /// Together these give 1500 / 200 = 7.5 width units per second of time, before scaling.
        /// </summary>
        private readonly double totalWidth = 1500;
        private readonly double totalTimeInS = 200;
        /// <summary>
        /// Unscaled space between the delay bar and the pulse bar. It is only used when the delay
        /// width is not zero.
        /// </summary>
        private readonly double gabWith = 10;

        private bool mIsSelected;
        private double mDelayWidth;
        private double mPulseWidth;
        private double mInnerPulseGap;
        /// <summary>
        /// Starts at 1, so the bars are unscaled until the menu calls ScaleWidth.
        /// </summary>
        private double mScaleFactor = 1;
        private FreeestylePulseModel mModel;

        private AdvancedRecipeValueManagerBase mAdvancedRecipeValueManager;

        private Color _BackgroundColor;

        public Color BackgroundColor
        {
            get { return _BackgroundColor; }
            set 
            { 
                if (object.Equals(_BackgroundColor, value)) return;
                _BackgroundColor = value;
                OnPropertyChanged();
            }
        }

        public override bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                if (mIsSelected == value) return;
                mIsSelected = value;
                OnPropertyChanged();
                // A selected pulse is drawn in the highlight colour. Deselecting restores the
                // model's colour, so mModel must already be assigned before this setter runs.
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

        private double _DelayHeight;

        public override double DelayHeight
        {
            get { return _DelayHeight; }
            set { 
                if (_DelayHeight == value) return;
                _DelayHeight = value;
                OnPropertyChanged();
            }
        }

        private double _ScaledDelayWidth;

        public override double ScaledDelayWidth
        {
            get
            { return _ScaledDelayWidth; }
            set
            {
                if (_ScaledDelayWidth == value) return;
                _ScaledDelayWidth = value;
                OnPropertyChanged();
            }
        }

        private double _PulseHeight;

        public override double PulseHeight
        {
            get { return _PulseHeight; }
            set
            {
                if (_PulseHeight == value) return;
                _PulseHeight = value;
                OnPropertyChanged();
            }
        }

        private double _ScaledPulseWidth;

        public override double ScaledPulseWidth
        {
            get { return _ScaledPulseWidth; }
            set
            {
                if (_ScaledPulseWidth == value) return;
                _ScaledPulseWidth = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Unscaled sum of delay, gap and pulse widths. The menu adds these together to work out
        /// one shared scale factor.
        /// </summary>
        public override double TotalWidth
        {
            get { return mDelayWidth + mInnerPulseGap + mPulseWidth; }
        }

        public override double TotalScaledWidth
        {
            get { return mScaleFactor * TotalWidth; }
        }

        private double _ScaledInnerPulseGap;

        public override double ScaledInnerPulseGap
        {
            get
            { return _ScaledInnerPulseGap; }
            set
            {
                if (_ScaledInnerPulseGap == value) return;
                _ScaledInnerPulseGap = value;
                OnPropertyChanged();
            }
        }

        public FreeestylePulseModel Pulse
        {
            get { return mModel; }
        }

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check. Only
        /// Select is raised in this class, through SelectCommand.
        /// </summary>
        public event Action<FreestylePulseViewModel> Select = (pulse) => { };
        public event Action<FreestylePulseViewModel> Remove = (pulse) => { };
        public event Action<FreestylePulseViewModel> Add = (pulse) => { };

        public virtual Command SelectCommand { get; }

        public  FreestylePulseViewModel(AdvancedRecipeValueManagerBase valueManager, FreeestylePulseModel model, bool isSelected = false)
        {
            mAdvancedRecipeValueManager = valueManager;
            mModel = model;

            // mModel is assigned above before IsSelected is set, because deselection reads
            // mModel.Color. When isSelected is false, the setter returns early and the background
            // keeps the model colour.
            BackgroundColor = mModel.Color;
            IsSelected= isSelected;

            UpdatePulseWith();
            UpdateDelayWith();
            PulseHeight = CalculateHeight(mModel.Flow);
            DelayHeight = minHeight;

            SelectCommand = new Command(() =>
            {
                Select(this);
            });

            UpdateGap();
        }

        public void ScaleWidth(double factor)
        {
            mScaleFactor = factor;
            UpdatePulseWith();
            UpdateDelayWith();
            UpdateGap();    
        }

        /// <summary>
        /// Recomputes only the pulse width from the model's PulseTime after the volume is stored.
        /// The delay width and the gap are left as they are.
        /// </summary>
        public void UpdateVolume(double volume)
        {
            mModel.Volume = volume;
            UpdatePulseWith();
        }

        /// <summary>
        /// Temperature changes no geometry, so nothing is recomputed.
        /// </summary>
        public void UpdateTemperature(double temperature)
        {
            mModel.Temperature = temperature;
        }

        /// <summary>
        /// A delay change can move the delay width to or from zero, so the gap is updated as well.
        /// </summary>
        public void UpdateDelayTime(double delayTime)
        {
            mModel.DelayTime = delayTime;
            UpdateDelayWith();
            UpdateGap();
        }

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
        /// Straight line through (MinFlow, minHeight) and (MaxFlow, maxHeight); b is its intercept.
        /// Flows outside the range are extrapolated, not clamped. The line needs MinFlow to be
        /// non-zero and different from MaxFlow. Example: MinFlow 2 and MaxFlow 10 give b = (600 −
        /// 600) / −8 = 0 and a slope of 60 / 2 = 30, so flow 8 draws at 240.
        /// </summary>
        private double CalculateHeight(double flow)
        {
            var b = (mAdvancedRecipeValueManager.MinFlow * maxHeight - mAdvancedRecipeValueManager.MaxFlow * minHeight) / (mAdvancedRecipeValueManager.MinFlow - mAdvancedRecipeValueManager.MaxFlow);

            return (minHeight - b) / mAdvancedRecipeValueManager.MinFlow * flow + b;
        }

        /// <summary>
        /// Example: a 10 s delay is 7.5 × 10 = 75 units wide before scaling.
        /// </summary>
        private double CalculateWidth(double time)
        {
            return (totalWidth / totalTimeInS) * time;
        }

        private void UpdateGap()
        {
            // A pulse with no delay width gets no gap, so its pulse bar starts at the left edge.
            if(mDelayWidth != 0)
            {
                mInnerPulseGap = gabWith;
            }
            else { mInnerPulseGap = 0; }
            ScaledInnerPulseGap = mInnerPulseGap * mScaleFactor;
        }
    }
}
