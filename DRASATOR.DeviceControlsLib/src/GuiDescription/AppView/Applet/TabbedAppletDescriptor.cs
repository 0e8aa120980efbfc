/*
 * Applet configuration made of tabs; the tab list is created empty in the constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet {
    [DataContract(Namespace = "")] public class TabbedAppletDescriptor : ConfigurationDescriptor {
        #region Constructor
        public TabbedAppletDescriptor() {
            TabDescription = new List<TabDescriptor>();
        }
		#endregion Constructor

		[DataMember] public List<TabDescriptor> TabDescription { get; private set; }
	}
}
