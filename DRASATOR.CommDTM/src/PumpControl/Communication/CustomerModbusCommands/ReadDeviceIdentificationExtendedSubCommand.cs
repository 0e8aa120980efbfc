/*
 * Sends a device identification read request through a customer Modbus sub command and then reads
 * the variable-length list of objects that follows the response header.
 * ReadDeviceIdentifictionInformation stores the protocol settings, builds the request frame and
 * passes OnReceiveDataBody to Execute as a callback. That callback reads its receive timeouts from
 * the stored settings, so the settings must be assigned before Execute runs. Each object arrives
 * as a two-byte header followed by as many value bytes as the header's second byte gives. Logging
 * and the protocol name are passed on to the wrapped sub command.
 */
using DRASATOR.CommDTM.Communication.Modbus;
using System.Collections.Generic;
using System.Linq;

namespace DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands
{
    using System;
    using System.Text;
    using DTMLib.Drivers;
    using DTMLib.Communication;
    using DTMLib.Communication.Modbus;
    using ModbusCommands;
    using LevelControlLib.Communication;

    public class ReadDeviceIdentificationExtendedSubCommand {
    /// <summary>
    /// ModbusProtocol sub command base to execute the main ModbusCommand
    /// </summary>
    private ModbusSubCommandBase mModbusSubCommandBase;
    private IDriverTransaction mDriver;

    /// <summary>
    /// Saves the protocol settings in this class - the parent should have all references in to this class
    /// </summary>
    private ProtocolSettings mProtocolSettings;

    public ReadDeviceIdentificationExtendedSubCommand(IDriverTransaction driver, StringBuilder logMessage)
    {
      this.mDriver = driver;
      this.mModbusSubCommandBase = new CustomerModbusSubCommand(driver, logMessage, 8, false, 0);
    }

    public CustomerModbusResponseFrame ReadDeviceIdentifictionInformation(RequestSettings requestSettings, ProtocolSettings protocolSettings, byte deviceIdentificationCode)
    {
      // Assigned before Execute because OnReceiveDataBody, called from inside Execute, takes its
      // timeouts from this field.
      this.mProtocolSettings = protocolSettings;
      CustomerModbusRequestFrame requestFrame = new CustomerModbusRequestFrame();
      requestFrame.DeviceAddress = 247;
      requestFrame.FunctionCode = (byte)ModbusFunctionCode.ReadDeviceIdentification;
      requestFrame.HeaderInfo = new byte[2]
      {
        14,
        3
      };
      requestFrame.RequestData = new byte[1]
      {
        deviceIdentificationCode
      };
      CustomerModbusResponseFrame responseFrame = (CustomerModbusResponseFrame) this.mModbusSubCommandBase.Execute(requestFrame, requestSettings, protocolSettings, true, new Func<byte[], byte[]>(this.OnReceiveDataBody));
      // The acknowledge flag is simply the inverse of the error flag set by the sub command.
      responseFrame.IsAcknowledge = !responseFrame.IsError;
      return responseFrame;
    }

    private byte[] OnReceiveDataBody(byte[] headerBytes)
    {
      List<byte> dataBodyBytes = new List<byte>();
      // The object count is the last byte of the received header; a count of zero skips the loop
      // and returns an empty body.
      byte count = headerBytes[headerBytes.Length - 1];
      if (count > 0)
      {
        for (int index = 1; index <= count; ++index)
        {
          byte[] byteArrayObjectHeader = new byte[2];
          int numberOfBytesReceive = this.mDriver.Receive(byteArrayObjectHeader, this.mProtocolSettings.RS232TimeoutBetweenRetries, this.mProtocolSettings.RS232MaxTimeoutOfAllRetries);
          // The whole two-byte buffer is appended before its length is checked, so a short read
          // leaves unfilled bytes that RemoveNotReceivedBytes trims off.
          dataBodyBytes.AddRange(byteArrayObjectHeader);
          if (numberOfBytesReceive == byteArrayObjectHeader.Count<byte>())
          {
            // The value length comes from the object header's second byte, e.g. a header whose
            // second byte is 5 reads 5 value bytes.
            byte[] objectValueBytes = new byte[byteArrayObjectHeader[1]];
            numberOfBytesReceive = this.mDriver.Receive(objectValueBytes, this.mProtocolSettings.RS232TimeoutBetweenRetries, this.mProtocolSettings.RS232MaxTimeoutOfAllRetries);
            dataBodyBytes.AddRange(objectValueBytes);
            if (numberOfBytesReceive != objectValueBytes.Length)
            {
              // Trims the unfilled tail so the exception carries only the bytes actually received.
              this.RemoveNotReceivedBytes(dataBodyBytes, numberOfBytesReceive, objectValueBytes.Length);
              throw new NotAllBytesReceivedException("objectValueBytes", numberOfBytesReceive, objectValueBytes.Length, dataBodyBytes.ToArray(), null);
            }
          }
          else
          {
            this.RemoveNotReceivedBytes(dataBodyBytes, numberOfBytesReceive, byteArrayObjectHeader.Count<byte>());
            throw new NotAllBytesReceivedException("objectHeader", numberOfBytesReceive, byteArrayObjectHeader.Count<byte>(), dataBodyBytes.ToArray(), null);
          }
        }
      }
      return dataBodyBytes.ToArray();
    }

    private void RemoveNotReceivedBytes(List<byte> dataBodyBytes, int numberOfBytesReceived, int numberOfBytesReceiveArray)
    {
      // Example: 5 bytes expected, 3 received, so the last 2 entries (the unfilled part of the
      // buffer just appended) are removed.
      int index = numberOfBytesReceiveArray - numberOfBytesReceived;
      dataBodyBytes.RemoveRange(dataBodyBytes.Count - index, index);
    }

    public void AssignLoggingDelegate(LogMethodDelegate logMethodDelegate)
    {
      this.mModbusSubCommandBase.AssignLoggingDelegate(logMethodDelegate);
    }

    public void SetProtocolName(string protocolName)
    {
      this.mModbusSubCommandBase.SetProtocolName(protocolName);
    }
  }
}
