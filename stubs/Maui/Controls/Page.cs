// Stand-in for Microsoft.Maui.Controls.Page: an alert is written to standard output; one with a choice is
// answered by a line read from standard input ("y" or "yes" accepts; anything else or end of input cancels).
namespace Microsoft.Maui.Controls
{
    public class Page : VisualElement
    {
        public Task DisplayAlert(string title, string message, string cancel)
        {
            Console.WriteLine($"[{title}] {message} ({cancel})");
            return Task.CompletedTask;
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            Console.WriteLine($"[{title}] {message} ({accept}/{cancel})");
            var answer = Console.In.ReadLine()?.Trim().ToLowerInvariant();
            return Task.FromResult(answer == "y" || answer == "yes");
        }
    }
}
