/*
 * Runs the machine layer end to end against the simulated machines in the shared MachineFixture.
 * It covers discovery, reading parameters and recipes into the models, and writing recipes,
 * parameters, serial numbers and firmware. It also covers removing a silent machine, the legacy
 * DeviceManager, and the ComInterface program-data stream. Reading tests use the fixture's Read
 * machines, and writing tests use its Written machines or machines they start themselves. Each
 * write is checked twice: with Until on the bytes or text the simulator stored, then through Model
 * with a condition, which waits until the manager has read the new value back into the app's
 * model.
 */
using System.Buffers.Binary;
using Tone.Machine.New;
using Tone.Machine.New.Parameters;
using Tone.Machine.New.Parameters.Touch03;
using Tone.Machine.New.Parameters.Touch04;
using Tone.Machine.Simulator;
using Tone.Recipe.Models.Touch03;
using Tone.Recipe.Models.Touch04;
using Tone.Recipe.Models.TouchE;
using static Tone.Tests.Machine.MachineFixture;

namespace Tone.Tests.Machine
{
    /// <summary>
    /// Joining this collection hands every test here the same MachineFixture, so anything written
    /// to a Written machine is still there for the next test.
    /// </summary>
    [Collection(MachineCollection.Name)]
    public class MachineJobTests
    {
        /// <summary>
        /// The shared fixture; its Written machines keep whatever earlier tests wrote, so
        /// identifiers are looked up again through Model rather than cached.
        /// </summary>
        private readonly MachineFixture f;

        public MachineJobTests(MachineFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public async Task WatcherDiscoversATouch03ATouch04AndATouchE()
        {
            // Model waits up to 15 s for discovery. A Touch03 is identified by its serial number
            // text (Text(5)). A Touch04 or TouchE is identified by a fixed prefix, differing only
            // in its fifth byte (04 or 0E), followed by the simulator MAC's last byte as two-digit
            // uppercase hex.
            Assert.Equal(f.Read[0].Text(5), (await f.Model<Touch03MachineModel>(f.Read[0])).MachineIdentifier);
            Assert.Equal("02:54:4F:4E:04:" + f.Read[1].MacAddress[5].ToString("X2"), (await f.Model<Touch04MachineModel>(f.Read[1])).MachineIdentifier);
            Assert.Equal("02:54:4F:4E:0E:" + f.Read[2].MacAddress[5].ToString("X2"), (await f.Model<TouchEMachineModel>(f.Read[2])).MachineIdentifier);
        }

        [Fact]
        public async Task ParametersAndRecipesAreReadIntoTheModels()
        {
            var touch03 = await f.Model<Touch03MachineModel>(f.Read[0]);
            // The expected values are the sample content the simulator starts every machine with;
            // comparing tuples checks all fields in one assertion.
            Assert.Equal(("Touch03 1", "3.2.1", "1.0.3", "Bar", "Main Street 1", "House set"),
                (touch03.Name, touch03.FirmwareVersion, touch03.BootloaderVersion, touch03.Location, touch03.Address, touch03.SetName));
            // The d suffixes give the expected tuple the same element types as the model's double
            // properties, so the two tuples compare field by field.
            Assert.Equal((1520, 380000d, 3, 35000d, 200000d, 1d, 1d, 1.5), (touch03.BeverageCount, touch03.TotalBeverageVolumeInMl, touch03.DecalcifyCount,
                touch03.VolumeSinceDecalcify, touch03.VolumeBetweenDecalcify, touch03.FlowCalibrationValue, touch03.TemperatureCalibrationValue, touch03.EFastCalibrationValue));
            Assert.Equal(new[] { "Recipe 1", "Recipe 2", "Recipe 3", "Recipe 4" }, touch03.Recipes.Select(r => r.Name));

            var touch04 = await f.Model<Touch04MachineModel>(f.Read[1]);
            Assert.Equal((f.Read[1].Text(5), "Touch04 1", "4.0.2", "Bar", "Main Street 1", "House set", 830, 210000d),
                (touch04.SerialNumber, touch04.Name, touch04.FirmwareVersion, touch04.Location, touch04.Address, touch04.SetName, touch04.BeverageCount, touch04.TotalBeverageVolumeInMl));
            Assert.Equal((1d, 1.02, 1d, 0.98, 1.5, 1.6, true), (touch04.FlowCalibrationValue1, touch04.FlowCalibrationValue2,
                touch04.TemperatureCalibrationValue1, touch04.TemperatureCalibrationValue2, touch04.EFastCalibrationValue1, touch04.EFastCalibrationValue2, touch04.BasketLocking));
            // A Touch04 lists its four recipe slots followed by four water slots, in slot order.
            Assert.Equal(new[] { "Recipe 1", "Recipe 2", "Recipe 3", "Recipe 4", "Water 1", "Water 2", "Water 3", "Water 4" }, touch04.Recipes.Select(r => r.Name));

            var touchE = await f.Model<TouchEMachineModel>(f.Read[2]);
            Assert.Equal(f.Read[2].Text(5), touchE.SerialNumber);
            Assert.Equal(new[] { "Recipe 1", "Recipe 2", "Recipe 3", "Recipe 4" }, touchE.Recipes.Select(r => r.Name));
        }

        [Fact]
        public async Task ARecipeSentToASlotIsKeptByEachMachine()
        {
            foreach (var machine in f.Written)
            {
                var model = await f.Model<ToneMachineModel>(machine);
                // Builds the model-specific sample recipe for slot 2 named "Sent brew".
                var recipe = SimulatedMachine.SampleRecipe(machine.MachineType, 2, "Sent brew");
                // The send call is chosen by the recipe's runtime type; the default arm casts to
                // TouchERecipe, so it expects SampleRecipe to return that type for a TouchE.
                var sending = recipe switch
                {
                    Touch03Recipe touch03 => f.Touch03.SendRecipeAsync(model.MachineIdentifier, touch03),
                    Touch04Recipe touch04 => f.Touch04.SendAsync(model.MachineIdentifier, touch04),
                    _ => f.TouchE.SendAsync(model.MachineIdentifier, (TouchERecipe)recipe)
                };
                // A completed send is not taken as proof; the loop then polls what the simulator
                // holds in slot 2.
                await sending;
                // The Touch03 slot is expected to hold the name followed by "#coffeeAdvanced", the
                // other models the bare name.
                await Until(() => machine.RecipeName(2) == (machine.MachineType == MachineTypes.Touch03 ? "Sent brew#coffeeAdvanced" : "Sent brew"));
            }
        }

        [Fact]
        public async Task SetNameNameAndLocationAreWrittenToTheMachines()
        {
            // Take(2) keeps the Touch03 and Touch04 written machines; the TouchE is not part of
            // this test.
            foreach (var machine in f.Written.Take(2))
            {
                var manager = f.Manager(machine);
                string id = (await f.Model<ToneMachineModel>(machine)).MachineIdentifier;
                await manager.SendAsync(id, new SetParameter("Winter", "241224180000"));
                await manager.SendAsync(id, new NameParameter("Counter 2"));
                await manager.SendAsync(id, new LocationParameter("Upstairs", "Station Road 5"));

                // Counted prefixes each part with its length as one char. Counted("Winter",
                // "241224180000") is char 6, "Winter", char 12, then the digits. LocationParameter
                // is built as (location, address), but text 3 holds the address part first.
                await Until(() => machine.Text(4) == Counted("Winter", "241224180000") && machine.Text(2) == "Counter 2"
                    && machine.Text(3) == Counted("Station Road 5", "Upstairs"));
                // Model waits until the manager has re-read all four values from the machine.
                await f.Model<ToneMachineModel>(machine, m => (m.SetName, m.Name, m.Location, m.Address) == ("Winter", "Counter 2", "Upstairs", "Station Road 5"));
            }
        }

        [Fact]
        public async Task FlowAndTemperatureCalibrationAreWrittenToTheMachines()
        {
            SimulatedMachine touch03 = f.Written[0], touch04 = f.Written[1];
            string id = (await f.Model<Touch03MachineModel>(touch03)).MachineIdentifier;
            // The Touch03 keeps flow calibration as a big-endian uint32 in thousandths: 1.05 is
            // stored as 1050 in parameter 14.
            await f.Touch03.SendAsync(id, new FlowCalibrationParameter(ParameterIdentifiers.FlowCalibrationIdentifier1, 1.05));
            await f.Touch03.SendAsync(id, new Touch03TemperatureCalibrationParameter(-2));
            // Temperature calibration -2 is checked as a signed big-endian 16-bit value in
            // parameter 13.
            await Until(() => BinaryPrimitives.ReadUInt32BigEndian(touch03.Parameter(14)) == 1050 && BinaryPrimitives.ReadInt16BigEndian(touch03.Parameter(13)) == -2);
            await f.Model<Touch03MachineModel>(touch03, m => (m.FlowCalibrationValue, m.TemperatureCalibrationValue) == (1.05, -2));

            id = (await f.Model<Touch04MachineModel>(touch04)).MachineIdentifier;
            // The Touch04 tests use the second flow and temperature identifiers, which land in
            // parameters 23 and 26.
            await f.Touch04.SendAsync(id, new FlowCalibrationParameter(ParameterIdentifiers.FlowCalibrationIdentifier2, 1.1));
            await f.Touch04.SendAsync(id, new Touch04TemperatureCalibrationParameter(ParameterIdentifiers.TemperatureCalibrationIdentifier2, 0.9));
            // These parameters hold raw doubles read with BitConverter, so 1.1 and 0.9 round-trip
            // exactly and == is enough.
            await Until(() => BitConverter.ToDouble(touch04.Parameter(23)) == 1.1 && BitConverter.ToDouble(touch04.Parameter(26)) == 0.9);
            await f.Model<Touch04MachineModel>(touch04, m => (m.FlowCalibrationValue2, m.TemperatureCalibrationValue2) == (1.1, 0.9));
        }

        [Fact]
        public async Task BasketLockingIsWrittenToATouch04()
        {
            var machine = f.Written[1];
            await f.Touch04.SendAsync((await f.Model<Touch04MachineModel>(machine)).MachineIdentifier, new BasketLockingParameter(false));

            // false is stored as the single byte 0 in parameter 25; the read test expects the
            // sample machines to start with locking on.
            await Until(() => machine.Parameter(25).SequenceEqual(new byte[] { 0 }));
            await f.Model<Touch04MachineModel>(machine, m => !m.BasketLocking);
        }

        [Fact]
        public async Task SerialNumberIsWrittenAndTheTouch03ComesBackUnderIt()
        {
            SimulatedMachine touch03 = f.Written[0], touch04 = f.Written[1];
            // A Touch03 is addressed by its serial number, through the synchronous Send. Because
            // its identifier is its serial number, the model found again by IP must report
            // MachineIdentifier "31234" afterwards.
            f.Touch03.Send((await f.Model<Touch03MachineModel>(touch03)).SerialNumber, new SerialNumberParameter("31234"));
            await Until(() => touch03.Text(5) == "31234");
            await f.Model<Touch03MachineModel>(touch03, m => m.MachineIdentifier == "31234");

            // A Touch04 keeps its MAC-based identifier, so only its SerialNumber property is
            // expected to change.
            await f.Touch04.SendAsync((await f.Model<Touch04MachineModel>(touch04)).MachineIdentifier, new SerialNumberParameter("412345"));
            await Until(() => touch04.Text(5) == "412345");
            await f.Model<Touch04MachineModel>(touch04, m => m.SerialNumber == "412345");
        }

        [Fact]
        public async Task FirmwareIsUpdatedPageByPage()
        {
            // Three 512-byte pages, page n filled with byte n, so a page that is swapped or
            // dropped fails the comparison.
            var pages = Enumerable.Range(1, 3).Select(page => Enumerable.Repeat((byte)page, 512).ToArray()).ToList();
            foreach (var machine in f.Written.Take(2))
            {
                // UpdateFirmware is not awaited, and the asserts run straight after it, so they
                // rely on it returning only after all pages are sent and activation is done.
                f.Manager(machine).UpdateFirmware((await f.Model<ToneMachineModel>(machine)).MachineIdentifier, pages);

                Assert.True(machine.FirmwareActivated);
                Assert.Equal(pages, machine.FirmwarePages);
            }
        }

        [Fact]
        public async Task AMachineThatStopsAnsweringIsRemoved()
        {
            // An extra Touch04 is started so that stopping it leaves the shared machines
            // untouched.
            var machine = f.Simulator.Start(MachineTypes.Touch04);
            string id = (await f.Model<Touch04MachineModel>(machine)).MachineIdentifier;
            string removed = null;
            f.Touch04.MachineRemoved += identifier => removed = identifier;

            // The stopped machine no longer answers discovery.
            f.Simulator.Stop(machine);
            await Until(() =>
            {
                foreach (var connection in f.Touch04Connections.MachineConnections.Where(c => c.MachineIdentifier == id))
                {
                    // Inside the poll, each matching connection's last discovery time is moved
                    // back 11 s. This makes the manager treat it as silent without a real 10 s
                    // wait. The step is redone on every poll, so a connection refreshed in between
                    // is moved back again.
                    connection.LastDiscoveryTime = DateTimeOffset.UtcNow.AddSeconds(-11); // as after 10 s of silence
                }
                return removed == id;
            });
            // After MachineRemoved fired with this identifier, the manager's list must no longer
            // hold it.
            Assert.DoesNotContain(f.Touch04.Machines, m => m.MachineIdentifier == id);
        }

        [Fact]
        public async Task LegacyDeviceManagerFindsATouch03AndReadsARecipeAndAParameter()
        {
            // The legacy DeviceManager has its own discovery and its own Start and Stop; the
            // finally block stops it even when the wait times out.
            var deviceManager = new Tone.Machine.Legacy.DeviceManager();
            deviceManager.Start();
            try
            {
                Tone.Machine.Legacy.Touch03.Touch03 touch03 = null;
                await Until(() => (touch03 = deviceManager.ToneDevices.OfType<Tone.Machine.Legacy.Touch03.Touch03>()
                    .FirstOrDefault(d => d.IpAddress == f.Read[0].Address.ToString())) != null);

                Assert.Equal(f.Read[0].Text(5), touch03.SerialNumber);
                // The legacy API returns slot 0's stored name with its "#coffeeAdvanced" suffix
                // intact.
                Assert.Equal("Recipe 1#coffeeAdvanced", touch03.GetRecipe(0).Name);
            }
            finally
            {
                deviceManager.Stop();
            }
        }

        [Fact]
        public async Task LegacyDeviceManagerFindsAnOlderTouchEWhoseRecipesAndControlSettingsAreWrittenAndReadBack()
        {
            // A TouchE with legacy firmware is started only for this test and stopped in the
            // finally block.
            var machine = f.Simulator.Start(MachineTypes.TouchE, legacyFirmware: true);
            string ip = machine.Address.ToString();
            var deviceManager = new Tone.Machine.Legacy.DeviceManager();
            deviceManager.Start();
            try
            {
                Tone.Machine.Legacy.TouchE.TouchE touchE = null;
                await Until(() => (touchE = deviceManager.ToneDevices.OfType<Tone.Machine.Legacy.TouchE.TouchE>().FirstOrDefault(d => d.IpAddress == ip)) != null);
                // The legacy reader's recipes, converted back with ToRaw, must match the
                // simulator's raw bytes for slots 0 to 3.
                Assert.Equal(Enumerable.Range(0, 4).Select(machine.Recipe), Enumerable.Range(0, 4).Select(n => touchE.GetRecipe(n).ToRaw()));

                var recipe = SimulatedMachine.LegacyTouchERecipe(2, "Ristretto");
                recipe.DevelopementFlow = 1;
                touchE.SetRecipe(recipe);
                // The table is changed in one cell and assigned back through the setter, which is
                // the call this test uses to write it.
                var table = touchE.TemperatureControlSetting;
                table[6, 4].FlowDiffGainValue = 1.5;
                table[6, 4].PhaseCompensationValues[5] = 4.25;
                touchE.TemperatureControlSetting = table;
                // offsetArr holds 50 to 59, so offsetArr[9] is 59 on read-back.
                touchE.PressureControlSetting = new Tone.Machine.Legacy.TouchE.PressureControlSetting { kp = 0.03, ki = 0.4, kd = 0.1, offsetArr = Enumerable.Range(50, 10).ToArray() };
                touchE.WaterHeaterPower = new Tone.Machine.Legacy.TouchE.WaterHeaterPower { LowLevel = 800, HighLevel = 2000 };

                // A second instance for the same IP, so read-back values come through it rather
                // than through the instance that wrote them.
                var again = new Tone.Machine.Legacy.TouchE.TouchE(ip);
                Assert.Equal(recipe.ToRaw(), again.GetRecipe(2).ToRaw());
                // After the temperature table is written, the simulator holds 980 bytes in
                // parameter 12.
                Assert.Equal(980, machine.Parameter(12).Length);
                Assert.Equal((1.5, 4.25), (again.TemperatureControlSetting[6, 4].FlowDiffGainValue, again.TemperatureControlSetting[6, 4].PhaseCompensationValues[5]));
                Assert.Equal((0.03, 0.4, 0.1, 59), (again.PressureControlSetting.kp, again.PressureControlSetting.ki, again.PressureControlSetting.kd, again.PressureControlSetting.offsetArr[9]));
                Assert.Equal((800, 2000), (again.WaterHeaterPower.LowLevel, again.WaterHeaterPower.HighLevel));
            }
            finally
            {
                deviceManager.Stop();
                f.Simulator.Stop(machine);
            }
        }

        [Fact]
        public async Task LegacyProgramDataIsReadAndStreamedUntilStopped()
        {
            var touchEMachine = f.Simulator.Start(MachineTypes.TouchE, legacyFirmware: true);
            try
            {
                // Reads big-endian int32 values from parameter 21 at byte offset 4·i; index 3
                // reads bytes 12 to 15.
                int[] Held(SimulatedMachine machine, params int[] indices) =>
                    indices.Select(i => BinaryPrimitives.ReadInt32BigEndian(machine.Parameter(21).AsSpan(4 * i))).ToArray();

                var touch03 = new Tone.Machine.Legacy.Touch03.Touch03(f.Read[0].Address.ToString()).ProgramData;
                var touchE = new Tone.Machine.Legacy.TouchE.TouchE(touchEMachine.Address.ToString()).ProgramData;
                // Legacy ProgramData values are scaled back and rounded to compare with the raw
                // ints: time ×10, voltage ×1000, flow ×100, valve ×10. The TouchE uses different
                // indices (0, 4, 10, 13) than the Touch03 (0, 3, 8, 9).
                Assert.Equal(Held(f.Read[0], 0, 3, 8, 9), new[] { touch03.ProgramTime * 10, touch03.EfastVoltage * 1000, touch03.FlowActualValue * 100, touch03.ValveSetpoint * 10 }.Select(v => (int)Math.Round(v)));
                Assert.Equal(Held(touchEMachine, 0, 4, 10, 13), new[] { touchE.ProgramTime * 10, touchE.EfastVoltage * 1000, touchE.PressureActualValue * 100, touchE.VolumeOutActualValue * 100 }.Select(v => (int)Math.Round(v)));

                var received = new System.Collections.Concurrent.ConcurrentQueue<byte[]>();
                int port;
                // Binding port 0 on loopback lets the OS pick a free port; the client is disposed
                // so the stream can send to that port.
                using (var free = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0)))
                {
                    port = ((System.Net.IPEndPoint)free.Client.LocalEndPoint).Port;
                }
                var com = new Tone.Machine.Legacy.ComInterface(f.Read[0].Address.ToString());
                // startStream returns 0 when streaming starts; the callback queues every datagram
                // received on the port.
                Assert.Equal(0, com.startStream(1, 20, "127.0.0.1", port, received.Enqueue));
                await Until(() => received.Count >= 3);
                Assert.Equal(0, com.stopStreaming());
                // The two 200 ms waits let late datagrams arrive first; an unchanged count
                // afterwards shows the stream really stopped.
                await Task.Delay(200);
                int count = received.Count;
                await Task.Delay(200);

                Assert.Equal(count, received.Count);
                // Every datagram must equal the Touch03's parameter 21 bytes.
                Assert.All(received, datagram => Assert.Equal(f.Read[0].Parameter(21), datagram));

                f.Simulator.Stop(touchEMachine);
                // A stopped machine does not answer, so startStream returns 1. The original
                // interface then restarts and delivers at least three new datagrams, showing a
                // stream can start again after stopping.
                Assert.Equal(1, new Tone.Machine.Legacy.ComInterface(touchEMachine.Address.ToString()).startStream(1, 20, "127.0.0.1", port, received.Enqueue));
                Assert.Equal(0, com.startStream(1, 20, "127.0.0.1", port, received.Enqueue));
                await Until(() => received.Count >= count + 3);
                Assert.Equal(0, com.stopStreaming());
            }
            finally
            {
                // The finally block stops the extra machine when an earlier assertion throws.
                f.Simulator.Stop(touchEMachine);
            }
        }
    }
}
