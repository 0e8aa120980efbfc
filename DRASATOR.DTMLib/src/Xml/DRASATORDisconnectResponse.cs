/*
 * Disconnect response document whose communication reference is read from the DisconnectResponse
 * element and written back as that element's only attribute.
 */
using Ixmetia.DTMKit.XML;

namespace DRASATOR.DTMLib.Xml
{
    public abstract class DRASATORDisconnectResponse : Communication
    {
        public DRASATORDisconnectResponse(Manager manager, string nms, string schemafile) : base(manager, nms, schemafile)
        {
        }

        protected override string CommunicationReferencePath
        {
            get { return "DisconnectResponse"; }
        }

        public override string XML
        {
            get {
                StringBuilder.Length = 0;
                StringBuilder.Append("<FDT xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"> ");
                StringBuilder.Append("<DisconnectResponse communicationReference=\"");
                // When no reference is found, the null value appends nothing, giving
                // communicationReference="".
                StringBuilder.Append(CommunicationReference);
                StringBuilder.Append("\"/></FDT>");

                return StringBuilder.ToString();
            }
        }
    }
}
