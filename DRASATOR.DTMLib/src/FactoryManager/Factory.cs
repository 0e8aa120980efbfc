/*
 * Builds WinForms parameter list controls for three versions of the factory interface, each
 * returning a new, already filled RemoteGUIControl. The legacy entry takes bare internal ids,
 * IFactory2 takes full addresses and IFactory3 takes internal menu ids of one device.
 */
using System.Windows.Forms;
using DRASATOR.DeviceDescription;
using DRASATOR.DTMLib.Firmware.PumpDrive;
using Ixmetia.DTMKit.Controls.Parameter;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.IDTMKitRemote.FactoryManager;
using Ixmetia.IDTMKitRemote.Kernel;

namespace DRASATOR.DTMLib.FactoryManager
{
    public class Factory : IFactory3, IFactory2, IFactory
    {
        public Factory()
        {
        }

        UserControl IFactory.CreateControls(int[] id, IBO iBo)
        {
            // The default device index 0 matches the DeviceIndex given to every address below, so
            // Download accepts only device 0.
            RemoteGUIControl remoteGUIControl = new RemoteGUIControl();
            ParameterAddressing[] parameterAddresses = new ParameterAddressing[id.Length];
            for (int i = 0; i < id.Length; i++)
            {
                ParameterAddressing paramIdentifier = new ParameterAddressing() { DeviceIndex = 0, InternalId = id[i] };
                parameterAddresses[i] = paramIdentifier;
            }

            remoteGUIControl.CreateParameterListControl(parameterAddresses, iBo, false);

            return remoteGUIControl;
        }

        UserControl IFactory2.CreateControls(ParameterAddressing[] parameterAddresses, IBO iBo, bool showInternalIds)
        {
            // The control is bound to the first address's device, and Download later rejects any
            // other device index; an empty array throws here.
            RemoteGUIControl remoteGUIControl = new RemoteGUIControl(parameterAddresses[0].DeviceIndex);
            remoteGUIControl.CreateParameterListControl(parameterAddresses, iBo, showInternalIds);

            return remoteGUIControl;
        }

        UserControl IFactory3.CreateControlsByInternalMenuIds(int deviceIndex, int[] internalMenuIds, IBO bo, bool showInternalIds)
        {
            RemoteGUIControl remoteGUIControl = new RemoteGUIControl(deviceIndex);
            // The same deviceIndex selects the device whose menu ids are resolved.
            remoteGUIControl.CreateParameterListControl(deviceIndex, internalMenuIds, bo, showInternalIds);

            return remoteGUIControl;
        }
    }
}
