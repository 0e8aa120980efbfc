/*
 * Command description that names a target control by its fully qualified name plus a numeric
 * function id; the name defaults to an empty string and the id to zero.
 */
using System.Runtime.Serialization;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.GuiDescription.Command {
    [DataContract(Namespace = "")] public class DtmFunctionCommandDescriptor : CommandDescriptor {
        #region Constructor
        public DtmFunctionCommandDescriptor() {
            ControlFullQualifiedName = "";
        }
        #endregion Constructor

        [DataMember] public string ControlFullQualifiedName { get; set; }
        [DataMember] public int FunctionId { get; set; }
    }
}
