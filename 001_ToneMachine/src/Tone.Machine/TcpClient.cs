/*
 * Wraps a socket connection to the device and adds an authentication handshake on every Open. The
 * device sends a challenge, the client answers with a 4-byte hash of it, and the device must
 * confirm with its device type string. After Open, Write, WriteAsync and Read move raw bytes over
 * the same stream, and Close ends it. Open and Read report failures as ConnectionLostException,
 * while the write methods only log an IOException. Open must succeed before the other methods are
 * used, since they rely on the stream it sets.
 */
using System;
using System.Net.Sockets;
using System.Threading.Tasks;


namespace Tone.Machine.New
{
    public class TcpClient
    {
        /// <summary>
        /// Confirmation text the device must send after the hash; any other reply fails the
        /// handshake.
        /// </summary>
        private const string mDeviceType = "tone03";

        /// <summary>
        /// Fully qualified because inside this namespace the bare name TcpClient resolves to this
        /// wrapper class.
        /// </summary>
        private System.Net.Sockets.TcpClient mClient;
        private NetworkStream mStream;

        private bool mTracePrint = false;
        /// <summary>
        /// Debug messages print by default, and trace messages do not.
        /// </summary>
        private bool mDebugPrint = true;

        public TcpClient()
        {
        }

        public void Open(string ipAddress, int port, int receiveTimeout = 3000)
        {
            try
            {
                mClient = new System.Net.Sockets.TcpClient(ipAddress, port);
                // The timeout applies to every later synchronous read on this connection,
                // including the handshake reads.
                mClient.ReceiveTimeout = receiveTimeout;
                mStream = mClient.GetStream();

                //receive randome code
                byte[] data = new byte[512];
                // Whatever arrives in this first read, up to 512 bytes, is taken as the challenge.
                int responseSize = mStream.Read(data, 0, data.Length);
                byte[] randomCode = new byte[responseSize];

                Array.Copy(data, 0, randomCode, 0, responseSize);


                if (mTracePrint == true)
                {
                    Console.Write("Received randome code: ");
                    for (int i = 0; i < responseSize; i++)
                        Console.Write("[{0}]", randomCode[i]);
                    Console.Write("\n");
                }

                //create hash value
                uint hash = Hasher.CreateHash(randomCode);

                if (mTracePrint == true)
                    Console.WriteLine("Created hash value: {0}", hash);

                // The hash goes out as the four bytes BitConverter produces in the host's byte
                // order.
                byte[] message = System.BitConverter.GetBytes(hash);

                if (mTracePrint == true)
                {
                    Console.Write("Sending message: ");
                    for (int i = 0; i < message.Length; i++)
                        Console.Write("[{0}]", message[i]);
                    Console.Write("\n");
                }


                mStream.Write(message, 0, message.Length);

                //Receive confirmation
                responseSize = mStream.Read(data, 0, data.Length);

                if (responseSize != 0)
                {
                    string responseData = System.Text.Encoding.ASCII.GetString(data, 0, responseSize);
                    if (mTracePrint == true)
                        Console.WriteLine("Received confirmation: {0}", responseData);

                    // The comparison is exact, so the reply must be "tone03" with nothing around
                    // it.
                    if (string.Compare(responseData, mDeviceType) == 0)
                    {
                        if (mTracePrint == true)
                            Console.WriteLine("Successfully established secure connection");
                    }
                    else
                    {
                        if (mDebugPrint == true)
                            Console.WriteLine("Received wrong confirmation, secure connection could be established");
                        throw new ConnectionLostException();
                    }
                }
                else
                {
                    if (mDebugPrint == true)
                        Console.WriteLine("Received no confirmation, secure connection could be established");

                    throw new ConnectionLostException();
                }
            }
            catch (ArgumentNullException e)
            {
                if (mDebugPrint == true)
                    Console.WriteLine("ArgumentNullException: {0}", e);

                throw new ConnectionLostException();
            }
            catch (SocketException e)
            {
                if (mDebugPrint == true)
                    Console.WriteLine("SocketException: {0}", e);

                throw new ConnectionLostException();
            }
            catch (Exception e)
            {
                if (mDebugPrint == true)
                    Console.WriteLine("Unexpected exception: {0}", e);

                throw new ConnectionLostException();
            }
        }

        public void Write(byte[] msg)
        {
            try
            {
                mStream.Write(msg, 0, msg.Length);
            }
            catch (System.IO.IOException e)
            {
                if (mDebugPrint == true)
                    Console.WriteLine("SocketException: {0}", e);
            }
        }

        public async Task WriteAsync(byte[] msg)
        {
            try
            {
                await mStream.WriteAsync(msg, 0, msg.Length);
            }
            catch (System.IO.IOException e)
            {
                if (mDebugPrint == true)
                    Console.WriteLine("SocketException: {0}", e);
            }
        }

        public byte[] Read()
        {
            byte[] data = null;

            try
            {
                int receivedResponseSize;
                data = new byte[8192];

                // One read call returns up to 8192 bytes, whatever is already available; a
                // zero-byte read means the peer closed the stream.
                receivedResponseSize = mStream.Read(data, 0, data.Length);

                if (receivedResponseSize != 0)
                {
                    byte[] responseData = new byte[receivedResponseSize];
                    Array.Copy(data, 0, responseData, 0, receivedResponseSize);
                    return responseData;
                }
                else
                {
                    throw new ConnectionLostException();
                }
            }
            catch (Exception e)
            {
                if (mDebugPrint == true)
                    Console.WriteLine("Failed to read tcp stream: {0}", e);

                throw new ConnectionLostException();
            }
        }

        /// <summary>
        /// Requires a prior successful Open, since it closes the stream and socket that Open set.
        /// </summary>
        public void Close()
        {
            mStream.Close();
            mClient.Close();
        }
    }
}
