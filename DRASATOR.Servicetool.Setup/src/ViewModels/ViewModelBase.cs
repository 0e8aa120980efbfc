/*
 * Common base class for screen view models; it adds nothing to PropertyChangedBase.
 */
namespace DRASATOR.Servicetool.Setup.ViewModels
{
    public class ViewModelBase: PropertyChangedBase
    {
    }
}
