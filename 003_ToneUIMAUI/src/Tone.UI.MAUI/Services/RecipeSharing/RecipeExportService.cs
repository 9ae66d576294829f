/*
 * Shares recipe files through the platform share sheet. ExportRecipesAsync passes the file
 * locations to ExportWithShareService, which wraps each location in a ShareFile and sends them all
 * in one multiple-files request.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;


namespace Tone.UI.MAUI.Services.RecipeSharing
{
    class RecipeExportService
    {
        public static async Task ExportRecipesAsync(List<string> recipeLocations)
        {
            try
            {
                await ExportWithShareService(recipeLocations);
                return;
            }
            catch (Exception ex)
            {
                // Any failure is shown as an alert on the current main page and is not rethrown,
                // so callers see the task complete normally.
                await Application.Current.MainPage.DisplayAlert("Export is not working", "Error: " + ex.Message, "ok");
            }            
        }

        private static async Task ExportWithShareService(List<string> recipeLocations)
        {
            var files = new List<ShareFile>();
            foreach (var location in recipeLocations)
            {
                // Each location is used as a file path exactly as given; nothing here checks that
                // the file exists.
                files.Add(new ShareFile(location));
            }
            
            await Share.Default.RequestAsync(new ShareMultipleFilesRequest
            {
                Title = "Share recipes",
                Files = files
            });
        }

        private static async Task ExportToFileSystem(List<string> recipeLocations)
        {
        }

    }
}
