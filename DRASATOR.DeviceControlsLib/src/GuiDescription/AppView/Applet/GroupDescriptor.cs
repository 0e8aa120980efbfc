/*
 * Group entry inside a tab that lists the device parameters it contains; the constructor creates
 * that list, so a group built in code starts with an empty list instead of null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixmetia.GUILib.GuiDescription.Common;

namespace DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet {
    [DataContract(Namespace = "")] public class GroupDescriptor : Descriptor {

        #region Constructor
        public GroupDescriptor() {
            DeviceParametersDescription = new List<DeviceParameterDescriptor>();
        }
        #endregion Constructor

        [DataMember] public List<DeviceParameterDescriptor> DeviceParametersDescription { get; private set; }
    }
}
