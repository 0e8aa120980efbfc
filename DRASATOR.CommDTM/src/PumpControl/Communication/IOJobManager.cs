/*
 * Manages device I/O jobs for the pump control DTM. It loads transport handlers by reflection from
 * the assemblies named in the serial driver settings. It opens the selected handler's driver,
 * optionally building the device table. It runs jobs by turning XML transaction requests into
 * protocol frames and the replies back into XML. Through IServiceProtocol it also sends raw
 * semicolon-separated frames: that path checks the device connection first, always uses address
 * 247, and reports failures as error codes instead of exceptions. Opening, job execution and the
 * remote path all use the handler held in mIOTransportHandler.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Ixmetia.DTMKit.Engine.Channel;
using Ixmetia.DTMKit.XML;
using DRASATOR.DTMLib.Communication;
using DRASATOR.BusinessModel.Fdt.XML.LevelControlLib;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.IDTMLib.Kernel;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.LevelControlLib.Engine;
using DriverConfigResource = DRASATOR.DTMLib.Config;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Firmware;

namespace DRASATOR.CommDTM.PumpControl.Communication
{
    public class IOJobManager : DRASATOR.DTMLib.Drivers.IOJobManager, IServiceProtocol
    {
        private KernelCommDtm mKernelCommDtm;

        public IOJobManager(KernelCommDtm _kernel) : base(_kernel)
        {
            this.mKernelCommDtm = _kernel;
        }

        protected override void CreateTransportHandlers()
        {
            // The kernel and the handler settings list come from the base class's kernel, cast to
            // KernelCommDtm.
            KernelCommDtm kernel = (KernelCommDtm)base.mKernel;
            System.Collections.ArrayList ioTransportHandlers = kernel.ConfigurationManager.SerialDriverDefaultSettings.IOTransportHandlers;
            CultureInfo currentCulture = kernel.Localization.CurrentCulture;
            this.mIOLogger.Info("Instantiating transport handlers!");
            foreach (DRASATOR.DTMLib.Configuration.IOTransportHandlerSettings handlerSettings in ioTransportHandlers)
            {
                try
                {
                    this.mIOLogger.Info(string.Format("Instantiating transport handler '{0}'!", handlerSettings.FullName));
                    // The type is created with six constructor arguments, in the order the handler
                    // constructors take them: job manager, logger, kernel, driver type, pipe name
                    // and unique name. A type name that is not found or does not derive from
                    // IOTransportHandler yields null and is skipped without a log entry.
                    DRASATOR.LevelControlLib.Communication.IOTransportHandler transportHandler = System.Reflection.Assembly.LoadFrom(handlerSettings.AssemblyPathAndFile).CreateInstance(handlerSettings.FullName, false, BindingFlags.CreateInstance, null, new object[]
                    {
                        this,
                        this.mIOLogger,
                        kernel,
                        handlerSettings.DriverType,
                        handlerSettings.NamedPipeName,
                        handlerSettings.UniqueName
                    }, currentCulture, null) as DRASATOR.LevelControlLib.Communication.IOTransportHandler;
                    if (transportHandler != null)
                    {
                        this.IOTransportHandlers.Add(transportHandler);
                        this.mIOLogger.Info(string.Format("Instantiation of transport handler '{0}' succeeded!", handlerSettings.FullName));
                    }
                }
                catch (FileNotFoundException fnfe)
                {
                    // A missing assembly is reported with localized text to both the log and the
                    // kernel, and the loop goes on with the next handler.
                    string errorMessage = string.Format(kernel.Localization.GetResString(DriverConfigResource.DefaultResource + "ERR_TEXT_TRANSPORTHANDLER_ASSEMBLY_NOT_FOUND", new object[]
                    {
                        handlerSettings.AssemblyPathAndFile,
                        handlerSettings.FullName
                    }), new object[0]);
                    this.mIOLogger.Error(errorMessage, fnfe);
                    kernel.OnError(errorMessage);
                }
                catch (Exception ex)
                {
                    // Any other failure, such as a handler constructor throwing inside the
                    // reflection call, is logged and reported, and the loop continues.
                    this.mIOLogger.Error("Transport handler instantiation error", ex);
                    kernel.OnError(ex.Message);
                }
            }
        }

        public DRASATOR.LevelControlLib.Communication.IOTransportHandler IOTransportHandler
        {
            get
            {
                // Returns null when the base class's handler is not of this type.
                return this.mIOTransportHandler as DRASATOR.LevelControlLib.Communication.IOTransportHandler;
            }
        }

        public override bool OnOpen(bool buildDeviceTable, bool pingTransportHandlers)
        {
            if (pingTransportHandlers)
            {
                // When handler selection is requested and fails, the driver is not opened at all.
                if (!this.SelectTransporthandler())
                {
                    return false;
                }
            }
            if (this.mIOTransportHandler.OpenDriver())
            {
                bool result;
                if (buildDeviceTable)
                {
                    base.BuildDeviceTable();
                    // Success needs both a built table and a connected device.
                    result = (this.IOTransportHandler.DeviceTable != null && this.IOTransportHandler.DeviceTable.DeviceConnected);
                }
                else
                {
                    result = true;
                }
                return result;
            }
            // The false after this call is reached only if the call returns.
            base.ThrowExceptionNoDeviceConnected();
            return false;
        }

        protected override DocumentHandler OnCreateErrorTransactionResponseXml(string exceptionMessage, DeviceJob deviceJob)
        {
            // For FDT jobs the error reply echoes the request's function code, communication
            // reference and slave address, with empty data. Other jobs get a response that carries
            // only the error text.
            FDTDeviceJob fdtJob = deviceJob as FDTDeviceJob;
            DocumentHandler result;
            if (fdtJob != null)
            {
                TransactionRequest transactionRequest = fdtJob.Document as TransactionRequest;
                TransactionResponse transactionResponse = new TransactionResponse(transactionRequest.XMLManager)
                {
                    FunctionCode = transactionRequest.FunctionCode,
                    CommunicationReference = transactionRequest.CommunicationReference,
                    SlaveAddress = transactionRequest.SlaveAddress,
                    Data = string.Empty,
                    ErrorInfo = exceptionMessage
                };
                result = transactionResponse;
            }
            else
            {
                result = new TransactionResponse(this.mKernel.XMLManager)
                {
                    ErrorInfo = exceptionMessage
                };
            }
            return result;
        }

        /// <summary>
        /// Jobs are dispatched by type: FDT jobs go to the overload below, firmware jobs go to the
        /// base class, and any other job returns an empty string.
        /// </summary>
        protected override string OnWorkerThread(DeviceJob job)
        {
            FDTDeviceJob fDTDeviceJob = job as FDTDeviceJob;
            string result;
            if (fDTDeviceJob != null)
            {
                result = this.OnWorkerThread(fDTDeviceJob);
            }
            else
            {
                FirmwareJob fwenuJob = job as FirmwareJob;
                if (fwenuJob != null)
                {
                    result = base.OnWorkerThread(fwenuJob);
                }
                else
                {
                    result = "";
                }
            }
            return result;
        }

        protected override string OnWorkerThread(FDTDeviceJob fdtJob)
        {
            TransactionRequest transactionRequest = fdtJob.Document as TransactionRequest;
            // The wait after the job comes from the request, in whole seconds.
            fdtJob.WaitAfter = new TimeSpan(0, 0, transactionRequest.WaitAfterSeconds);
            ProtocolRequestFrame requestFrame = this.CreateProtocolRequestFrame(transactionRequest);
            RequestSettings requestSettings = this.GetRequestSettings(transactionRequest);
            ProtocolResponseFrame responseFrame = this.IOTransportHandler.TransmitJobToDevice(requestFrame, requestSettings);
            return this.CreateTransactionResponseXml(transactionRequest, responseFrame);
        }

        private RequestSettings GetRequestSettings(TransactionRequest transactionRequest)
        {
            CRCEnum crcCalcMode = this.IOTransportHandler.GetCrcCalcMode();
            // The first argument is whether a response is expected, so FDT transactions always
            // wait for a reply.
            return new RequestSettings(true, crcCalcMode, transactionRequest.MapToVariable, transactionRequest.DataType);
        }

        private string CreateTransactionResponseXml(TransactionRequest transactionRequest, ProtocolResponseFrame protocolResponseFrame)
        {
            TransactionResponse transactionResponse = new TransactionResponse(transactionRequest.XMLManager);
            transactionResponse.FunctionCode = transactionRequest.FunctionCode;
            transactionResponse.CommunicationReference = transactionRequest.CommunicationReference;
            transactionResponse.SlaveAddress = transactionRequest.SlaveAddress;
            // The raw reply becomes the response data. ErrorInfo is set only when the frame
            // reports an error.
            transactionResponse.Data = protocolResponseFrame.Reply;
            if (protocolResponseFrame.Error != null)
            {
                transactionResponse.ErrorInfo = protocolResponseFrame.Error;
            }
            return transactionResponse.XML;
        }

        private ProtocolRequestFrame CreateProtocolRequestFrame(TransactionRequest xmldoc)
        {
            return new ProtocolRequestFrame(xmldoc.SlaveAddress, null, xmldoc.FunctionCode, xmldoc.Data);
        }

        /// <summary>
        /// This overload always expects a response.
        /// </summary>
        RemoteErrorCodes IServiceProtocol.IO(string frame, out string response, out int nackErrorCode)
        {
            return this.TransferJobToDeviceViaRemote(frame, true, out response, out nackErrorCode);
        }

        /// <summary>
        /// The frame has the form "x;functionCode;data...". The first field is not used, and the
        /// address is fixed at 247. For example, "1;35;4;7;" gives function code 35 and data
        /// "4;7;".
        /// </summary>
        private ProtocolRequestFrame GetRequestFrame(string frame)
        {
            return new ProtocolRequestFrame()
            {
                Address = 247,
                FunctionCode = this.GetFunctionCode(frame),
                Data = this.GetRequestData(frame)
            };
        }

        private string GetRequestData(string frame)
        {
            string requestData = "";
            if (frame != null && frame.Length > 0)
            {
                try
                {
                    // Separators at both ends are removed first, so a trailing ';' adds no empty
                    // field. Each kept field is then re-terminated with ';'.
                    frame = frame.Trim(';');
                    string[] frameParts = frame.Split(';');
                    // Frames with fewer than three fields carry no data and give "".
                    if (frameParts.Length > 2)
                    {
                        for (int i = 2; i < frameParts.Length; i++)
                        {
                            requestData += frameParts[i];
                            requestData += ";";
                        }
                    }
                    return requestData;
                }
                catch (Exception)
                {
                }
            }
            return "";
        }

        private int GetFunctionCode(string frame)
        {
            // Stays -1 when the frame is empty, has no second field or that field is not a number.
            int functionCode = -1;
            if (frame != null && frame.Length > 0)
            {
                try
                {
                    functionCode = Convert.ToInt32(frame.Split(';')[1]);
                }
                catch (Exception)
                {
                }
            }
            return functionCode;
        }

        RemoteErrorCodes IServiceProtocol.IO(string frame, out string response, out int nackErrorCode, bool responseExpected)
        {
            // Lets the caller send a frame without waiting for a reply.
            return this.TransferJobToDeviceViaRemote(frame, responseExpected, out response, out nackErrorCode);
        }

        /// <summary>
        /// Never throws: any failure maps to CommunicationFailed, and nackErrorCode stays -1 when no
        /// reply was read.
        /// </summary>
        private RemoteErrorCodes TransferJobToDeviceViaRemote(string frame, bool responseExpected, out string response, out int nackErrorCode)
        {
            RemoteErrorCodes result = RemoteErrorCodes.NoError;
            response = "";
            nackErrorCode = -1;
            try
            {
                // Without device information or a connected device, nothing is sent and the result
                // is CommunicationFailed.
                if (base.DeviceInformation == null || !base.DeviceInformation.IsDeviceConnected)
                {
                    result = RemoteErrorCodes.CommunicationFailed;
                }
                else
                {
                    // The CRC mode is read from the current handler on every call.
                    CRCEnum crcCalcMode = this.IOTransportHandler.GetCrcCalcMode();
                    ProtocolRequestFrame requestFrame = this.GetRequestFrame(frame);
                    RequestSettings requestSettings = new RequestSettings(responseExpected, crcCalcMode);
                    ProtocolResponseFrame responseFrame = this.IOTransportHandler.TransmitJobToDevice(requestFrame, requestSettings);
                    // The frame's Error text is not examined here, so a NACK reply still returns
                    // NoError. The caller tells a NACK apart by reading nackErrorCode and the
                    // response.
                    nackErrorCode = (int)responseFrame.NackErrorCode;
                    response = responseFrame.Reply;
                }
            }
            catch
            {
                result = RemoteErrorCodes.CommunicationFailed;
            }
            return result;
        }
    }
}
