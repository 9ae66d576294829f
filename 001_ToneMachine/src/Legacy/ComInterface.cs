/*
 * Command layer for one networked device. The command methods build a short binary frame whose
 * first byte is a Command code. They open a handshaked TCP connection to IpAddress through the
 * shared client field, write the frame, sometimes read one reply, and close. Replies are either
 * raw data (recipes, parameters) or short ASCII status words that are compared exactly. Firmware
 * work is split into four calls: a request, a paged upload, a paged check and an activation.
 * startStream also binds a UDP listener whose callback re-arms itself and forwards datagrams to
 * the caller until a "finished" datagram arrives.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Tone.Machine.Legacy
{
    public class ComInterface
    {
        /// <summary>
        /// First byte of every frame. For the recipe, parameter and streaming commands the second
        /// byte is an access flag: 1 writes or starts, and 0 reads or stops. The firmware data and
        /// check frames put a page length there instead.
        /// </summary>
        private enum Command
        {
            recipeCmd = 0x01,
            parameterCmd = 0x02,
            streamingCmd = 0x03,
            firmwareUpgradeRequestCmd = 0x04,
            firmwareDataCmd = 0x05,
            firmwareCheckCmd = 0x06,
            firmwareActivateCmd = 0x07
        }

        /// <summary>
        /// Every command method connects on this port. The handshake inside open completes before
        /// any frame is written.
        /// </summary>
        private const int tcpPort = 50000;
        private const int udpPort = 60000;
        /// <summary>
        /// Replies are decoded as ASCII and compared as whole strings against these texts. A reply
        /// carrying any extra byte therefore matches none of them.
        /// </summary>
        private const string msgNoData = "notAvailable";
        private const string msgReady = "ready";
        private const string msgNotReady = "notReady";
        private const string msgSucceeded = "succeeded";
        private const string msgFailed = "failed";

        /// <summary>
        /// Boxed into the AsyncState of BeginReceive, so the static receive callback can reach the
        /// listener, its endpoint and the caller's delegate without instance fields.
        /// </summary>
        public struct UdpState
        {
            public UdpClient udpClient;
            public System.Net.IPEndPoint endPoint;
            public Del callback;
        }

        /// <summary>
        /// Receives the raw payload of each streamed datagram, except the closing "finished"
        /// datagram.
        /// </summary>
        public delegate void Del(byte[] data);

        public const int maxRecipeLength = 1024; // per recipe (in bytes)
        public const int maxRecipeNumber = 3;
        public const int maxRecipeNameLength = 255; // utf-8
        /// <summary>
        /// sendParameter checks these before sending: identifiers must fit in one byte and sizes
        /// must not exceed 16384. Larger values reject the whole call.
        /// </summary>
        public const int maxParameterIdentifier = 255;
        public const int maxParameterSize = 16384; // uint16 in bytes

        /// <summary>
        /// A single wrapper instance reused by every command; each call's open replaces its socket
        /// and stream.
        /// </summary>
        private TcpClient? client;

        /// <summary>
        /// When set, failures are logged to the console; tracePrint additionally dumps raw frames
        /// byte by byte.
        /// </summary>
        private bool debugPrint = false;
        private bool tracePrint = false;

        public string IpAddress { get; set; }

        /// <summary>
        /// No connection is made here; the first network traffic happens when a command method
        /// calls open.
        /// </summary>
        public ComInterface(string ipAddress)
        {
            IpAddress = ipAddress;

            client = new TcpClient();
        }

        /// <summary>
        /// Writes <paramref name="recipeData"/> to recipe buffer and applies recipe parameters.
        /// </summary>
        /// <param name="recipeData">Recipe data.</param>
        /// <returns>0 if successful, other value in case of error.</returns>
        public int writeRecipe(byte[] recipeData)
        {
            // Frame layout is command byte, access byte 1, then the recipe bytes unchanged, so a
            // 100-byte recipe becomes a 102-byte frame. No recipe number is included.
            byte[] buffer = new byte[2 + recipeData.Length];
            buffer[0] = (byte)Command.recipeCmd;
            buffer[1] = 1;
            recipeData.CopyTo(buffer, 2);

            // Returns 1 without writing anything when the ping, the connect or the handshake
            // inside open fails.
            if (client!.open(IpAddress, tcpPort) != 0)
                return 1;
            // No reply is read, so a return of 0 only means the frame was written.
            client.write(buffer);
            client.close();

            return 0;
        }

        /// <summary>
        /// Get recipe data from device.
        /// </summary>
        /// <param name="number">Recipe number. [0, maxRecipeNumber-1]</param>
        /// <returns>Recipe data or null if recipe is not available.</returns>
        public byte[]? readRecipe(int number)
        {
            byte[]? recipeData = null;

            // Three-byte read request: command byte, access 0, and the recipe number cut to one
            // byte, so numbers above 255 wrap.
            byte[] buffer = new byte[3];
            buffer[0] = (byte)Command.recipeCmd;
            buffer[1] = 0;
            buffer[2] = (byte)number;

            if (client!.open(IpAddress, tcpPort) != 0)
                return recipeData;
            client.write(buffer);
            // read yields null when the peer closed the connection, or when the read failed or
            // timed out.
            byte[] res = client.read();
            if (res != null)
            {
                if (tracePrint)
                {
                    Console.Write("Raw msg: ");
                    for (int i = 0; i < res.Length; i++)
                    {
                        Console.Write("[{0}]", res[i]);
                    }
                    Console.WriteLine("");
                }

                // Only an exact match with the not-available text means there is no recipe. Any
                // other reply is treated as data.
                if (String.Compare(Encoding.ASCII.GetString(res, 0, res.Length), msgNoData) == 0)
                {
                    if (debugPrint)
                        Console.WriteLine("recipe not available");
                }
                else
                {
                    // The first two reply bytes are dropped and the rest is the recipe. For
                    // example, a 130-byte reply gives 128 recipe bytes.
                    recipeData = new byte[res.Length - 2];
                    Array.Copy(res, 2, recipeData, 0, res.Length - 2);
                }
            }
            else
            {
                if (debugPrint)
                    Console.WriteLine("connection unexpectedly closed: no recipe received");
            }
            // Reached on the data, no-data and closed-connection paths; only a failed open returns
            // earlier.
            client.close();

            return recipeData;
        }

        /// <summary>
        /// Sends configuration parameters to device.
        /// </summary>
        /// <param name="parameter">Parameter struct array.</param>
        /// <returns>
        /// 0 if sending was successfull, other value in case of error.
        /// </returns>
        public int sendParameter(ToneMachine.Parameter[] parameter)
        {
            // Validation runs over the whole array before any connection is opened, so one bad
            // entry sends nothing.
            for (int i = 0; i < parameter.Length; i++)
            {
                if (parameter[i].identifier > maxParameterIdentifier)
                    return 1;
                if (parameter[i].size > maxParameterSize)
                    return 1;
            }

            // Builds one frame holding every parameter, sent in a single write.
            byte[] msg = parameterToRaw(parameter);
            if (tracePrint)
            {
                Console.Write("Raw msg: ");
                for (int i = 0; i < msg.Length; i++)
                {
                    Console.Write("[{0}]", msg[i]);
                }
                Console.WriteLine("");
            }
            // As with writeRecipe, no reply is read; 0 means the frame was written.
            if (client!.open(IpAddress, tcpPort) != 0)
                return 1;
            client.write(msg);
            client.close();

            return 0;
        }

        /// <summary>
        /// Reads specific configuration parameter from device.
        /// </summary>
        /// <param name="identifier">Parameter identifier.</param>
        /// <returns>Parameter data or empty struct if not available.</returns>
        public ToneMachine.Parameter readParameter(int identifier)
        {
            // Returned unchanged when open fails, the connection closes, or the device answers
            // not-available. It keeps the requested identifier with size 0 and a null value.
            ToneMachine.Parameter parameter = default(ToneMachine.Parameter);
            parameter.identifier = (byte)identifier;
            parameter.size = 0;
            parameter.value = null;

            // Four-byte read request: command byte, access 0, parameter count 1, and the
            // identifier cut to one byte.
            byte[] buffer = new byte[4];
            buffer[0] = (byte)Command.parameterCmd;
            buffer[1] = 0;
            buffer[2] = 1;
            buffer[3] = (byte)identifier;

            if (client!.open(IpAddress, tcpPort) != 0)
                return parameter;
            client.write(buffer);
            byte[] res = client.read();
            if (res != null)
            {
                if (tracePrint)
                {
                    Console.Write("Raw msg: ");
                    for (int i = 0; i < res.Length; i++)
                    {
                        Console.Write("[{0}]", res[i]);
                    }
                    Console.WriteLine("");
                }
                if (String.Compare(Encoding.ASCII.GetString(res, 0, res.Length), msgNoData) == 0)
                {
                    if (debugPrint)
                        Console.WriteLine("parameter {0} not available", identifier);
                }
                else
                {
                    // Any reply that is not the not-available text is parsed by fixed offsets; see
                    // rawToParameter.
                    parameter = rawToParameter(res);
                }
            }
            else
            {
                if (debugPrint)
                    Console.WriteLine("connection unexpectedly closed: no parameter received");
            }
            client.close();

            return parameter;
        }

        /// <summary>
        /// Starts udp streaming towards destination ip/port in specified interval.
        /// </summary>
        /// <param name="destinationIp">Destination ip.</param>
        /// <param name="destinationPort">Destination port.</param>
        /// <param name="mode">Streaming mode.</param>
        /// <param name="interval">Interval in milliseconds.</param>
        /// <param name="callback">Callback called by UDP's callback thread for data.</param>
        /// <returns>
        /// 0 if start command was successful.
        /// 1 in case of connection error.
        /// </returns>
        public int startStream
            (
            int mode,
            int interval,
            string destinationIp,
            int destinationPort,
            Del callback
            )
        {
            // generate correct buffer
            int ii = 0;
            // Ten-byte start frame: command byte, access 1, mode, interval, four address bytes,
            // and two port bytes.
            byte[] buffer = new byte[10];
            buffer[ii++] = (byte)Command.streamingCmd;
            buffer[ii++] = 1;
            buffer[ii++] = (byte)mode;
            // Only the low byte of interval is sent, so the usable range is 0–255 ms; for example,
            // 300 becomes 44.
            buffer[ii++] = (byte)interval;
            byte[] ip = System.Net.IPAddress.Parse(destinationIp).GetAddressBytes();
            // Address octets are written last octet first, the reverse of the order
            // GetAddressBytes returns.
            buffer[ii++] = ip[3];
            buffer[ii++] = ip[2];
            buffer[ii++] = ip[1];
            buffer[ii++] = ip[0];
            // The port is sent big-endian; for example, 60000 (0xEA60) becomes 0xEA, 0x60.
            buffer[ii++] = (byte)((destinationPort >> 8) & (0xff));
            buffer[ii++] = (byte)(destinationPort & 0xff);

            // send to device:
            if (client!.open(IpAddress, tcpPort) != 0)
                return 1;

            // start udp receiver to get measurements asynchronously
            System.Net.IPEndPoint endPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(destinationIp), destinationPort);
            // The listener binds to the destination endpoint itself, so destinationIp must be an
            // address of this machine and the port must be free. A bind failure throws from here
            // instead of returning 1.
            UdpClient udpClient = new UdpClient(endPoint);

            var udpState = new UdpState { endPoint = endPoint, udpClient = udpClient, callback = callback };

            // The socket is bound and waiting for a datagram before the start frame goes out over
            // the already open TCP connection.
            udpClient.BeginReceive(new AsyncCallback(udpReceiveCallback), udpState);

            // No reply is read; 0 means the start frame was written and the listener is running.
            client.write(buffer);
            client.close();

            return 0;
        }

        /// <summary>
        /// Starts firmware upgrade.
        /// </summary>
        /// <returns>
        /// 0 if ready for firmware upgrade, other value in case of error.
        /// </returns>
        public int requestFirmwareUpgrade()
        {
            // generate correct buffer
            byte[] buffer = new byte[2];
            // Two-byte request: command byte and access 1.
            buffer[0] = (byte)Command.firmwareUpgradeRequestCmd;
            buffer[1] = 1;

            // send request:
            if (client!.open(IpAddress, tcpPort, 20000) != 0)
                return 1;
            client.write(buffer);
            // This read can wait up to 20000 ms, the receive timeout given to open above, instead
            // of the 1000 ms default.
            byte[] res = client.read();
            if (res != null)
            {
                string msg = Encoding.ASCII.GetString(res, 0, res.Length);
                // Only an exact "ready" returns 0. "notReady" and any other text both return 1.
                if (String.Compare(msg, msgNotReady) == 0)
                {
                    if (debugPrint)
                        Console.WriteLine("Not ready for firmware upgrade");
                    return 1;
                }
                else if (String.Compare(msg, msgReady) == 0)
                {
                    if (debugPrint)
                        Console.WriteLine("Ready for firmware upgrade");
                    return 0;
                }
                else
                {
                    if (debugPrint)
                        Console.WriteLine("Not ready for firmware upgrade");
                    return 1;
                }
            }
            else
            {
                if (debugPrint)
                    Console.WriteLine("Connection unexpectedly closed: no answer from bootloader");
                return 1;
            }
        }

        /// <summary>
        /// Performs firmware upgrade.
        /// </summary>
        /// <param name="programData">Binary data of fw upgrade file (Binary data).</param>
        /// <returns>
        /// 0 if ready to activate that firmware, other value in case of error.
        /// </returns>
        public int upgradeFirmware(byte[] programData)
        {
            byte[] buffer;

            // get pages of 512 bytes
            byte[][] pages = getPages(programData);

            // send firmware data:
            if (client!.open(IpAddress, tcpPort, 5000) != 0)
                return 1;
            // All pages go over one connection opened with a 5000 ms receive timeout. Each page
            // must be answered with "ready" before the next one is sent. The first other reply or
            // a closed connection ends the upload with 1.
            for (int i = 0; i < pages.Length; i++)
            {
                // generate correct buffer
                int ii = 0;
                // Frame layout is command byte, two-byte big-endian page length, then the page
                // bytes. For example, a 276-byte last page gets length bytes 0x01, 0x14.
                buffer = new byte[pages[i].Length + 3];
                buffer[ii++] = (byte)Command.firmwareDataCmd;
                buffer[ii++] = (byte)((pages[i].Length >> 8) & (0xff));
                buffer[ii++] = (byte)(pages[i].Length & 0xff);
                for (int j = 0; j < pages[i].Length; j++)
                {
                    buffer[ii++] = pages[i][j];
                }
                client.write(buffer);
                byte[] res = client.read();
                if (res != null)
                {
                    string msg = Encoding.ASCII.GetString(res, 0, res.Length);
                    if (String.Compare(msg, msgReady) == 0)
                    {
                        if (tracePrint)
                            Console.WriteLine("Ready for next firmware page");
                    }
                    else
                    {
                        if (debugPrint)
                            Console.WriteLine("Firmware page write failed");
                        return 1;
                    }
                }
                else
                {
                    if (debugPrint)
                        Console.WriteLine("Connection unexpectedly closed: Firmware page write failed");
                    return 1;
                }
            }

            // Empty programData yields no pages, so the method opens, closes and returns 0 without
            // sending any frame.
            client.close();

            return 0;
        }

        /// <summary>
        /// Checks if the firmware delivered to the system can be activated.
        /// </summary>
        /// <returns>
        /// 0 if ready to activate that firmware, other value in case of error.
        /// </returns>
        public int checkFirmware(byte[] programData)
        {
            byte[] buffer;

            // get pages of 512 bytes
            byte[][] pages = getPages(programData);

            // send firmware data:
            if (client!.open(IpAddress, tcpPort, 5000) != 0)
                return 1;
            // Uses the same paging and per-page "ready" exchange as upgradeFirmware. The only
            // difference is that each frame carries firmwareCheckCmd.
            for (int i = 0; i < pages.Length; i++)
            {
                // generate correct buffer
                int ii = 0;
                buffer = new byte[pages[i].Length + 3];
                buffer[ii++] = (byte)Command.firmwareCheckCmd;
                buffer[ii++] = (byte)((pages[i].Length >> 8) & (0xff));
                buffer[ii++] = (byte)(pages[i].Length & 0xff);
                for (int j = 0; j < pages[i].Length; j++)
                {
                    buffer[ii++] = pages[i][j];
                }
                client.write(buffer);
                byte[] res = client.read();
                if (res != null)
                {
                    string msg = Encoding.ASCII.GetString(res, 0, res.Length);
                    if (String.Compare(msg, msgReady) == 0)
                    {
                        if (tracePrint)
                            Console.WriteLine("Ready to check next firmware page");
                    }
                    else
                    {
                        if (debugPrint)
                            Console.WriteLine("Firmware check failed");
                        return 1;
                    }
                }
                else
                {
                    if (debugPrint)
                        Console.WriteLine("Connection unexpectedly closed: Firmware check failed");
                    return 1;
                }
            }

            client.close();

            return 0;
        }

        /// <summary>
        /// Activates the new firmware.
        /// </summary>
        /// <returns>
        /// 0 if ready to activate that firmware, other value in case of error.
        /// </returns>
        public int activateFirmware()
        {
            // Opened with a 5000 ms receive timeout before the frame is built.
            if (client!.open(IpAddress, tcpPort, 5000) != 0)
                return 1;
            byte[] buffer = new byte[5];
            buffer[0] = (byte)Command.firmwareActivateCmd;
            // Four fixed bytes follow the command byte and are sent as they stand.
            buffer[1] = 0xAB;
            buffer[2] = 0xCD;
            buffer[3] = 0x77;
            buffer[4] = 0x56;
            client.write(buffer);
            byte[] res = client.read();
            if (res != null)
            {
                string msg = Encoding.ASCII.GetString(res, 0, res.Length);
                // Only an exact "succeeded" returns 0; any other text or a closed connection
                // returns 1.
                if (String.Compare(msg, msgSucceeded) == 0)
                {
                    if (debugPrint)
                        Console.WriteLine("Firmware upgrade successfully finished");
                    
                }
                else
                {
                    if (debugPrint)
                        Console.WriteLine("Firmware upgrade failed");
                    return 1;
                }
            }
            else
            {
                if (debugPrint)
                    Console.WriteLine("connection unexpectedly closed: Firmware upgrade failed");
                return 1;
            }
            client.close();
            return 0;
        }

        /// <summary>
        /// Splits programData into consecutive 512-byte pages, where only the last page may be
        /// shorter. For example, 1300 bytes give pages of 512, 512 and 276.
        /// </summary>
        private static byte[][] getPages(byte[] programData)
        {
            int programDataSize = programData.Length;
            int pageSize = 512; // each page 512 bytes
            // The division is rounded up so a partial last page still gets a slot; 1300 / 512 =
            // 2.54 becomes 3.
            int pageAmount = (int)Math.Ceiling((double)programDataSize / pageSize);
            byte[][] pages = new byte[pageAmount][];
            for (int i = 0; i < pageAmount; i++)
            {
                // For the last page the remaining byte count is smaller than 512; for example,
                // 1300 − 2·512 = 276.
                int fractalSize = Math.Min(pageSize, programDataSize - i * pageSize);
                pages[i] = new byte[fractalSize];
                for (int j = 0; j < fractalSize; j++)
                {
                    pages[i][j] = programData[j + i * pageSize];
                }
            }

            return pages;
        }

        /// <summary>
        /// Runs for each completed datagram receive. It decides whether to stop or to re-arm the
        /// listener, then hands the payload to the caller's delegate.
        /// </summary>
        private static void udpReceiveCallback(IAsyncResult ar)
        {
            var udpClient = ((UdpState)(ar.AsyncState)).udpClient;
            var endPoint = ((UdpState)(ar.AsyncState)).endPoint;
            var callback = ((UdpState)(ar.AsyncState)).callback;
            // The same boxed state is passed back to BeginReceive, so every later receive sees the
            // same client, endpoint and delegate.
            var udpState = (UdpState)ar.AsyncState;

            // EndReceive overwrites the local endPoint with the sender's address; the copy inside
            // the state is left as it was.
            var data = udpClient.EndReceive(ar, ref endPoint);
            // A datagram whose ASCII text is exactly "finished" closes the listener and is not
            // passed to the delegate.
            if (String.Compare(Encoding.ASCII.GetString(data), "finished") == 0)
            {
                System.Console.WriteLine("udp stream finished");
                udpClient.Close();
                return;
            }
            else
            {
                // valid udp message: restart udp receiver with callback to receive more data:
                udpClient.BeginReceive(new AsyncCallback(udpReceiveCallback), udpState);
            }
            // The receive is re-armed before the delegate runs. The delegate can therefore be
            // entered again for the next datagram while an earlier call is still running.
            callback(data);
        }

        /// <summary>
        /// Stops streaming
        /// </summary>
        /// <returns>
        /// 0 if streaming stopped, other value in case of error.
        /// </returns>
        public int stopStreaming()
        {
            // generate correct buffer
            byte[] buffer = new byte[2];
            // Two-byte stop frame: the streaming command with access 0. The UDP listener itself
            // only stops when a "finished" datagram arrives.
            buffer[0] = (byte)Command.streamingCmd;
            buffer[1] = 0;

            // send to device:
            if (client!.open(IpAddress, tcpPort) != 0)
                return 1;
            client.write(buffer);
            client.close();

            return 0;
        }

        /// <summary>
        /// Serialises the array as command, access 1 and count, then for each parameter its
        /// identifier, a size byte and its value bytes.
        /// </summary>
        private byte[] parameterToRaw(ToneMachine.Parameter[] parameter)
        {
            int pNumber = parameter.Length;
            // Every entry adds 2 header bytes plus its size. For example, sizes 4 and 300 give 3 +
            // 6 + 302 = 311 bytes.
            int size = 3; // 1 cmd + 1 access + 1 parameter number
            int ii = 0;

            for (int i = 0; i < pNumber; i++)
            {
                size += 2; // 1 id + 1 size
                size += parameter[i].size;
            }

            byte[] stream = new byte[size];

            stream[ii++] = (byte)Command.parameterCmd;
            stream[ii++] = 1;
            // The count is stored in one byte, so more than 255 parameters wrap.
            stream[ii++] = (byte)pNumber;

            for (int i = 0; i < pNumber; i++)
            {
                stream[ii++] = parameter[i].identifier;
                // The size byte is capped at 255, but all size value bytes are still written after
                // it.
                if (parameter[i].size > 255)
                {
                    stream[ii++] = 255;
                }
                else
                {
                    stream[ii++] = (byte)parameter[i].size;
                }
                for (int j = 0; j < parameter[i].size; j++)
                {
                    stream[ii++] = parameter[i].value[j];
                }
            }

            return stream;
        }

        /// <summary>
        /// Parses a single-parameter reply by fixed offsets. The identifier is at byte 3 and the
        /// value starts at byte 5; bytes 0–2 and 4 are skipped.
        /// </summary>
        private ToneMachine.Parameter rawToParameter(byte[] msg)
        {
            ToneMachine.Parameter parameter = default(ToneMachine.Parameter);
            parameter.identifier = msg[3];
            // For example, a 9-byte reply gives size 4 and value bytes 5 to 8.
            parameter.size = msg.Length - 5;
            parameter.value = new byte[parameter.size];
            for (int i = 0; i < parameter.size; i++)
            {
                parameter.value[i] = msg[5 + i];
            }

            return parameter;
        }
    }
}
