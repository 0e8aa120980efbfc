/*
 * Connect request document that carries only a tag. The tag is written as the tag attribute of
 * ConnectRequest and read back from /FDT/ConnectRequest when loaded.
 */
using Ixmetia.DTMKit.XML;

namespace DRASATOR.DTMLib.Xml
{
    public abstract class DRASATORConnectRequest : Communication
    {
        public DRASATORConnectRequest(Manager manager, string nms, string schemafile): base(manager, nms, schemafile)
        {
        }

        private string mTag;

        protected override void OnLoaded()
        {
            // A missing tag attribute leaves the previous tag in place.
            string v = Attr("/FDT/ConnectRequest", "tag");
            if (v != null)
                mTag = v;
        }
        public string Tag {
            get { return mTag; }
            set { mTag = value; }
        }

        protected override string CommunicationReferencePath
        {
            get { return ""; }
        }

        public override string XML
        {
            get {
                // A null tag appends nothing, producing tag="".
                StringBuilder.Length = 0;

                StringBuilder.Append("<FDT xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"> ");

                StringBuilder.Append("<ConnectRequest tag=\"");
                StringBuilder.Append(mTag);
                StringBuilder.Append("\"/></FDT>");

                return StringBuilder.ToString();
            }
        }
    }
}
