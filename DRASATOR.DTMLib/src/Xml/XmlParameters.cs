/*
 * Parameter document that adds a BusInformation section holding the slave address. When loaded, it
 * reads the slave address and the FDT tag back from x:-prefixed paths.
 */
using System.Text;
using Ixmetia.DTMKit.Helper;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.DTMLib.Xml
{
    public class XmlParameters : XMLParameters
    {
        /// <summary>
        /// Starts at -1 and is written as slaveAddress="-1" until it is set or loaded.
        /// </summary>
        private int mSlaveAddress = -1;
        private string mFdtTag = "";

        public XmlParameters(Manager manager) : base(manager)
        {
        }

        protected override string BusInformation
        {
            get                 {
                var sb = new StringBuilder();

                sb.Append("<BusInformation>");
                // For example, slave address 5 gives <BusInformation><SlaveAddress
                // slaveAddress="5"/></BusInformation>.
                sb.AppendFormat("<SlaveAddress slaveAddress=\"{0}\"/>", mSlaveAddress);
                sb.Append("</BusInformation>");

                return sb.ToString();
            }
        }

        public int SlaveAddress
        {
            get { return mSlaveAddress; }
            set { mSlaveAddress = value; }
        }

        /// <summary>
        /// Read-only; it changes only when a loaded document has a tag attribute, and is empty
        /// otherwise.
        /// </summary>
        public string FdtTag { get { return mFdtTag; } }

        protected override void OnLoaded()
        {
            string xpath = "/x:FDT/x:DtmDevice/x:BusInformation/x:SlaveAddress";

            string v = Attr(xpath, "slaveAddress");
            if (v != null)
            {
                // int.Parse throws on non-numeric attribute text; a missing attribute keeps the
                // current address.
                mSlaveAddress = int.Parse(v);
            }

            xpath = "/x:FDT/x:DtmDevice";

            v = Attr(xpath, "fdt:tag");
            if (v != null)
            {
                mFdtTag = v;
            }

        }
    }
}
