/*
 * Sends one Modbus-style request frame over a transaction driver and reads the reply in two
 * stages. First comes a header whose size depends on the function code. Then comes a body whose
 * length is taken from the header or is fixed, followed by two CRC bytes. The reply CRC is checked
 * against header plus body. Every outcome, success or failure, goes through IODone and IOResult,
 * which write a trace line to the logger and hand back the payload. Errors come back in the ref
 * error string, and the received header comes back in hdr.
 */
using System;
using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.CommDTM.PumpDrive.Communication.Reel
{
    public class DeviceIOHandlerReel
    {
        private readonly IDriver mDriver;
        private readonly KitLogger IOResultLogger;

        /// <summary>
        /// Yields null when the injected driver does not implement IDriverTransaction; every purge,
        /// send and receive in IO goes through it.
        /// </summary>
        private IDriverTransaction Driver
        {
            get { return mDriver as IDriverTransaction; }
        }

        public DeviceIOHandlerReel(IDriver driver, KitLogger ioResultLogger)
        {
            mDriver = driver;
            IOResultLogger = ioResultLogger;
        }
        /// <summary>
        /// Overload for normal requests: passes isPing as false and drops the received-bytes flag.
        /// </summary>
        public byte[] IO(int _address, FunctionCodes _fc, byte[] _data, bool noresponse, ref String error, ref byte[] hdr)
        {
            bool hasBytesReived;
            return IO(_address, _fc, _data, noresponse, false, ref error, ref hdr, out hasBytesReived);
        }
        /// <summary>
        /// Returns the payload without header and CRC, or null on failure or when the reply has no
        /// payload, as with write responses, so callers must read error to tell these apart.
        /// hasBytesReived becomes true once either receive stage gets at least one byte.
        /// </summary>
        public byte[] IO(int _address, FunctionCodes _fc, byte[] _data, bool noresponse, bool isPing, ref String error, ref byte[] hdr, out bool hasBytesReived)
        {
            hasBytesReived = false;
            error = null;

            // Two bytes for address and function code, then the data, then two trailing bytes that
            // remain free after the loop below.
            byte[] sendbyte = new byte[4 + _data.Length];

            int i = 0;

            // Only the low byte of the address and of the function code is sent; for example
            // address 0x105 goes out as 0x05.
            sendbyte[i++] = (byte)(_address & 0xff);
            sendbyte[i++] = (byte)((int)_fc & 0xff);

            ushort Slotkennung = 0;
            // Slotkennung is used only in the trace text; with fewer than two data bytes it stays
            // 0.
            if (_data.Length >= 2)
            {
                Slotkennung = IOFrame.Get(_data, 0);
            }

            string trc = "modbusaddress=" + _address.ToString() + " fc=" + _fc.ToString()
                + " slotaddress=" + Slotkennung.ToString()
                + "(" + Slotkennung.ToString("X") + ") data=";

            for (int p = 0; p < _data.Length; p++)
            {
                sendbyte[i++] = _data[p];
                trc = trc + _data[p].ToString("X2") + ":";
            }

            //purge the line
            this.Driver.Purge();

            // Called with i just past the data, so the checksum goes into the two spare bytes
            // reserved when the buffer was sized.
            IOFrame.CRC(sendbyte, ref i);

            int sb = 0;

            // A send exception becomes an error string and a null result instead of leaving IO.
            try
            {
                sb = this.Driver.Send(sendbyte);
            }
            catch (Exception ex)
            {
                error = "send failed: " + ex.Message;
                return IODone(_fc, null, error, trc);
            }

            // A short write counts as failure, and no reply is read.
            if (sb != sendbyte.Length)
            {
                error = "send failed, got=" + sb.ToString();
                return IODone(_fc, null, error, trc);
            }

            // Per-function expectations: rxhdrlen is the header size read first. modbusExLen and
            // modbusExCode describe the shorter exception reply, whose function code has 0x80
            // added as Modbus marks exceptions; they stay -1 where no such check applies. tox and
            // chartime are passed unchanged as the two timing arguments of Receive.
            int rxhdrlen = 0;
            bool hdrcheck = true;
            int tox = 1000;
            int chartime = 300;

            int modbusExLen = -1;
            int modbusExCode = -1;
            int modbusExBytes = -1;

            switch (_fc)
            {
                //6.1 Des READ Holding Registers Response (functioncod 3)
                case FunctionCodes.ReadHoldingRegisters:
                    rxhdrlen = 3;
                    modbusExLen = 5;
                    modbusExCode = 0x83;
                    modbusExBytes = 2;
                    break;
                //6.12 WRITE MULTIPLE REGISTERS Response (functioncod 10h)
                case FunctionCodes.WriteMultipleRegisters:
                    rxhdrlen = 6;
                    modbusExLen = 5;
                    modbusExCode = 0x90;
                    modbusExBytes = 2;
                    break;
                // 6.6 WRITE SINGLE COIL Response (functioncod 05)
                case FunctionCodes.WriteSingleCoil:
                    rxhdrlen = 6;
                    break;
                // 6.15 Slotkennung 0x4402   1.: Slave-ID-Address 2. Functioncode 3
                case FunctionCodes.NETWEIGHTREQUEST:
                    rxhdrlen = 2;
                    chartime = 10000;
                    break;
                // 6.16 Slotkennung 0x4502   1.: Slave-ID-Address 2. Functioncode 3
                case FunctionCodes.DEVIATIONTORARED:
                // 6.17 Slotkennung 0x4302   1.: Slave-ID-Address 2. Functioncode 3
                case FunctionCodes.CURRENTWEIGHTREQUEST:
                    chartime = 10000;
                    rxhdrlen = 2;
                    break;
                // 6.18 Slotkennung 0X4602   1.: Slave-ID-Address 2. Functioncode 3
                case FunctionCodes.EXPERTTESTFORLINEARITY:
                    // No function-code comparison for this header; its last two bytes carry the
                    // body length read below.
                    hdrcheck = false;
                    rxhdrlen = 7;
                    chartime = 1000;
                    break;
                // Unlisted codes fail here, after the request has already been sent.
                default:
                    error = "bad functioncode";
                    return IODone(_fc, null, error, trc);
            }

            // A ping uses the short timings for every function code, overriding the longer
            // chartime set above for the weight requests.
            if (isPing)
            {
                tox = 100;
                chartime = 200;
            }

            hdr = new byte[rxhdrlen];

            bool hdrok = true;

            if (rxhdrlen > 0)
            {
                int rxcount = this.Driver.Receive(hdr, tox, chartime);

                hasBytesReived = rxcount > 0;

                // With noresponse, a silent device counts as success: null is returned while error
                // stays null. If header bytes do arrive, processing continues normally.
                if (noresponse && rxcount == 0)
                {
                    return IODone(_fc, null, error, trc);
                }

                trc += " resHdr=";

                for (int p = 0; p < rxcount; p++)
                {
                    trc = trc + hdr[p].ToString("X2") + ":";
                }

                // Example for WriteMultipleRegisters: six header bytes are expected. If five
                // arrive and the second is 0x90, the third byte is reported as the Modbus
                // exception code; otherwise a bad header length is reported.
                if (rxcount != rxhdrlen)
                {
                    if (modbusExLen != -1 && rxcount == modbusExLen
                        && rxcount >= 2 && hdr[1] == modbusExCode)
                    {
                        error = "Modbus exception = " + hdr[2].ToString();
                    }
                    else
                    {
                        error = "received bad header length=" + rxcount.ToString();
                    }

                    return IODone(_fc, null, error, trc);
                }

                // Only headers longer than two bytes are checked. On a mismatch the error is kept
                // but reading goes on with rlen 0, so just the two trailing bytes are read before
                // null is returned.
                if (hdrcheck && rxhdrlen > 2 && hdr[1] != (int)_fc)
                {
                    error = "received Error code=" + hdr[1].ToString();
                    hdrok = false;
                }
            }

            int rlen = 0;

            if (hdrok)
            {
                switch (_fc)
                {
                    case FunctionCodes.ReadHoldingRegisters:
                        // Byte count from the header; for example header 01 03 04 gives rlen 4 and
                        // a six-byte read including the CRC.
                        rlen = hdr[2];
                        break;
                    case FunctionCodes.WriteMultipleRegisters:
                        rlen = 0;
                        break;
                    case FunctionCodes.WriteSingleCoil:
                        rlen = 0;
                        break;
                    case FunctionCodes.CURRENTWEIGHTREQUEST:
                        rlen = 3;
                        break;
                    case FunctionCodes.NETWEIGHTREQUEST:
                        rlen = 3;
                        break;
                    case FunctionCodes.DEVIATIONTORARED:
                        rlen = 3;
                        break;
                    case FunctionCodes.EXPERTTESTFORLINEARITY:
                        // Big-endian length from header bytes 5 and 6; for example 0x00 0x0A gives
                        // 10.
                        rlen = hdr[5] << 8 | hdr[6];
                        if (rlen == 0) rlen = 4; // Fehlender CRC
                        break;
                    default:
                        break;
                }
            }

            // rlen payload bytes plus two CRC bytes, read in a single Receive call.
            byte[] replybyte = new byte[rlen + 2];

            int rxcount2 = this.Driver.Receive(replybyte, tox, chartime);

            if (!hasBytesReived)
            {
                hasBytesReived = rxcount2 > 0;
            }

            trc += " resData=";

            for (int p = 0; p < rxcount2; p++)
            {
                trc = trc + replybyte[p].ToString("X2") + ":";
            }

            // Any shortfall fails here, including a silent device after a valid header, even with
            // noresponse set.
            if (rxcount2 != (rlen + 2)) //rlen + CRC bytes
            {
                error = "bad reponse length=" + rxcount2.ToString();
                return IODone(_fc, null, error, trc);
            }

            byte[] answer = null;

            // With rlen 0 the answer stays null even when the exchange succeeded.
            if (rlen > 0)
            {
                answer = new byte[rlen];

                for (int p = 0; p < rlen; p++)
                {
                    answer[p] = replybyte[p];
                }
            }

            // A CRC mismatch does not drop the payload: its message is appended to error and the
            // answer is still returned, so callers must check error.
            ValidateCRC(ref error, hdr, replybyte);
         
            return IODone(_fc, answer, error, trc);
        }

        /// <summary>
        /// Treats the last two bytes of dataReply as the received CRC and computes a Modbus CRC
        /// over hdr followed by the rest of dataReply. For example, a 3-byte header and a 6-byte
        /// reply give a 7-byte input. On mismatch it appends a message to error and returns false;
        /// dataReply must hold at least two bytes.
        /// </summary>
        public static bool ValidateCRC(ref string error, byte[] hdr, byte[] dataReply)
        {
            var returnValue = false;

            byte[] crcFromResponse = new byte[2] { dataReply[dataReply.Length - 2], dataReply[dataReply.Length-1] };

            byte[] responseHeaderAndData = new byte[hdr.Length + dataReply.Length - 2];
            System.Buffer.BlockCopy(hdr, 0, responseHeaderAndData, 0, hdr.Length);
            System.Buffer.BlockCopy(dataReply, 0, responseHeaderAndData, hdr.Length, dataReply.Length - 2);

            const CRCEnum crcType = CRCEnum.Modbus;
            byte[] crcResult = ModbusSubCommandBase.CalculateCRC(responseHeaderAndData, crcType);

            if (!ModbusSubCommandBase.IsEqual(crcFromResponse, crcResult))
            {
                var errorMessage = ModbusSubCommandBase.BuildCrcErrorMessage(crcFromResponse, crcResult);
                error += errorMessage;
            }
            else
            {
                returnValue = true;
            }

            return returnValue;
        }


        /// <summary>
        /// Single exit used by every return path of IO.
        /// </summary>
        private byte[] IODone(FunctionCodes fc, byte[] result, string error, String tracemsg)
        {
            return IOResult(result, error, tracemsg);
        }


        /// <summary>
        /// Logs the trace as info when error is null or empty, and as an error otherwise, then
        /// returns result as given. An exception while logging is caught and logged again with the
        /// exception, but only when a trace text exists.
        /// </summary>
        private byte[] IOResult(byte[] result, string error, String tracemsg)
        {
            try
            {
                if (error == null || error == "")
                {
                    IOResultLogger.Info(string.Format("[REEL Modbus Protocol] Message: {0}", tracemsg));
                }
                else
                {
                    IOResultLogger.Error(string.Format("[REEL Modbus Protocol] Error: {0}, Message: {1}", error, tracemsg));
                }
            }
            catch (Exception ex)
            {
                if (tracemsg != null)
                {
                    IOResultLogger.Error(string.Format("[REEL Modbus Protocol] Message: {0}", tracemsg), ex);
                }
            }

            return result;
        }
    }
}
