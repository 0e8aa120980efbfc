/*
 * Base data contract for applet configurations. The tabbed, wizard and live-view applet
 * descriptors derive from it, and AppletConfig starts as an empty list of untyped entries.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet {
    [DataContract(Namespace = "")]
    public class ConfigurationDescriptor {
        #region Constructor
        public ConfigurationDescriptor() {
            AppletConfig = new List<object>();
        }
        #endregion Constructor

        [DataMember] public List<object> AppletConfig { get; private set; }
	}
}
