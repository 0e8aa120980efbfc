using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceControlsLib.GuiDescription.Common
{
    /// <summary>
    /// A rule that holds when the linked parameter's current value matches one of the listed
    /// values.
    /// </summary>
    [DataContract(Namespace = "")]
    public class DependencyGuiParameterDescriptor
    {
        public DependencyGuiParameterDescriptor()
        {
            PossibleValues = new List<string>();      
        }

        /// <summary>
        /// Gets or sets the GuiParameter.CurentSelectedValue has to be one of PossibleValues.
        /// </summary>
        [DataMember]
        public GuiParameterDescriptor GuiParameterDescription { get; set; }

        /// <summary>
        /// Gets the possible values.
        /// </summary>
        [DataMember]
        public List<string> PossibleValues { get; private set; }

        /// <summary>
        /// Checks this instance.
        /// </summary>
        /// <returns></returns>
        public bool Check()
        {
            // Returns false when PossibleValues is empty. Matching is exact and case-sensitive,
            // and GuiParameterDescription must be set or this call throws.
            return PossibleValues.Any(val => string.Compare(val, GuiParameterDescription.CurrentSelectedValue) == 0); 
        }
    }
}
