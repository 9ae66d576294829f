/*
 * Wraps one TCP link to a machine and turns recipe, parameter and firmware-update operations into
 * request packets. Creator objects build the packets, they are written over a SecureTcpConnection,
 * and replies are read back and handed to parser objects. Open must succeed before any send or
 * read; it tries to connect up to maxTries times and throws after that. Read operations write a
 * request and then take the next packet from the same connection, so they rely on no other request
 * being in flight between the two. Parameter sends and reads retry through the public Try...
 * methods, while recipe and firmware calls make a single attempt.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Tone.Recipe.Models;
using Tone.Machine.New.Parameters;

namespace Tone.Machine.New
{
    public class CommunicationInterface
    {
        private string mIpAddress;

        /// <summary>
        /// Port used by every Connect call in Open.
        /// </summary>
        private readonly int tcpPort = 50000;

        /// <summary>
        /// Shared attempt limit for Open, SendParameterAsync and ReadParameter; with 2, each makes
        /// at most two attempts before throwing its own exception.
        /// </summary>
        private readonly int maxTries = 2;

        /// <summary>
        /// One connection object reused across Open and Close; every packet of every operation goes
        /// through it.
        /// </summary>
        private SecureTcpConnection mConnection = new SecureTcpConnection();

        /// <summary>
        /// Recipe parser and creator are injected so the recipe wire format can vary per machine
        /// type (for example Touch03RecipePacketCreator), while the parameter and firmware formats
        /// are fixed by the fields below.
        /// </summary>
        private IRecipePacketParser mRecipePacketParser;

        private IRecipePacketCreator mRecipePacketCreator;

        private ParameterPacketCreator mParameterPacketCreator = new ParameterPacketCreator();

        private ParameterPacketParser mParameterPacketParser = new ParameterPacketParser();

        private FirmwareUpdatePacketCreator mFirmwareUpdatePacketCreator = new FirmwareUpdatePacketCreator();

        private FirmwareUpdatePacketParser mFirmwareUpdatePacketParser = new FirmwareUpdatePacketParser();

        public CommunicationInterface(string ipAddress, IRecipePacketParser recipePacketParser, IRecipePacketCreator recipePacketCreator)
        {
            mIpAddress = ipAddress;
            mRecipePacketParser = recipePacketParser;
            mRecipePacketCreator = recipePacketCreator;
        }

        public void Open()
        {
            int nTries = 0;

            while (nTries < maxTries)
            {

                try
                {
                    // creates a connection
                    mConnection.Connect(mIpAddress, tcpPort, 3000);
                }
                catch (Exception)
                {
                    // Closes the half-opened connection after a failed attempt so the next Connect
                    // starts from a closed state.
                    mConnection.Close();
                    nTries++;
                    continue;
                }

                // Returns on the first successful connect; only running out of attempts reaches
                // the throw below.
                return;
            }

            // The exceptions from the individual attempts are discarded; callers only see this
            // message.
            throw new Exception("Could not connect to machine");
        }

        public void Close()
        {
            mConnection.Close();
        }

        /// <summary>
        /// Single attempt with no reply read; any exception from the creator or WriteAsync reaches
        /// the caller.
        /// </summary>
        public async Task SendRecipeAsync(ToneRecipe recipe)
        {
            // Writes the recipe into the transmit packet
            byte[] transmitPacket = mRecipePacketCreator.CreateWriteRequestPacket(recipe);

            // Sends the recipe
            await mConnection.WriteAsync(transmitPacket);
        }

        /// <summary>
        /// Blocks on Read for the reply; a null reply throws in ValidatePacket before the parser
        /// sees it.
        /// </summary>
        public ToneRecipe ReadRecipe(int number)
        {
            // Creates and sends a recipe read request
            mConnection.Write(mRecipePacketCreator.CreateReadRequestPacket(number));


            // Reads the packet from the machine
            byte[] receivePacket = mConnection.Read();

            // Validates the packet
            ValidatePacket(receivePacket);

            // Creates and returns a recipe from the packet
            return mRecipePacketParser.CreateRecipe(receivePacket);
        }

        /// <summary>
        /// With maxTries at 2, a first failure is logged and retried, and a second failure ends in
        /// the exception below; the underlying exceptions are dropped.
        /// </summary>
        public async Task SendParameterAsync(Parameter parameter)
        {
            // This loop will continue until the parameter is sent
            int nTries = 0;
            while (nTries < maxTries)
            {
                try
                {
                    await TrySendParameterAsync(parameter);
                }
                catch (Exception)
                {
                    nTries++;
                    Console.WriteLine("trying again updating parameter ...");
                    continue;
                }

                return;
            }

            throw new Exception("Could not update parameter on machine");

        }

        /// <summary>
        /// Each retry sends a fresh read request and returns the first parameter that parses
        /// without an exception, including the null-packet exception from ValidatePacket.
        /// </summary>
        public Parameter ReadParameter(ParameterIdentifiers identifier)
        {
            // This loop will continue until a valid parameter is read
            int nTries = 0;
            while (nTries < maxTries)
            {
                try
                {
                    return TryReadParameter(identifier);
                }
                catch (Exception)
                {
                    nTries++;
                    Console.WriteLine("trying again reading parameter ...");
                    continue;
                }
            }

            throw new Exception("Could not read parameter on machine");
        }

        /// <summary>
        /// Only writes the request; the machine's answer is picked up separately through
        /// ReadFirmwareUpdateReadyStatus.
        /// </summary>
        public void SendFirmwareUpdateRequest()
        {
            mConnection.Write(mFirmwareUpdatePacketCreator.CreateFirmwareUpdateRequestPacket());
        }

        /// <summary>
        /// Any read or parse exception is swallowed and reported as false, so a caller can poll
        /// this without try/catch but cannot tell a failed read from a not-ready reply.
        /// </summary>
        public bool ReadFirmwareUpdateReadyStatus()
        {
            bool readyStatus = false;
            try
            {
                byte[] receivePacket = mConnection.Read();
                readyStatus = mFirmwareUpdatePacketParser.GetReadyStatus(receivePacket);
            }
            catch (Exception)
            {
            }

            return readyStatus;
        }

        public void SendFirmwarePage(byte[] firmwarePage)
        {
            mConnection.Write(mFirmwareUpdatePacketCreator.CreateFirmwareDataPacket(firmwarePage));
        }

        public void SendFirmwareCheckRequest(byte[] firmwarePage)
        {
            mConnection.Write(mFirmwareUpdatePacketCreator.CreateFirmwareCheckPacket(firmwarePage));
        }

        public void SendFirmwareActivation()
        {
            mConnection.Write(mFirmwareUpdatePacketCreator.CreateFirmwareActivationPacket());
        }

        /// <summary>
        /// Splits program data into 512-byte pages with a shorter last page; for 1300 bytes,
        /// ceil(1300 / 512) = 3 pages of 512, 512 and 276 bytes. Empty data yields zero pages.
        /// </summary>
        private static byte[][] getPages(byte[] programData)
        {
            int programSize = programData.Length;
            int pageSize = 512;

            int nPackets = (int)Math.Ceiling((double)programSize / pageSize);

            byte[][] packets = new byte[nPackets][];

            for (int i = 0; i < nPackets; i++)
            {
                // For the last page of the 1300-byte example, i = 2 gives min(512, 1300 - 1024) =
                // 276.
                int remainingBytes = Math.Min(pageSize, (programSize - i * pageSize));
                packets[i] = new byte[remainingBytes];

                for (int j = 0; j < remainingBytes; j++)
                {
                    packets[i][j] = programData[j + i * pageSize];
                }
            }

            return packets;
        }

        /// <summary>
        /// Single attempt that SendParameterAsync retries; calling it directly gives no retry.
        /// </summary>
        public async Task TrySendParameterAsync(Parameter parameter)
        {
            // Writes the parameter into the transmit packet
            byte[] transmitPacket = mParameterPacketCreator.CreateWriteRequestPacket(parameter);

            // Sends the parameter
            await mConnection.WriteAsync(transmitPacket);
        }

        /// <summary>
        /// Single attempt that ReadParameter retries; any exception from write, read, validation or
        /// parsing reaches the caller.
        /// </summary>
        public Parameter TryReadParameter(ParameterIdentifiers identifier)
        {
            // Creates and sends a parameter read request
            mConnection.Write(mParameterPacketCreator.CreateReadRequestPacket(identifier));

            // Reads the packet from the machine
            byte[] receivePacket = mConnection.Read();

            // Validates the packet
            ValidatePacket(receivePacket);

            // Creates and returns a parameter from the packet
            return mParameterPacketParser.CreateParameter(receivePacket);
        }

        /// <summary>
        /// Only null is rejected; length and content are left to the parsers, which index into the
        /// packet directly.
        /// </summary>
        private void ValidatePacket(byte[] packet)
        {
            if(packet == null)
            {
                throw new Exception("No packet received");
            }
        }
    }
}
