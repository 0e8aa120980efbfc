using System.Runtime.InteropServices;
using Ixmetia.Common.Localization;

namespace DRASATOR.CoESM.OCX
{
    /// <summary>
    /// The print control under the ProgId that Functions returns.
    /// </summary>
    [Guid("7796d6f4-2f1b-4c7a-ae53-ed4767398a99")]
    [ProgId("DRASATOR.CoESM-DTM2PrintControl-OCX")]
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
    [Guid("dad58579-c453-4dbf-b82e-1fd3ef819658")]
    [ProgId("DRASATOR.CoESM-Parameter-OCX")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    public class ParameterControl : DRASATOR.LevelControlLib.OCX.NavigationControl
    {
    }
}
