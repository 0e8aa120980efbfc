/*
 * Exception whose message says no configuration was found for a register or device table
 * parameter, quoting the enum member's name.
 */
using System; namespace DRASATOR.DTMLib.Loader {
    public class DeviceConfigParamterNotFoundException : Exception {
        /// <summary>
        /// Enum.GetName returns null for a value with no named member, so string.Format leaves the
        /// quotes empty.
        /// </summary>
        public DeviceConfigParamterNotFoundException(StandardRegisters register) : base(
            string.Format("No configurations for parameter '{0}' found!",
                          Enum.GetName(typeof(StandardRegisters), register))) { }

        public DeviceConfigParamterNotFoundException(Parameter.DeviceTableParameterType deviceTableParameter)
            : base(
            string.Format("No configurations for parameter '{0}' found!",
                          Enum.GetName(typeof(Parameter.DeviceTableParameterType), deviceTableParameter))) { }
    }
}
