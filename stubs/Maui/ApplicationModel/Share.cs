// Stand-in for Microsoft.Maui.ApplicationModel.DataTransfer.Share (MAUI Essentials): what would be shared (the title
// and each file's path) is written to standard output.
namespace Microsoft.Maui.ApplicationModel.DataTransfer
{
    public class ShareFile
    {
        public ShareFile(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public class ShareMultipleFilesRequest
    {
        public string Title { get; set; }

        public List<ShareFile> Files { get; set; } = new List<ShareFile>();
    }

    public interface IShare
    {
        Task RequestAsync(ShareMultipleFilesRequest request);
    }

    public static class Share
    {
        public static IShare Default { get; } = new ConsoleShare();

        private class ConsoleShare : IShare
        {
            public Task RequestAsync(ShareMultipleFilesRequest request)
            {
                Console.WriteLine($"Share: {request.Title}");
                foreach (var file in request.Files)
                {
                    Console.WriteLine(file.FullPath);
                }
                return Task.CompletedTask;
            }
        }
    }
}
