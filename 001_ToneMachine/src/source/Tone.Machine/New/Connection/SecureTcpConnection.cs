using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace Tone.Machine.New
{
    /// <summary>
    /// Class which enables a connection to machine.
    /// Provides set of functions for communication with Tone device.
    /// </summary>
    public class SecureTcpConnection
    {
        /// <summary>
        /// The authentication code length received from the server.
        /// </summary>
        private readonly int authentificationCodeLength = 4;

        /// <summary>
        /// Confirmation key that server needs to return with.
        /// </summary>
        private readonly string confirmationKey = "tone03";

        /// <summary>
        /// Size of the buffer for reads.
        /// </summary>
        private readonly int readBufferSize = 4096;

        /// <summary>
        /// The client we are using for a connection. 
        /// </summary>
        private System.Net.Sockets.TcpClient mClient;

        /// <summary>
        /// The network stream of connected socket.
        /// </summary>
        private NetworkStream mStream;

        /// <summary>
        /// Function that connects to a certain machines IP address and port.
        /// </summary>
        /// <param name="ipAddress">
        /// Ip adress of the connection.
        /// </param>
        /// <param name="port">
        /// Port of the connection.
        /// </param>
        /// <param name="receiveTimeout"></param>
        public void Connect(string ipAddress, int port, int receiveTimeout = 3000)
        {
            // The handshake steps must run in this order: the server sends its code first, then
            // expects the hash, then replies with the confirmation.
            SetupClient(ipAddress, port, receiveTimeout);

            // Throws if the first read returns fewer than 4 bytes.
            byte[] data = ReadCode();

            // The server checks this value, so the hash seed and algorithm must match the machine
            // side.
            uint hash = Hasher.CreateHash(data);

            SendHash(hash);

            string confirmation = ReadConfirmation();

            // On a mismatch the socket is closed before throwing, so a failed handshake leaves no
            // open connection.
            if (confirmation != confirmationKey)
            {
                Close();
                throw new Exception("Invalid confirmation key received");
            }
        }

        /// <summary>
        /// Function that reads data from a socket and returns a byte array.
        /// </summary>
        /// <returns>
        /// Array of bytes read from the socket.
        /// </returns>
        public byte[] Read()
        {
            // One call returns at most 4096 bytes and whatever one stream read delivers. A longer
            // message can arrive over several calls.
            byte[] data = new byte[readBufferSize];

            // Blocks until data arrives or the receive timeout passes; a timeout surfaces as an
            // IOException. Returns 0 bytes once the peer has closed.
            var rxBytes = mStream.Read(data, 0, data.Length);

            return data.Take(rxBytes).ToArray();
        }

        /// <summary>
        /// Function that writes data to the socket.
        /// </summary>
        /// <param name="data">
        /// Data to write onto the socket.
        /// </param>
        public void Write(byte[] data)
        {
            try
            {
                mStream.Write(data, 0, data.Length);
            }
            catch (Exception)
            {

            }
        }

        public async System.Threading.Tasks.Task WriteAsync(byte[] data)
        {
            try
            {
                await mStream.WriteAsync(data, 0, data.Length);
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Closes the operation stream and client.
        /// </summary>
        public void Close()
        {
            // The null checks allow Close before Connect, or after a failed SetupClient.
            if (mStream != null)
            {
                mStream.Close();
            }
            if (mClient != null)
            {
                mClient.Close();
            }
        }

        /// <summary>
        /// Function that establishes a tcp client connection on the given ip address and port.
        /// Function sets the stream to the network stream from the client.
        /// </summary>
        /// <param name="ipAddress">
        /// The ip address of the connection.
        /// </param>
        /// <param name="port">
        /// The port of the connection.
        /// </param>
        /// <param name="receiveTimeout"></param>
        private void SetupClient(string ipAddress, int port, int receiveTimeout = 3000)
        {
            // The constructor connects synchronously, so this throws SocketException if the host
            // is unreachable. ReceiveTimeout is in milliseconds and applies to every later read.
            mClient = new System.Net.Sockets.TcpClient(ipAddress, port)
            {
                ReceiveTimeout = receiveTimeout
            };

            mStream = mClient.GetStream();
        }

        /// <summary>
        /// Function that reads from a data stream and returns a byte array with the read bytes.
        /// </summary>
        /// <returns>
        /// Byte array of the data read from the stream.
        /// </returns>
        private byte[] ReadCode()
        {
            byte[] data = new byte[authentificationCodeLength];

            int rx = mStream.Read(data, 0, authentificationCodeLength);

            if (rx != authentificationCodeLength)
            {
                throw new Exception("Invalid authorization code length received");
            }

            return data;
        }

        /// <summary>
        /// Function that writes a byte array to the stream.
        /// </summary>
        /// <param name="hash">
        /// The hash to send.
        /// </param>
        private void SendHash(uint hash)
        {
            // GetBytes uses host byte order, little-endian on common hardware, so the machine must
            // read the 4 hash bytes in that order.
            byte[] data = BitConverter.GetBytes(hash);

            mStream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Reads the confirmation from the tcp stream.
        /// </summary>
        /// <returns>
        /// The confirmation read from the tcp stream.
        /// </returns>
        private string ReadConfirmation()
        {
            // The read size is tied to the length of confirmationKey, so changing the key changes
            // how many bytes are read.
            byte[] bytes = new byte[confirmationKey.Length];

            mStream.Read(bytes, 0, bytes.Length);

            return Encoding.ASCII.GetString(bytes, 0, bytes.Length);
        }
    }
}
