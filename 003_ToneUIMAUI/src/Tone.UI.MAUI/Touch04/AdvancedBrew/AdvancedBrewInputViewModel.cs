using System;
using System.Numerics;
using System.Xml.Schema;
using Tone.Recipe;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch04;
using Tone.Recipe.Services.Interfaces;
using Tone.Recipe.Units;
using Tone.Recipe.Values;
using Tone.Recipe.Values.Touch04;
using Tone.UI.MAUI.Services;
using Tone.UI.MAUI.Services.Converter;
using Tone.UI.MAUI.ViewModels.Controls.Inputs;

namespace Tone.UI.MAUI.Touch04
{
    /// <summary>
    /// AdvancedBrew input view model.
    /// </summary>
    public class AdvancedBrewInputViewModel : BaseViewModel
    {
        private AdvancedRecipeValueManager mAdvancedValueManager;
        private string mDilutionBypassVolumeInfo = "";
        private double mBypassVolumeInMl = 0;
        private double mRecipeTime;

        private RecipeValueInputViewModel mGroundCoffee;
        private VolumeValueInputViewModel mBrewVolume;
        private RecipeValueInputViewModel mDripTime;
        private ThreeWayToggleButtonViewModel mDilutionBypassSelector;
        private TwoWayToggleButtonViewModel mVolumeUnitSelectionButton;
        private RelativVolumeValueInputViewModel mDilutionBypassVolume;
        private ThreeWayToggleButtonViewModel mDilutionBypassModeSelector;
        private TemperatureValueInputViewModel mDilutionBypassTemperature;
        private VolumeValueInputViewModel mTotalVolume;
        private double mTotalTime;
        private int mCoffeeRecommendation;
        private int mBloomingWaterRecommendation;
        private string mBrewBasketRecommendation = "2";

        /// <summary>
        /// Gets or sets the ground coffee.
        /// </summary>
        /// <value>The ground coffee.</value>
        public RecipeValueInputViewModel GroundCoffee
        {
            get { return mGroundCoffee; }
            set
            {
                if (Equals(mGroundCoffee, value))
                {
                    return;
                }

                mGroundCoffee = value;
                OnPropertyChanged(nameof(GroundCoffee));
            }
        }

        /// <summary>
        /// Gets or sets the brew volume.
        /// </summary>
        /// <value>The brew volume.</value>
        public VolumeValueInputViewModel BrewVolume
        {
            get { return mBrewVolume; }
            set
            {
                if (Equals(mBrewVolume, value))
                {
                    return;
                }

                mBrewVolume = value;
                OnPropertyChanged(nameof(BrewVolume));
            }
        }

        /// <summary>
        /// Gets or sets the drip time.
        /// </summary>
        /// <value>The drip time.</value>
        public RecipeValueInputViewModel DripTime
        {
            get { return mDripTime; }
            set
            {
                if (Equals(mDripTime, value))
                {
                    return;
                }

                mDripTime = value;
                OnPropertyChanged(nameof(DripTime));
            }
        }

        /// <summary>
        /// Gets or sets the dilution bypass selector.
        /// </summary>
        /// <value>The dilution bypass selector.</value>
        public ThreeWayToggleButtonViewModel DilutionBypassSelector
        {
            get { return mDilutionBypassSelector; }
            set
            {
                if (Equals(mDilutionBypassSelector, value))
                {
                    return;
                }

                mDilutionBypassSelector = value;
                OnPropertyChanged(nameof(DilutionBypassSelector));
            }
        }

        /// <summary>
        /// Gets or sets the volume unit selection button.
        /// </summary>
        public TwoWayToggleButtonViewModel VolumeUnitSelectionButton
        {
            get { return mVolumeUnitSelectionButton; }
            set
            {
                if (Equals(mVolumeUnitSelectionButton, value))
                {
                    return;
                }

                mVolumeUnitSelectionButton = value;
                OnPropertyChanged(nameof(VolumeUnitSelectionButton));
            }
        }

        /// <summary>
        /// Gets or sets the info label.
        /// </summary>
        /// <value>The info label.</value>
        public string DilutionBypassVolumeInfo
        {
            get { return mDilutionBypassVolumeInfo; }
            set
            {
                if (string.Equals(mDilutionBypassVolumeInfo, value, StringComparison.Ordinal))
                {
                    return;
                }

                mDilutionBypassVolumeInfo = value;
                OnPropertyChanged(nameof(DilutionBypassVolumeInfo));
            }
        }

        /// <summary>
        /// Gets or sets the dilution bypass volume.
        /// </summary>
        public RelativVolumeValueInputViewModel DilutionBypassVolume
        {
            get { return mDilutionBypassVolume; }
            set
            {
                if (Equals(mDilutionBypassVolume, value))
                {
                    return;
                }

                mDilutionBypassVolume = value;
                OnPropertyChanged(nameof(DilutionBypassVolume));
            }
        }

        /// <summary>
        /// Gets or sets the dilution bypass mode selector.
        /// </summary>
        /// <value>The dilution bypass mode selector.</value>
        public ThreeWayToggleButtonViewModel DilutionBypassModeSelector
        {
            get { return mDilutionBypassModeSelector; }
            set
            {
                if (Equals(mDilutionBypassModeSelector, value))
                {
                    return;
                }

                mDilutionBypassModeSelector = value;
                OnPropertyChanged(nameof(DilutionBypassModeSelector));
            }
        }

        /// <summary>
        /// Gets or sets the dilution bypass temperature.
        /// </summary>
        public TemperatureValueInputViewModel DilutionBypassTemperature
        {
            get { return mDilutionBypassTemperature; }
            set
            {
                if (Equals(mDilutionBypassTemperature, value))
                {
                    return;
                }

                mDilutionBypassTemperature = value;
                OnPropertyChanged(nameof(DilutionBypassTemperature));
            }
        }

        /// <summary>
        /// Gets or sets the total volume.
        /// </summary>
        public VolumeValueInputViewModel TotalVolume
        {
            get { return mTotalVolume; }
            set
            {
                if (Equals(mTotalVolume, value))
                {
                    return;
                }

                mTotalVolume = value;
                OnPropertyChanged(nameof(TotalVolume));
            }
        }

        /// <summary>
        /// Gets or sets the total time.
        /// </summary>
        public double TotalTime
        {
            get { return mTotalTime; }
            set
            {
                if (mTotalTime == value)
                {
                    return;
                }

                mTotalTime = value;
                OnPropertyChanged(nameof(TotalTime));
            }
        }

        /// <summary>
        /// Gets or sets the coffee recommendation.
        /// </summary>
        public int CoffeeRecommendation
        {
            get { return mCoffeeRecommendation; }
            set
            {
                if (mCoffeeRecommendation == value)
                {
                    return;
                }

                mCoffeeRecommendation = value;
                OnPropertyChanged(nameof(Recommendation));
                OnPropertyChanged(nameof(CoffeeRecommendation));
            }
        }

        /// <summary>
        /// Gets or sets the blooming water recommendation.
        /// </summary>
        public int BloomingWaterRecommendation
        {
            get { return mBloomingWaterRecommendation; }
            set
            {
                if (mBloomingWaterRecommendation == value)
                {
                    return;
                }

                mBloomingWaterRecommendation = value;
                OnPropertyChanged(nameof(Recommendation));
                OnPropertyChanged(nameof(BloomingWaterRecommendation));
            }
        }

        /// <summary>
        /// Gets the recommendation.
        /// </summary>
        public string Recommendation
        {
            get => "coffee "+CoffeeRecommendation+"g/bloom "+BloomingWaterRecommendation+"g";
        }

        public string BrewBasketRecommendation
        {
            get => mBrewBasketRecommendation;
            set
            {
                if (string.Equals(mBrewBasketRecommendation, value, StringComparison.Ordinal))
                {
                    return;
                }

                mBrewBasketRecommendation = value;
                OnPropertyChanged(nameof(BrewBasketRecommendation));
            }
        }

        /// <summary>
        /// Occurs when [volume changed].
        /// </summary>
        public Action<double> VolumeChanged = volume => { };

        public Action DilutionBypassModeChanged = () => { };

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedBrewInputViewModel"/> class.
        /// </summary>
        public AdvancedBrewInputViewModel(AdvancedRecipeValueManagerBase advancedValueManager)
        {
            mAdvancedValueManager = (AdvancedRecipeValueManager)advancedValueManager;

            GroundCoffee = new RecipeValueInputViewModel();
            GroundCoffee.Unit = "g/l";
            GroundCoffee.MaxLength = 2;
            GroundCoffee.Value = "56";
            GroundCoffee.InputChanged += GroundCoffeeChanged;

            BrewVolume = new VolumeValueInputViewModel(2000);
            BrewVolume.VolumeChanged += BrewVolumeChanged;

            DripTime = new RecipeValueInputViewModel();
            DripTime.Unit = "s";
            DripTime.Value = "0";
            DripTime.InputChanged += ValidateDripTime;

            DilutionBypassSelector = new ThreeWayToggleButtonViewModel("off", "dilution", "bypass");
            DilutionBypassSelector.LeftClicked += DisableDilutionBypass;
            DilutionBypassSelector.MiddleClicked += EnableDilution;
            DilutionBypassSelector.RightClicked += EnableBypass;

            VolumeUnitSelectionButton = new TwoWayToggleButtonViewModel("%","g");
            VolumeUnitSelectionButton.LeftClicked += () =>
            {
                DilutionBypassVolume.IsRelative = true;
                ValidateDilutionBypassVolume();
            };
            VolumeUnitSelectionButton.RightClicked += () =>
            {
                DilutionBypassVolume.IsRelative = false;
                ValidateDilutionBypassVolume();
            };

            DilutionBypassVolume = new RelativVolumeValueInputViewModel(10);
            DilutionBypassVolume.VolumeChanged += ValidateDilutionBypassVolume;

            DilutionBypassModeSelector = new ThreeWayToggleButtonViewModel("before", "dynamic", "after");
            DilutionBypassModeSelector.LeftClicked += () =>
            {
                DilutionBypassModeChanged();
                UpdateTotalTime();
            };
            DilutionBypassModeSelector.MiddleClicked += () =>
            {
                DilutionBypassModeChanged();
                UpdateTotalTime();
            };
            DilutionBypassModeSelector.RightClicked += () =>
            {
                DilutionBypassModeChanged();
                UpdateTotalTime();
            };

            DilutionBypassTemperature = new TemperatureValueInputViewModel(90);
            DilutionBypassTemperature.MaxLength = 3;
            DilutionBypassTemperature.TemperatureChanged += ValidateDilutionBypassTemperature;

            TotalVolume = new VolumeValueInputViewModel(123);

            UnitManager.Instance.VolumeUnitChanged += VolumeUnitChanged;

            DisableDilutionBypass();
        }

        public void UpdateTotalTime(double recipeTime)
        {
            mRecipeTime = recipeTime;
            UpdateTotalTime();
        }

        public double GetGroundCoffee()
        {
            return double.Parse(GroundCoffee.Value);
        }

        public double GetBrewVolume()
        {
            return BrewVolume.Volume;
        }

        public int GetAdditionalDripTime()
        {
            return int.Parse(DripTime.Value);
        }

        /// <summary>
        /// Gets the dilution bypass volume in ml.
        /// </summary>
        /// <returns>The dilution bypass volume in ml.</returns>
        public double GetDilutionBypassVolumeInMl()
        {
            if(DilutionBypassSelector.IsLeft)
            {
                return 0;
            }
            else if (DilutionBypassSelector.IsMiddle)
            {
                return GetDilutionVolumeInMl();
            }
            else
            {
                return GetBypassVolumeInMl();
            }
        }

        public DilutionModes GetDilutionBypassMode()
        {
            if(DilutionBypassSelector.IsLeft)
            {
                return DilutionModes.none;
            }
            else if (DilutionBypassModeSelector.IsLeft)
            {
                return DilutionModes.before;
            }
            else if (DilutionBypassModeSelector.IsMiddle)
            {
                return DilutionModes.during;
            }
            else
            {
                return DilutionModes.after;
            }
        }

        public void SetDilutionBypassMode(DilutionModes dilutionMode)
        {
            if (dilutionMode == DilutionModes.before)
            {
                DilutionBypassModeSelector.SelectLeft();
            }
            else if (dilutionMode == DilutionModes.during)
            {
                DilutionBypassModeSelector.SelectMiddle();
            }
            else
            {
                DilutionBypassModeSelector.SelectRight();
            }
            
        }

        /// <summary>
        /// Gets the dilution bypass temperature.
        /// </summary>
        public double GetDilutionBypassTemperature()
        {
            if (DilutionBypassSelector.IsLeft)
            {
                return 0;
            }
            return DilutionBypassTemperature.Temperature;
        }

        public void DisableDilutionBypass()
        {
            DilutionBypassVolume.IsEnabled = false;
            DilutionBypassTemperature.IsEnabled = false;

            mBypassVolumeInMl = 0;

            if(BrewVolume.IsInputValid)
            {
                VolumeChanged(BrewVolume.Volume);
            }
            if (DilutionBypassVolume.IsInputValid)
            {
                UpdateDilutionBypassVolumeInfo();
            }
            UpdateTotalVolume();
            UpdateTotalTime();
        }

        public void EnableDilution()
        {
            DilutionBypassVolume.IsEnabled = true;
            DilutionBypassTemperature.IsEnabled = true;

            mBypassVolumeInMl = 0;

            if(BrewVolume.IsInputValid)
            {
                VolumeChanged(BrewVolume.Volume);
            }
            if (DilutionBypassVolume.IsInputValid)
            {
                UpdateDilutionBypassVolumeInfo();
            }
            UpdateTotalVolume();
            UpdateTotalTime();
        }

        public void EnableBypass()
        {
            DilutionBypassVolume.IsEnabled = true;
            DilutionBypassTemperature.IsEnabled = true;

            if(BrewVolume.IsInputValid)
            {
                UpdateBypassVolume(BrewVolume.Volume);
                VolumeChanged(BrewVolume.Volume - mBypassVolumeInMl);
            }
            if (DilutionBypassVolume.IsInputValid)
            {
                UpdateDilutionBypassVolumeInfo();
            }
            UpdateTotalVolume();
            UpdateTotalTime();
        }

        public bool AreInputsValid()
        {
            if (DilutionBypassSelector.IsLeft)
            {
                return GroundCoffee.IsInputValid && BrewVolume.IsInputValid && DripTime.IsInputValid;
            }
            return GroundCoffee.IsInputValid && BrewVolume.IsInputValid && DripTime.IsInputValid && DilutionBypassVolume.IsInputValid && DilutionBypassTemperature.IsInputValid;
        }

        public void LoadDilution(double dilutionVolumeInMl, double dilutionTemperatureInK, DilutionModes dilutionMode)
        {
            DilutionBypassSelector.SelectMiddle();
            VolumeUnitSelectionButton.SelectRight();
            DilutionBypassVolume.IsRelative = false;
            DilutionBypassVolume.AbsoluteVolume = dilutionVolumeInMl;
            SetDilutionBypassMode(dilutionMode);
            DilutionBypassTemperature.Temperature = Math.Round(TemperatureConverter.ConvertKelvinToCelsius(dilutionTemperatureInK),2);

            EnableDilution();
            Reload();
        }
        public void LoadBypass(double bypassVolumeInMl, double bypassTemperatureInK, DilutionModes bypassMode)
        {
            mBypassVolumeInMl = bypassVolumeInMl;
            DilutionBypassSelector.SelectRight();
            VolumeUnitSelectionButton.SelectRight();
            DilutionBypassVolume.IsRelative = false;
            DilutionBypassVolume.AbsoluteVolume = mBypassVolumeInMl;
            SetDilutionBypassMode(bypassMode);
            DilutionBypassTemperature.Temperature = Math.Round(TemperatureConverter.ConvertKelvinToCelsius(bypassTemperatureInK), 2);

            EnableDilution();
            Reload();
        }

        public void Reload()
        {
            UpdateDilutionBypassVolumeInfo();
            UpdateTotalVolume();
            UpdateTotalTime();
            UpdateRecommendation();
        }

        /// <summary>
        /// Gets the dilution volume in ml.
        /// </summary>
        /// <returns>The dilution volume in ml.</returns>
        private double GetDilutionVolumeInMl()
        {
            if(DilutionBypassSelector.IsLeft)
            {
                return 0;
            }
            else if(DilutionBypassVolume.IsRelative)
            {
                return CalculateBasketVolume() / 100 * DilutionBypassVolume.RelativeVolume;
            }
            else
            {
                return DilutionBypassVolume.AbsoluteVolume;
            }
        }

        /// <summary>
        /// Gets the bypass volume in ml.
        /// </summary>
        /// <returns>The bypass volume in ml.</returns>
        private double GetBypassVolumeInMl()
        {
                return mBypassVolumeInMl;
        }

        private void BrewVolumeChanged()
        {
            BrewVolume.IsInputValid = IsBrewVolumeValid(BrewVolume.Volume);
        }

        private bool IsBrewVolumeValid(double brewVolume)
        {            
            bool isValid = false;

            if(brewVolume <= mAdvancedValueManager.MaxVolume && brewVolume >= mAdvancedValueManager.MinVolume)
            {
                isValid = true;
                ValidateDilutionBypassVolume();
                VolumeChanged(brewVolume - mBypassVolumeInMl);
                UpdateDilutionBypassVolumeInfo();
                UpdateTotalVolume();
                UpdateRecommendation();
            }

            return isValid;
        }

        private void ValidateDripTime()
        {
            bool isValid = false;

            if (NumericInputValidator.IsPositivNumeric(DripTime.Value) && IsDripTimeValid(double.Parse(DripTime.Value)))
            {
                isValid = true;
            }

            DripTime.IsInputValid = isValid;

            UpdateTotalTime();
        }

        private bool IsDripTimeValid(double dripTime)
        {
            bool isValid = false;

            if (dripTime <= mAdvancedValueManager.MaxDripTime && dripTime >= mAdvancedValueManager.MinDripTime)
            {
                isValid = true;
            }

            return isValid;
        }

        private void GroundCoffeeChanged()
        {            
            if (NumericInputValidator.IsPositivNumeric(GroundCoffee.Value))
            {
                if (IsGroundCoffeeValid(double.Parse(GroundCoffee.Value)))
                {
                    GroundCoffee.IsInputValid = true;
                    UpdateTotalVolume();
                    UpdateDilutionBypassVolumeInfo();
                }
                else
                {
                    GroundCoffee.IsInputValid = false;
                }
            }
            else
            {
                GroundCoffee.IsInputValid = false;
            }

            UpdateRecommendation();
        }

        private bool IsGroundCoffeeValid(double groundCoffee)
        {
            if (groundCoffee <= mAdvancedValueManager.MaxGroundCoffee && groundCoffee >= mAdvancedValueManager.MinGroundCoffee)
            {
                return true;
            }

            return false;
        }

        private void ValidateDilutionBypassVolume()
        {
            if(DilutionBypassVolume.IsInputValid)
            {
                if (IsDilutionBypassVolumeValid())
                {
                    DilutionBypassVolume.IsInputValid = true;

                    if (BrewVolume.IsInputValid)
                    {
                        UpdateBypassVolume(BrewVolume.Volume); 
                        VolumeChanged(BrewVolume.Volume - mBypassVolumeInMl); 
                    }
                    UpdateDilutionBypassVolumeInfo();
                    UpdateTotalVolume();
                    UpdateTotalTime();
                }
                else
                {
                    DilutionBypassVolume.IsInputValid = false;
                }
            }

            if (!DilutionBypassVolume.IsInputValid)
            {
                mBypassVolumeInMl = 0;
            }
        }

        private bool IsDilutionBypassVolumeValid()
        {
            bool isValid = false;
            if (DilutionBypassVolume.IsRelative)
            {
                if (DilutionBypassVolume.RelativeVolume <= mAdvancedValueManager.MaxDilutionBypassVolumeInPercentage && DilutionBypassVolume.RelativeVolume >= mAdvancedValueManager.MinDilutionBypassVolumeInPercentage)
                {
                    isValid = true;
                }
            }
            else
            {
                if (DilutionBypassVolume.AbsoluteVolume <= mAdvancedValueManager.MaxDilutionBypassVolume && DilutionBypassVolume.AbsoluteVolume >= mAdvancedValueManager.MinDilutionBypassVolume)
                {
                    isValid = true;
                }
            }

            return isValid;
        }

        private void ValidateDilutionBypassTemperature()
        {
            if(DilutionBypassTemperature.Temperature <= mAdvancedValueManager.MaxDilutionBypassTemperature && DilutionBypassTemperature.Temperature >= mAdvancedValueManager.MinDilutionBypassTemperature)
            {
                DilutionBypassTemperature.IsInputValid = true;
            }
            else
            {
                DilutionBypassTemperature.IsInputValid = false;
            }
        }

        private void UpdateBypassVolume(double brewVolume)
        {
            if(DilutionBypassSelector.IsRight && DilutionBypassVolume.IsInputValid)
            {
                if(DilutionBypassVolume.IsRelative)
                {
                    mBypassVolumeInMl = brewVolume / 100 * DilutionBypassVolume.RelativeVolume;

                }
                else
                {
                    mBypassVolumeInMl = DilutionBypassVolume.AbsoluteVolume;
                }

                //Not allow more than the maximum percentage to bypass
                if(mBypassVolumeInMl > brewVolume / 100 * mAdvancedValueManager.MaxDilutionBypassVolumeInPercentage)
                {
                    DilutionBypassVolume.IsInputValid = false;
                }
                else
                {
                    DilutionBypassVolume.IsInputValid = true;
                }
            }
            else
            {
                mBypassVolumeInMl = 0;
            }
        }

        private void UpdateDilutionBypassVolumeInfo()
        {
            if(DilutionBypassSelector.IsMiddle)
            {
                UpdateDilutionVolumeInfo();
            }
            else if(DilutionBypassSelector.IsRight)
            {
                UpdateBypassVolumeInfo();
            }
        }

        private void UpdateDilutionVolumeInfo()
        {
            if (BrewVolume.IsInputValid && GroundCoffee.IsInputValid)
            {
                if (VolumeUnitSelectionButton.IsRight)
                {
                    DilutionBypassVolumeInfo = $"{Math.Round(GetDilutionVolumeInMl() / CalculateBasketVolume() * 100, 1)}%";
                }
                else
                {
                    if (UnitManager.Instance.VolumeUnit == VolumeUnits.gram)
                    {
                        DilutionBypassVolumeInfo = $"{Math.Round(GetDilutionVolumeInMl(), 1)}g";
                    }
                    else
                    {
                        DilutionBypassVolumeInfo = $"{Math.Round(UnitValueConverter.ConvertVolumeValue(GetDilutionVolumeInMl(), VolumeUnits.unze),1)}oz";
                    }
                }

            }
        }

        private void UpdateBypassVolumeInfo()
        {
            if (BrewVolume.IsInputValid)
            {
                if (VolumeUnitSelectionButton.IsRight)
                {
                    DilutionBypassVolumeInfo = $"{Math.Round(mBypassVolumeInMl / GetBrewVolume() * 100, 1)}%";
                }
                else
                {
                    if (UnitManager.Instance.VolumeUnit == VolumeUnits.gram)
                    {
                        DilutionBypassVolumeInfo = $"{Math.Round(mBypassVolumeInMl, 1)}g";
                    }
                    else
                    {
                        DilutionBypassVolumeInfo = $"{Math.Round(UnitValueConverter.ConvertVolumeValue(mBypassVolumeInMl, VolumeUnits.unze), 1)}oz";
                    }
                }

            }
        }

        private void UpdateTotalVolume()
        {
            var brewVolume = 0.0;
            var dilutionbypassVolume = 0.0;

            if (BrewVolume.IsInputValid)
            {
                brewVolume = GetBrewVolume();
            }

            if (DilutionBypassSelector.IsMiddle && DilutionBypassVolume.IsInputValid)
            {
                dilutionbypassVolume = GetDilutionBypassVolumeInMl();
            }

            if (UnitManager.Instance.VolumeUnit == VolumeUnits.gram)
            {
                TotalVolume.Value = Math.Round(brewVolume + dilutionbypassVolume, 1).ToString() ;
            }
            else
            {
                TotalVolume.Value = Math.Round(UnitValueConverter.ConvertVolumeValue(brewVolume + dilutionbypassVolume, VolumeUnits.unze), 1).ToString();
            }
        }

        private void UpdateTotalTime()
        {
            var dripTime = 0.0;
            var dilutionbypassTime = 0.0;

            if (DripTime.IsInputValid)
            {
                dripTime = double.Parse(DripTime.Value);
            }

            if (!DilutionBypassSelector.IsLeft && DilutionBypassVolume.IsInputValid && !DilutionBypassModeSelector.IsMiddle)
            {
                dilutionbypassTime = GetDilutionBypassVolumeInMl() / mAdvancedValueManager.BypassFlow;
            }

            TotalTime = Math.Round(mRecipeTime + dripTime + dilutionbypassTime, 1);
        }

        private void UpdateRecommendation()
        {
            if (GroundCoffee.IsInputValid && BrewVolume.IsInputValid)
            {
                var groundCoffee = double.Parse(GroundCoffee.Value);
                CoffeeRecommendation = (int)Math.Round((BrewVolume.Volume / 1000 * groundCoffee));
                BloomingWaterRecommendation = 3* CoffeeRecommendation;

                UpdateBrewBasketRecommendation();
            }
        }

        private void UpdateBrewBasketRecommendation()
        {
            try
            {
                BrewBasketRecommendation = IoC.Get<IBrewBasketRecommendationService>().GetBrewBasketRecommendation(CoffeeRecommendation).ToString();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Calculates the basket volume.
        /// </summary>
        /// <returns>The calculated basket volume.</returns>
        private double CalculateBasketVolume()
        {
            if (BrewVolume.IsInputValid && GroundCoffee.IsInputValid)
            {
                //As long as no volume is directly added to the basket (in case of the dilution) the brew volume can be used
                //to calculate the basket volume => twice the weight of the ground coffee is subtracted from the brew water
                return GetBrewVolume() - 2 * ((GetBrewVolume() / 1000) * GetGroundCoffee());
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Called when [unit changed].
        /// </summary>
        /// <param name="unit">The unit.</param>
        private void VolumeUnitChanged(VolumeUnits unit)
        {
            VolumeUnitSelectionButton.RightContent = UnitConverter.ToString(unit);
            UpdateDilutionBypassVolumeInfo();
        }
    }
}
