/*
 * Touch03 recipe: the base fields plus length, vessel, beverage, a timestamp and the data point
 * array. The three constructors differ only in where the array and timestamp come from. The first
 * allocates an empty array of Length entries and stamps the current local time. The second takes
 * both as given. The third takes the array but stamps the current time.
 */
namespace Tone.Recipe.Models.Touch03
{
    public class Touch03Recipe : ToneRecipe
    {
        public int Length { get; private set; }
        public string TimeStamp { get; private set; }
        public VesselTypes VesselType { get; private set; }
        public BeverageTypes BeverageType { get; private set; }
        public Touch03DataPoint[] DataPoints { get; private set; }

        public Touch03Recipe(string name, int number, int totalVolumeInMl, RecipeTypes recipeType, int length, VesselTypes vesselType, BeverageTypes beverageType) : base(name, number, totalVolumeInMl, recipeType)
        {
            Length = length;
            VesselType = vesselType;
            BeverageType = beverageType;

            // Every slot starts null, so callers must fill all Length entries before a load
            // service reads Phase on each one.
            DataPoints = new Touch03DataPoint[Length];

            DateTime localDate = DateTime.Now;
            // The format gives twelve digits, two each for year, month, day, 24-hour hour, minute
            // and second, in local time.
            TimeStamp = localDate.ToString("yyMMddHHmmss");
        }

        public Touch03Recipe(string name, int number, int totalVolumeInMl, RecipeTypes recipeType, int length, VesselTypes vesselType, BeverageTypes beverageType, string timeStamp, Touch03DataPoint[] dataPoints) : base(name, number, totalVolumeInMl, recipeType)
        {
            Length = length;
            VesselType = vesselType;
            BeverageType = beverageType;
            TimeStamp = timeStamp;
            DataPoints = dataPoints;
        }

        public Touch03Recipe(string name, int number, int totalVolumeInMl, RecipeTypes recipeType, int length, VesselTypes vesselType, BeverageTypes beverageType, Touch03DataPoint[] dataPoints) : base(name, number, totalVolumeInMl, recipeType)
        {
            // Length is stored as passed and is not compared with dataPoints.Length.
            Length = length;
            VesselType = vesselType;
            BeverageType = beverageType;
            DateTime localDate = DateTime.Now;
            TimeStamp = localDate.ToString("yyMMddHHmmss");
            DataPoints = dataPoints;
        }

    }
}
