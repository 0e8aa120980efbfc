using System.Linq;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Drivers.RS232;
using Manager = Ixmetia.DTMKit.DeviceDescription.Manager;

namespace DRASATOR.DTMLib.Drivers
{
    /// <summary>
    /// Parameter set of a comm DTM: its first view holds the COM port parameter (id 1, see
    /// CommDtmInternalIds) and gets a group per transport handler.
    /// </summary>
    public class Parameters : Ixmetia.DTMKit.DeviceDescription.Parameters
    {
        /// <summary>Index of the comm DTM's main view in Manager.Views.</summary>
        public const int MAIN_VIEW_COMM_DTM = 0;

        public Parameters(DTMBObase bo, Manager manager, OnlineManager onlineManager)
            : base(bo, manager, onlineManager)
        {
        }

        /// <summary>
        /// Lists the serial ports of this computer as the choices of the COM port parameter,
        /// keyed 0, 1, ... in the order found; with keepEntries the existing choices stay first.
        /// </summary>
        public static void InitComPortParameter(ParameterString parameter, Manager manager, DTMBObase bo, bool keepEntries)
        {
            if (!keepEntries)
            {
                parameter.Enum.Clear();
            }
            long key = parameter.Enum.NEnums;
            foreach (string port in ComPortUtils.GetAvailableComPorts().Where(p => !parameter.Enum.Values.Cast<Label>().Any(l => l.Text.Value == p)))
            {
                parameter.Enum.Add(key++, new Label(bo.Kernel.Localization, port, port));
            }
        }

        /// <summary>With no port to choose, the only choice says so ("not found", see the comm DTM's IsConfiguredComPort).</summary>
        public static void AddNoComportMessageIfNoComportFound(ParameterString parameter, ILocalizationManager localization)
        {
            if (parameter.Enum.NEnums == 0)
            {
                parameter.Enum.Add(0, new Label(localization, ComPortUtils.NotFound, ComPortUtils.NotFound));
            }
        }
    }
}
