namespace DRASATOR.PD20E.OCX
{
    using System.Runtime.InteropServices;

    using DRASATOR.LevelControlLib.OCX;

    /// <inheritdoc />
    [ProgId("DRASATOR.PD20E-Parameter-OCX")]
    [Guid("54BE0B7A-E0A9-4039-9584-5A9ED6AA813F")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class ParameterControl : NavigationControl
    {
    }
}
