/*
 * Parses and writes the data exchange response for one HART command. OnLoaded first resets every
 * field. It then reads the command number, device status, communication status, command response
 * and hex data string from the loaded document, plus a communication error when one is present.
 * XML writes those response fields back out in the same layout. ResponseData splits the stored hex
 * string into two-character byte strings for callers.
 */
using System;
using DRASATOR.BusinessModel.Fdt.XML;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.HartLib.Xml.Communication
{
    /// <summary>
    /// General commands xml
    /// </summary>
    public class TransactionResponseXml : DRASATOR.BusinessModel.Fdt.XML.Communication
    {
        private int mCommandNumber;
        private byte mDeviceStatus;
        private byte mCommunicationStatus;
        private byte mCommandResponse;

        public int CommandNumber
        {
            get { return mCommandNumber; }
        }

        /// <summary>
        /// Holds hex text with two digits per byte, as carried in the byteArray attribute. It stays
        /// empty until a response with data loads.
        /// </summary>
        private string mResponseData = "";

        public TransactionResponseXml(Manager xmlManager)
            : base(xmlManager, Communication.XMLNms, Communication.CommunicationSchema)
        {
        }

        public override string XML
        {
            get
            {
                StringBuilder.Length = 0;

                StringBuilder.AppendFormat("<FDT xmlns=\"x-schema:{0}.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">",
                    SchemaFile);
                StringBuilder.AppendFormat(
                    "    <DataExchangeResponse commandNumber=\"{0}\" communicationReference=\"{1}\" >",
                    mCommandNumber, CommunicationReference);
                StringBuilder.AppendFormat("        <Status deviceStatus=\"{0}\">", mDeviceStatus);
                StringBuilder.AppendFormat("            <CommunicationStatus value=\"{0}\"/>", mCommunicationStatus);
                StringBuilder.AppendFormat("            <CommandResponse value=\"{0}\"/>", mCommandResponse);
                StringBuilder.AppendFormat("        </Status>");
                // The data element is written inside DataExchangeResponse, where OnLoaded reads it.
                StringBuilder.AppendFormat("        <fdt:CommunicationData byteArray=\"{0}\"/>", mResponseData);
                StringBuilder.AppendFormat("    </DataExchangeResponse>");
                StringBuilder.AppendFormat("</FDT>");

                return StringBuilder.ToString();
            }
        }

        public string[] ResponseData
        {
            get
            {
                // For example, "0AFF" has length 4, giving an array of 2 with entries "0A" and
                // "FF". Empty data gives an empty array.
                var responseData = new string[mResponseData.Length/2];

                for (int i = 0; i < mResponseData.Length; i += 2)
                {
                    responseData[i/2] = mResponseData.Substring(i, 2);
                }
                return responseData;
            }
        }

        protected override string CommunicationReferencePath
        {
            get { return "DataExchangeResponse"; }
        }

        protected override void OnLoaded()
        {
            const string exchangeResponsePath = @"/x:FDT/x:DataExchangeResponse";
            string statusPath = exchangeResponsePath + "/x:Status";
            string commStatusPath = statusPath + "/x:CommunicationStatus";
            string cmdResPath = statusPath + "/x:CommandResponse";
            string bytearrayPath = exchangeResponsePath + "/fdt:CommunicationData";
            string communicationErrorPath = @"/x:FDT/fdt:CommunicationError";

            // Resetting first stops a reloaded response that lacks some element from keeping the
            // previous response's value.
            ResetClassVariables();

            string attr = Attr(exchangeResponsePath, "commandNumber");
            if (attr != null)
            {
                // Int32.Parse and Byte.Parse throw on non-numeric text. A status value above 255
                // also makes Byte.Parse throw.
                mCommandNumber = Int32.Parse(attr);
            }

            attr = Attr(statusPath, "deviceStatus");
            if (attr != null)
            {
                mDeviceStatus = Byte.Parse(attr);
            }

            attr = Attr(commStatusPath, "value");
            if (attr != null)
            {
                mCommunicationStatus = Byte.Parse(attr);
            }

            attr = Attr(cmdResPath, "value");
            if (attr != null)
            {
                mCommandResponse = Byte.Parse(attr);
            }

            attr = Attr(bytearrayPath, "byteArray");
            if (attr != null)
            {
                mResponseData = attr;
            }

            // The error element sits directly under the FDT root, outside DataExchangeResponse.
            attr = Attr(communicationErrorPath, "communicationError");
            if (attr != null)
            {
                mCommunicationError = attr;
            }
        }

        /// <summary>
        /// This also clears the inherited communication error, so an error from an earlier load
        /// does not carry over to the next one.
        /// </summary>
        private void ResetClassVariables()
        {
            mCommandNumber = 0;
            mDeviceStatus = 0;
            mCommunicationStatus = 0;
            mCommandResponse = 0;
            mResponseData = string.Empty;
            mCommunicationError = string.Empty;
        }
    }
}
