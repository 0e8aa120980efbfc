using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceControlsLib.GuiDescription.AppView {
    /// <summary>
    /// Root of the application view tree: level 1 entries hold level 2 entries, and those hold
    /// applets.
    /// </summary>
    [DataContract(Namespace = "")] public class AppViewDescriptor {
        #region Constructor  
        /// <summary>
        /// The list must exist before deserialization because the setter is private and the XML may
        /// leave the element out.
        /// </summary>
        public AppViewDescriptor() {
            Level1Description = new List<Level1Descriptor>();
        }
        #endregion Constructor

        ///<remarks> Container is initialized with new in constructor. This avoids an error to be risen because the element Level1Description is unset in the xml-file.</remarks>
        [DataMember] public List<Level1Descriptor> Level1Description { get; private set; }
    }
}
