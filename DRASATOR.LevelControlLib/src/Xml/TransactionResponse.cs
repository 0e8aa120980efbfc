/*
 * Transaction response that passes the shared namespace prefix and schema name to its base class.
 * After the base load, it keeps the CommunicationData byteArray text as Data, which DataAsString
 * returns.
 */
using Ixmetia.DTMKit.XML;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.BusinessModel.Fdt.XML;
using Manager = Ixmetia.DTMKit.XML.Manager;
using Ixmetia.ProtocolContract;
using Ixmetia.DTMKit;

namespace DRASATOR.LevelControlLib.Xml
{
	public class TransactionResponse : DRASATORTransactionResponse
    {
        string mData;

        public TransactionResponse(Manager manager)
            : base(manager, Communication.XMLNms, Communication.CommunicationSchema)
        {
        }

        public override string DataAsString
        {
            get
            {
                return Data;
            }
        }

        public string Data
        {
            get { return mData; }
            set { mData = value; }
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // If the byteArray attribute is missing, Data keeps its previous value.
            string cdata = this.Attr("/FDT/" + mNodename + "/fdt:CommunicationData", "byteArray");
            if (cdata != null)
            {
                this.mData = cdata;
            }
        }
    }
}
