/*
 * Builds the disconnect request of the communication schema. Its XML property emits an FDT root
 * holding one DisconnectRequest element that carries the inherited communication reference.
 */
using DRASATOR.BusinessModel.Fdt.XML;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.HartLib.Xml.Communication
{
    public class DisconnectRequestXml : DRASATORDisconnectRequest
    {
        public DisconnectRequestXml(Manager manager)
            : base(manager, Communication.XMLNms, Communication.CommunicationSchema)
        {
        }

        public override string XML
        {
            get
            {
                // Clearing the inherited builder keeps text from an earlier read of this property
                // out of the result.
                StringBuilder.Length = 0;

                StringBuilder.AppendFormat(
                    "<FDT xmlns=\"x-schema:{0}.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">",
                    SchemaFile);
                StringBuilder.AppendFormat(
                    "    <DisconnectRequest communicationReference=\"{0}\" />",
                    CommunicationReference);
                StringBuilder.AppendFormat("</FDT>");

                return StringBuilder.ToString();
            }
        }
    }
}
