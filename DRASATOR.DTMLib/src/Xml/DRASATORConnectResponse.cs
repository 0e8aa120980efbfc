/*
 * Connect response document. Its reference is read from the ConnectResponse element, and
 * serialization writes that reference plus a communicationError attribute only when an error is
 * set.
 */
using Ixmetia.DTMKit.XML;

namespace DRASATOR.DTMLib.Xml
{
    public abstract class DRASATORConnectResponse : Communication
    {
        public DRASATORConnectResponse(Manager manager, string nms, string schemafile): base(manager, nms, schemafile)
        {
        }

        protected override string CommunicationReferencePath
        {
            get { return "ConnectResponse"; }
        }

        public override string XML
        {
            get {
                StringBuilder.Length = 0;

                StringBuilder.Append("<FDT xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"> ");

                StringBuilder.Append("<ConnectResponse communicationReference=\"");
                StringBuilder.Append(CommunicationReference);
                // Null and empty errors both omit the attribute. For example, reference "R1" with
                // error "E" yields communicationReference="R1" communicationError="E", closed by
                // the quote appended next.
                if (mCommunicationError != null && mCommunicationError.Length > 0)
                {
                    StringBuilder.Append("\" communicationError=\"");
                    StringBuilder.Append(mCommunicationError);
                }
                StringBuilder.Append("\"/></FDT>");

                return StringBuilder.ToString();
            }
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // After the base clears the cached reference, the error is replaced only when the
            // attribute exists.
            string v = Attr("/FDT/ConnectResponse", "communicationError");
            if (v != null)
                mCommunicationError = v;
        }
    }
}
