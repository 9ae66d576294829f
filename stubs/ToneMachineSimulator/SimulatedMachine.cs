// Stands in for the Tone machines (a device): one simulated Touch03, Touch04 or TouchE on a loopback address. It speaks
// the machines' TCP protocol on port 50000 (handshake, parameter and recipe read/write, firmware pages, streaming of
// its program data over UDP), keeps what is written to it and logs each request it serves on standard output.
// A TouchE with the older firmware (legacyFirmware) answers discovery with "\xFF\xFFTouchE" and keeps its recipes and
// program data in the layouts that Tone.Machine.Legacy reads.
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Tone.Machine.New;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;
using Tone.Recipe.Models.Touch04;
using Tone.Recipe.Models.TouchE;
using TcpClient = System.Net.Sockets.TcpClient;

namespace Tone.Machine.Simulator
{
    public class SimulatedMachine
    {
        public const int TcpPort = 50000;

        private const string NotAvailable = "notAvailable";
        private static readonly byte[] mBroadcastMessage = { 0xFF, 0xFF, 0x54, 0x6F, 0x6E, 0x65, 0x30, 0x33 };
        private static readonly byte[] mActivationKey = { 0xAB, 0xCD, 0x77, 0x56 };

        private readonly object mLock = new object();
        private readonly Dictionary<int, byte[]> mParameters = new Dictionary<int, byte[]>();
        private readonly Dictionary<int, byte[]> mRecipes = new Dictionary<int, byte[]>();
        private readonly List<byte[]> mFirmwarePages = new List<byte[]>();
        private readonly HashSet<IPEndPoint> mAnswered = new HashSet<IPEndPoint>();
        private readonly TcpListener mListener;
        private readonly UdpClient mReplyClient;
        private int mCheckedPages;
        private CancellationTokenSource mStreaming;

        public MachineTypes MachineType { get; }

        public IPAddress Address { get; }

        public byte[] MacAddress { get; }

        public string Firmware { get; }

        public bool FirmwareActivated { get; private set; }

        public bool LegacyFirmware { get; }

        public SimulatedMachine(MachineTypes machineType, IPAddress address, int number, bool legacyFirmware = false)
        {
            MachineType = machineType;
            LegacyFirmware = legacyFirmware;
            Address = address;
            byte host = address.GetAddressBytes()[3];
            MacAddress = new byte[] { 0x02, 0x54, 0x4F, 0x4E, (byte)machineType, host };
            Firmware = machineType == MachineTypes.Touch03 ? "3.2.1" : "4.0.2";

            SetInitialParameters(number, host);
            int slots = machineType == MachineTypes.Touch04 ? 8 : 4;
            for (int slot = 0; slot < slots; slot++)
            {
                mRecipes[slot] = legacyFirmware
                    ? LegacyTouchERecipe(slot, $"Recipe {slot + 1}").ToRaw()
                    : RecipeBody(SampleRecipe(machineType, slot, slot < 4 ? $"Recipe {slot + 1}" : $"Water {slot - 3}"));
            }

            mListener = new TcpListener(address, TcpPort);
            mListener.Start();
            mReplyClient = new UdpClient(new IPEndPoint(address, 0));
            Task.Run(AcceptAsync);
            Log($"started, serial {Encoding.ASCII.GetString(Parameter(5))}, firmware {Firmware}");
        }

        #region State

        public byte[] Parameter(int identifier)
        {
            lock (mLock)
            {
                return mParameters.GetValueOrDefault(identifier);
            }
        }

        public string Text(int identifier)
        {
            return Encoding.ASCII.GetString(Parameter(identifier));
        }

        public byte[] Recipe(int slot)
        {
            lock (mLock)
            {
                return mRecipes.GetValueOrDefault(slot);
            }
        }

        public string RecipeName(int slot)
        {
            byte[] body = Recipe(slot);
            int at = MachineType == MachineTypes.TouchE ? 1 : 3;
            return Encoding.ASCII.GetString(body, at + 1, body[at]);
        }

        public IReadOnlyList<byte[]> FirmwarePages
        {
            get
            {
                lock (mLock)
                {
                    return mFirmwarePages.ToList();
                }
            }
        }

        /// <summary>
        /// A plausible recipe for a slot of this model, as the app would build it.
        /// </summary>
        public static ToneRecipe SampleRecipe(MachineTypes machineType, int slot, string name)
        {
            switch (machineType)
            {
                case MachineTypes.Touch03:
                    return new Touch03Recipe(name, slot, 250, RecipeTypes.coffeeAdvanced, 2, VesselTypes.flat, BeverageTypes.coffee,
                        new[] { new Touch03DataPoint(300, 40, 366, "bloom"), new Touch03DataPoint(1500, 25, 365, "extraction") });
                case MachineTypes.Touch04:
                    var recipe = new Touch04Recipe(name, slot, 300, slot < 4 ? RecipeTypes.coffeeAdvanced : RecipeTypes.water, 2, 0f, 0f,
                        DilutionModes.none, 0f, 0f, DilutionModes.none, 30, 10, 18f, 1, VesselTypes.flat);
                    recipe.DataPoints[0] = new Touch04DataPoint(30f, 4f, 366.15f, RecipePhases.bloom);
                    recipe.DataPoints[1] = new Touch04DataPoint(150f, 2.5f, 365.15f, RecipePhases.development);
                    return recipe;
                default:
                    return new TouchERecipe(name, slot, 40, RecipeTypes.coffeeAdvanced, 2, 3, 366, 9, 2, 5, 366, 9, 2, 2, 366);
            }
        }

        /// <summary>
        /// A plausible recipe for a slot of a TouchE with the older firmware, in that firmware's layout.
        /// </summary>
        public static Legacy.TouchERecipe LegacyTouchERecipe(int slot, string name)
        {
            return new Legacy.TouchERecipe
            {
                Number = slot, Name = name, TimeStamp = "240101120000", Volume = 40,
                PreinfusionTemperature = 93, PreinfusionFlow = 3, PreinfusionVolume = 5, PreinfusionPressure = 2, PreinfusionToTurbulenceDelay = 5,
                TurbulenceTemperature = 93, TurbulencePressure = 9, TurbulenceTransitionTime = 2, TurbulenceMaintainTime = 10, TurbulenceToDevelopementDelay = 2,
                DevelopementTemperature = 92, DevelopementFlow = 2, DevelopementPressure = 9, DevelopementTransitionTime = 3
            };
        }

        private static byte[] RecipeBody(ToneRecipe recipe)
        {
            switch (recipe)
            {
                case Touch03Recipe touch03Recipe:
                    return Touch03RecipeConverter.ConvertToRaw(touch03Recipe);
                case Touch04Recipe:
                    return new Touch04RecipePacketCreator().CreateWriteRequestPacket(recipe)[2..];
                default:
                    return new TouchERecipePacketCreator().CreateWriteRequestPacket(recipe)[2..];
            }
        }

        private void SetInitialParameters(int number, byte host)
        {
            mParameters[0] = Ascii(Firmware);
            mParameters[2] = Ascii($"{MachineType} {number}");
            mParameters[16] = Ascii("1.0.3");
            if (MachineType == MachineTypes.TouchE)
            {
                mParameters[5] = Ascii($"E{host:D5}");
                // program data: the older firmware keeps 14 big-endian values (time, temperatures, heater, flow, pressure, pump, volumes)
                mParameters[21] = LegacyFirmware
                    ? BigEndian(1234, 930, 925, 931, 1234, 800, 785, 30, 295, 900, 885, 650, 4000, 3600)
                    : Doubles(92.5, 93.1, 2.4, 9.0);
                return;
            }

            mParameters[3] = Concat(Counted("Main Street 1"), Counted("Bar"));
            mParameters[4] = Concat(Counted("House set"), Counted("240101120000"));
            mParameters[15] = BigEndian(200000, 35000, 3);
            if (MachineType == MachineTypes.Touch03)
            {
                mParameters[1] = Ascii("2");
                mParameters[5] = Ascii($"3{host:D4}");
                mParameters[9] = BigEndian(1520, 380000);
                mParameters[10] = Concat(new byte[] { 0 }, BigEndian(Enumerable.Repeat(1500u, 10).Append(0u).ToArray()));
                mParameters[11] = Concat(BigEndian(25, 500, 0), new byte[] { 54, 55, 56, 57, 58, 59, 60, 60, 60, 60 });
                mParameters[12] = BigEndian(2500, 100, 500, 1000);
                mParameters[13] = new byte[] { 0, 1 };
                mParameters[14] = BigEndian(1000);
                mParameters[17] = new byte[] { 0 };
                // program data: time, temperature set and actual, E-FAST voltage raw and calibrated, heater set and actual, flow set and actual, valve
                mParameters[21] = BigEndian(1234, 930, 925, 1234, 1240, 800, 785, 40, 395, 500);
                mParameters[22] = new byte[] { 1 };
            }
            else
            {
                mParameters[5] = Ascii($"4{host:D5}");
                mParameters[9] = BigEndian(830, 210000);
                mParameters[10] = Concat(new byte[] { 0 }, BigEndian(Enumerable.Repeat(1500u, 10).ToArray()));
                mParameters[24] = Concat(new byte[] { 0 }, BigEndian(Enumerable.Repeat(1600u, 10).ToArray()));
                mParameters[13] = Doubles(1.0);
                mParameters[26] = Doubles(0.98);
                mParameters[14] = Doubles(1.0);
                mParameters[23] = Doubles(1.02);
                mParameters[21] = Doubles(92.5, 93.1, 2.4, 4.0);
                mParameters[25] = new byte[] { 1 };
            }
        }

        private static byte[] Ascii(string text) => Encoding.ASCII.GetBytes(text);

        private static byte[] Counted(string text) => Concat(new[] { (byte)text.Length }, Ascii(text));

        private static byte[] Concat(params byte[][] parts) => parts.SelectMany(p => p).ToArray();

        private static byte[] BigEndian(params uint[] values) =>
            values.SelectMany(v => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }).ToArray();

        private static byte[] Doubles(params double[] values) => values.SelectMany(BitConverter.GetBytes).ToArray();

        #endregion State

        #region Network

        public void AnswerDiscovery(IPEndPoint requester)
        {
            byte[] reply = MachineType == MachineTypes.Touch03
                ? mBroadcastMessage
                : LegacyFirmware
                    ? Concat(mBroadcastMessage[..2], Ascii("TouchE"))
                    : Concat(mBroadcastMessage, MacAddress, new[] { (byte)MachineType }, Ascii(Firmware));
            try
            {
                mReplyClient.Send(reply, reply.Length, requester);
            }
            catch (ObjectDisposedException)
            {
                return;
            }

            lock (mLock)
            {
                if (mAnswered.Add(requester))
                {
                    Log($"answered discovery from {requester}");
                }
            }
        }

        public void Stop()
        {
            mStreaming?.Cancel();
            mListener.Stop();
            mReplyClient.Dispose();
            Log("stopped");
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await mListener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }

                _ = Task.Run(() => ServeAsync(client));
            }
        }

        private async Task ServeAsync(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    byte[] challenge = RandomNumberGenerator.GetBytes(4);
                    await stream.WriteAsync(challenge);
                    byte[] answer = new byte[4];
                    await stream.ReadExactlyAsync(answer);
                    if (BitConverter.ToUInt32(answer) != Hasher.CreateHash(challenge))
                    {
                        Log("handshake failed");
                        return;
                    }
                    await stream.WriteAsync(Ascii("tone03"));

                    byte[] buffer = new byte[65536];
                    int received;
                    while ((received = await stream.ReadAsync(buffer)) > 0)
                    {
                        byte[] request = buffer[..received];
                        if ((request[0] == 5 || request[0] == 6) && request.Length >= 3 && request.Length < 3 + (request[1] << 8 | request[2]))
                        {
                            byte[] rest = new byte[3 + (request[1] << 8 | request[2]) - request.Length];
                            await stream.ReadExactlyAsync(rest);
                            request = Concat(request, rest);
                        }

                        byte[] response = Handle(request);
                        if (response != null)
                        {
                            await stream.WriteAsync(response);
                        }
                    }
                }
                catch (IOException)
                {
                    // the app closed the connection
                }
            }
        }

        private byte[] Handle(byte[] request)
        {
            lock (mLock)
            {
                switch (request[0])
                {
                    case 1 when request[1] == 0:
                        byte[] recipe = mRecipes.GetValueOrDefault(request[2]);
                        Log($"read recipe {request[2]}" + (recipe == null ? ": not available" : ""));
                        return recipe == null ? Ascii(NotAvailable) : Concat(request[..2], recipe);
                    case 1:
                        mRecipes[request[2]] = request[2..];
                        Log($"recipe {request[2]} written: \"{RecipeName(request[2])}\"");
                        return null;
                    case 2 when request[1] == 0:
                        byte[] value = mParameters.GetValueOrDefault(request[3]);
                        Log($"read parameter {request[3]}" + (value == null ? ": not available" : $" = {Show(value)}"));
                        return value == null ? Ascii(NotAvailable) : Concat(request[..4], new[] { (byte)value.Length }, value);
                    case 2:
                        for (int i = 0, index = 3, size = 0; i < request[2]; i++, index += 2 + size)
                        {
                            // the size byte 255 stands for a longer value: the rest of the message
                            size = request[index + 1] == 255 ? request.Length - index - 2 : request[index + 1];
                            mParameters[request[index]] = request[(index + 2)..(index + 2 + size)];
                            Log($"parameter {request[index]} written: {Show(mParameters[request[index]])}");
                        }
                        return null;
                    case 3 when request[1] == 1:
                        var destination = new IPEndPoint(new IPAddress(new[] { request[7], request[6], request[5], request[4] }), request[8] << 8 | request[9]);
                        Log($"streaming (mode {request[2]}) to {destination} every {request[3]} ms");
                        Stream(destination, request[3]);
                        return null;
                    case 3:
                        Log("streaming stopped");
                        mStreaming?.Cancel();
                        return null;
                    case 4:
                        mFirmwarePages.Clear();
                        mCheckedPages = 0;
                        FirmwareActivated = false;
                        Log("firmware update requested: ready");
                        return Ascii("ready");
                    case 5:
                        mFirmwarePages.Add(request[3..]);
                        Log($"firmware page {mFirmwarePages.Count} received ({request.Length - 3} bytes)");
                        return Ascii("ready");
                    case 6:
                        bool same = mCheckedPages < mFirmwarePages.Count && mFirmwarePages[mCheckedPages++].SequenceEqual(request[3..]);
                        Log($"firmware page {mCheckedPages} checked: " + (same ? "ok" : "differs"));
                        return Ascii(same ? "ready" : "failed");
                    case 7:
                        // Activation only sets FirmwareActivated. The stored pages are never
                        // installed, and Firmware keeps reporting the version set in the
                        // constructor, unlike a real update.
                        FirmwareActivated = request[1..].SequenceEqual(mActivationKey) && mFirmwarePages.Count > 0 && mCheckedPages == mFirmwarePages.Count;
                        Log($"firmware activation ({mFirmwarePages.Count} pages): " + (FirmwareActivated ? "succeeded" : "failed"));
                        return Ascii(FirmwareActivated ? "succeeded" : "failed");
                    default:
                        Log($"unknown request {Convert.ToHexString(request)}");
                        return null;
                }
            }
        }

        /// <summary>
        /// Sends the current program data to the destination every interval until streaming stops, then "finished".
        /// </summary>
        private void Stream(IPEndPoint destination, int intervalInMs)
        {
            mStreaming?.Cancel();
            var streaming = mStreaming = new CancellationTokenSource();
            Task.Run(async () =>
            {
                try
                {
                    while (!streaming.IsCancellationRequested)
                    {
                        // Sends parameter 21 as it stands, so the program data repeats unchanged
                        // each interval unless the app writes it, whereas a running machine's
                        // readings change.
                        byte[] programData = Parameter(21);
                        mReplyClient.Send(programData, programData.Length, destination);
                        await Task.Delay(intervalInMs);
                    }
                    mReplyClient.Send(Ascii("finished"), 8, destination);
                }
                catch (ObjectDisposedException)
                {
                    // the machine stopped
                }
            });
        }

        private static string Show(byte[] value)
        {
            return value.All(b => b >= 32 && b < 127) ? $"\"{Encoding.ASCII.GetString(value)}\"" : Convert.ToHexString(value);
        }

        private void Log(string message)
        {
            Console.WriteLine($"[{MachineType} {Address}] {message}");
        }

        #endregion Network
    }
}
