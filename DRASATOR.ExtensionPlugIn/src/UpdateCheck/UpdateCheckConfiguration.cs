using System.Xml.Linq;

namespace DRASATOR.ExtensionPlugIn.UpdateCheck
{
    /// <summary>
    /// Hosts basic information to be able to connect to Azure Blob.
    /// </summary>
    public class UpdateCheckConfiguration
    {
        /// <summary>
        /// Instances come only from Default or Load.
        /// </summary>
        private UpdateCheckConfiguration() {}

        /// <summary>
        /// Gets an empty default configuration.
        /// </summary>
        public static UpdateCheckConfiguration Default { get; } = new UpdateCheckConfiguration();

        /// <summary>
        /// Loads the configuration from an update.xml file.
        /// </summary>
        /// <param name="uri">URI to a valid update.xml file</param>
        /// <returns>The file content loaded.</returns>
        public static UpdateCheckConfiguration Load(string uri)
        {
            // XDocument.Load accepts a file path or URI and throws if the document cannot be read
            // or parsed.
            XDocument doc = XDocument.Load(uri);
            // Expects a BlobConnection element carrying BaseUri, ContainerName and RelativeAddress
            // attributes, plus a sibling SetupFilenamePattern element. If any of these is missing,
            // the dereference throws NullReferenceException.
            var connection = doc.Root.Element("BlobConnection");

            return new UpdateCheckConfiguration
            {
                BaseUri = connection.Attribute(nameof(BaseUri)).Value,
                ContainerName = connection.Attribute(nameof(ContainerName)).Value,
                RelativeAddress = connection.Attribute(nameof(RelativeAddress)).Value,
                SetupFilenamePattern = doc.Root.Element(nameof(SetupFilenamePattern)).Value
            };
        }

        /// <summary>
        /// Gets the base uri for loading updates like https://xxx.blob.core.windows.net
        /// </summary>
        public string BaseUri { get; private set; } = string.Empty;

        /// <summary>
        /// Gets the name of the Azure Blob container, where the setups are stored. 
        /// </summary>
        public string ContainerName { get; private set; } = string.Empty;

        /// <summary>
        /// Gets the relative address (a.k.a. Azure SAS token).
        /// </summary>
        public string RelativeAddress { get; private set; } = string.Empty;

        /// <summary>
        /// Gets the names pattern to search for in the container.
        /// </summary>
        public string SetupFilenamePattern { get; private set; } = string.Empty;

    }
}
