using DRASATOR.BusinessModel.Fdt.XML;
using Ixmetia.DTMKit.Engine.Channel;
using Ixmetia.DTMKit.XML;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Drivers
{
    /// <summary>
    /// Job manager for high-level transactions: decodes a command, runs it on the selected
    /// transport handler and always returns a response document.
    /// </summary>
    public abstract class HighLevelIOJobManager : IOJobManager
    {
        protected HighLevelIOJobManager(Ixmetia.DTMKit.Engine.Kernel _kernel)
            : base(_kernel)
        {
        }

        public HighLevelIOTransportHandler HighLevelIOTransportHandler
        {
            // Null when the selected transport handler is not a HighLevelIOTransportHandler;
            // OnWorkerThread would then fail with a NullReferenceException.
            get { return mIOTransportHandler as HighLevelIOTransportHandler; }
        }

        protected override string OnWorkerThread(FDTDeviceJob fdtJob)
        {
            // Document did arrive. This is HighLevelTransactionRequest XML

            var requestDocument = fdtJob.Document as HighLevelTransactionRequest;

            // A null result means the data could not be deserialized; the response is still built
            // and carries that null command.
            Command command = Serializer.Deserialize(requestDocument.SerializedData);


            if (command != null)
            {
                HighLevelIOTransportHandler.ExecuteHighLevelCommand(command);
                // Runs after execution, so derived handling sees every error the executer added to
                // the command.
                SpecialErrorHandling(command);
            }
            else
            {
                string message = string.Format("Unkonwn error on deserializing high level transaction request.\nSerialized data:\n{0}", requestDocument.SerializedData);
                mKernel.ErrorLogger.Error(message);
            }

            // If the driver did not support the requested high-level command, 
            // we cannot simply "return null", the answer must be send to the container.
            HighLevelTransactionResponse answerDocument = new HighLevelTransactionResponse(requestDocument.XMLManager);
            answerDocument.SerializedData = Serializer.Serialize(command);

            return answerDocument.XML;
        }

        /// <summary>
        /// Override to implement special error handling (e.g. in order to collect faulted devices).
        /// </summary>
        /// <param name="command"></param>
        protected virtual void SpecialErrorHandling(Command command)
        {
        }

        /// <summary>
        /// Response sent when the job fails with an exception; it carries only the message, no
        /// serialized command.
        /// </summary>
        protected override DocumentHandler OnCreateErrorTransactionResponseXml(string exceptionMessage, DeviceJob deviceJob)
        {
            HighLevelTransactionResponse answerDocument = new HighLevelTransactionResponse(mKernel.XMLManager);
            answerDocument.CommunicationError = exceptionMessage;
            return answerDocument;
        }
    }
}
