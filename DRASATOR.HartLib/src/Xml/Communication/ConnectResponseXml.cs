/*
 * Reads and writes the connect response of the communication schema. OnLoaded pulls the
 * communication error, tag, preamble count, primary-master flag and short address out of the
 * loaded document into private fields. The XML property writes the tag, preamble count, flag and
 * short address back out as an FDT document.
 */
using System;
using DRASATOR.BusinessModel.Fdt.XML;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.HartLib.Xml.Communication
{
    /// <summary>
    /// Connect response xml
    /// </summary>
    public class ConnectResponseXml : DRASATORConnectResponse
    {
        private bool mPrimaryMaster;
        private byte mPreambleCount;
        private byte mShortAddress;
        private string mTag = "";

        public ConnectResponseXml(Manager manager)
            : base(manager, Communication.XMLNms, Communication.CommunicationSchema)
        {
        }

        /// <summary>
        /// Each attribute is optional. A missing one leaves its field at its previous value, so a
        /// fresh object keeps an empty tag, zeros and false.
        /// </summary>
        protected override void OnLoaded()
        {
            string communicationErrorPath = @"/x:FDT/fdt:CommunicationError";
            mCommunicationError = Attr(communicationErrorPath, "communicationError");

            const string commandResponsePath = @"/x:FDT/x:ConnectResponse";
            string shortAddressPath = commandResponsePath + "/x:ShortAddress";

            string attr = Attr(commandResponsePath, "fdt:tag");
            if (attr != null) { mTag = attr; }

            attr = Attr(commandResponsePath, "preambleCount");
            if (attr != null)
            {
                // Byte.Parse throws on text that is not a number from 0 to 255.
                mPreambleCount = Byte.Parse(attr);
            }

            attr = Attr(commandResponsePath, "primaryMaster");
            if (attr != null)
            {
                // The flag is stored as an integer, so "1" becomes true and "0" false. Any nonzero
                // number also counts as true, while text such as "true" makes ToInt32 throw.
                mPrimaryMaster = Convert.ToBoolean(Convert.ToInt32(attr));
            }

            // The short address lives on a child element, not on ConnectResponse itself.
            attr = Attr(shortAddressPath, "shortAddress");
            if (attr != null)
            {
                mShortAddress = Byte.Parse(attr);
            }
        }

        public override string XML
        {
            get
            {
                // The inherited builder is reused, so clearing it first keeps output from an
                // earlier call out of this one.
                StringBuilder.Length = 0;

                StringBuilder.AppendFormat("<FDT xmlns=\"x-schema:{0}.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">", SchemaFile);
                // The boolean is written as 0 or 1, the form that OnLoaded
                // reads back.
                StringBuilder.AppendFormat("    <ConnectResponse fdt:tag=\"{0}\" preambleCount=\"{1}\" primaryMaster=\"{2}\" >", mTag, mPreambleCount, mPrimaryMaster ? 1 : 0);
                StringBuilder.AppendFormat("        <ShortAddress shortAddress=\"{0}\" />", mShortAddress);
                StringBuilder.AppendFormat("    </ConnectResponse>");
                StringBuilder.AppendFormat("</FDT>");

                return StringBuilder.ToString();
            }
        }
        
    }
}
