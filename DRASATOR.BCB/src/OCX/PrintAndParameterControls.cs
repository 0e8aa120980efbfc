using System.Runtime.InteropServices;
using Ixmetia.Common.Localization;

namespace DRASATOR.BCB.OCX
{
    /// <summary>
    /// The print control under the ProgId that Functions returns.
    /// </summary>
    [Guid("26103967-e3d3-42d0-955b-ad8e0b2908c3")]
    [ProgId("DRASATOR.BCB-DTM2PrintControl-OCX")]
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
    [Guid("c44f4d34-ad58-4e81-86d1-3de5aaf42fb5")]
    [ProgId("DRASATOR.BCB-Parameter-OCX")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    public class ParameterControl : DRASATOR.LevelControlLib.OCX.NavigationControl
    {
    }
}
