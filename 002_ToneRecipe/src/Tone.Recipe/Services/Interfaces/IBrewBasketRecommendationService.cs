/*
 * Declares one operation that turns a coffee amount into an integer brew basket recommendation.
 */
namespace Tone.Recipe.Services.Interfaces
{
    public interface IBrewBasketRecommendationService
    {
        int GetBrewBasketRecommendation(int coffeeAmount);
    }
}
