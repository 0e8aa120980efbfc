using System.Collections;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.HartLib.Parameter
{
    /// <summary>
    /// The object of one queued HART command request: the command number and the values of all
    /// its parameters, in command byte order, in the data set they are read from or written to.
    /// </summary>
    public class HartCommandJob
    {
        private readonly ArrayList mParameterValues;

        public HartCommandJob(int commandNumber, ArrayList parameterValues, ParameterDataSet dataSet)
        {
            CommandNumber = commandNumber;
            mParameterValues = parameterValues;
            DataSet = dataSet;
        }

        public int CommandNumber { get; private set; }

        public ParameterDataSet DataSet { get; private set; }

        public string Description
        {
            get { return string.Format("HART command {0}", CommandNumber); }
        }

        public ArrayList GetParameterValues()
        {
            return mParameterValues;
        }
    }
}
