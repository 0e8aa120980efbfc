// Stands in for the DTM toolkit's common library (Ixmetia.Common): a manager without resources.
namespace Ixmetia.Common.Localization
{
    /// <summary>For callers given no manager: looks only in the already loaded assemblies, else each id yields its KEY.</summary>
    public class NullLocalizationManager : LocalizationManager
    {
        public static readonly NullLocalizationManager Instance = new NullLocalizationManager();

        private NullLocalizationManager() : base(null, null) { }
    }
}
