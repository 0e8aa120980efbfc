using System.Runtime.InteropServices;
using Ixmetia.Common.Localization;

namespace DRASATOR.PM.OCX
{
    /// <summary>
    /// The print control under the ProgId that Functions returns.
    /// </summary>
    [Guid("ee6ecd94-5195-4f27-98f9-3da69b7bd501")]
    [ProgId("DRASATOR.PM-DTM2PrintControl-OCX")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    public class DTM2PrintControl : DRASATOR.LevelControlLib.OCX.EnhancedDTMGUI.DTM2PrintControl
    {
        public DTM2PrintControl(ILocalizationManager localization) : base(localization)
        {
        }
    }

    /// <summary>
    /// The parameter control under the ProgId that Functions returns.
    /// </summary>
    [Guid("528d4861-1e34-4ca6-b301-8bda4683f76e")]
    [ProgId("DRASATOR.PM-Parameter-OCX")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    public class ParameterControl : DRASATOR.LevelControlLib.OCX.NavigationControl
    {
    }
}
