/*
 * Configures a Calio Modbus transport over RS232: it creates the serial driver at 19200 baud with
 * even parity, adds a device-address and a baud-rate parameter, and maps upload and download
 * commands to Calio executers. Both parameters, and their group, depend on the transport-handler
 * parameter being equal to the Calio entry. Two handlers registered in the constructor copy the
 * stored baud rate into the driver when the DTM reaches the Zombie state and whenever the instance
 * data set is saved. The protocol name doubles as the key for finding the Calio entry in the
 * transport-handler enumeration.
 */
using DRASATOR.DTMLib.Drivers;
using System;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Trace;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Firmware;
using System.Collections;
using DRASATOR.CommDTM.Communication.Modbus.Calio.HighLevel.Executer;
using Ixmetia.DTMKit.Drivers.RS232;
using System.IO.Ports;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.ProtocolContract;
using Ixmetia.Common.Localization;
using Ixmetia.IDTMKitRemote;
using Parameter = Ixmetia.DTMKit.DeviceDescription.Parameter;
using Parameters = Ixmetia.DTMKit.DeviceDescription.Parameters;

namespace DRASATOR.CommDTM.Communication.Modbus.Calio
{
    public class CalioIOTransportHandler : HighLevelIOTransportHandler
    {
        public CalioIOTransportHandler(IIOJobManager ioJobManager, KitLogger ioResultLogger, LevelControlLib.Engine.KernelCommDtm kernel, DeviceDriverType driverType, string namedPipeName, string uniqueName)
            : base(ioJobManager, ioResultLogger, kernel, driverType, namedPipeName, uniqueName)
        {
            // Both handlers below capture this Parameters object, so they read the baud rate from
            // the same instance data set.
            var parametersHandler = kernel.Configuration.Parameters as Parameters;

            // Only the Zombie state triggers a baud-rate update; other state changes are ignored.
            kernel.DTMStateChanged += dtmStateChangedEventArgs =>
            {
                if (dtmStateChangedEventArgs == Ixmetia.DTMKit.FDT.DTMState.Zombie)
                {
                    SetCalioBaudRate(parametersHandler);
                }
            };

            // Every save of the instance data re-applies the stored baud rate, so a changed
            // setting reaches the existing driver.
            parametersHandler.Manager.InstanceDataSet.Saved += (sender, dataSetSavedEventArgs) =>
            {
                SetCalioBaudRate(parametersHandler);
            };
        }

        /// <summary>
        /// In this class it is read only when the device table manager is created, so it must be
        /// set before OnCreateDeviceTableManager runs to affect that manager.
        /// </summary>
        public bool IsCalioDTMProjected { get; set; }

        /// <summary>
        /// Handed to both executers so their transfer logs go through the shared IOTransportHandler
        /// logging into IOResultLogger.
        /// </summary>
        private void LoggingEventHandler(LoggingCommandEventArgs e)
        {
            LevelControlLib.Communication.IOTransportHandler.LogIOResult(IOResultLogger, e);
        }

        /// <summary>
        /// Also the label text searched for in the transport-handler enumeration, so a new name
        /// needs an entry with the same text or the Calio dependencies match no ordinal.
        /// </summary>
        public override string ProtocolName => "Calio Modbus";

        public override DeviceProtocolType ProtocolType => DeviceProtocolType.CalioModbus;

        protected override DeviceTableManager OnCreateDeviceTableManager()
        {
            return new DeviceTableManagerCalioModbus(ProtocolType, IOResultLogger, mKernel, IsCalioDTMProjected);
        }

        /// <summary>
        /// Firmware jobs are not carried out for this protocol; the job is ignored and an empty
        /// string returned.
        /// </summary>
        protected override string OnExecuteFirmwareJob(FirmwareJob firmwareJob)
        {
            return string.Empty;
        }

        protected override void BuildHighLevelCommandExecuterMapping(SerialDriverSettings ioAndDriverSettings)
        {
            // Commands are dispatched by their runtime type; this mapping adds executers for
            // UploadParameter and DownloadParameter, both sharing the same driver.
            mHighLevelCommandMapper.Add(typeof(UploadParameter), new UploadExecuterCalio(mKernel, Driver, LoggingEventHandler));
            mHighLevelCommandMapper.Add(typeof(DownloadParameter), new DownloadExecuterCalio(mKernel, Driver, LoggingEventHandler));
        }

        protected override void OnCommandExecuterMappingCompleted()
        {
        }

        protected override bool IsHighLevelProtocolRequiredForDtm => true;

        protected override IDriver OnCreateRS232Driver()
        {
            // The base driver is changed in place; 19200 is the label of ordinal 3, the value
            // passed to SetDefaultValue for the baud-rate parameter.
            DRASATORDriver driver = base.OnCreateRS232Driver() as DRASATORDriver;
            driver.Settings.BaudRate = 19200;
            driver.Settings.Parity = Parity.Even;
            return driver;
        }

        public override ArrayList CreateParameters()
        {
            return new ArrayList { CreateCalioDeviceAddressParameter(), CreateCalioBaudRateParameter() };
        }

        public override string GetParameterGroupName()
        {
            return ProtocolName;
        }

        protected override ParameterGroup OnCreateTransportHandlerGroup()
        {
            // The group gets the same dependency as its parameters and is registered with the
            // transport-handler parameter, so it follows that parameter's value.
            Parameter transportHandlerEnumParameter = mParameterManager.GetParameter((int)CommDtmInternalIds.TransportHandler) as Parameter;
            ParameterGroup calioGroup = base.OnCreateTransportHandlerGroup();
            calioGroup.Dependency = CreateDependencyForCalioParameters();

            // Without a transport-handler parameter the group is returned unregistered.
            if (transportHandlerEnumParameter != null) 
            {
                transportHandlerEnumParameter.Dependency.DependentGroups.Add(calioGroup);
            }
            return calioGroup;
        }

        private Parameter CreateCalioDeviceAddressParameter()
        {
            Parameter deviceAddressParameter = new DRASATOR.DTMLib.Parameter.FactorValueParameter(Localization, CreateDependencyForCalioParameters())
            {
                DeviceDataType = ParameterDataType.UInt8,
                ID = Convert.ToString((int)CommDtmInternalIds.CalioDeviceAddress),
                Label = new Label(Localization, "", "") { Text = { { "de", "Geräteadresse" }, { "en", "Device Address" } } },
                SlotAddress = (uint)CommDtmInternalIds.CalioDeviceAddress,
                ReadOnly = false,
                CheckCanBeChanged = false,
                ReadRights = new DRASATOR.DTMLib.Parameter.DRASATORAccessRights(AccessRights.All),
                WriteRights = new DRASATOR.DTMLib.Parameter.DRASATORAccessRights(AccessRights.All)
            };

            Ixmetia.DTMKit.DeviceDescription.Enumeration pumpDeviceAddresses = new Ixmetia.DTMKit.DeviceDescription.Enumeration();
            // Inclusive bound: 241 entries, ordinals 0 through 240, each labelled with its own
            // number.
            for (int counter = 0; counter <= 240; counter++)
            {
                pumpDeviceAddresses.Add(counter, new Label(Localization, counter.ToString(), counter.ToString()));
            }

            deviceAddressParameter.Enum = pumpDeviceAddresses;
            deviceAddressParameter.SetDefaultValue(0, 17);
            return deviceAddressParameter;
        }

        private Parameter CreateCalioBaudRateParameter()
        {
            Parameter deviceAddressParameter = new DRASATOR.DTMLib.Parameter.FactorValueParameter(Localization, CreateDependencyForCalioParameters())
            {
                DeviceDataType = ParameterDataType.UInt8,
                ID = Convert.ToString((byte)CommDtmInternalIds.CalioBaudRate),
                Label = new Label(Localization, "", "") { Text = { { "de", "Baudrate" }, { "en", "Baud Rate" } } },
                SlotAddress = (uint)CommDtmInternalIds.CalioBaudRate,
                ReadOnly = false,
                CheckCanBeChanged = false,
                ReadRights = new DRASATOR.DTMLib.Parameter.DRASATORAccessRights(AccessRights.All),
                WriteRights = new DRASATOR.DTMLib.Parameter.DRASATORAccessRights(AccessRights.All)
            };

            Ixmetia.DTMKit.DeviceDescription.Enumeration modbusRtuBaudrates = new Ixmetia.DTMKit.DeviceDescription.Enumeration();
            // SetCalioBaudRate parses the display value as the rate, which fits these numeric
            // labels; ordinal 2, for instance, carries the text 9600.
            modbusRtuBaudrates.Add(0, new Label(Localization, "2400", "2400"));
            modbusRtuBaudrates.Add(1, new Label(Localization, "4800", "4800"));
            modbusRtuBaudrates.Add(2, new Label(Localization, "9600", "9600"));
            modbusRtuBaudrates.Add(3, new Label(Localization, "19200", "19200"));
            modbusRtuBaudrates.Add(4, new Label(Localization, "38400", "38400"));
            modbusRtuBaudrates.Add(5, new Label(Localization, "115200", "115200"));

            deviceAddressParameter.Enum = modbusRtuBaudrates;
            // 3 is the ordinal labelled 19200, the rate the RS232 driver starts with.
            deviceAddressParameter.SetDefaultValue(0, 3);
            return deviceAddressParameter;
        }

        /// <summary>
        /// Its Enum is read directly, so the transport-handler parameter must already be registered
        /// in mParameterManager before any Calio parameter or group is built.
        /// </summary>
        private Dependency CreateDependencyForCalioParameters()
        {
            Dependency dependency = new Dependency(true, true);

            Parameter transportHandlerEnumParameter = mParameterManager.GetParameter((int)CommDtmInternalIds.TransportHandler) as Parameter;
            dependency.DependencyOnParameter = transportHandlerEnumParameter;
            dependency.DependencyOperator = DependencyType.Equal;
            dependency.DependencyValue = GetCalioTransportHandlerIndex(transportHandlerEnumParameter.Enum);

            return dependency;
        }

        private int GetCalioTransportHandlerIndex(Ixmetia.IDTMKitRemote.Kernel.IEnumeration enumeration)
        {
            // Compares each label's text with ProtocolName; the first match wins, and -1 comes
            // back if no label matches.
            foreach (long enumerationOrdinal in enumeration.Ordinals)
            {
                if (enumeration[enumerationOrdinal].Text.Value == ProtocolName)
                {
                    return (int)enumerationOrdinal;
                }
            }
            return -1;
        }

        private void SetCalioBaudRate(Parameters parametersHandler)
        {
            // The display text of the stored selection, not its ordinal, is parsed as the rate; a
            // non-numeric text makes int.Parse throw.
            var parameter = parametersHandler.Manager.GetParameter(0, (uint)CommDtmInternalIds.CalioBaudRate);
            var parameterValue = parametersHandler.Manager.InstanceDataSet.Read(parameter);

            DRASATORDriver driver = Driver as DRASATORDriver;

            // With a driver that is not a DRASATORDriver, or no driver yet, the call has no
            // effect.
            if (driver != null)
            {
                var serialDriverSettings = driver.Settings;

                //nur wenn der Wert sich unterscheided sonst ist die MomoryMap gesperrt
                if (int.Parse(parameterValue.DisplayValue) != serialDriverSettings.BaudRate)
                {
                    serialDriverSettings.BaudRate = int.Parse(parameterValue.DisplayValue);
                }
            }
        }
    }
}
