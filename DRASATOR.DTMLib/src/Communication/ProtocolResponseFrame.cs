/*
 * Holds one response frame as public fields and derives from them the frame's expected character
 * length and a semicolon-separated reply text. The constructor sets Data and Error to empty
 * strings and the error code to NO_NACK, whatever isEmpty is. A default-constructed instance has
 * null strings instead, and both derived properties accept a null Data.
 */
using log4net;
using System;
using System.Text;

namespace DRASATOR.DTMLib.Communication
{
    /// <summary>
    /// Struct representing a MIM response frame.
    /// </summary>
    public struct ProtocolResponseFrame
    {
        public bool NoDeviceConnected;

        public bool HasBytesReceived;

        //AreAllBytesReceived == false, IsAcknowledge == false y NackCode == NACKError.NO_NACK
        public bool AreNotAllBytesReceived;



        public int Address;
        public int FunctionCode;
        public string Data;
        public byte[] UploadData;

        public byte[] CRC;

        public bool IsAcknowledge;
        public string Error;
        public NACKErrorCode NackErrorCode;

        public bool IsEmpty;

        public bool IsUnknownProgrammExceptionOccurred;

        public ProtocolResponseFrame(bool isEmpty)
        {
            this.IsEmpty = isEmpty;
            this.Address = 0;
            this.FunctionCode = 0;
            this.Data = "";
            this.UploadData = null;
            this.CRC = null;
            this.IsAcknowledge = false;
            this.Error = "";
            this.NackErrorCode = NACKErrorCode.NO_NACK;
            this.NoDeviceConnected = false;
            this.AreNotAllBytesReceived = false;
            this.HasBytesReceived = false;
            this.IsUnknownProgrammExceptionOccurred = false;
        }

        public int ResponseLength
        {
            get
            {
                // Counts the start character, the address, the data and its separator when Data is
                // present, the function code and its separator for non-acknowledge frames, and a
                // 4-character CRC. For Data "12" and FunctionCode 45 without acknowledge, the
                // total is 1+4+2+1+2+1+4 = 15. For empty Data with acknowledge, it is 1+3+4 = 8.
                int length = 1; //Start
                if (Data != null && Data.Length > 0)
                {
                    length += 4; //Address
                    length += Data.Length; //Data
                    length += 1; //Separator
                }
                else
                {
                    length += 3; //Address
                }

                if (!IsAcknowledge)
                {
                    // Adds the decimal digit count, so code 7 adds 1 and code 123 adds 3.
                    length += FunctionCode.ToString().Length; //Function Code
                    length += 1; //Separator
                }
                length += 4; //CRC

                return length;
            }
        }

        /// <summary>
        /// Reply for the Epro808000 SerialNumber Commands
        /// </summary>
        public string Reply
        {
            // Builds "FunctionCode;Data;CRC" and leaves out the function code for
            // acknowledgements. For code 45, Data "12" and CRC {0x0A, 0xFF}, the result is
            // "45;12;0aff" in lowercase hex. A non-empty Error returns an empty string.
            get
            {
                if (IsEmpty)
                {
                    return "";
                }

                StringBuilder strBuilder = new StringBuilder();
                if (Error == null || Error.Length == 0)
                {
                    if (!IsAcknowledge)
                    {
                        strBuilder.Append(FunctionCode.ToString());
                        strBuilder.Append(";");
                    }
                    if (Data != null)
                    {
                        strBuilder.Append(Data);
                        strBuilder.Append(";");
                    }
                    // Needs at least two bytes; with a shorter or null CRC the reply ends after
                    // the data separator.
                    if (CRC != null && CRC.Length >= 2)
                    {
                        string crc = Convert.ToString(CRC[0], 16).PadLeft(2, '0') + Convert.ToString(CRC[1], 16).PadLeft(2, '0');//Format as 4-digit hexadecimal value 0x0001 & 0xD9C4
                        strBuilder.Append(crc);
                    }

                    return strBuilder.ToString();
                }

                return "";
            }
        }

    }
}
