/*
 * An applet is set up through InitApplet with a GUI manager, its configuration and a device
 * container; parameter selection then leaves through ParameterSelected and enters through
 * SelectParameter.
 */
using System;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.Applet;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet;
using DRASATOR.DTMLib.DeviceTypes;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.Applet {
    public interface IApplet {


        void InitApplet(IDtmGuiManagerNew dtmGuiManager, ConfigurationDescriptor appletConfigDescription, DeviceContainer associatedDeviceContainer);
        /// <summary>
        /// Carries the raising applet, so one shared handler can tell which applet the selection
        /// came from.
        /// </summary>
        event Action<IApplet, DeviceParameterDescriptor> ParameterSelected;

        void SelectParameter(DeviceParameterDescriptor deviceParameterDescriptor);
    }
}
