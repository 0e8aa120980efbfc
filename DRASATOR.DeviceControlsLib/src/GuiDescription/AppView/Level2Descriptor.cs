using System.Collections.Generic;
using System.Runtime.Serialization;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet;

namespace DRASATOR.DeviceControlsLib.GuiDescription.AppView {
    /// <summary>
    /// Second menu level. It inherits visibility rules from LevelDescriptor and holds the applets
    /// shown under it.
    /// </summary>
    [DataContract(Namespace = "")] public class Level2Descriptor : LevelDescriptor {
        #region Constructor  
        /// <summary>
        /// Created up front because the private setter is only reachable through deserialization,
        /// which skips missing elements.
        /// </summary>
        public Level2Descriptor() {
            AppletLevelDescription = new List<AppletLevelDescriptor>();
        }
        #endregion Constructor

        ///<remarks> Container is initialized with new in constructor. This avoids an error to be risen because the element AppletLevelDescription is unset in the xml-file.</remarks>

        [DataMember] public List<AppletLevelDescriptor> AppletLevelDescription { get; private set; }
	}
}
