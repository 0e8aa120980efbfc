/*
 * Base transport handler for the DRASATOR Modbus protocol. Both constructors build the command
 * mapping table through the derived BuildCommandMappingtable. The protocol type is fixed to
 * DrasatorModbus, and release also drops the encryption state held for the driver.
 */
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Trace;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus;
using System;

namespace DRASATOR.CommDTM.Communication.Modbus
{
    /// <summary>
    /// Handles the transport of modbus commands. This class is an transport base class for derived IoT classes.
    /// </summary>
    public abstract class ModbusIOTransportHandlerBase : DRASATOR.LevelControlLib.Communication.IOTransportHandler
    {
        protected ProtocolSettings mProtocolSettings;

        protected ModbusIOTransportHandlerBase(IIOJobManager ioJobManager, KitLogger ioResultLogger,
                                               Kernel kernel, DeviceDriverType driverType,
                                               string namedPipeName, string uniqueName)
            : base(ioJobManager, ioResultLogger, kernel, driverType, namedPipeName, uniqueName)
        {
            InitializeModbusCommandManager();
        }

        protected ModbusIOTransportHandlerBase(IIOJobManager ioJobManager, KitLogger ioResultLogger,
                                               Kernel kernel, IDriver driver)
            : base(ioJobManager, ioResultLogger, kernel, driver)
        {
            InitializeModbusCommandManager();
        }

        /// <summary>
        /// The reported protocol is the same whatever driver or driver type was passed in.
        /// </summary>
        public override DeviceProtocolType ProtocolType => DeviceProtocolType.DrasatorModbus;

        protected override RemoteErrorCodes OnPWRemoteIO(string frame, out string response, out int nackErrorCodes, bool responseExpected)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #region Init CommandManager for drasator-modbus on dtm-site

        private void InitializeModbusCommandManager()
        {
            BuildCommandMappingtable();
        }

        /// <summary>
        /// Runs inside the base-class constructor chain, so an override executes before the derived
        /// constructor body and sees only field initializers and base state.
        /// </summary>
        protected abstract void BuildCommandMappingtable();

        protected override void OnPrepareToRelease()
        {
            // The base release steps run first; the encryption tied to mDriver is released
            // afterwards.
            base.OnPrepareToRelease();
            DrasatorModbusEncryption.ReleaseEncryption(mDriver);
        }
        #endregion
    }
}
