/*
 * Touch04 recipe: the base fields plus dilution and bypass volume, temperature and mode, base and
 * additional drip times, ground coffee amount, brew basket number, vessel type and the per-step
 * data points. The first constructor takes an explicit length and allocates an empty array of that
 * size for the caller to fill. The second takes a finished array and derives Length from it, so
 * the count and the array always agree. Both Touch04 load services read these recipes back into
 * editor input models.
 */
namespace Tone.Recipe.Models.Touch04
{
    public class Touch04Recipe : ToneRecipe
    {
        public int Length { get; private set; }
        /// <summary>
        /// The volume is stored as a float, although the base VolumeInMl is an int.
        /// </summary>
        public float DilutionVolumeInMl { get; private set; }
        /// <summary>
        /// The Touch04 advanced load service passes this value on unconverted. Data point
        /// temperatures, by contrast, are shifted back by 273.15 there.
        /// </summary>
        public float DilutionTemperatureInK { get; private set; }
        public DilutionModes DilutionMode { get; private set; }
        public float BypassVolumeInMl { get; private set; }
        public float BypassTemperatureInK { get; private set; }
        /// <summary>
        /// Bypass reuses the DilutionModes enum, so both settings choose from one set of modes.
        /// </summary>
        public DilutionModes BypassMode { get; private set; }
        public int BaseDripTimeInS { get; private set; }
        public int AdditionalDripTimeInS { get; private set; }
        /// <summary>
        /// Both Touch04 load services pass this value straight through to their input models.
        /// </summary>
        public float GroundCoffee { get; private set; }
        public int BrewBasketNumber { get; private set; }
        public VesselTypes VesselType { get; private set; }
        public Touch04DataPoint[] DataPoints { get; private set; }

        public Touch04Recipe(string name,
                            int number,
                            int totalVolumeInMl,
                            RecipeTypes recipeType,
                            int length,
                            float dilutionVolume,
                            float dilutionTemperatureInK,
                            DilutionModes dilutionMode,
                            float bypassVolume,
                            float bypassTemperatureInK,
                            DilutionModes bypassMode,
                            int baseDripTimeInS,
                            int additionalDripTime,
                            float groundCoffee,
                            int brewBasketNumber,
                            VesselTypes vesselType) : base(name, number, totalVolumeInMl, recipeType)
        {
            this.RecipeType = recipeType;
            this.Length = length;
            this.DilutionVolumeInMl = dilutionVolume;
            this.DilutionTemperatureInK = dilutionTemperatureInK;
            this.DilutionMode = dilutionMode;
            this.BypassVolumeInMl = bypassVolume;
            this.BypassTemperatureInK = bypassTemperatureInK;
            this.BypassMode = bypassMode;
            this.BaseDripTimeInS = baseDripTimeInS;
            this.AdditionalDripTimeInS = additionalDripTime;
            this.GroundCoffee = groundCoffee;
            this.BrewBasketNumber = brewBasketNumber;
            this.VesselType = vesselType;
            // Entries start null, and each must be set before a load service runs, because those
            // services read Phase or the values of every element.
            this.DataPoints = new Touch04DataPoint[length];
        }

        public Touch04Recipe(string name,
                    int number,
                    int totalVolumeInMl,
                    RecipeTypes recipeType,
                    float dilutionVolume,
                    float dilutionTemperatureInK,
                    DilutionModes dilutionMode,
                    float bypassVolume,
                    float bypassTemperatureInK,
                    DilutionModes bypassMode,
                    int baseDripTimeInS,
                    int additionalDripTime,
                    float groundCoffee,
                    int brewBasketNumber,
                    VesselTypes vesselType,
                    Touch04DataPoint[] dataPoints) : base(name, number, totalVolumeInMl, recipeType)
        {
            this.RecipeType = recipeType;
            // Length follows the array, so passing a null dataPoints throws a
            // NullReferenceException here.
            this.Length = dataPoints.Length;
            this.DilutionVolumeInMl = dilutionVolume;
            this.DilutionTemperatureInK = dilutionTemperatureInK;
            this.DilutionMode = dilutionMode;
            this.BypassVolumeInMl = bypassVolume;
            this.BypassTemperatureInK = bypassTemperatureInK;
            this.BypassMode = bypassMode;
            this.BaseDripTimeInS = baseDripTimeInS;
            this.AdditionalDripTimeInS = additionalDripTime;
            this.GroundCoffee = groundCoffee;
            this.BrewBasketNumber = brewBasketNumber;
            this.VesselType = vesselType;
            this.DataPoints = dataPoints;
        }
    }
}
