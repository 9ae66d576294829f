/*
 * Wraps a socket connection that must pass a challenge-response handshake before use. open pings
 * the host, connects, reads a challenge, returns its hash as four bytes and accepts only an exact
 * device-type confirmation, giving 0 or 1 instead of throwing. The socket and stream created there
 * are then used by write, read and close, so open must succeed first.
 */
using System;
using System.Text;
using System.IO;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace Tone.Machine.Legacy
{
    public class TcpClient
    {
        /// <summary>
        /// open accepts the connection only when the confirmation text equals this string exactly.
        /// </summary>
        private const string deviceType = "tone03";
        private string ipAddress;
        private int port;
        /// <summary>
        /// Replaced by each successful open and used by write, read and close afterwards.
        /// </summary>
        private System.Net.Sockets.TcpClient client;
        private NetworkStream stream;
        private static bool hashErrorShow = true;
        private bool debugPrint = false;
        private bool tracePrint = false;

        public TcpClient() { }

        public TcpClient(string ipAddress, int port)
        {
            this.ipAddress = ipAddress;
            this.port = port;
        }

        /// <summary>
        /// Returns 0 only after ping, connect, challenge, response and confirmation all succeed;
        /// any failure or exception returns 1.
        /// </summary>
        public int open(string ipAddress, int port, int receiveTimeout = 1000)
        {
            try
            {
                // check connection
                if (!checkConnection(ipAddress))
                {
                    if (debugPrint)
                        Console.WriteLine("Could not connect to {0}", ipAddress);
                    return 1;
                }
                // The connect happens only after the ping check passes, so hosts that do not
                // answer ping are rejected even if the port is open.
                client = new System.Net.Sockets.TcpClient(ipAddress, port);
                // This timeout applies to every later read on this connection, including those
                // made through read().
                client.ReceiveTimeout = receiveTimeout;
                stream = client.GetStream();

                // receive radome code from device:
                byte[] buffer = new byte[512];
                // A single Read takes whatever arrives first, up to 512 bytes, as the challenge.
                Int32 recRes = stream.Read(buffer, 0, buffer.Length);
                byte[] challenge = new byte[recRes];
                Array.Copy(buffer, 0, challenge, 0, recRes);
                if (tracePrint)
                {
                    Console.Write("Received randome code: ");
                    for (int i = 0; i < recRes; i++)
                    {
                        Console.Write("[{0}]", challenge[i]);
                    }
                    Console.Write("\n");
                }

                // send hash value of the received radome code to device:
                uint resValue = 0;

                resValue = Tone.Machine.New.Hasher.CreateHash(challenge);

                if (tracePrint)
                    Console.WriteLine("Created hash value: {0}", resValue);
                // BitConverter emits the machine's byte order, little-endian on common platforms,
                // and the four bytes are sent in that order.
                byte[] resBytes = BitConverter.GetBytes(resValue);
                if (tracePrint)
                {
                    Console.Write("Sending message: ");
                    for (int i = 0; i < resBytes.Length; i++)
                    {
                        Console.Write("[{0}]", resBytes[i]);
                    }
                    Console.Write("\n");
                }
                stream.Write(resBytes, 0, resBytes.Length);

                // receive device information for confirmation:
                recRes = stream.Read(buffer, 0, buffer.Length);
                // A zero-byte read means the device closed the connection instead of confirming.
                if (recRes != 0)
                {
                    string msg = Encoding.ASCII.GetString(buffer, 0, recRes);
                    if (tracePrint)
                        Console.WriteLine("Received confirmation: {0}", msg);
                    if (String.Compare(msg, deviceType) == 0)
                    {
                        if (tracePrint)
                            Console.WriteLine("Successfully established secure connection");
                        return 0;
                    }
                    else
                    {
                        if (debugPrint)
                            Console.WriteLine("Received wrong confirmation, secure connection could be established");
                        return 1;
                    }
                }
                else
                {
                    if (debugPrint)
                        Console.WriteLine("Received no confirmation, secure connection could be established");
                    return 1;
                }
            }
            catch (ArgumentNullException e)
            {
                if (debugPrint)
                    Console.WriteLine("ArgumentNullException: {0}", e);
                return 1;
            }
            catch (SocketException e)
            {
                if (debugPrint)
                    Console.WriteLine("SocketException: {0}", e);
                return 1;
            }
            catch (Exception e)
            {
                // Any other failure, including a receive timeout surfacing as IOException, also
                // yields 1, so open never throws.
                if (debugPrint)
                    Console.WriteLine("Unexpected exception: {0}", e);
                return 1;
            }
        }

        /// <summary>
        /// Writes the whole frame to the stream from the last open; stream exceptions are not
        /// caught here.
        /// </summary>
        public void write(byte[] msg)
        {
            stream.Write(msg, 0, msg.Length);
        }

        /// <summary>
        /// Returns what a single Read delivers, up to 8192 bytes. It returns null when the peer
        /// closed the connection or the read failed or timed out.
        /// </summary>
        public byte[] read()
        {
            try
            {
                byte[] buffer = new byte[8192];
                int recRes = stream.Read(buffer, 0, buffer.Length);
                if (recRes != 0)
                {
                    byte[] resData = new byte[recRes];
                    Array.Copy(buffer, 0, resData, 0, recRes);

                    return resData;
                }
                else
                    return null;
            }
            catch (Exception e)
            {
                if (debugPrint)
                    Console.WriteLine("Failed to read tcp stream: {0}", e);
                return null;
            }
        }

        /// <summary>
        /// Uses the stream and socket from the last open, so it needs a prior successful open.
        /// </summary>
        public void close()
        {
            stream.Close();
            client.Close();
        }

        // check whether a device with given ip address is accessable:
        public static bool checkConnection(string ipAddress)
        {
            var pingSender = new Ping();
            int timeout = 500;

            // check for existence:
            pingSender.Send(ipAddress, timeout);
            // The first ping's reply is discarded and only the second decides the result. With 500
            // ms each, an unreachable host costs about one second.
            PingReply reply = pingSender.Send(ipAddress, timeout);
            if (reply.Status != IPStatus.Success)
                return false;

            return true;
        }
    }
}
