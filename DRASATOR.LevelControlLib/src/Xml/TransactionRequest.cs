/*
 * Transaction request that carries a data string and three extra attributes: data type, target
 * variable and wait time. When loaded from XML, OnLoaded fills these from the CommunicationData
 * byteArray attribute and from the request node's attributes.
 * AdditionalDataExchangeRequestInformation gives the same three values back to the base class as
 * an attribute string. MapToVariable defaults to an empty string and WaitAfterSeconds to 0.
 */
using System;

using Ixmetia.DTMKit.XML;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Trace;
using DRASATOR.BusinessModel.Fdt.XML;
using Manager = Ixmetia.DTMKit.XML.Manager;
using Ixmetia.ProtocolContract;

namespace DRASATOR.LevelControlLib.Xml
{
	public class TransactionRequest : DRASATORTransactionRequest
    {
        string mData;
        string mMapToVariable = "";
        ParameterDataType mDataType;
        int mWaitAfterSeconds;

        public TransactionRequest(Manager manager)
            : base (manager, Communication.XMLNms, Communication.CommunicationSchema)
        {
        }

        /// <summary>
        /// Returns Data unchanged, which is the byteArray text once loaded, or null if it was never
        /// set.
        /// </summary>
        public override string DataAsString
        {
            get
            {
                return Data;
            }
        }

        public int WaitAfterSeconds
        {
            get { return mWaitAfterSeconds; }
            set { mWaitAfterSeconds = value; }
        }

        /// <summary>
        /// PumpControl specific
        /// </summary>
        public string MapToVariable
        {
            get { return mMapToVariable; }
            set { mMapToVariable = value; }
        }

        /// <summary>
        /// PumpControl specific
        /// </summary>
        public ParameterDataType DataType
        {
            get { return mDataType; }
            set { mDataType = value; }
        }

        public string Data
        {
            get { return mData; }
            set { mData = value; }
        }

        protected override string AdditionalDataExchangeRequestInformation
        {
            get
            {
                // For example, WaitAfterSeconds 5 and an empty MapToVariable give dataType="…"
                // mapToVariable="" waitAfterSeconds="5", with the enum name as the data type.
                string myAttributes = string.Format("dataType=\"{0}\" mapToVariable=\"{1}\" waitAfterSeconds=\"{2}\"",
                    this.DataType.ToString(), this.MapToVariable, this.WaitAfterSeconds.ToString());
                return myAttributes;
            }
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();

            // Base loading runs first. If the byteArray attribute is missing, Data keeps its
            // previous value.
            string cdata = this.Attr("/FDT/" + mNodename + "/fdt:CommunicationData", "byteArray");
            if (cdata != null)
            {
                this.mData = cdata;
            }

            string dataType = this.Attr("/FDT/" + mNodename, "dataType");
            this.DataType = ParameterDataTypeUtil.ParseDataType(dataType);

            string mapToVar = this.Attr("/FDT/" + mNodename, "mapToVariable");
            // A missing mapToVariable attribute becomes an empty string, never null.
            this.MapToVariable = mapToVar == null ? "" : mapToVar;

            this.WaitAfterSeconds = GetWaitAfterSeconds(mNodename);
        }

        /// <summary>
        /// Read attribute 'waitAfterSeconds' of transactionrequest from XML Request file.
        /// </summary>
        /// <param name="nodename">Name of Request node in xml file.</param>
        /// <returns>waitafterSeconds or 0 if parsing failed.</returns>
        private int GetWaitAfterSeconds(string nodename)
        {
            // Reads the attribute from the mNodename node. A missing attribute gives 0, "7" gives
            // 7, and text that can't be parsed, such as "abc", is logged and also gives 0.
            string waitAfterSeconds = this.Attr("/FDT/" + mNodename, "waitAfterSeconds");
            if (waitAfterSeconds != null)
            {
                try
                {
                    return Int32.Parse(waitAfterSeconds);
                }
                catch (Exception ex)
                {
                    KitLogger.GetErrorLogger().Error("Error on parsing 'waitAfterSeconds' of TransactionRequest", ex);
                }
            }
            return 0;
        }
    }
}
