/*
 * Copies recipes and sets from the directories directly under the app data directory into their
 * Touch03 counterparts. The copy is recursive and overwrites files that already exist in the
 * target. The source directories are left in place.
 */
using Tone.Recipe.Database;

namespace Tone.Recipe.Legacy;

public class LegacyRecipeImporter
{
    private Touch03PathService mPathService = new Touch03PathService();

    public void ImportLegacyRecipes()
    {
        // The four copies run in order and the first exception ends the run, so a missing source
        // directory skips that copy and every copy after it.
        try
        {
            Copy(mPathService.LegacyBasicRecipeLocation, mPathService.BasicRecipeLocation);
            Copy(mPathService.LegacyAdvancedRecipeLocation, mPathService.AdvancedRecipeLocation);
            Copy(mPathService.LegacyFreestyleRecipeLocation, mPathService.FreestyleRecipeLocation);
            Copy(mPathService.LegacySetLocation, mPathService.SetLocation);
        }
        catch (Exception ex) { }
    }

    private void Copy(string sourceDirectory, string targetDirectory)
    {
        var diSource = new DirectoryInfo(sourceDirectory);
        var diTarget = new DirectoryInfo(targetDirectory);

        CopyAll(diSource, diTarget);
    }

    private void CopyAll(DirectoryInfo source, DirectoryInfo target)
    {
        // The target is created before the source is read, so a missing source still leaves an
        // empty target directory.
        Directory.CreateDirectory(target.FullName);

        // Copy each file into the new directory.
        foreach (FileInfo fi in source.GetFiles())
        {
            Console.WriteLine(@"Copying {0}\{1}", target.FullName, fi.Name);
            fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);
        }

        // Copy each subdirectory using recursion.
        foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
        {
            DirectoryInfo nextTargetSubDir =
                target.CreateSubdirectory(diSourceSubDir.Name);
            CopyAll(diSourceSubDir, nextTargetSubDir);
        }
    }
}
