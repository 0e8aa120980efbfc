/*
 * Adapts IEasyKitFunctions to the IDriver interface. Open reads the COM port from the Service bus
 * Comport parameter and connects, Close disconnects, and Read and Write pass straight through.
 * mIsOpen holds only the outcome of the last Open and is cleared by Close.
 */
using DRASATOR.DTMLib.Drivers;
using DRASATOR.EasyKit.ParameterMapper;
using Ixmetia.IDTMKitRemote.Kernel;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.EasyKit.Communication
{
    public class EasyKitDriver : IDriver
    {
        IEasyKitFunctions mFunctions;
        IParameters mParamHandler;
        KitLogger mLogger;
        bool mIsOpen;

        public EasyKitDriver(IEasyKitFunctions functions, IParameters paramHandler, KitLogger kitLogger)
        {
            mFunctions = functions;
            mParamHandler = paramHandler;
            mLogger = kitLogger;
        }

        /// <summary>
        /// This method does not check mIsOpen.
        /// </summary>
        public bool Read(string mapToVariable, ref string value)
        {
            return mFunctions.Read(mapToVariable, ref value);
        }

        public bool Write(string mapToVariable, string value)
        {
            return mFunctions.Write(mapToVariable, value);
        }

        #region IDriver Member

        bool IDriver.Open()
        {
            try
            {
                // An empty port string is passed on when the Comport parameter is missing. Any
                // exception is logged and leaves mIsOpen false.
                mIsOpen = mFunctions.Connect(GetComport());
            }
            catch (System.Exception e)
            {
                string errorMessage = "Error on easykit driver open! " + e.Message;
                KitLogger.GetErrorLogger().Error(errorMessage, e);
                mIsOpen = false;
            }

            return mIsOpen;
        }

        private string GetComport()
        {
            string comport = string.Empty;
            IParameter con = mParamHandler.GetParameter((int)ParameterBUS.Service, (int)ParameterID.Comport);
            if (con != null)
            {
                comport = con.ProjectValue;
            }

            return comport;
        }

        void IDriver.Close()
        {
            mIsOpen = false;
            // The result of Disconnect is ignored; mIsOpen is false either way.
            mFunctions.Disconnect();
        }

        bool IDriver.IsOpen
        {
            get { return this.mIsOpen; }
        }
        #endregion
    }
}
