/*
 * Carries a transaction request whose payload is a byte array. After the base class loads the XML,
 * OnLoaded reads the byteArray attribute of the CommunicationData element under the message node
 * and decodes it into Data through Util. DataAsString turns Data back into text through Util.
 */
using DRASATOR.BusinessModel.Fdt.XML;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.PumpDriveLib.Communication.XML
{
    public class TransactionRequest : DRASATORTransactionRequest
    {
        byte[] mData;

        #region Construction
        public TransactionRequest(Manager manager)
            : base(manager, global::DRASATOR.PumpDriveLib.Communication.XML.XML.XMLNms, global::DRASATOR.PumpDriveLib.Communication.XML.XML.CommunicationSchema) { }
        #endregion

        #region Properties
        public override string DataAsString
        {
            get
            {
                return Util.ToString(Data);
            }
        }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public byte[] Data
        {
            get
            {
                return mData;
            }
            set
            {
                mData = value;
            }
        }
        #endregion

        #region Protected methodes
        protected override void OnLoaded()
        {
            // The base load must run first, because Attr reads from the document that it has just
            // loaded.
            base.OnLoaded();
            string str = Attr("/FDT/" + mNodename + "/fdt:CommunicationData", "byteArray");
            // When Attr gives null, Data keeps whatever it held before, which is null unless a
            // caller set it through the property.
            if (str != null)
            {
                mData = Util.FromString(str);
            }
        }
        #endregion
    }
}
