/*
 * Data contract wrapping a list of parameter descriptors; code-built instances start with an empty
 * list, and the private setter lets serialization fill it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters
{
    [DataContract(Namespace = "")]
    public class GuiParametersCollectionDescriptor
    {
        public GuiParametersCollectionDescriptor()
        {
            GuiParametersDescription = new List<GuiParameterDescriptor>();
        }

        [DataMember]
        public List<GuiParameterDescriptor> GuiParametersDescription { get; private set; }
    }
}
