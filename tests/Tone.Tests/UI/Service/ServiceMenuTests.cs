/*
 * Drives the Service tab of the shared app against simulated machines and checks what the UI sent
 * by reading the machines' stored parameters and text fields. The With helper picks the 03 or 04
 * service menu, polls that menu's machine list until the simulated machine appears, and selects
 * it. It then runs the test's job, and afterwards deselects every selected machine and reopens the
 * 03 menu, so each test leaves the shared app as it found it. Touch03 values are read as
 * big-endian integers, and Touch04 values as doubles through BitConverter. The tests cover menu
 * switching, parameter display, flow calibration, manual corrections, name and location text,
 * basket locking, and firmware checks and flashing.
 */
using System.Buffers.Binary;
using Tone.Machine.New;
using Tone.Machine.Simulator;
using Tone.UI.MAUI;
using Tone.UI.MAUI.ViewModels.Bases.Machine;
using Tone.UI.MAUI.ViewModels.Service;
using FirmwareUpdateMenuViewModel = Tone.UI.MAUI.ViewModels.Service.Controls.FirmwareUpdateMenuViewModel;
using ServiceMenuButtonViewModel = Tone.UI.MAUI.ViewModels.Service.Controls.MenuButtonViewModel;
using static Tone.Tests.Machine.MachineFixture;

namespace Tone.Tests.UI.Service
{
    /// <summary>
    /// The Service tab's jobs, run behind the password overlay (no service password exists) through the service menus.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class ServiceMenuTests
    {
        private readonly AppFixture f;

        public ServiceMenuTests(AppFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// Read through the fixture on each access, so it always refers to the app's current
        /// service view model.
        /// </summary>
        private ServiceViewModel Service => f.App.ServiceViewModel;

        /// <summary>
        /// Opens the machine's service menu (03 or 04), taps the machine, runs the job, then taps the machine off and opens 03 again.
        /// </summary>
        private async Task With(SimulatedMachine machine, Func<Task> job)
        {
            // Only a Touch04 selects the 04 menu; every other machine type goes through the 03
            // menu and its machine list.
            bool touch04 = machine.MachineType == MachineTypes.Touch04;
            var navigation = Service.MenuNavigation;
            (touch04 ? navigation.Touch04ServiceMenuButton : navigation.Touch03ServiceMenuButton).SelectedCommand.Execute(null);
            MachineListViewModel list = touch04 ? Service.Touch04ServiceMenu.MachineList : Service.Touch03ServiceMenu.MachineList;
            ToneMachineViewModel entry = null;
            // The lambda assigns entry as a side effect, so the view model found on the last poll
            // is available once the wait ends; machines are matched by their IP address string.
            await Until(() => (entry = list.Machines.FirstOrDefault(m => m.Model.IpAddress == machine.Address.ToString())) != null);
            // Executing SelectedCommand on the entry selects it; With runs the same command again
            // in the finally block to take the selection off.
            entry.SelectedCommand.Execute(null);
            try
            {
                await job();
            }
            finally
            {
                // Every selected machine is deselected, not only the one tapped, and the finally
                // block also runs when the job throws, so a failing test leaves no selection
                // behind for later tests.
                foreach (var selected in list.GetSelectedMachines())
                {
                    selected.SelectedCommand.Execute(null);
                }
                // Always ends on the 03 menu, which is the state the other service tests start
                // from.
                navigation.Touch03ServiceMenuButton.SelectedCommand.Execute(null);
            }
        }

        /// <summary>
        /// Reinterprets the machine's raw parameter bytes as a double in the host's byte order, as
        /// BitConverter does; the Touch04 tests use it for the flow and heater factors such as 1.1
        /// or 0.98.
        /// </summary>
        private static double Double(SimulatedMachine machine, int id) => BitConverter.ToDouble(machine.Parameter(id));

        [Fact]
        public void ServiceMenuSwitchesBetween03And04()
        {
            var navigation = Service.MenuNavigation;
            // The 04 pair comes first, so the loop finishes with the 03 menu open again.
            foreach (var (button, menu) in new (ServiceMenuButtonViewModel, MenuViewModel)[]
                { (navigation.Touch04ServiceMenuButton, Service.Touch04ServiceMenu), (navigation.Touch03ServiceMenuButton, Service.Touch03ServiceMenu) })
            {
                button.SelectedCommand.Execute(null);

                Assert.True(menu.IsOpen && button.IsSelected);
                // Exactly one of the two service menus may be open after each tap; selecting one
                // closes the other.
                Assert.Equal(1, new MenuViewModel[] { Service.Touch03ServiceMenu, Service.Touch04ServiceMenu }.Count(m => m.IsOpen));
                Assert.False(navigation.Touch03ServiceMenuButton.IsSelected && navigation.Touch04ServiceMenuButton.IsSelected);
            }
        }

        [Fact]
        public async Task SelectedMachinesParametersAreShown()
        {
            var touch03 = f.Touch03[1];
            await With(touch03, () =>
            {
                var p = Service.Touch03ServiceMenu.ParameterView;
                // Apart from the serial number, read from the machine's text field 5, and the IP
                // address, these are the preset figures the simulated Touch03 reports, in the
                // strings the parameter view formats them to.
                Assert.Equal((touch03.Text(5), "3.2.1", "1.0.3", "380000", "1520", "1.5", touch03.Address.ToString(), "3", "35000", "200000"),
                    (p.SerialNumber, p.FirmwareVersion, p.BootloaderVersion, p.TotalVolumeCounter, p.DrinkCounter, p.EFastCalibration, p.IpAddress,
                    p.NumberOfDecalcifyCylces, p.VolumeSinceDecalcify, p.VolumeBetweenCalcify));
                // The job has nothing to await, so it hands back a completed task.
                return Task.CompletedTask;
            });
            // Once With has deselected the machine, the parameter view is cleared and shows an
            // empty serial number.
            Assert.Equal("", Service.Touch03ServiceMenu.ParameterView.SerialNumber);

            await With(f.Touch04, () =>
            {
                var p = Service.Touch04ServiceMenu.ParameterView;
                // The MAC address is expected as colon-separated hex with a fixed five-byte
                // prefix, and only the last byte is taken from the machine. EFastCalibration shows
                // both flowmeters' factors joined by " / ".
                Assert.Equal((f.Touch04.Text(5), "02:54:4F:4E:04:" + f.Touch04.MacAddress[5].ToString("X2"), "4.0.2", "210000", "830", "1.5 / 1.6"),
                    (p.SerialNumber, p.MacAddress, p.FirmwareVersion, p.TotalVolumeCounter, p.DrinkCounter, p.EFastCalibration));
                return Task.CompletedTask;
            });
        }

        [Fact]
        public async Task AutoCalibrationSendsTheNewFlowFactor()
        {
            // 110 ml wanted, 100 ml measured: the flow factor rises by 0.1
            var touch03 = f.Touch03[1];
            var calibration03 = Service.Touch03ServiceMenu.FlowAutoCalibration;
            await With(touch03, async () =>
            {
                (calibration03.TargetWater.Value, calibration03.ResultWater.Value) = ("110", "100");
                // The new factor is the current one scaled by target over result: 1.0 × 110 / 100
                // = 1.1, which is also written into the value correction input.
                calibration03.CalibrationCommand.Execute(null);

                Assert.Equal("1.1", Service.Touch03ServiceMenu.ValueCorrection.FlowCalibrationValueInput.Value);
                // Parameter 14 of a Touch03 holds the flow factor as a big-endian unsigned integer
                // in thousandths, so 1.1 arrives as 1100.
                await Until(() => BinaryPrimitives.ReadUInt32BigEndian(touch03.Parameter(14)) == 1100);
                // Typing "1" into the input sends 1000, so the machine ends at the factor it
                // started with.
                Service.Touch03ServiceMenu.ValueCorrection.FlowCalibrationValueInput.Value = "1";
                await Until(() => BinaryPrimitives.ReadUInt32BigEndian(touch03.Parameter(14)) == 1000);
            });

            var calibration04 = Service.Touch04ServiceMenu.FlowAutoCalibration;
            var inputs = Service.Touch04ServiceMenu.FlowCorrection.FlowCalibrationValueInputs;
            await With(f.Touch04, async () =>
            {
                (calibration04.TargetWater.Value, calibration04.ResultWater.Value) = ("110", "100");
                // The right side selects flowmeter 2 and the left side flowmeter 1, so each
                // calibration run applies to the flowmeter selected just before it.
                calibration04.FlowmeterSelectionButton.RightCommand.Execute(null);
                calibration04.CalibrationCommand.Execute(null);
                calibration04.FlowmeterSelectionButton.LeftCommand.Execute(null);
                calibration04.CalibrationCommand.Execute(null);

                // Flowmeter 1 goes from 1 to 1 × 1.1 = 1.1. Flowmeter 2 starts at 1.02, so 1.02 ×
                // 1.1 = 1.122 and the input shows "1.12".
                Assert.Equal(("1.1", "1.12"), (inputs[0].Value, inputs[1].Value));
                // Touch04 parameters 14 and 23 hold the two flow factors as doubles.
                await Until(() => Double(f.Touch04, 14) == 1.1 && Double(f.Touch04, 23) == 1.12);
                (inputs[0].Value, inputs[1].Value) = ("1", "1.02");
                // Both flowmeters are set back to their starting factors, 1 and 1.02.
                await Until(() => Double(f.Touch04, 14) == 1 && Double(f.Touch04, 23) == 1.02);
            });
        }

        [Fact]
        public async Task ManualFlowAndTemperatureCorrectionsAreSent()
        {
            // each "+"/"-" tap is sent, the opposite taps send the value back
            var touch03 = f.Touch03[1];
            var correction03 = Service.Touch03ServiceMenu.ValueCorrection;
            await With(touch03, async () =>
            {
                // Each pass taps the listed buttons once and waits for the expected pair. The
                // first pass raises the flow factor by one step, from 1000 to 1001 thousandths,
                // and the temperature value from 1 to 2. The second pass brings both back to 1000
                // and 1.
                foreach (var (taps, flow, temperature) in new[]
                {
                    (new[] { correction03.FlowCalibrationIncreaseButton, correction03.TemperatureIncreaseButton }, 1001u, (short)2),
                    (new[] { correction03.FlowCalibrationDecreaseButton, correction03.TemperatureDecreaseButton }, 1000u, (short)1),
                })
                {
                    Array.ForEach(taps, tap => tap.ClickCommand.Execute(null));
                    // Parameter 13 is read as a signed big-endian 16-bit value and parameter 14 as
                    // an unsigned 32-bit one; the two are compared together as a tuple.
                    await Until(() => (BinaryPrimitives.ReadUInt32BigEndian(touch03.Parameter(14)), BinaryPrimitives.ReadInt16BigEndian(touch03.Parameter(13))) == (flow, temperature));
                }

                // "-" on a flow factor typed above the maximum sends nothing; the temperature tap after it is sent
                correction03.FlowCalibrationValueInput.Value = "1.5";
                correction03.FlowCalibrationDecreaseButton.ClickCommand.Execute(null);
                correction03.TemperatureDecreaseButton.ClickCommand.Execute(null);
                // Temperature reaching 0 shows the taps were handled. The 300 ms delay then gives
                // any flow write time to arrive before the check that parameter 14 is still 1000.
                await Until(() => BinaryPrimitives.ReadInt16BigEndian(touch03.Parameter(13)) == 0);
                await Task.Delay(300);
                Assert.Equal(1000u, BinaryPrimitives.ReadUInt32BigEndian(touch03.Parameter(14)));
                // The input is reset to 1 and the temperature raised back to 1, so the Touch03
                // ends as it began.
                correction03.FlowCalibrationValueInput.Value = "1";
                correction03.TemperatureIncreaseButton.ClickCommand.Execute(null);
                await Until(() => BinaryPrimitives.ReadInt16BigEndian(touch03.Parameter(13)) == 1);
            });

            var flow04 = Service.Touch04ServiceMenu.FlowCorrection;
            var temperature04 = Service.Touch04ServiceMenu.TemperatureCorrection;
            await With(f.Touch04, async () =>
            {
                // On the Touch04, flow steps are 0.001 and heater steps 0.01. The first pass moves
                // flowmeter 1 from 1 to 0.999, flowmeter 2 from 1.02 to 1.021, heater 1 from 1 to
                // 1.01 and heater 2 from 0.98 to 0.97. The second pass taps the opposite buttons
                // and undoes each step.
                foreach (var (taps, values) in new[]
                {
                    (new[] { flow04.FlowCalibrationDecreaseButtons[0], flow04.FlowCalibrationIncreaseButtons[1], temperature04.TemperatureIncreaseButton[0], temperature04.TemperatureDecreaseButton[1] },
                        new[] { 0.999, 1.021, 1.01, 0.97 }),
                    (new[] { flow04.FlowCalibrationIncreaseButtons[0], flow04.FlowCalibrationDecreaseButtons[1], temperature04.TemperatureDecreaseButton[0], temperature04.TemperatureIncreaseButton[1] },
                        new[] { 1, 1.02, 1, 0.98 }),
                })
                {
                    // After the taps, the wait sums the absolute differences of all four
                    // parameters and accepts under 1e-9 instead of exact equality, because decimal
                    // steps in doubles need not land exactly on values like 0.999.
                    Array.ForEach(taps, tap => tap.ClickCommand.Execute(null));
                    // flowmeters 1 and 2, heaters 1 and 2
                    await Until(() => new[] { 14, 23, 13, 26 }.Select((id, i) => Math.Abs(Double(f.Touch04, id) - values[i])).Sum() < 1e-9);
                }

                // Flowmeter 1 is typed above the maximum, so its decrease tap is not sent, while
                // the heater 1 increase still goes through to 1.01.
                flow04.FlowCalibrationValueInputs[0].Value = "1.5";
                flow04.FlowCalibrationDecreaseButtons[0].ClickCommand.Execute(null);
                temperature04.TemperatureIncreaseButton[0].ClickCommand.Execute(null);
                await Until(() => Math.Abs(Double(f.Touch04, 13) - 1.01) < 1e-9);
                // After the heater write is seen, the delay lets any stray flow write arrive
                // before the check that parameter 14 is still 1.
                await Task.Delay(300);
                Assert.Equal(1, Double(f.Touch04, 14));
                // Restores the input and heater 1, leaving the Touch04 at its starting values.
                flow04.FlowCalibrationValueInputs[0].Value = "1";
                temperature04.TemperatureDecreaseButton[0].ClickCommand.Execute(null);
                await Until(() => Math.Abs(Double(f.Touch04, 13) - 1) < 1e-9);
            });
        }

        [Fact]
        public async Task NameLocationAndAddressAreSent()
        {
            var touch03 = f.Touch03[1];
            var information = Service.Touch03ServiceMenu.LocationInformation;
            await With(touch03, async () =>
            {
                // each edit is sent at once
                information.Name = "Service corner";
                // Text field 2 of the Touch03 receives the name.
                await Until(() => touch03.Text(2) == "Service corner");
                information.Location = "Cellar";
                // Text field 3 carries address and location together, in the form
                // MachineFixture.Counted builds. Changing either one resends the combined text, so
                // the expected value pairs the new location with the current address.
                await Until(() => touch03.Text(3) == Counted(information.Address, "Cellar"));
                information.Address = "Dock Road 9";
                await Until(() => touch03.Text(3) == Counted("Dock Road 9", "Cellar"));
            });
        }

        [Fact]
        public async Task BasketLockingIsSwitchedOffAndOn()
        {
            var button = Service.Touch04ServiceMenu.BasketLockingOnOffButton;
            await With(f.Touch04, async () =>
            {
                // The toggle starts on the left. Right writes 0 to the first byte of parameter 25
                // and left writes 1 back, so the machine ends where it started.
                Assert.True(button.IsLeft);
                button.RightCommand.Execute(null);
                await Until(() => f.Touch04.Parameter(25)[0] == 0);

                button.LeftCommand.Execute(null);
                await Until(() => f.Touch04.Parameter(25)[0] == 1);
            });
        }

        [Fact]
        public async Task FirmwareFromAPickedFileIsCheckedThenFlashed()
        {
            // The picked firmware files are written to a new temporary folder, which is deleted at
            // the end.
            string folder = Directory.CreateTempSubdirectory("firmware").FullName;
            // The Touch03 image is 1100 bytes counting 0 to 255 over and over. The Touch04 image
            // is the same bytes followed by the 16-byte UTF-8 marker, 1116 bytes in all.
            byte[] touch03 = Enumerable.Range(0, 1100).Select(i => (byte)i).ToArray(), touch04 = [.. touch03, .. "TONE.Touch04.LRP"u8];

            async Task Update(FirmwareUpdateMenuViewModel menu, string name, byte[] content, string message = null)
            {
                string path = Path.Combine(folder, name);
                File.WriteAllBytes(path, content);
                // Queues the path as the next console line, which the file picker reads when
                // Browse runs.
                AppFixture.Answer(path);
                menu.BrowseCommand.Execute(null);
                await Until(() => menu.Location == path);
                menu.UpdateButton.ClickCommand.Execute(null);
                // The update button becoming enabled again is taken as the end of the update,
                // whether it succeeded or failed.
                await Until(() => menu.UpdateButton.IsEnabled);
                // Without an expected message, the update must end with no error and the status
                // "Success!". With one, the error flag must be set and the error message must
                // match it.
                Assert.Equal((message != null, message ?? "Success!"), (menu.IsError, message != null ? menu.ErrorMessage : menu.StatusMessage));
            }

            // the serial in the file's name is written first, then the pages are flashed; the second file restores the serial
            async Task Flash(SimulatedMachine machine, FirmwareUpdateMenuViewModel menu, string newSerial, byte[] content)
            {
                // The array is built before the first update, so machine.Text(5) here is the
                // original serial, which the second pass writes back.
                foreach (string serial in new[] { newSerial, machine.Text(5) })
                {
                    await Update(menu, $"firmware-{serial}.bin", content);
                    Assert.Equal(serial, machine.Text(5));
                    Assert.True(machine.FirmwareActivated);
                    // The flashed pages must equal the content cut into 512-byte chunks. For the
                    // Touch04 image, 1116 bytes become pages of 512, 512 and 92.
                    Assert.Equal(content.Chunk(512), machine.FirmwarePages);
                }
                // Cancel closes the firmware update menu before With deselects the machine.
                menu.CancelButton.ClickCommand.Execute(null);
            }

            await With(f.Touch04, async () =>
            {
                Service.Touch04ServiceMenu.FirmwareUpdateButton.ClickCommand.Execute(null);
                var menu = Service.Touch04ServiceMenu.FirmwareUpdateMenu;
                Assert.True(menu.IsOpen);
                // Each bad file must be refused. 511 bytes fails the size check. A leading
                // 512-byte block of 0xFF fails the file check. The Touch03 image lacks the Touch04
                // marker. A one-digit serial in the name has the wrong length. A five-digit serial
                // is refused because a Touch04 needs six.
                foreach (var (name, content, message) in new[]
                {
                    ("small.bin", touch04[..511], "Firmware file size is invalid"),
                    ("blank.bin", [.. Enumerable.Repeat((byte)255, 512), .. touch04], "Firmware file is invalid"),
                    ("touch03.bin", touch03, "Firmware validation code is invalid"),
                    ("firmware-1.bin", touch04, "Invalid serial number. Serial number must have 5 or 6 digits."),
                    ("firmware-41234.bin", touch04, "Serial number must be 6 digits"),
                })
                {
                    await Update(menu, name, content, message);
                    // No refused file may flash any page.
                    Assert.Empty(f.Touch04.FirmwarePages);
                }
                // 412345 has the six digits a Touch04 serial needs.
                await Flash(f.Touch04, menu, "412345", touch04);
            });

            var touch03Machine = f.Touch03[1];
            await With(touch03Machine, async () =>
            {
                Service.Touch03ServiceMenu.FirmwareUpdateButton.ClickCommand.Execute(null);
                var menu = Service.Touch03ServiceMenu.FirmwareUpdateMenu;
                // The 03 menu refuses the Touch04 image as well, by its validation code.
                await Update(menu, "touch04.bin", touch04, "Firmware validation code is invalid");
                // a Touch03 is known by its serial number: it comes back under the new one, and the update follows it
                await Flash(touch03Machine, menu, "31234", touch03);
            });
            // Removes the temporary folder and the firmware files written into it.
            Directory.Delete(folder, true);
        }
    }
}
