// Stands in for the Tone machines (a device): starts simulated Touch03, Touch04 and TouchE machines on 127.0.0.x.
// Usage: dotnet run --project stubs/ToneMachineSimulator -- --touch03 1 --touch04 1 --touche 1 [--touche-legacy 1]
using Tone.Machine.New;
using Tone.Machine.Simulator;

var simulator = new MachineSimulator();
string[] options = args.Length > 0 ? args : new[] { "--touch03", "1", "--touch04", "1", "--touche", "1" };

for (int i = 0; i < options.Length; i += 2)
{
    MachineTypes machineType = options[i] switch
    {
        "--touch03" => MachineTypes.Touch03,
        "--touch04" => MachineTypes.Touch04,
        "--touche" or "--touche-legacy" => MachineTypes.TouchE,
        _ => throw new ArgumentException($"Unknown option {options[i]}; use --touch03 N --touch04 N --touche N --touche-legacy N")
    };

    for (int n = int.Parse(options[i + 1]); n > 0; n--)
    {
        simulator.Start(machineType, options[i] == "--touche-legacy");
    }
}

Console.WriteLine("Simulated Tone machines are running; Ctrl+C stops them.");
await Task.Delay(Timeout.Infinite);
