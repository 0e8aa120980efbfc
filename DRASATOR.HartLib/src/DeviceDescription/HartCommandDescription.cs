using System.Collections;

namespace DRASATOR.HartLib.DeviceDescription
{
    /// <summary>
    /// One HART command: its number, whether it reads or writes, and its parameters in the order
    /// of their bytes in the command data.
    /// </summary>
    public class HartCommandDescription
    {
        private readonly ArrayList mHartParameters = new ArrayList();

        public HartCommandDescription(int commandNumber, HartCommandType commandType)
        {
            CommandNumber = commandNumber;
            CommandType = commandType;
        }

        public int CommandNumber { get; private set; }

        public HartCommandType CommandType { get; private set; }

        public void AddHartParameter(HartParameterDescription hartParameterDescription)
        {
            mHartParameters.Add(hartParameterDescription);
        }

        public ArrayList GetHartParameterList()
        {
            return mHartParameters;
        }

        /// <summary>
        /// Returns the first parameter mapped to mapToVariable, or null.
        /// </summary>
        public HartParameterDescription GetHartParameterDescriptionByMapToVariable(string mapToVariable)
        {
            foreach (HartParameterDescription hartParameterDescription in mHartParameters)
            {
                if (hartParameterDescription.MappedParameterId == mapToVariable)
                    return hartParameterDescription;
            }
            return null;
        }
    }
}
