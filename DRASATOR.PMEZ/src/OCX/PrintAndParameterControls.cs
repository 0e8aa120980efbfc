using System.Runtime.InteropServices;
using Ixmetia.Common.Localization;

namespace DRASATOR.PMEZ.OCX
{
    /// <summary>
    /// The print control under the ProgId that Functions returns.
    /// </summary>
    [Guid("9a9708d3-07b0-4f39-96dd-6f17e6f24c1d")]
    [ProgId("DRASATOR.PMEZ-DTM2PrintControl-OCX")]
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
    [Guid("ccf947e6-1da1-4fe5-9b3f-4402e21cf368")]
    [ProgId("DRASATOR.PMEZ-Parameter-OCX")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    public class ParameterControl : DRASATOR.LevelControlLib.OCX.NavigationControl
    {
    }
}
