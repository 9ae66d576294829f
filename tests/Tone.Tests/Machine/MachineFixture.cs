using System.Diagnostics;
using Tone.Machine.New;
using Tone.Machine.Simulator;

namespace Tone.Tests.Machine
{
    /// <summary>
    /// Tests that use the discovery port (UDP 60000) run in this collection, one after the other.
    /// </summary>
    [CollectionDefinition(Name)]
    public class MachineCollection : ICollectionFixture<MachineFixture>
    {
        /// <summary>
        /// The [Collection] attribute on the test classes refers to this name, so it has to stay a
        /// compile-time constant.
        /// </summary>
        public const string Name = "UDP port 60000";
    }

    /// <summary>
    /// Simulated machines (one of each model only read, one of each model written to), and the watcher,
    /// connection managers and machine managers joined as ApplicationViewModel joins them.
    /// </summary>
    public class MachineFixture : IDisposable
    {
        public MachineSimulator Simulator { get; } = new MachineSimulator();
        public ToneMachineWatcher Watcher { get; } = new ToneMachineWatcher();
        public Touch03MachineConnectionManager Touch03Connections { get; }
        public Touch04MachineConnectionManager Touch04Connections { get; }
        public TouchEMachineConnectionManager TouchEConnections { get; }
        public Touch03MachineManager Touch03 { get; }
        public Touch04MachineManager Touch04 { get; }
        public TouchEMachineManager TouchE { get; }
        public SimulatedMachine[] Read { get; }
        public SimulatedMachine[] Written { get; }

        public MachineFixture()
        {
            var types = new[] { MachineTypes.Touch03, MachineTypes.Touch04, MachineTypes.TouchE };
            // Both arrays follow the order of types: index 0 is the Touch03, 1 the Touch04 and 2
            // the TouchE, and the tests rely on these indices.
            Read = types.Select(t => Simulator.Start(t)).ToArray();
            // Only these machines are changed by tests, so Read keeps the simulator's starting
            // values for every test in the collection.
            Written = types.Select(t => Simulator.Start(t)).ToArray();

            Touch03Connections = new Touch03MachineConnectionManager(Watcher);
            Touch04Connections = new Touch04MachineConnectionManager(Watcher);
            TouchEConnections = new TouchEMachineConnectionManager(Watcher);
            Touch03 = new Touch03MachineManager(Touch03Connections);
            Touch04 = new Touch04MachineManager(Touch04Connections);
            TouchE = new TouchEMachineManager(TouchEConnections);
            // The watcher is started only after every connection manager and machine manager has
            // been built on it.
            Watcher.Start(1000);
        }

        public ToneMachineManagerBase Manager(SimulatedMachine machine)
        {
            // Any type other than Touch03 or Touch04 is handled by the TouchE manager.
            return machine.MachineType switch
            {
                MachineTypes.Touch03 => Touch03,
                MachineTypes.Touch04 => Touch04,
                _ => TouchE
            };
        }

        /// <summary>
        /// The model of a simulated machine once the app has it (found by its address: identifiers change).
        /// </summary>
        public async Task<T> Model<T>(SimulatedMachine machine, Func<T, bool> condition = null) where T : ToneMachineModel
        {
            T model = null;
            // The assignment inside the lambda keeps the model from the last lookup. The list is
            // searched again on every poll, so a model that is replaced or changes identifier is
            // still found.
            await Until(() => (model = Manager(machine).Machines.OfType<T>().FirstOrDefault(m => m.IpAddress == machine.Address.ToString())) != null
                && (condition == null || condition(model)));
            return model;
        }

        /// <summary>
        /// The condition is polled every 20 ms. It is checked at least once before the timeout is
        /// tested, so a condition that is already true returns without any delay.
        /// </summary>
        public static async Task Until(Func<bool> condition, int timeoutInMs = 15000)
        {
            var stopwatch = Stopwatch.StartNew();
            while (!condition())
            {
                if (stopwatch.ElapsedMilliseconds > timeoutInMs)
                {
                    throw new TimeoutException("Condition not met in time");
                }
                await Task.Delay(20);
            }
        }

        /// <summary>
        /// Length-prefixed strings as the machines keep set and location.
        /// </summary>
        public static string Counted(params string[] parts)
        {
            return string.Concat(parts.Select(p => (char)p.Length + p));
        }

        public void Dispose()
        {
            // The watcher is stopped before the simulated machines are disposed.
            Watcher.Stop();
            Simulator.Dispose();
        }
    }
}
