using Microsoft.Maui.Controls;
using Tone.UI.MAUI;

namespace Tone.Tests.UI
{
    public class ApplicationViewModelTests
    {
        [Fact]
        public void EachTabButtonOpensItsTabAndClosesTheOthers()
        {
            new Application();
            Tone.Recipe.IoC.Setup();
            var app = new ApplicationViewModel();
            var tabs = new (SelectionButtonViewModel Button, MenuViewModel Tab)[]
            {
                (app.Touch03TabButton, app.Touch03ViewModel),
                (app.Touch04TabButton, app.Touch04ViewModel),
                (app.TouchETabButton, app.TouchEViewModel),
                (app.ServiceTabButton, app.ServiceViewModel),
                (app.SettingsTabButton, app.SettingsViewModel),
            };

            foreach (var (button, tab) in tabs)
            {
                button.SelectedCommand.Execute(null);

                Assert.All(tabs, t => Assert.Equal(ReferenceEquals(t.Tab, tab), t.Tab.IsOpen));
                Assert.All(tabs, t => Assert.Equal(ReferenceEquals(t.Button, button), t.Button.IsSelected));
            }
        }

        [Fact]
        public void TheProgramStartsTheAppOnItsApplicationViewWithTheFiveTabs()
        {
            MauiProgram.CreateMauiApp();

            var app = Assert.IsType<App>(Application.Current);
            Assert.IsType<ApplicationView>(app.MainPage);
            var viewModel = Assert.IsType<ApplicationViewModel>(app.BindingContext);
            Assert.Equal(new[] { "Touch 03", "Touch 04", "Touch E", "Service", "Settings" },
                new[] { viewModel.Touch03TabButton, viewModel.Touch04TabButton, viewModel.TouchETabButton,
                    viewModel.ServiceTabButton, viewModel.SettingsTabButton }.Select(b => b.Content));
            Assert.True(viewModel.Touch03ViewModel.IsOpen);
            Assert.All(new MenuViewModel[] { viewModel.Touch04ViewModel, viewModel.TouchEViewModel,
                viewModel.ServiceViewModel, viewModel.SettingsViewModel }, tab => Assert.False(tab.IsOpen));
        }
    }
}
