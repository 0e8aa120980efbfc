/*
 * Carries a transaction response whose payload is a byte array. After the base class loads the
 * XML, OnLoaded reads the byteArray attribute of the CommunicationData element under the message
 * node and decodes it into Data through Util. DataAsString turns Data back into text through Util.
 */
using DRASATOR.BusinessModel.Fdt.XML;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.PumpDriveLib.Communication.XML
{
    public class TransactionResponse : DRASATORTransactionResponse
    {
        byte[] mData;

        #region Construction

        public TransactionResponse(Manager manager)
            : base(manager, global::DRASATOR.PumpDriveLib.Communication.XML.XML.XMLNms, global::DRASATOR.PumpDriveLib.Communication.XML.XML.CommunicationSchema) { }

        #endregion

        #region Properties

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

        public override string DataAsString
        {
            get
            {
                return Util.ToString(Data);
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
            // When Attr gives null, Data keeps its previous value, which is null unless a caller
            // set it.
            if (str != null)
            {
                mData = Util.FromString(str);
            }
        }
        #endregion
    }
}
