// Stands in for the DTM toolkit's common library (Ixmetia.Common): designer component that names
// the member holding a form's localization manager.
using System.ComponentModel;

namespace Ixmetia.Common.Localization
{
    public class ResourceManagerSetter : Component
    {
        /// <summary>Name of the form member holding the ILocalizationManager, e.g. "mKernel.Localization".</summary>
        public string LocalizationManager { get; set; }
    }
}
