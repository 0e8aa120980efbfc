/*
 * Reads five live values (pump frequency, used setpoint and three WSD channel pulse counts) by
 * building an UploadParameter command and running it through a private upload executer that shares
 * this executer's LowLevelIOWrapper. Errors from that nested run are copied onto the ReadLiveData
 * command. Each non-empty uploaded value is then matched to its register by InternalId and stored
 * as an int. Exceptions and a wrong command type are both logged and recorded as an Error.
 * DeviceConfigLoader must be set on this executer, because both building the parameters and
 * matching the results read it.
 */
using System;
using System.Collections.Generic;

using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Loader;

using Ixmetia.DTMKit.Engine;
using Ixmetia.IDTMKit;
using Ixmetia.ProtocolContract;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Configuration;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer
{
    public class ReadLiveDataExecuterDrasatorModbus : HighLevelCommandExecuterDrasatorModbus
    {
        private UploadExecuterDrasatorModbus mUploadExecuter;

        public ReadLiveDataExecuterDrasatorModbus(
            LowLevelIOWrapper lowLevelIOWrapper,
            SerialDriverSettings ioAndSerialDriverSettings,
            DRASATOR.DTMLib.Engine.Kernel kernel) : base(lowLevelIOWrapper, kernel)
        {
            // Built with the same wrapper and kernel, so the live-data reads go through the same
            // low-level I/O as this executer.
            mUploadExecuter = new UploadExecuterDrasatorModbus(mLowLevelIOWrapper, ioAndSerialDriverSettings, mKernel);
        }

        /// <summary>
        /// Executes the ReadLiveData command
        /// </summary>
        /// <param name="highLevelCommand"></param>
        /// <param name="protocolSettings"></param>
        protected override void ExecuteCore(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            var readLiveDataCommand = highLevelCommand as ReadLiveData;
            if (readLiveDataCommand != null)
            {
                try
                {
                    var uploadCommand = CreateReadLiveDataUploadCommand(readLiveDataCommand, protocolSettings);
                    // The nested run records its errors on uploadCommand, not on
                    // readLiveDataCommand, which is why they are copied over next.
                    mUploadExecuter.Execute(uploadCommand, protocolSettings);
                    if (uploadCommand.Errors.Count > 0)
                    {
                        readLiveDataCommand.Errors.AddRange(uploadCommand.Errors);
                    }
                    // Reads back the same Parameter objects the upload filled in, in place.
                    foreach (var uploadParameter in uploadCommand.UploadParameters)
                    {
                        // Empty values are skipped, so a register whose read failed leaves the
                        // previous live value on the command untouched.
                        if (!string.IsNullOrEmpty(uploadParameter.Value))
                        {
                            // The checks are separate ifs, not else-if, so a parameter whose id
                            // matches more than one register's looked-up id sets every matching
                            // property.
                            if (uploadParameter.InternalId == DeviceConfigLoader.GetParameterAdressInformation(
                                StandardRegisters.FrequencyPump,
                                ParameterDataType.String, 1).InternalId)
                            {
                                // Convert.ToInt32 throws for non-integer text such as "12.5". The
                                // catch below turns that into an Error, and properties assigned
                                // before the failure keep their new values.
                                readLiveDataCommand.FrequencyPump = Convert.ToInt32(uploadParameter.Value);
                            }

                            if (uploadParameter.InternalId == DeviceConfigLoader.GetParameterAdressInformation(
                                StandardRegisters.UsedSetpoint,
                                ParameterDataType.String, 1).InternalId)
                            {
                                readLiveDataCommand.Setpoint = Convert.ToInt32(uploadParameter.Value);
                            }

                            if (uploadParameter.InternalId == DeviceConfigLoader.GetParameterAdressInformation(
                                StandardRegisters.WsdChannel0Pulses,
                                ParameterDataType.String, 1).InternalId)
                            {
                                readLiveDataCommand.WsdChannel0Pulses = Convert.ToInt32(uploadParameter.Value);
                            }

                            if (uploadParameter.InternalId == DeviceConfigLoader.GetParameterAdressInformation(
                                StandardRegisters.WsdChannel1Pulses,
                                ParameterDataType.String, 1).InternalId)
                            {
                                readLiveDataCommand.WsdChannel1Pulses = Convert.ToInt32(uploadParameter.Value);
                            }

                            if (uploadParameter.InternalId == DeviceConfigLoader.GetParameterAdressInformation(
                                StandardRegisters.WsdChannel2Pulses,
                                ParameterDataType.String, 1).InternalId)
                            {
                                readLiveDataCommand.WsdChannel2Pulses = Convert.ToInt32(uploadParameter.Value);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Unlike the acknowledge executer, the Error here carries the full logged
                    // text, including the prefix.
                    var messageText = string.Format("Error on execute ReadLiveData command. {0}", ex.Message);
                    mKernel.ErrorLogger.Error(messageText);
                    var error = new Error
                    {
                        ErrorMessage = messageText,
                    };
                    highLevelCommand.Errors.Add(error);
                }
            }
            else
            {
                // A wrong command type is recorded both in the log and as an Error naming the
                // actual and expected types.
                var messageText = string.Format("Error on casting the highlevel Command as ReadLiveData command. Actual type of command is {0}, expected type is {1}.", highLevelCommand.GetType().FullName, typeof(ReadLiveData).FullName);
                mKernel.ErrorLogger.Error(messageText);
                var error = new Error
                {
                    ErrorMessage = messageText,
                };
                highLevelCommand.Errors.Add(error);
            }
        }

        /// <summary>
        /// Create upload command with the list of registers to be uploaded
        /// </summary>
        /// <param name="readLiveDataCommand"></param>
        /// <returns></returns>
        private UploadParameter CreateReadLiveDataUploadCommand(ReadLiveData readLiveDataCommand, ProtocolSettings protocolSettings)
        {
            var uploadCommand = new UploadParameter();
            uploadCommand.DeviceAddress = readLiveDataCommand.DeviceAddress;
            // This name appears in error texts built by the base class, for example as "Command
            // 'ReadLiveData'".
            uploadCommand.Name = "ReadLiveData";
            // Frequency is requested as Float64 and the others as Float; these types only apply
            // when the loader has no address for the register.
            uploadCommand.UploadParameters.Add(CreateParameter(readLiveDataCommand.DeviceAddress, StandardRegisters.FrequencyPump, null, ParameterDataType.Float64));
            uploadCommand.UploadParameters.Add(CreateParameter(readLiveDataCommand.DeviceAddress, StandardRegisters.UsedSetpoint, null, ParameterDataType.Float));
            uploadCommand.UploadParameters.Add(CreateParameter(readLiveDataCommand.DeviceAddress, StandardRegisters.WsdChannel0Pulses, null, ParameterDataType.Float));
            uploadCommand.UploadParameters.Add(CreateParameter(readLiveDataCommand.DeviceAddress, StandardRegisters.WsdChannel1Pulses, null, ParameterDataType.Float));
            uploadCommand.UploadParameters.Add(CreateParameter(readLiveDataCommand.DeviceAddress, StandardRegisters.WsdChannel2Pulses, null, ParameterDataType.Float));
            // The caller's progress flags are copied so the nested upload reports progress as the
            // ReadLiveData command requested.
            uploadCommand.ShowProgressWindow = readLiveDataCommand.ShowProgressWindow;
            uploadCommand.ShowProgress = readLiveDataCommand.ShowProgress;
            return uploadCommand;
        }
    }
}
