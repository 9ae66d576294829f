/*
 * Abstract base that holds the bindable layout values of one pulse drawing: a selection flag, the
 * pulse and delay heights, and scaled and unscaled widths. Each setter returns early when the new
 * value equals the stored one, so PropertyChanged is raised only on a real change. Every property
 * is virtual, so derived types can override them. Nothing here computes or cross-checks the
 * values: TotalWidth and TotalScaledWidth, for example, are stored independently, and whoever sets
 * them must keep them consistent.
 */
using Tone.Recipe.Models;
namespace Tone.UI.MAUI.ViewModels.Bases.Freestyle.Controls
{
    public abstract class FreestylePulseViewModelBase : BaseViewModel
    {
        #region Properties
        private bool _IsSelected = false;
        public virtual bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected == value) return;
                _IsSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        private double _ScaledDelayWidth;
        public virtual double ScaledDelayWidth
        {
            get { return _ScaledDelayWidth; }
            set
            {
                // The doubles are compared exactly, so even a tiny change in a computed width
                // raises PropertyChanged. Setting the same value again does not.
                if (_ScaledDelayWidth == value) return;
                _ScaledDelayWidth = value;
                OnPropertyChanged(nameof(ScaledDelayWidth));
            }
        }

        private double _PulseHeight;
        public virtual double PulseHeight
        {
            get { return _PulseHeight; }
            set
            {
                if (_PulseHeight == value) return;
                _PulseHeight = value;
                OnPropertyChanged(nameof(PulseHeight));
            }
        }

        private double _ScaledPulseWidth;
        public virtual double ScaledPulseWidth
        {
            get { return _ScaledPulseWidth; }
            set
            {
                if (_ScaledPulseWidth == value) return;
                _ScaledPulseWidth = value;
                OnPropertyChanged(nameof(ScaledPulseWidth));
            }
        }


        private double _DelayHeight;
        public virtual double DelayHeight
        {
            get { return _DelayHeight; }
            set
            {
                if (_DelayHeight == value) return;
                _DelayHeight = value;
                OnPropertyChanged(nameof(DelayHeight));
            }
        }


        /// <summary>
        /// This is the only unscaled width here. Its scaled counterpart is TotalScaledWidth, and
        /// nothing here derives one from the other.
        /// </summary>
        private double _TotalWidth;
        public virtual double TotalWidth
        {
            get { return _TotalWidth; }
            set
            {
                if (_TotalWidth == value) return;
                _TotalWidth = value;
                OnPropertyChanged(nameof(TotalWidth));
            }
        }

        private double _TotalScaledWidth;
        public virtual double TotalScaledWidth
        {
            get { return _TotalScaledWidth; }
            set
            {
                if (_TotalScaledWidth == value) return;
                _TotalScaledWidth = value;
                OnPropertyChanged(nameof(TotalScaledWidth));
            }
        }

        /// <summary>
        /// Like the other Scaled members, this is stored as given, and no scaling factor is applied
        /// here.
        /// </summary>
        private double _ScaledInnerPulseGap;
        public virtual double ScaledInnerPulseGap
        {
            get { return _ScaledInnerPulseGap; }
            set
            {
                if (_ScaledInnerPulseGap == value) return;
                _ScaledInnerPulseGap = value;
                OnPropertyChanged(nameof(ScaledInnerPulseGap));
            }
        }
        #endregion
    }
}
