using System.Collections.Generic;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.DTMLib.Firmware.PumpDrive
{
    /// <summary>
    /// Wraps one motor parameter list, for example an entry read from the versions file; the list
    /// is stored by reference and not copied.
    /// </summary>
    public class MotorParametersEntry
    {
        #region Properties

        /// <summary>
        /// Gets the motor parameter collection.
        /// </summary>
        /// <value>
        /// The motor parameter collection.
        /// </value>
        public List<MotorParameter> MotorParameterCollection { get; private set; }
        #endregion Properties

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="MotorParametersEntry"/> class.
        /// </summary>
        /// <param name="motorParameterCollection">The motor parameter collection.</param>
        public MotorParametersEntry(List<MotorParameter> motorParameterCollection)
        {
            this.MotorParameterCollection = motorParameterCollection;
        }
        #endregion ctor
    }
}
