/*
 * Publishes the library navigation control as a COM-visible parameter dialog with its own ProgId
 * and Guid; all behaviour comes from the base class.
 */
using System;
using System.Runtime.InteropServices;
using DRASATOR.PumpDriveLib.OCX;

namespace DRASATOR.PumpDrive.DtmFunctions
{
    /// <summary>
    /// Summary description for ParameterView.
    /// </summary>
    [Guid("C9427DF3-1919-49c2-91DA-B9C55E20133D")]
    [ProgId("DRASATOR.PumpDrive2.ParameterDialogOCX")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    public class ParameterView : NavigationControl
    {
        public ParameterView()
            : base()
        {}
    }
}
