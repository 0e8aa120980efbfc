/*
 * Holds the program IDs of drivers to leave out of the demo mode list. Load reads them from the
 * ProgId attributes of ExcludeDtm elements under DemoMode in an XML file. Default has an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DRASATOR.ExtensionPlugIn.Assistant
{
    public class AssistantConfiguration
    {
        public IReadOnlyCollection<string> ExcludedDtmProgIds { get; private set; } = Array.Empty<string>();

        private AssistantConfiguration() { }

        public static AssistantConfiguration Load(string uri)
        {
            var configDoc = XDocument.Load(uri);
            return new AssistantConfiguration
            {
                ExcludedDtmProgIds = configDoc.Root
                    .Element("DemoMode")
                    .Elements("ExcludeDtm")
                    .Select(node => (string)node.Attribute("ProgId"))
                    .ToList()
            };
        }

        public static AssistantConfiguration Default { get; } = new AssistantConfiguration();
    }
}
