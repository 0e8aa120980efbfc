/*
 * A tab inside a tabbed applet that holds its groups; the group list is created empty in the
 * constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixmetia.GUILib.GuiDescription.Common;

namespace DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet {
    [DataContract(Namespace = "")] public class TabDescriptor : Descriptor {
        #region Constructor
        public TabDescriptor()
        {
            GroupDescription = new List<GroupDescriptor>();
        }
        #endregion Constructor
        [DataMember] public List<GroupDescriptor> GroupDescription { get; private set; }
    }
}
