/*
 * Builds a data exchange request for one HART command. The command number comes from the command
 * description, and the communication reference is set at construction. When parameter values are
 * given, each value is turned into bytes using its matching parameter description. All the bytes
 * are then joined and written as one hex string in a CommunicationData element. Without values,
 * the request carries only the command number and reference.
 */
using System.Collections;
using DRASATOR.BusinessModel.Fdt.XML;
using DRASATOR.HartLib.DeviceDescription;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.HartLib.Xml.Communication
{
    /// <summary>
    /// General commands xml
    /// </summary>
    public class TransactionRequestXml : DRASATOR.BusinessModel.Fdt.XML.Communication
    {
        private readonly HartCommandDescription mHartCommandDescription;
        private readonly ArrayList mParameterValues;

        /// <summary>
        /// With this constructor the value list stays null, which IsDownloadRequest treats as a
        /// request with no data.
        /// </summary>
        public TransactionRequestXml(HartCommandDescription hartCommand, string communicationReference, Manager manager)
            : base(manager, Communication.XMLNms, Communication.CommunicationSchema)
        {
            mHartCommandDescription = hartCommand;
            CommunicationReference = communicationReference;
        }

        public TransactionRequestXml(HartCommandDescription hartCommand, ArrayList parameterValues, string communicationReference, Manager manager)
            : this(hartCommand, communicationReference, manager)
        {
            mParameterValues = parameterValues;
        }

        protected override string CommunicationReferencePath
        {
            get { return "DataExchangeRequest"; }
        }

        public override string XML
        {
            get
            {
                StringBuilder.Length = 0;
                StringBuilder.AppendFormat(
                    "<FDT xmlns=\"x-schema:{0}.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">",
                    SchemaFile);
                StringBuilder.AppendFormat(
                    "    <DataExchangeRequest commandNumber=\"{0}\" communicationReference=\"{1}\">",
                    mHartCommandDescription.CommandNumber,
                    CommunicationReference);

                // Data is added only when there are values to send. A null or empty list gives a
                // request element with no body.
                if (IsDownloadRequest())
                {
                    StringBuilder.AppendFormat(" <fdt:CommunicationData byteArray=\"{0}\"/>", ValuesAsByteArray());
                }
                
                StringBuilder.AppendFormat("</DataExchangeRequest>");
                StringBuilder.Append("</FDT>");

                return StringBuilder.ToString();
            }
        }

        private bool IsDownloadRequest()
        {
            return mParameterValues != null && mParameterValues.Count > 0;
        }

        private string ValuesAsByteArray()
        {
            var totalDataBytesArray = new ArrayList();

            foreach (Ixmetia.DTMKit.DeviceDescription.ParameterValue parameterValue in mParameterValues)
            {
                // The description is found by the variable the parameter maps to. Its string
                // length sets how many bytes a string value takes.
                HartParameterDescription hartParameterDescription = mHartCommandDescription.GetHartParameterDescriptionByMapToVariable(parameterValue.ParameterRef.MapToVariable);

                byte[] bytesValue = Ixmetia.DTMKit.DeviceDescription.ParameterDataTypeUtil.GetValueAsBytesForHartDtm(parameterValue.Value, parameterValue.ParameterRef.DeviceDataType, hartParameterDescription.StringLengthInBytes);

                totalDataBytesArray.AddRange(bytesValue);
            }

            // BitConverter gives text such as "0A-FF". Removing the dashes leaves "0AFF", two hex
            // digits per byte, the form TransactionResponseXml splits back into pairs.
            var rv = System.BitConverter.ToString((byte[])totalDataBytesArray.ToArray(typeof(byte)));
            rv = rv.Replace("-", "");

            return rv;
        }
    }
}
