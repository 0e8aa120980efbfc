using System.Collections;
using System.Globalization;
using System.Linq;
using System.Xml;
using DRASATOR.DTMLib.Engine;
using DRASATOR.IDTMLib.BinaryLoading;

namespace DRASATOR.DTMLib.DeviceTypes
{
    /// <summary>
    /// Kinds of sub device types.
    /// </summary>
    public static class DeviceTypesHelper
    {
        /// <summary>An HMI type is one the kernel maps to an HMI (see Kernel.GetHMIType).</summary>
        public static bool IsHmi(DeviceTypesId deviceTypesId) => Kernel.GetHMIType(deviceTypesId) != HMIType.None;

        public static bool ContainsHmiDeviceType(ArrayList deviceTypes) => deviceTypes.Cast<DeviceTypesId>().Any(IsHmi);
    }

    /// <summary>
    /// Reads the device types a parameter of a function or view file belongs to.
    /// </summary>
    public static class DeviceTypesParserHelper
    {
        /// <summary>
        /// The device type ids in the node's deviceType attribute (separated by ',' or ';',
        /// decimal or 0x hex) for which the DTM has an enabled sub device, in the order written.
        /// An id that can't be read is reported with the file's path and skipped.
        /// </summary>
        public static ArrayList LoadEnabledDeviceTypesOfParameter(XmlNode parameterNode, DTMBO bo, string xmlFilePath)
        {
            var result = new ArrayList();
            var attribute = parameterNode.Attributes?["deviceType"];
            if (attribute == null)
            {
                return result;
            }
            var kernel = (Kernel)bo.Kernel;
            foreach (string text in attribute.Value.Split(',', ';').Select(s => s.Trim()).Where(s => s.Length > 0))
            {
                bool isHex = text.StartsWith("0x", true, CultureInfo.InvariantCulture);
                if (!int.TryParse(isHex ? text.Substring(2) : text, isHex ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out int id))
                {
                    bo.Kernel.OnError(string.Format("{0}: device type '{1}' is no number.", xmlFilePath, text));
                    continue;
                }
                var deviceType = (DeviceTypesId)id;
                if (kernel.AllSubDevices.Any(subDevice => subDevice.IsEnabled && subDevice.DeviceTypesId == deviceType) && !result.Contains(deviceType))
                {
                    result.Add(deviceType);
                }
            }
            return result;
        }
    }
}
