/*
 * Disconnect request document whose communication reference is read from the DisconnectRequest
 * element and written back as that element's only attribute.
 */
using Ixmetia.DTMKit.XML;

namespace DRASATOR.DTMLib.Xml
{
    public abstract class DRASATORDisconnectRequest : Communication
    {
        public DRASATORDisconnectRequest(Manager manager, string nms, string schemafile) : base(manager, nms, schemafile)
        {
        }

        protected override string CommunicationReferencePath
        {
            get { return "DisconnectRequest"; }
        }

        public override string XML
        {
            get {
                StringBuilder.Length = 0;
                StringBuilder.Append("<FDT xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"> ");
                StringBuilder.Append("<DisconnectRequest communicationReference=\"");
                // When no reference is found, the null value appends nothing, giving
                // communicationReference="".
                StringBuilder.Append(CommunicationReference);
                StringBuilder.Append("\"/></FDT>");

                return StringBuilder.ToString();
            }
        }
    }
}
