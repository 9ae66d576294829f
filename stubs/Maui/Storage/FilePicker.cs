// Stand-in for Microsoft.Maui.Storage.FilePicker (MAUI Essentials): the picked file's path is read as a line from
// standard input; an empty line or end of input means the user cancelled (null).
namespace Microsoft.Maui.Storage
{
    public interface IFilePicker
    {
        Task<FileResult> PickAsync(PickOptions options = null);
    }

    public static class FilePicker
    {
        public static IFilePicker Default { get; } = new ConsoleFilePicker();

        private class ConsoleFilePicker : IFilePicker
        {
            public Task<FileResult> PickAsync(PickOptions options = null)
            {
                Console.WriteLine("Pick a file (path):");
                var path = Console.In.ReadLine()?.Trim();
                return Task.FromResult(string.IsNullOrEmpty(path) ? null : new FileResult(path));
            }
        }
    }

    public class PickOptions
    {
        public static PickOptions Default { get; } = new PickOptions();
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = Path.GetFullPath(fullPath);
        }

        public string FullPath { get; }

        public Task<Stream> OpenReadAsync()
        {
            return Task.FromResult<Stream>(File.OpenRead(FullPath));
        }
    }
}
