/*
 * Reads and writes the disconnect response of the communication schema. The XML property emits an
 * FDT root with one DisconnectResponse element carrying the communication reference.
 * CommunicationReferencePath tells the base class which element holds that reference.
 */
using DRASATOR.BusinessModel.Fdt.XML;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.HartLib.Xml.Communication
{
    /// <summary>
    /// Disconnect response xml
    /// </summary>
    public class DisconnectResponseXml : DRASATORDisconnectResponse
    {
        public DisconnectResponseXml(Manager manager)
            : base(manager, Communication.XMLNms, Communication.CommunicationSchema)
        {
        }

        /// <summary>
        /// This must name the same element that XML writes, so that a written response reads back
        /// with its reference.
        /// </summary>
        protected override string CommunicationReferencePath
        {
            get { return "DisconnectResponse"; }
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
                    "    <DisconnectResponse communicationReference=\"{0}\" />",
                    CommunicationReference);
                StringBuilder.AppendFormat("</FDT>");

                return StringBuilder.ToString();
            }
        }
    }
}
