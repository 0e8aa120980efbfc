/*
 * Base for data exchange documents named by a node such as DataExchangeRequest. Subclasses supply
 * the payload as text. Loading reads the node's slaveAddress and functionCode attributes from
 * /FDT/<node> into integer properties, and the node name also locates the communication reference.
 */
using Ixmetia.DTMKit.XML;

namespace DRASATOR.DTMLib.Xml
{
    public abstract class DRASATORTransaction : Communication
    {
        public abstract string DataAsString { get; }
        protected string mNodename;

        public DRASATORTransaction(Manager _manager, string _nodename, string nms, string schemafile) :base(_manager, nms, schemafile)
        {
            mNodename = _nodename;
        }

        protected override string CommunicationReferencePath
        {
            get { return mNodename; }
        }

        #region Implementation of XmlParser
        protected override void OnLoaded()
        {
            base.OnLoaded();
            string v = Attr("/FDT/" + mNodename, "slaveAddress");
            if (v != null)
            {
                // int.Parse accepts decimal text such as "16", which gives 16; text such as "0x10"
                // throws FormatException.
                SlaveAddress = int.Parse(v);
            }

            v = Attr("/FDT/" + mNodename, "functionCode");
            if (v != null)
            {
                FunctionCode = int.Parse(v);
            }

            v = Attr("/FDT/" + mNodename, "slaveAddress");
            if (v != null)
            {
                SlaveAddress = int.Parse(v);
            }
        }
        #endregion

        /// <summary>
        /// Stays 0 when no functionCode attribute has been loaded or set.
        /// </summary>
        private int mFunctionCode;
        public int FunctionCode { get { return mFunctionCode; } set { mFunctionCode = value; } }

        private int mSlaveAddress;
        public int SlaveAddress { get { return mSlaveAddress; } set { mSlaveAddress = value; } }
    }
}
