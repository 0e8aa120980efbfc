/*
 * Device table manager base that answers device-id and firmware lookups through the configuration
 * manager of the kernel it receives. The constructor keeps that kernel as a KernelCommDtm so the
 * overrides can reach its ConfigurationManager.
 */
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.LevelControlLib.Engine;

namespace DRASATOR.LevelControlLib.Communication
{
    public abstract class DeviceTableManagerCommon : DeviceTableManager
    {
        #region Protected data members

        protected readonly KernelCommDtm mKernelCommDtm;

        #endregion

        protected DeviceTableManagerCommon(
            DeviceProtocolType deviceProtocolType,
            Ixmetia.DTMKit.Trace.KitLogger ioLogger,
            DRASATOR.DTMLib.Engine.Kernel kernel) : base(deviceProtocolType, ioLogger, kernel)
        {
            // A kernel of any other type makes this cast throw InvalidCastException, so
            // construction fails.
            mKernelCommDtm = (KernelCommDtm)kernel;
        }

        #region Protected methods

        protected override int GetMappedDeviceId(string productId)
        {
            return mKernelCommDtm.ConfigurationManager.GetMappedDeviceId(-1, productId);
        }

        protected override FirmwareZipfileManager OnCreateFirmwareZipfileManager(DeviceIdentificationInfo deviceIdentificationInfo)
        {
            // int.MaxValue is treated here as no usable device id and leads to the null return.
            if (deviceIdentificationInfo.DeviceId != int.MaxValue)
            {
                var devId = deviceIdentificationInfo.DeviceId;
                // A firmware zip manager is only built when the DTM for this id is installed and
                // its settings load; every other path ends in the null return.
                if (mKernelCommDtm.ConfigurationManager.CheckIsDtmInstalled(devId, ""))
                {
                    var dtmSettings = mKernelCommDtm.ConfigurationManager.LoadDtmSettings(devId, "");
                    if (dtmSettings != null)
                    {
                        var dtmFileSettings = dtmSettings.DtmFileSettings;
                        return new FirmwareZipfileManager(dtmFileSettings.FirmwareDirectory.FullName,
                                                            dtmFileSettings.UnpackedFirmwareDirectory.FullName,
                                                            dtmSettings.FirmwareZipfilePrefix);
                    }
                }
            }
            return null;
        }

        #endregion
    }
}
