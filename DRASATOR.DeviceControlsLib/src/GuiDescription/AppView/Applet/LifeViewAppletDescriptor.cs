/*
 * Live-view applet configuration that lists device parameters. The constructor creates the list,
 * so an instance built in code starts with an empty collection.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet {
    [DataContract(Namespace = "")] public class LifeViewAppletDescriptor : ConfigurationDescriptor {
        #region Constructor
        public LifeViewAppletDescriptor()
        {
            DeviceParametersDescription = new List<DeviceParameterDescriptor>();
        }
        #endregion Constructor

        [DataMember] public List<DeviceParameterDescriptor> DeviceParametersDescription { get; private set; }
    }
}
