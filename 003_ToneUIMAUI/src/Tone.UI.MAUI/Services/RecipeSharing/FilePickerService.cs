/*
 * Lets the user pick one file and returns its full path. A cancelled pick, where PickAsync returns
 * null, throws an Exception instead of returning null.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;

namespace Tone.UI.MAUI.Services.RecipeSharing
{
    class FilePickerService
    {
        public static async Task<string> PickFileAsync()
        {
            var fileResult = await FilePicker.Default.PickAsync(PickOptions.Default);

            if (fileResult is null)
            {
                throw new Exception("No file picked");
            }

            return fileResult.FullPath;
        }
    }
}
