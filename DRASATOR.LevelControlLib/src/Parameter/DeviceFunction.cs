/*
 * Wraps a function code with an XML request string and a TransactionResponse built over the given
 * XML manager. Callers set XMLRequest, which ToXML hands back; the response XML arrives through
 * FromXML. OnExecuted then drops cached response values and copies the response's ErrorInfo into
 * the inherited error fields before the base callback runs, and ResponseValues splits the response
 * data on semicolons.
 */
using System;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.XML;
using Ixmetia.DTMKit.Trace;
using DRASATOR.BusinessModel.Fdt.XML.LevelControlLib;

namespace DRASATOR.LevelControlLib.Parameter
{
    /// <summary>
    /// Base class for all device functions
    /// </summary>
    public class DeviceFunction : Ixmetia.DTMKit.DeviceDescription.DeviceFunction
    {
        public DeviceFunction(FunctionCodes fc, Ixmetia.DTMKit.XML.Manager manager)
            : base((int)fc)
        {
            mFc = fc;
            mXMLResponse = new TransactionResponse(manager);
        }

        #region " Members "

        private FunctionCodes mFc;
        private TransactionResponse mXMLResponse;
        private string mXMLRequest;
        /// <summary>
        /// Only ever set to null in this class, so ResponseValues always recomputes its result from
        /// the current response data.
        /// </summary>
        private string[] mResponseValues;

        #endregion

    #region " Properties "
        /// <summary>
        /// Function code
        /// </summary>
        public FunctionCodes FC
        {
            get
            {
                return mFc;
            }
        }

        public override void FromXML(string xml)
        {
            mXMLResponse.Load(xml);
        }

        public TransactionResponse XMLResponse
        {
            get
            {
                return mXMLResponse;
            }
        }

        /// <summary>
        /// XML request
        /// </summary>
        public string XMLRequest
        {
            get
            {
                return mXMLRequest;
            }

            set
            {
                mXMLRequest = value;
            }
        }

        /// <summary>
        /// XML request
        /// </summary>
        public override string ToXML
        {
            get
            {
                return mXMLRequest;
            }
        }

        #endregion

        private string mFrame = "";
        public virtual string Frame
        {
            get
            {
                return mFrame;
            }
            set
            {
                mFrame = value;
            }
        }


        public string[] ResponseValues
        {
            get
            {
                if (mResponseValues == null)
                {
                    // Null or empty data gives an empty array, where splitting an empty string
                    // would instead give one empty element.
                    if (mXMLResponse.DataAsString == null || mXMLResponse.DataAsString.Length == 0)
                    {
                        return new string[] { };
                    }

                    // For data "12;ab;" this yields three entries: "12", "ab" and an empty
                    // trailing string.
                    return mXMLResponse.DataAsString.Split(';');
                }
                else
                {
                    return mResponseValues;
                }
            }
        }

        /// <summary>
        /// Executes callback function after the command was executed
        /// </summary>
        public override void OnExecuted()
        {
            // Reset first so a later ResponseValues read reflects the response just loaded.
            mResponseValues = null;

            // An empty ErrorInfo, like a null one, clears the earlier error state.
            if (mXMLResponse.ErrorInfo != null)
            {
                if (mXMLResponse.ErrorInfo != "")
                {
                    mError = true;
                    mErrorInfo = mXMLResponse.ErrorInfo;
                }
                else
                {
                    mError = false;
                    mErrorInfo = "";
                }
            }
            else
            {
                mError = false;
                mErrorInfo = "";
            }

            // The base callback runs last, after the error flag and text already describe this
            // response.
            base.OnExecuted();
        }
    }

}
