/*
 * Describes a combo-box parameter that holds a list of choices and the index of the chosen one;
 * the text at that index becomes the selected value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters
{
    [DataContract(Namespace = "")]
    [ControlType(FullQualifiedName = "DRASATOR.DeviceControlsLib.Dtm3Gui.SettingsControl.GuiParameterCombiBox, DRASATOR.DeviceControlsLib")]
    public class ComboBoxGuiParameterDescriptor : GuiParameterDescriptor
    {
        public ComboBoxGuiParameterDescriptor()
        {
            Values = new List<string>();
        }        
      
        [DataMember]
        public Int32 CurrentSelectedValueIndex { get; set; }
        [DataMember]
        public List<string> Values { get; private set; }
        public override string CurrentSelectedValue
        {
            // The index must lie in 0 to Values.Count-1: with Values ["A","B"] and index 1 this
            // yields "B", and index 2 throws.
            get { return Values[CurrentSelectedValueIndex]; }
        }
    }
}
