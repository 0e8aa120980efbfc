using System.Runtime.Serialization;

namespace Ixmetia.Localization.Helpers
{
    /// <summary>
    /// This class is a workaround to make dll of project read in the XAML designer.
    /// Don't delete it cause the localization dll does not get properly copied.
    /// This way the dlls are copied properly.
    /// </summary>
    internal class Dummy
    {
        /// <summary>
        /// This method is private and is not called. The typeof expression alone keeps the
        /// System.Runtime.Serialization reference in the compiled assembly.
        /// </summary>
        private void DummyFunctionToMakeSureReferencesGetCopiedProperly_DO_NOT_DELETE_THIS_CODE()
        {
            var referenceToTemplateLocalizer = typeof (DataContractSerializer);
        }
    }
}
