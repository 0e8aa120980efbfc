using System.Collections.Generic;
using System.Runtime.Serialization;
using DRASATOR.DeviceControlsLib.GuiDescription.Common;

namespace DRASATOR.DeviceControlsLib.GuiDescription.AppView {
    /// <summary>
    /// Top menu level. Only this level can be limited to a device type through
    /// DeviceTypeDescription.
    /// </summary>
    [DataContract(Namespace = "")] public class Level1Descriptor : LevelDescriptor
    {
        #region Constructor  
        /// <summary>
        /// Created here so that a level 1 entry without children still enumerates as empty, not
        /// null.
        /// </summary>
        public Level1Descriptor() {
            Level2Description = new List<Level2Descriptor>();
        }
        #endregion Constructor

        ///<remarks> Container is initialized with new in constructor. This avoids an error to be risen because the element Level2Description is unset in the xml-file.</remarks>
        [DataMember] public List<Level2Descriptor> Level2Description { get; private set; }

        [DataMember] public DeviceTypeDescriptor DeviceTypeDescription { get; set; }
    }
}
