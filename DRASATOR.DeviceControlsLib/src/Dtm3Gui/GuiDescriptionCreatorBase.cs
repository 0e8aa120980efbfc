/*
 * Template for building a serialized GUI description: a subclass supplies the descriptor through
 * OnCreateGuiDesription, and CreateGuiDescription serializes it using the given directory, then
 * removes the assembly version information from the resulting text.
 */
using DRASATOR.DeviceControlsLib.GuiDescription;
using Ixmetia.Common.Serialization;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui {
    public abstract class GuiDescriptionCreatorBase {

        protected abstract Dtm2GuiDescriptor OnCreateGuiDesription();
        public string CreateGuiDescription(string serializationDirectory) {
            Dtm2GuiDescriptor guiDescriptor = OnCreateGuiDesription();
            return SerializeGuiDescriptor(guiDescriptor, serializationDirectory);
        }

        private string SerializeGuiDescriptor(Dtm2GuiDescriptor dtm2GuiDescriptor, string serializationDirectory) {
            string serializedGuiDescription = Serializer.Serialize(dtm2GuiDescriptor, serializationDirectory);
            return Serializer.RemoveVersionInfoFromAssemblyTag(serializedGuiDescription);
        }
    }
}
