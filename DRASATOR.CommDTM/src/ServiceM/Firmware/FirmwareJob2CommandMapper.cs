/*
 * Maps each concrete firmware job type to one command instance built once in the constructor, so
 * every job of a given type reuses the same command object. The constructor registers four job
 * types with commands that share the same driver, log-encryption flag and log delegate, and the
 * start and end jobs each get their own access-mode command instance. GetFirmwareCommand looks up
 * the job's runtime type, and both a duplicate registration and an unknown type are reported
 * through the kernel's OnError.
 */
using SCommands = DRASATOR.CommDTM.ServiceM.Firmware.Commands;
using SJobs = DRASATOR.CommDTM.ServiceM.Firmware.Jobs;
using DTMLibFirmware = DRASATOR.DTMLib.Firmware;

using System;

namespace DRASATOR.CommDTM.ServiceM.Firmware
{
    public class FirmwareJob2CommandMapper
    {
        readonly System.Collections.Generic.Dictionary<Type, SCommands.IFirmwareServiceMCommand> mMappedFirmwareCommands = new System.Collections.Generic.Dictionary<Type, SCommands.IFirmwareServiceMCommand>();
        readonly DRASATOR.DTMLib.Engine.Kernel mKernel;

        public FirmwareJob2CommandMapper(DRASATOR.DTMLib.Drivers.IDriver driver, bool isLogEncrypted, DRASATOR.DTMLib.Engine.Kernel kernel, DRASATOR.LevelControlLib.Communication.LogMethodDelegate logMethodDelegate)
        {
            // The kernel must be stored before the Add calls below, because Add reports duplicates
            // through it.
            mKernel = kernel;

            Add(typeof(SJobs.StartFirmwareJob), new SCommands.WriteAccessModeCommand(driver, isLogEncrypted, logMethodDelegate));
            Add(typeof(SJobs.DataFirmwareJob), new SCommands.WriteFileStreamCommand(driver, isLogEncrypted, logMethodDelegate));
            Add(typeof(SJobs.EndFirmwareJob), new SCommands.WriteAccessModeCommand(driver, isLogEncrypted, logMethodDelegate));
            Add(typeof(SJobs.TunnelFirmwareJob), new SCommands.UnprocessedRawCommand(driver, isLogEncrypted, logMethodDelegate));
        }

        private void Add(Type firmwareJobType, SCommands.IFirmwareServiceMCommand serviceMCommand)
        {
            // A second registration for the same type is not added, so the first command
            // registered for a type stays in use.
            if (mMappedFirmwareCommands.ContainsKey(firmwareJobType) == false)
            {
                mMappedFirmwareCommands.Add(firmwareJobType, serviceMCommand);
            }
            else
            {
                string error = String.Format("FirmwareJob2CommandMapper already contains '{0}'. ", firmwareJobType.FullName);
                mKernel.OnError(error);
            }
        }

        public SCommands.IFirmwareServiceMCommand GetFirmwareCommand(DTMLibFirmware.FirmwareJob firmwareJob)
        {
            // The lookup uses the exact runtime type, so a subclass of a registered job type is
            // not matched and goes to the error branch.
            var type = firmwareJob.GetType();
            if (mMappedFirmwareCommands.ContainsKey(type))
            {
                return mMappedFirmwareCommands[type];
            }
            else
            {
                string error = String.Format("FirmwareJob2CommandMapper does not contain requested firmware job type '{0}'! Check your firmware job mapping creation.", type);
                mKernel.OnError(error);

                // After the error is reported the caller gets null and must check for it.
                return null;
            }
        }
    }
}
