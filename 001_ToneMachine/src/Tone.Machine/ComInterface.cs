/*
 * Speaks a small binary request and response protocol to a tone device over TCP port 50000,
 * building each request as a byte array whose first byte is a Command value. Recipes and
 * parameters are written or read, and firmware is updated through a sequence of upgrade request,
 * page upload, page check and activation. Most operations open a fresh authenticated connection
 * through the shared TcpClient, exchange one or more messages and close it again. Device replies
 * are either raw data or ASCII status words. A missing or unexpected reply becomes a
 * ConnectionLostException, while the array SendParameter reports out-of-range input by returning
 * 1.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tone.Machine.New.Parameters;
using Tone.Recipe;

namespace Tone.Machine.New
{
    public class ComInterface
    {
        private const int tcpPort = 50000;
        private const string msgNoData = "notAvailable";
        private const string msgReady = "ready";
        private const string msgNotReady = "notReady";
        private const string msgSucceeded = "succeeded";
        /// <summary>
        /// Upper bound for a parameter identifier; parameterToRaw also uses it as the cap written
        /// into the one-byte size field.
        /// </summary>
        private const int maxParameterIdentifier = 255;
        /// <summary>
        /// Largest parameter size, 16384 bytes, that the array SendParameter accepts before
        /// refusing to send.
        /// </summary>
        private const int maxParameterSize = 0x4000;
        private const bool debugPrint = false;
        private const bool tracePrint = false;

        private string mIpAddress;
        /// <summary>
        /// One wrapper shared by every operation; each Open call replaces its socket and stream, so
        /// operations must not overlap on one ComInterface.
        /// </summary>
        private TcpClient mClient;

        /// <summary>
        /// Values sent as the first byte of a request. For recipes and parameters the second byte
        /// selects reading (0x00) or writing (0x01); for firmware pages the next two bytes carry
        /// the page length.
        /// </summary>
        private enum Command
        {
            recipeCmd = 0x01,
            parameterCmd = 0x02,
            streamingCmd = 0x03,
            firmwareUpgradeRequestCmd = 4,
            firmwareDataCmd = 5,
            firmwareCheckCmd = 6,
            firmwareActivateCmd = 7,
        }

        private delegate void Del(byte[] data);

        /// <summary>
        /// Only stores the address; no connection is made until Open or an operation runs.
        /// </summary>
        public ComInterface(string ipAddress)
        {
            mIpAddress = ipAddress;

            mClient = new TcpClient();
        }

        /// <summary>
        /// Connects with the default 3000 ms receive timeout; the other operations open their own
        /// connections.
        /// </summary>
        public void Open()
        {
            mClient.Open(mIpAddress, tcpPort);
        }

        public void Close()
        {
            mClient.Close();
        }

        public async Task SendRecipeAsync(byte[] recipeData)
        {
            // Message layout is command byte, write subcommand 0x01, then the recipe bytes
            // unchanged, so a 100-byte recipe gives a 102-byte message. No reply is read.
            byte[] msg = new byte[recipeData.Length + 2];

            msg[0] = (byte)Command.recipeCmd;
            msg[1] = 0x01;


            recipeData.CopyTo(msg, 2);

            mClient.Open(mIpAddress, tcpPort);
            await mClient.WriteAsync(msg);
            mClient.Close();
        }


        public byte[] ReadRecipe(int number)
        {
            byte[] recipeData = null;
            byte[] msg = new byte[3];

            msg[0] = (byte)Command.recipeCmd;
            msg[1] = 0x00;
            // Only the low eight bits of the recipe number are sent, so 256 requests recipe 0.
            msg[2] = (byte)number;

            mClient.Open(mIpAddress, tcpPort);
            mClient.Write(msg);

            byte[] response = mClient.Read();

            if (response != null)
            {
                // The reply "notAvailable" means the device has no data for that recipe, and it is
                // reported as a lost connection.
                if (string.Compare(System.Text.Encoding.ASCII.GetString(response, 0, response.Length), msgNoData) == 0)
                {
                    throw new ConnectionLostException();
                }
                else
                {
                    // Any other reply has its first two bytes dropped and the rest returned as the
                    // recipe; a reply shorter than two bytes makes the length negative and throws.
                    recipeData = new byte[response.Length - 2];
                    Array.Copy(response, 2, recipeData, 0, response.Length - 2);
                }
            }
            else
            {
                throw new ConnectionLostException();
            }

            mClient.Close();
            return recipeData;
        }

        public int SendParameter(ToneMachineConnection.Parameter[] parameter)
        {
            byte[] msg;

            // All parameters are checked before anything is sent, so one bad entry sends nothing
            // and returns 1.
            for (int i = 0; i < parameter.Length; i++)
            {
                if (parameter[i].identifier > maxParameterIdentifier)
                {
                    return 1;
                }

                if (parameter[i].size > maxParameterSize)
                {
                    return 1;
                }
            }

            msg = parameterToRaw(parameter);

            mClient.Open(mIpAddress, tcpPort);
            mClient.Write(msg);
            mClient.Close();

            return 0;
        }

        /// <summary>
        /// Unlike the array overload, this one does no range check; the identifier is cut to a byte
        /// in ParameterToRaw.
        /// </summary>
        public void SendParameter(Parameter parameter)
        {
            mClient.Open(mIpAddress, tcpPort);
            mClient.Write(ParameterToRaw(parameter));
            mClient.Close();
        }

        public async Task SendParameterAsync(Parameter parameter)
        {
            mClient.Open(mIpAddress, tcpPort);
            await mClient.WriteAsync(ParameterToRaw(parameter));
            mClient.Close();
        }

        public ToneMachineConnection.Parameter ReadParameter(int identifier)
        {
            ToneMachineConnection.Parameter parameter = new ToneMachineConnection.Parameter();
            parameter.identifier = (byte)identifier;
            parameter.size = 0;
            parameter.value = null;

            // Request is parameter command, read subcommand 0x00, a count of one, then the
            // identifier byte.
            byte[] msg = new byte[4];

            msg[0] = (byte)Command.parameterCmd;
            msg[1] = 0x00;
            msg[2] = 0x01;
            msg[3] = (byte)identifier;

            mClient.Open(mIpAddress, tcpPort);
            mClient.Write(msg);
            byte[] response = mClient.Read();

            if (response != null)
            {
                string resp = System.Text.Encoding.ASCII.GetString(response, 0, response.Length);

                if (string.Compare(resp, msgNoData) == 0)
                {
                    throw new ConnectionLostException();
                }
                else
                {
                   // rawToParameter builds a new Parameter from the reply, replacing the
                   // placeholder of size zero.
                   parameter = rawToParameter(response); 
                }
            }
            else
            {
                throw new ConnectionLostException();
            }

            return parameter;
        }

        public void RequestFirmwareUpgrade()
        {
            byte[] msg = new byte[2];
            msg[0] = (byte)Command.firmwareUpgradeRequestCmd;
            msg[1] = 0x01;

            // Opens with a 20000 ms receive timeout instead of the default 3000 ms.
            mClient.Open(mIpAddress, tcpPort, 20000);
            mClient.Write(msg);
            byte[] response = mClient.Read();

            if (response != null)
            {
                string resp = System.Text.Encoding.ASCII.GetString(response, 0, response.Length);

                // Only the reply "ready" lets the method return; "notReady", any other text or no
                // reply throws.
                if (string.Compare(resp, msgNotReady) == 0)
                {
                    throw new ConnectionLostException();
                }
                else if (string.Compare(resp, msgReady) == 0)
                {
                }
                else
                {
                    throw new ConnectionLostException();
                }
            }
            else
            {
                throw new ConnectionLostException();
            }
        }

        public void UpgradeFirmware(List<byte[]> firmwarePages)
        {
            // All pages go over one connection with a 5000 ms receive timeout.
            mClient.Open(mIpAddress, tcpPort, 5000);

            foreach (var pageData in firmwarePages)
            {
                int index = 0;
                byte[] msg = new byte[pageData.Length + 3];

                msg[index++] = (byte)Command.firmwareDataCmd;
                // Each page is framed as command, length high byte, length low byte, then data, so
                // a 512-byte page starts 0x05 0x02 0x00. Lengths above 65535 lose their upper
                // bits.
                msg[index++] = (byte)((pageData.Length >> 8) & 0xff);
                msg[index++] = (byte)((pageData.Length) & 0xff);

                for (int i = 0; i < pageData.Length; i++)
                {
                    msg[index++] = pageData[i];
                }

                mClient.Write(msg);

                // The device must answer "ready" after each page before the next is sent; any
                // other reply stops the upload with an exception and later pages stay unsent.
                byte[] response = mClient.Read();

                if (response != null)
                {
                    if (string.Compare(System.Text.Encoding.ASCII.GetString(response, 0, response.Length), msgReady) != 0)
                    {
                        throw new ConnectionLostException();
                    }
                }
                else
                {
                    throw new ConnectionLostException();
                }
            }

            mClient.Close();
        }

        /// <summary>
        /// Sends the pages again with the check command, using the same framing and the same
        /// per-page "ready" reply as UpgradeFirmware.
        /// </summary>
        public void CheckFirmware(List<byte[]> firmwarePages)
        {
            mClient.Open(mIpAddress, tcpPort, 5000);

            foreach (var pageData in firmwarePages)
            {
                int index = 0;
                byte[] msg = new byte[pageData.Length + 3];

                msg[index++] = (byte)Command.firmwareCheckCmd;
                msg[index++] = (byte)((pageData.Length >> 8) & 0xff);
                msg[index++] = (byte)((pageData.Length) & 0xff);

                for (int i = 0; i < pageData.Length; i++)
                {
                    msg[index++] = pageData[i];
                }

                mClient.Write(msg);

                byte[] response = mClient.Read();

                if (response != null)
                {
                    if (string.Compare(System.Text.Encoding.ASCII.GetString(response, 0, response.Length), msgReady) != 0)
                    {
                        throw new ConnectionLostException();
                    }
                }
                else
                {
                    throw new ConnectionLostException();
                }
            }

            mClient.Close();
        }

        public void ActivateFirmware()
        {
            mClient.Open(mIpAddress, tcpPort, 5000);

            byte[] msg = new byte[5];

            msg[0] = (byte)Command.firmwareActivateCmd;
            // The four bytes after the command are fixed constants sent with every activation
            // request; only the reply "succeeded" is accepted.
            msg[1] = 0xab;
            msg[2] = 0xcd;
            msg[3] = 0x77;
            msg[4] = 0x56;

            mClient.Write(msg);

            byte[] response = mClient.Read();

            if (response != null)
            {
                if (string.Compare(System.Text.Encoding.ASCII.GetString(response, 0, response.Length), msgSucceeded) != 0)
                {
                    throw new ConnectionLostException();
                }
            }
            else
            {
                throw new ConnectionLostException();
            }

            mClient.Close();
        }

        /// <summary>
        /// Splits data into 512-byte pages, with the last holding the remainder: 1300 bytes gives
        /// ceil(1300/512) = 3 pages of 512, 512 and 276 bytes, and empty input gives no pages.
        /// </summary>
        static byte[][] getPages(byte[] programData)
        {
            int programSize = programData.Length;
            int pageSize = 512;

            int numPages = (int)Math.Ceiling(((double)programSize / pageSize));
            byte[][] result = new byte[numPages][];

            for (var i = 0; i < numPages; i++)
            {
                int noOfBytes = Math.Min(pageSize, programSize - (i * pageSize));

                result[i] = new byte[noOfBytes];

                for (int j = 0; j < noOfBytes; j++)
                {
                    result[i][j] = programData[j + (i * pageSize)];
                }
            }

            return result;
        }

        private byte[] ParameterToRaw(Parameter parameter)
        {
            // Wraps the single Parameter in a one-element array so the shared encoder builds the
            // message.
            ToneMachineConnection.Parameter[] parameters = new ToneMachineConnection.Parameter[1];
            parameters[0].identifier = (byte)parameter.Identifier;
            parameters[0].size = parameter.Size;
            parameters[0].value = parameter.Value;

            return parameterToRaw(parameters);
        }

        /// <summary>
        /// Encodes parameters as command, write subcommand 0x01 and parameter count, then for each
        /// parameter its identifier, a size byte and the value bytes. Total size is 3 plus (2 +
        /// size) per parameter, so sizes 4 and 1 give 3 + 6 + 3 = 12 bytes.
        /// </summary>
        private byte[] parameterToRaw(ToneMachineConnection.Parameter[] parameter)
        {
            int noOfParams = parameter.Length;
            int msgSize = 3; //Client->Server (CMD_SET_PARAM+Sub), no of param

            int index = 0;

            for (int i = 0; i < noOfParams; i++)
            {
                msgSize += 2;
                msgSize += parameter[i].size;
            }

            byte[] msg = new byte[msgSize];

            msg[index++] = (byte)Command.parameterCmd;
            msg[index++] = 0x01;
            msg[index++] = (byte)noOfParams;

            for (int i = 0; i < noOfParams; i++)
            {
                msg[index++] = parameter[i].identifier;
                // The size byte is capped at 255, but all size value bytes are still copied after
                // it.
                if (parameter[i].size > maxParameterIdentifier)
                {
                    msg[index++] = maxParameterIdentifier;
                }
                else
                {
                    msg[index++] = (byte)parameter[i].size;
                }

                // Each value array must hold at least size bytes.
                for (int j = 0; j < parameter[i].size; j++)
                {
                    msg[index++] = parameter[i].value[j];
                }
            }

            return msg;
        }

        /// <summary>
        /// Reads a reply laid out like the request, with the identifier at index 3 and the value
        /// from index 5 to the end. A 9-byte reply gives a 4-byte value, and replies under 5 bytes
        /// make the size negative and throw.
        /// </summary>
        private ToneMachineConnection.Parameter rawToParameter(byte[] msg)
        {
            ToneMachineConnection.Parameter parameter = new ToneMachineConnection.Parameter();

            parameter.identifier = msg[3];
            parameter.size = msg.Length - 5;
            parameter.value = new byte[parameter.size];

            for (int j = 0; j < parameter.size; j++)
            {
                parameter.value[j] = msg[5 + j];
            }

            return parameter;
        }
    }
}
