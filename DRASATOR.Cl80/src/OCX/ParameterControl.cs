/*
 * Exposes NavigationControl to COM under the ProgId that Functions returns for the parameter
 * dialog. The class adds no behavior of its own.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using DRASATOR.LevelControlLib.Parameter;
using DRASATOR.LevelControlLib.OCX;

namespace DRASATOR.Cl80.OCX
{
    /// <summary>
    /// Summary description for ParameterControl.
    /// </summary>
    [Guid("9498d968-5ed4-45e0-b6a0-55cf1ae5a80a")]
    [ProgId("DRASATOR.Cl80-Parameter-OCX")]
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class ParameterControl : NavigationControl
    {
        #region constructor

        public ParameterControl()
        {
        }

        #endregion
    }
}
