/*
 * Device diagnosis states with explicit, non-contiguous values 0, 3 and 0xff.
 */
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;

namespace DRASATOR.DTMLib.DiagnosticScan
{
    public enum DeviceStateEnum
    {
        DiagnosisActive = 0,
        Failure = 3,
        NotSupported = 0xff
    }
}
