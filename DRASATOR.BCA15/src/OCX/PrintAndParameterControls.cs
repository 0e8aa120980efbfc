using System.Runtime.InteropServices;
using Ixmetia.Common.Localization;

namespace DRASATOR.BCA15.OCX
{
    /// <summary>
    /// The print control under the ProgId that Functions returns.
    /// </summary>
    [Guid("9321a091-c004-4bc9-ac5b-9889bfa5f043")]
    [ProgId("DRASATOR.BCA15-DTM2PrintControl-OCX")]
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
    [Guid("2752037d-03d4-4666-a178-92df5107701c")]
    [ProgId("DRASATOR.BCA15-Parameter-OCX")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    public class ParameterControl : DRASATOR.LevelControlLib.OCX.NavigationControl
    {
    }
}
