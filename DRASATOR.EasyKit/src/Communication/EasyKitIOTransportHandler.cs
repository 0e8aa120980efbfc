/*
 * Sets up the EasyKit transport. The constructor builds a communication manager from the kernel's
 * configuration, wraps it in an EasyKitDriver and then registers the commands for incoming
 * function codes. Get and put requests go to the two EasyKit commands, which share that one
 * driver, and NACK goes to a generic command. The protocol also supplies its own device table
 * manager.
 */
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.EasyKit.Command;
using DRASATOR.EasyKit.ParameterMapper;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.LevelControlLib.Communication.Commands;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Configuration;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.EasyKit.Communication
{
    public class EasyKitIOTransportHandler : DRASATOR.LevelControlLib.Communication.IOTransportHandler
    {
        #region Attributes

        // manager 
        private EasyKitCommunicationManager mEasyKitCommunicationManager;        

        #endregion Attributes

        #region Constructor

        public EasyKitIOTransportHandler(IIOJobManager ioJobManager, KitLogger kitLogger, Ixmetia.DTMKit.Engine.Kernel kernel, DeviceDriverType driverType, string namedPipeName, string uniqueName) : base(ioJobManager, kitLogger, kernel, driverType, namedPipeName, uniqueName)
        {
            DoOpenCloseDriverDuringPing = false;

            // The kernel is cast to KernelCommDtm to reach its configuration manager, so any other
            // kernel type throws InvalidCastException here.
            mEasyKitCommunicationManager = new EasyKitCommunicationManager((ConfigurationManager)((DRASATOR.LevelControlLib.Engine.KernelCommDtm)kernel).ConfigurationManager, kitLogger);
            
            mDriver = new EasyKitDriver(mEasyKitCommunicationManager, mParameterManager, kitLogger);

            // This must run after mDriver is assigned, because both commands cast mDriver to
            // EasyKitDriver when they are created.
            InitCommandManager();
        }
        #endregion Constructor

        public override string ProtocolName
        {
            get { return "Easykit Protocol"; }
        }

        public override DeviceProtocolType ProtocolType
        {
            get { return DeviceProtocolType.EasyKit; }
        }
       

        private void InitCommandManager()
        {
            var getParameterCommand = new GetParameterUsingIdEasyKitCommand(mKernel.Localization, (EasyKitDriver)mDriver);
            var putParameterCommand = new PutParameterUsingIdEasyKitCommand(mKernel.Localization, (EasyKitDriver)mDriver);

            mCommandManager.AddCommand((int)FunctionCodes.GET_PARAMETER_USING_ID, getParameterCommand);
            mCommandManager.AddCommand((int)FunctionCodes.PUT_PARAMETER_USING_ID, putParameterCommand);
            // Each function code maps to one command, and this class registers handlers for these
            // three codes only.
            mCommandManager.AddCommand((int)FunctionCodes.NACK, new NAckCommand());  
        }

        protected override DeviceTableManager OnCreateDeviceTableManager()
        {
            return new DeviceTableManagerEasyKit(ProtocolType, IOResultLogger, mKernel, this);
        }
    }
}
