/*
 * Hosts the CommDTM parameter view as a COM-visible control. The view is built as a
 * ParameterUIComm with the CommDTM control factory and kept in a field. After the base init step,
 * the view's buttons are set up for the embedded layout.
 */
using System.Runtime.InteropServices;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.OCX;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Controls.Parameter;

namespace DRASATOR.CommDTM.OCX
{

	[ProgId("DRASATOR.CommDTM-ParameterOCX")]
	[Guid("F3F78431-EE61-4b89-B6D8-520533C30DCD")]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[ComVisible(true)]
	public class NavigationControl : DRASATOR.LevelControlLib.OCX.NavigationControl
	{
        private ParameterUIComm mParameterUI;
		protected override ParameterUI CreateParameterUI()
		{
			mParameterUI = new ParameterUIComm(this, new Parameter.ParameterControlFactory());

            return mParameterUI;
		}

        protected override void OnAfterIDtmpoCommDtmInit(int functionId, DTMBObase bo)
        {
            base.OnAfterIDtmpoCommDtmInit(functionId, bo);

            // This relies on CreateParameterUI having run earlier, because mParameterUI is
            // assigned only there.
            mParameterUI.ConfigureButtonsForEmbeddedViewInDTM2GUI();
        }


    }
}
