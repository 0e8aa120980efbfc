/*
 * Extends the shared parameter manager for HART devices. A read or write request for a parameter
 * with function stages opens a modal function dialog instead of the default handling. Parameters
 * can also be looked up by HART register id or by their mapped variable name.
 */
using System.Windows.Forms;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Loader;
using DRASATOR.LevelControlLib.Parameter;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.HartLib.Parameter
{
    public class Manager : DRASATOR.LevelControlLib.Parameter.Manager
    {
        public Manager(DTMBObase bo) : base(bo) { }

        protected override void ParameterIORequestHandler(Ixmetia.DTMKit.DeviceDescription.Parameter p, ParameterDataSet ds, bool upload)
        {
            // Any function stage sends the request to the dialog, whose ShowDialog call blocks
            // until it closes; the upload flag is not used on this path.
            if (p.FunctionStages.Count > 0)
            {
                Form dialog = new DRASATOR.LevelControlLib.Controls.GenericFunctionDialog(BO, ds, p);
                dialog.ShowDialog();
            }
            else
                base.ParameterIORequestHandler(p, ds, upload);
        }


        public Ixmetia.DTMKit.DeviceDescription.Parameter GetParameter(uint addressIndex, HartInternalIds register)
        {
            return GetParameter(addressIndex, (uint)register);
        }
        public Ixmetia.DTMKit.DeviceDescription.Parameter GetParameter(HartInternalIds register)
        {
            return GetParameter((uint) register);
        }

        public Ixmetia.DTMKit.DeviceDescription.Parameter GetByMapToVariable(string mapToVariable)
        {
            // Returns the first non-function parameter whose mapped name matches exactly, using
            // case-sensitive string equality; a null name or no match yields null.
            if (mapToVariable != null)
                foreach (Ixmetia.DTMKit.DeviceDescription.Parameter p in Parameters)
                    if (!p.IsFunction && !p.IsFunctionParam && p.MapToVariable != null && p.MapToVariable.Equals(mapToVariable))
                        return p;
            return null;
        }
    }
}
