/*
 * Adapts the OPC communication manager to the driver interface. Open connects to the server ProgID
 * held in a project parameter and reports success as a flag instead of throwing. Close disconnects
 * and always clears the open flag. Read and Write pass straight through, so their errors come from
 * the manager.
 */
using DRASATOR.DTMLib.Drivers;
using Ixmetia.DTMKit.Trace;
using Ixmetia.IDTMKitRemote.Kernel;

namespace DRASATOR.OPC.Communication
{
    public class OpcDriver : IDriver
    {
        private IParameters mParameterManager;
        private IOpcFunctions mOpcCommunicationManager;

        private bool mIsOpen = false;

        public OpcDriver(IOpcFunctions opcFunctions, IParameters parameterManager)
        {
            mParameterManager = parameterManager;
            mOpcCommunicationManager = opcFunctions;
        }

        /// <summary>
        /// Reads the project value of parameter (0, 2); if that parameter is absent, the ProgID is
        /// an empty string.
        /// </summary>
        private string CurrentlySelectedOpcServer()
        {
            string selectedOpcServer = "";

            Ixmetia.IDTMKitRemote.Kernel.IParameter opcServerParameter = mParameterManager.GetParameter(0, 2);

            if (opcServerParameter != null)
            {
                selectedOpcServer = opcServerParameter.ProjectValue;
            }

            return selectedOpcServer;
        }

        /// <summary>
        /// Does not check IsOpen; the manager throws by itself when it is not connected.
        /// </summary>
        public string Read(string itemId)
        {
            return mOpcCommunicationManager.Read(itemId);
        }

        public bool Write(string itemId, string value)
        {
            return mOpcCommunicationManager.Write(itemId, value);
        }

        /// <summary>
        /// The finally block clears the flag even when Disconnect throws; the exception still
        /// reaches the caller.
        /// </summary>
        public void Close()
        {
            try
            {
                mOpcCommunicationManager.Disconnect();
            }
            finally
            {
                mIsOpen = false;
            }
        }

        /// <summary>
        /// Any exception from Connect is logged with its message and turned into a false result.
        /// </summary>
        public bool Open()
        {
            try
            {
                mOpcCommunicationManager.Connect(CurrentlySelectedOpcServer());
                mIsOpen = true;
            }
            catch (System.Exception e)
            {
                string text = e.Message;
                KitLogger.GetErrorLogger().Error(text, e);
                mIsOpen = false;
            }

            return mIsOpen;
        }

        public bool IsOpen
        {
            get { return mIsOpen; }
        }
    }
}
