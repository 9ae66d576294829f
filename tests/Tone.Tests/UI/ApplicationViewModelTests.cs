/*
 * Tests the shared app's ApplicationViewModel from the AppFixture. One test taps each of the five
 * tab buttons in turn and checks that only that tab is open and only its button is selected. The
 * other test checks the program's startup: the current Application is an App whose main page is
 * ApplicationView. Its binding context must be the fixture's view model, and the tab labels must
 * appear in order.
 */
using Microsoft.Maui.Controls;
using Tone.UI.MAUI;

namespace Tone.Tests.UI
{
    [Collection(AppCollection.Name)]
    public class ApplicationViewModelTests
    {
        private readonly AppFixture f;

        public ApplicationViewModelTests(AppFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public void EachTabButtonOpensItsTabAndClosesTheOthers()
        {
            var app = f.App;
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

                // Every tab is checked on every pass: a tab's IsOpen must be true exactly when it
                // is, by reference, the tab just selected.
                Assert.All(tabs, t => Assert.Equal(ReferenceEquals(t.Tab, tab), t.Tab.IsOpen));
                Assert.All(tabs, t => Assert.Equal(ReferenceEquals(t.Button, button), t.Button.IsSelected));
            }
            // The last pass leaves Settings open, so Touch 03 is reselected to give later tests in
            // the shared app the same starting tab.
            app.Touch03TabButton.SelectedCommand.Execute(null);
        }

        [Fact]
        public void TheProgramStartsTheAppOnItsApplicationViewWithTheFiveTabs()
        {
            var app = Assert.IsType<App>(Application.Current);
            Assert.IsType<ApplicationView>(app.MainPage);
            var viewModel = Assert.IsType<ApplicationViewModel>(app.BindingContext);
            Assert.Same(f.App, viewModel);
            // The labels are compared as an ordered sequence, so both the text and the order of
            // the five buttons matter.
            Assert.Equal(new[] { "Touch 03", "Touch 04", "Touch E", "Service", "Settings" },
                new[] { viewModel.Touch03TabButton, viewModel.Touch04TabButton, viewModel.TouchETabButton,
                    viewModel.ServiceTabButton, viewModel.SettingsTabButton }.Select(b => b.Content));
        }
    }
}
