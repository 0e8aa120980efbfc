namespace DRASATOR.DeviceDescription.Parser
{
    /// <summary>
    /// Both methods return the same DeviceDescriptor model. They differ only in whether the XML
    /// comes from a file path or from a string already held in memory.
    /// </summary>
    public interface IDeviceDescriptionXmlParser
    {
        /// <summary>
        /// Loads device description from XML file specified by file path
        /// </summary>
        /// <param name="filePath">file path to load device description from. e.g. SP017_4_1_1.xml</param>
        DeviceDescriptor LoadDeviceDescriptionFromXmlFile(string filePath);

        /// <summary>
        /// Loads device description from XML string
        /// </summary>
        /// <param name="xmlString">xml string containing device description</param>
        DeviceDescriptor LoadDeviceDescriptionFromXmlString(string xmlString);
    }
}
