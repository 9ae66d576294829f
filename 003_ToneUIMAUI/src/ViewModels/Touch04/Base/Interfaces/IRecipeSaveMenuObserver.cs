/*
 * Callback for saving a recipe under a category, run asynchronously.
 */
using System.Threading.Tasks;

namespace Tone.UI.MAUI.ViewModels.Touch04.Base.Interfaces
{
    public interface IRecipeSaveMenuObserver
    {
        public Task SaveRecipeAsync(string category);
    
    }
}
