/*
 * Holds one TouchE machine connection. Its constructor reads the machine's serial number and four
 * recipes over the base class's communication interface, so building an object talks to the
 * machine. Each later operation opens the interface, does one exchange and closes it again. The
 * serial number and recipe array are filled once, at construction.
 */
using Tone.Machine.New;
using Tone.Machine.New.Parameters;
using Tone.Recipe.Models.TouchE;

namespace Tone.Machine.New
{
    public class TouchEMachineConnection : ToneMachineConnectionBase
    {
        #region FIELDS

        /// <summary>
        /// Recipe slots 0 to 3 are read, and the recipe array always has this length.
        /// </summary>
        private readonly int nRecipes = 4;

        #endregion FIELDS

        #region PROPERTIES

        /// <summary>
        /// Gets the machine's mac address.
        /// </summary>
        public string MacAddress { get; private set; }

        /// <summary>
        /// Gets the machine's serial number.
        /// </summary>
        public string SerialNumber { get; private set; }

        /// <summary>
        /// Gets the machine's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the machine's recipes.
        /// </summary>
        public TouchERecipe[] Recipes { get; private set; }

        #endregion PROPERTIES

        #region CONSTRUCTORS

        /// <summary>
        /// Connects to a machine and reads its parameters and recipes.
        /// </summary>
        /// <param name="macAddress">The machine's mac address.</param>
        /// <param name="ipAddress">The machine's IP address.</param>
        public TouchEMachineConnection(string macAddress, string ipAddress)
            : base(MachineTypes.TouchE, macAddress, ipAddress)
        {
            MacAddress = macAddress;

            mComInterfaces.Open();
            try
            {
                ReadParameters();
                ReadRecipes();
            }
            finally
            {
                // Closing in finally releases the interface even when a read throws. The exception
                // still leaves the constructor, so no object is created.
                mComInterfaces.Close();
            }
            // Set to a fixed string. No name is read from the machine.
            Name = "TouchETestMachine";
        }

        #endregion CONSTRUCTORS

        #region METHODS

        public async Task SendRecipeAsync(TouchERecipe recipe)
        {
            mComInterfaces.Open();
            await mComInterfaces.SendRecipeAsync(recipe);
            mComInterfaces.Close();
        }

        public LiveValueParameter ReadLiveValues()
        {
            mComInterfaces.Open();
            var parameter = mComInterfaces.ReadParameter(ParameterIdentifiers.LiveValueIdentifier);
            mComInterfaces.Close();
            // The raw parameter is converted after the interface has already been closed.
            return LiveValueParameterConverter.GetParameter(parameter);
        }

        #endregion METHODS

        #region PRIVATE_METHODS

        private void ReadParameters()
        {
            Parameter serialNumberParameter = mComInterfaces.ReadParameter(ParameterIdentifiers.SerialNumberIdentifier);
            SerialNumber = SerialNumberParameterConverter.GetParameter(serialNumberParameter).SerialNumber;
        }

        private void ReadRecipes()
        {
            Recipes = new TouchERecipe[nRecipes];

            for (int i = 0; i < nRecipes; i++)
            {
                // The cast throws if ReadRecipe returns anything other than a TouchE recipe, which
                // aborts construction.
                Recipes[i] = (TouchERecipe)mComInterfaces.ReadRecipe(i);
            }
        }


        #endregion PRIVATE_METHODS
    }
}
