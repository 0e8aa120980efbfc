namespace DRASATOR.PD20E.OCX
{
    using System.Runtime.InteropServices;

    using Ixmetia.Common.Localization;

    using DRASATOR.LevelControlLib.OCX.EnhancedDTMGUI;

    /// <inheritdoc />
    [ProgId("DRASATOR.PD20E-DTM2PrintControl-OCX")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [Guid("E839E7F0-1C2B-434F-A218-2C92E4B98845")]
    [ComVisible(true)]
    public class DTM2PrintControl : LevelControlLib.OCX.EnhancedDTMGUI.DTM2PrintControl
    {
        /// <inheritdoc />
        public DTM2PrintControl(ILocalizationManager localization)
            : base(localization)
        {
        }
    }
}
