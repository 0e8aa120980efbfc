/*
 * A firmware workstep tied to one device, holding the serial number and bus id given at
 * construction for read-only use.
 */
using DRASATOR.DTMLib.Communication;
using Ixmetia.Common.Localization;
using DRASATOR.DTMLib.Util;

namespace DRASATOR.CommDTM.Firmware
{
    public class WorkstepDevice : FirmwareWorkstep
    {
        public WorkstepDevice(ILocalizationManager localization, string label, int workstepId, FirmwareWorkflow workflow, SerialNumber serialNumber, int busId)
            : base(localization, label, workstepId, workflow)
        {
            mSerialNumber = serialNumber;
            mBusId = busId;
        }

        private SerialNumber mSerialNumber;

        public SerialNumber SerialNumber
        {
            get
            {
                return mSerialNumber;
            }
        }

        private int mBusId;

        public int BusId
        {
            get
            {
                return mBusId;
            }
        }


    }
}
