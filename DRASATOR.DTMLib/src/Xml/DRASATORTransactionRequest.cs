/*
 * Serializes a data exchange request. Slave address, function code and communication reference
 * become attributes of DataExchangeRequest. Subclass extras follow inside the start tag, and the
 * payload string goes into the byteArray attribute of fdt:CommunicationData.
 */
using Ixmetia.DTMKit.XML;

namespace DRASATOR.DTMLib.Xml
{
    public abstract class DRASATORTransactionRequest : DRASATORTransaction
    {
        public DRASATORTransactionRequest(Manager manager, string nms, string schemafile)
            : base(manager, "DataExchangeRequest", nms, schemafile)
        {
        }

        /// <summary>
        /// Raw attribute text inserted after communicationReference; the empty default leaves only
        /// a trailing space before '&gt;'.
        /// </summary>
        protected virtual string AdditionalDataExchangeRequestInformation { get { return ""; } }

        public override string XML
        {
            get
            {
                StringBuilder.Length = 0;

                StringBuilder.AppendFormat("<FDT xmlns:{0}=\"x-schema:{1}.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">", Nms, SchemaFile);
                // For example, slave address 3, function code 16 and reference "R1" give
                // slaveAddress="3" functionCode="16" communicationReference="R1".
                StringBuilder.AppendFormat("    <DataExchangeRequest slaveAddress=\"{0}\" functionCode=\"{1}\" communicationReference=\"{2}\" {3}>", new object[] { SlaveAddress.ToString(), FunctionCode.ToString(), CommunicationReference, AdditionalDataExchangeRequestInformation });
                StringBuilder.AppendFormat("        <fdt:CommunicationData byteArray=\"{0}\"/>", DataAsString);
                StringBuilder.Append("          </DataExchangeRequest>");
                StringBuilder.Append("      </FDT>");
                return StringBuilder.ToString();
            }
        }
    }
}
