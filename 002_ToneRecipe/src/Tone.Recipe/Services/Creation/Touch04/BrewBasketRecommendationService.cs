using Tone.Recipe.Services.Interfaces;

namespace Tone.Recipe.Services.Touch04
{
    public class BrewBasketRecommendationService : IBrewBasketRecommendationService
    {
        //Touch 04 - Tone 0-x - 10g groundcoffee per 180ml of coffee => Brewbasket Coffee 2
        //Touch 04 - Tone 0-x - more than 180ml coffee => Brewbasket Coffee 3
        private readonly int coffeeAmountThresholdValue = 180;

        /// <summary>
        /// The threshold is inclusive: 180 gives basket 2 and 181 gives 3; zero or negative amounts
        /// also give 2.
        /// </summary>
        public int GetBrewBasketRecommendation(int coffeeAmount)
        {
            if (coffeeAmount <= coffeeAmountThresholdValue)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }
    }
}
