using Microsoft.Maui.Controls;
using Tone.Machine.New;
using Tone.Machine.Simulator;
using Tone.UI.MAUI;

namespace Tone.Tests.UI
{
    /// <summary>
    /// The app's tests share one app, started as the program starts it (MauiProgram.CreateMauiApp), and simulated machines for it to find.
    /// </summary>
    [CollectionDefinition(Name)]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
        public const string Name = "App";
    }

    public class AppFixture : IDisposable
    {
        public MachineSimulator Simulator { get; } = new MachineSimulator(20);
        public SimulatedMachine[] Touch03 { get; }
        public SimulatedMachine Touch04 { get; }
        public SimulatedMachine TouchE { get; }
        internal ApplicationViewModel App { get; }

        public AppFixture()
        {
            Touch03 = new[] { Simulator.Start(MachineTypes.Touch03), Simulator.Start(MachineTypes.Touch03) };
            Touch04 = Simulator.Start(MachineTypes.Touch04);
            TouchE = Simulator.Start(MachineTypes.TouchE);

            MauiProgram.CreateMauiApp();
            App = (ApplicationViewModel)Application.Current.BindingContext;
        }

        /// <summary>
        /// The lines a user types at the next prompts (alerts answered "y"/"n", file paths for the file picker).
        /// </summary>
        public static void Answer(params string[] lines)
        {
            Console.SetIn(new StringReader(string.Join(Environment.NewLine, lines) + Environment.NewLine));
        }

        public static Task Until(Func<bool> condition, int timeoutInMs = 15000)
        {
            return Machine.MachineFixture.Until(condition, timeoutInMs);
        }

        public void Dispose()
        {
            Simulator.Dispose();
        }
    }
}
