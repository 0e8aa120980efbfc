/*
 * Top-level data contract for a GUI description, holding the menu commands, a collection of
 * parameter descriptors and a list of application views.
 */
using DRASATOR.DeviceControlsLib.GuiDescription.AppView;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixmetia.GUILib.GuiDescription.Menu;

namespace DRASATOR.DeviceControlsLib.GuiDescription
{
    [DataContract(Namespace = "")]
    public class Dtm2GuiDescriptor
    {
        public Dtm2GuiDescriptor()
        {
            AppViewDescription = new List<AppViewDescriptor>();
        }

        /// <summary>
        /// The Order values fix the serialized sequence: menu first, then parameters, then views.
        /// </summary>
        [DataMember(Order = 100)]
        public CommandsDescriptor MenuDescription { get; set; }
        [DataMember(Order = 200)]
        public GuiParametersCollectionDescriptor GuiParametersDescription { get; set; }
        [DataMember(Order = 300)]
        public List<AppViewDescriptor> AppViewDescription { get; private set; }
    }
}
