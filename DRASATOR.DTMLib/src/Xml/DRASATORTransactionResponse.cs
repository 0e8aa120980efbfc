/*
 * Data exchange response document. Loading reads communicationError and an optional response
 * attribute, which Util.FromString turns into the response header bytes. Serialization writes the
 * reference; the error and response header follow only when ErrorInfo is non-empty. The payload
 * string is written last as byteArray.
 */
using Ixmetia.DTMKit.XML;

namespace DRASATOR.DTMLib.Xml
{
    public abstract class DRASATORTransactionResponse : DRASATORTransaction
    {
        public DRASATORTransactionResponse(Manager manager, string nms, string schemafile)
            : base(manager, "DataExchangeResponse", nms, schemafile)
        {
        }

        private byte[] mResponseHeader;
        public byte[] ResponseHeader { get { return mResponseHeader; } set { mResponseHeader = value; } }

        private string mErrorInfo;
        public string ErrorInfo { get { return mErrorInfo; } set { mErrorInfo = value; } }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Assigned without a null check, so loading a document that lacks the attribute
            // replaces any earlier error value.
            mErrorInfo = Attr("/FDT/" + mNodename, "communicationError");
            string r = Attr("/FDT/" + mNodename, "response");
            // Without a response attribute, the previously held header is kept.
            if (r != null)
            {
                mResponseHeader = Util.FromString(r);
            }
        }

        public override string XML
        {
            get
            {
                StringBuilder.Length = 0;

                StringBuilder.Append("<FDT xmlns:modbus=\"x-schema:FDTModbusCommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">");

                StringBuilder.Append("<DataExchangeResponse communicationReference=\"");
                StringBuilder.Append(CommunicationReference);
                StringBuilder.Append("\" ");
                // Error and header are written together, so with no error the header is left out
                // even if one is set. For example, reference "R1", no error and payload "D" yield
                // communicationReference="R1" followed by the CommunicationData element with
                // byteArray="D".
                if (ErrorInfo != null && ErrorInfo.Length > 0)
                {
                    StringBuilder.Append(" communicationError=\"");
                    StringBuilder.Append(ErrorInfo);
                    StringBuilder.Append("\" response=\"");
                    StringBuilder.Append(Util.ToString(ResponseHeader));
                    StringBuilder.Append("\" ");
                }

                StringBuilder.Append("><fdt:CommunicationData byteArray=\"");
                StringBuilder.Append(DataAsString);
                StringBuilder.Append("\"/></DataExchangeResponse></FDT>");

                return StringBuilder.ToString();
            }
        }
    }
}
