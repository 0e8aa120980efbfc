/*
 * Reads the extended device-identification objects from a device by repeating one sub-command
 * request. It starts at object id 0 and continues from the next object id each response reports,
 * until the device says no more objects follow or 15 requests have been sent. Each response body
 * is parsed into id/value pairs and stored in an ExtendedDeviceIdentificationReponse. That object
 * is returned even when a request fails, so objects read before the failure stay available.
 */
using System;
using System.Text;
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;

namespace DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands
{
    public class ReadDeviceIdentificationExtendedCommand
    {
        enum MoreFollows
        {
            NoMoreObjects = 0x00,
            MoreObjects = 0xFF
        }

        /// <summary>
        /// Upper bound on requests per read, so a device that keeps answering MoreObjects can't
        /// hold the loop forever.
        /// </summary>
        private const int MAX_NUMBER_OF_REQUESTS = 15;

        private ReadDeviceIdentificationExtendedSubCommand mReadDeviceIdentificationExtentedCommand;

        public ReadDeviceIdentificationExtendedCommand(IDriverTransaction driver, StringBuilder logMessage)
        {
            mReadDeviceIdentificationExtentedCommand = new ReadDeviceIdentificationExtendedSubCommand(driver, logMessage);
        }

        public ExtendedDeviceIdentificationReponse ReadExtendedDeviceIdentification(ProtocolSettings protocolSettings)
        {
            ExtendedDeviceIdentificationReponse answer = new ExtendedDeviceIdentificationReponse();

            RequestSettings requestSettings = new RequestSettings(true, CRCEnum.Modbus);
            byte objectId = 0x00;
            int readRequestCounter = 1;
            byte moreFollows = (byte)MoreFollows.MoreObjects;

            while ((moreFollows == (byte)MoreFollows.MoreObjects) && (readRequestCounter <= MAX_NUMBER_OF_REQUESTS))
            {
                try
                {
                    CustomerModbusResponseFrame response = mReadDeviceIdentificationExtentedCommand.ReadDeviceIdentifictionInformation(requestSettings, protocolSettings, objectId);

                    if (response.IsError)
                    {
                        // Succeeded reflects only the last request: an error here clears it even
                        // if earlier responses already added objects.
                        answer.Succeeded = false;
                        break;
                    }

                    answer.Succeeded = true;


                    // Header byte 5 is the object count, byte 3 the more-follows flag and byte 4
                    // the next object id. The body is read as repeated [id][length][value bytes].
                    int numberOfObjects = response.DataHeader[5];
                    int responseDataBodyIndex = 0;
                    for (byte objectCounter = 1; objectCounter <= numberOfObjects; objectCounter++)
                    {
                        byte objectName = response.ResponseDataBody[responseDataBodyIndex];
                        responseDataBodyIndex++;

                        byte objectSizeInBytes = response.ResponseDataBody[responseDataBodyIndex];
                        responseDataBodyIndex++;
                        byte[] objectValueInBytes = new byte[objectSizeInBytes];

                        // Example: a body starting 0x01 0x03 'A' 'B' 'C' stores object 1 as "ABC"
                        // and moves the index to 5, the start of the next object.
                        Array.Copy(response.ResponseDataBody, responseDataBodyIndex, objectValueInBytes, 0, objectValueInBytes.Length);
                        responseDataBodyIndex += objectValueInBytes.Length;

                        string objectValueInString = Encoding.UTF8.GetString(objectValueInBytes);
                        // Values are decoded as UTF-8, and any NUL padding bytes are removed.
                        objectValueInString = objectValueInString.Replace("\0", "");

                        answer.AddDeviceIdentificationInfo(objectName, objectValueInString);
                        answer.ObjectsFound = true;
                    }

                    // Any flag other than 0xFF ends the loop after this response.
                    moreFollows = response.DataHeader[3];
                    objectId = response.DataHeader[4];

                    readRequestCounter++;
                }
                catch (NotAllBytesReceivedException)
                {
                    // A short response ends the read and marks it failed without passing the
                    // exception on to the caller.
                    answer.Succeeded = false;
                    break;
                }
            }

            return answer;
        }

        public void AssignLoggingDelegate(LogMethodDelegate logMethodDelegate)
        {
            mReadDeviceIdentificationExtentedCommand.AssignLoggingDelegate(logMethodDelegate);
        }

        public void SetProtocolname(string protocolName)
        {
            mReadDeviceIdentificationExtentedCommand.SetProtocolName(protocolName);
        }
    }
}
