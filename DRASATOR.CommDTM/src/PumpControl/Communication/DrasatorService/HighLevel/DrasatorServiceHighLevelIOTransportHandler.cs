/*
 * Builds the high-level transport handler for the service protocol on top of a
 * StandardIOTransportHandler. It creates that low-level handler from the same job manager, logger,
 * kernel, driver type, pipe name and unique name it receives. It links the low-level handler back
 * to itself and takes its driver. One LowLevelIOWrapper is built from the handler and driver. The
 * device table manager and every executer added to the command mapping share that wrapper, so all
 * high-level commands travel through the same low-level handler. The mapping starts from the base
 * class set and adds executers for message settings, clock, root menu, pump status, live data and
 * the second pump status type.
 */
using DRASATOR.CommDTM.Communication;
using DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel.Executer;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.LevelControlLib.Engine;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel
{
    public class DrasatorServiceHighLevelIOTransporthandler : DRASATOR.CommDTM.Communication.HighLevelIOTransportHandler
    {
        public DrasatorServiceHighLevelIOTransporthandler(IIOJobManager ioJobManager, KitLogger ioResultLogger, KernelCommDtm kernel, DeviceDriverType driverType, string namedPipeName, string uniqueName)
            : base(ioJobManager, ioResultLogger, kernel, uniqueName)
        {
            this.DriverType = driverType;
            this.NamedPipeName = namedPipeName;

            // Create low level responsibility
            this.mLowLevelTransporthandler = new StandardIOTransportHandler(mIOJobManager, this.IOResultLogger, this.mKernel, driverType, namedPipeName, uniqueName);
            // The back link lets the low-level handler reach this high-level handler.
            this.mLowLevelTransporthandler.SetHighLevelTransporthandler(this);
            this.mDriver = this.mLowLevelTransporthandler.Driver;

            // IsLogEncrypted is read once here, so later changes to it do not reach this wrapper.
            this.mLowLevelIOWrapper = new LowLevelIOWrapper(this.mLowLevelTransporthandler, this.mDriver, this.IOResultLogger, this.IsLogEncrypted, this.mKernel);
        }

        public override string ProtocolName
        {
            get
            {
                return "DRASATOR Service HL";
            }
        }

        public override DeviceProtocolType ProtocolType
        {
            get
            {
                return DeviceProtocolType.DrasatorService;
            }
        }

        protected override DeviceTableManager OnCreateDeviceTableManager()
        {
            // The device table manager is built on the same wrapper as the executers, so table
            // queries and commands share one low-level path.
            return new DeviceTableManagerStandardDrasatorService(this.ProtocolType, this.IOResultLogger, this.mKernel, mLowLevelIOWrapper);
        }

        protected override void BuildHighLevelCommandExecuterMapping(DRASATOR.DTMLib.Configuration.SerialDriverSettings ioAndDriverSettings)
        {
            // The base mapping is built first; the entries below are added to it.
            base.BuildHighLevelCommandExecuterMapping(ioAndDriverSettings);

            mHighLevelCommandMapper.Add(typeof(MessageSettings), new MessageSettingsExecuter(this.mLowLevelIOWrapper, ioAndDriverSettings, this.mKernel));
            mHighLevelCommandMapper.Add(typeof(RTC), new RTCExecuter(this.mLowLevelIOWrapper, ioAndDriverSettings, this.mKernel));
            mHighLevelCommandMapper.Add(typeof(RootMenu), new RootMenuExecuter(this.mLowLevelIOWrapper, ioAndDriverSettings, this.mKernel));
            mHighLevelCommandMapper.Add(typeof(PumpStatus), new PumpStatusExecuter(this.mLowLevelIOWrapper, ioAndDriverSettings, this.mKernel));
            mHighLevelCommandMapper.Add(typeof(ReadLiveData), new ReadLiveDataExecuter(this.mLowLevelIOWrapper, ioAndDriverSettings, this.mKernel));
            // Unlike the other executers, this one is built without the driver settings.
            mHighLevelCommandMapper.Add(typeof(PumpStatus2), new PumpStatus2Executer(this.mLowLevelIOWrapper, mKernel));
        }
    }
}
