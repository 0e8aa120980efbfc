// Stands in for the DTM toolkit's common library (Ixmetia.Common): hands designer code the
// resource manager of a control's own embedded resources.
using System;
using System.ComponentModel;

namespace Ixmetia.Common.Localization
{
    public static class ResourceManagerProvider
    {
        /// <summary>
        /// The resources of the type; GetString gives null for a key (or a resource file) it lacks.
        /// </summary>
        public static ComponentResourceManager GetResourceManager(Type type)
        {
            return new LocalizationManagerResourceManager(null, type);
        }
    }
}
