/*
 * Starts the automatic device scan by sending a start-scan request message and returns at once,
 * without waiting for any result. On construction it looks for a UI kernel launch parameter whose
 * value is "PactStartup", keeps it, and removes that entry from the kernel's parameter collection
 * by its key.
 */
using DRASATOR.ExtensionPlugIn.ComInterfaces;
using Microsoft.Win32;
using PWID;
using PWID.Classes;
using PWID.Constants;
using PWID.Delegates;
using PWID.Enumerations;
using PWID.Interfaces;
using PWUtil5;
using System.IO.Ports;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;
using static DRASATOR.ExtensionPlugIn.AutomaticScan.AutomaticScanConfiguration;
using static DRASATOR.ExtensionPlugIn.AutomaticScan.ConnectionMail;

namespace DRASATOR.ExtensionPlugIn.AutomaticScan
{
    public class AutomaticScanService : IAutomaticScanService
    {
        internal IQuaneVelKernel mKernel;
        internal IQuaneVelUIKernel mUIKernel;
        internal IQuaneVelWindow mWin;
        internal IQuaneVelEvents_Handler2 mEvents2;
       internal uint mWinHandle;
        private readonly LaunchParameter mLaunchParameter;
        public AutomaticScanService(IQuaneVelKernel kernel, IQuaneVelUIKernel uiKernel)
        {
            mKernel = kernel;
            mUIKernel = uiKernel;
            // FirstOrDefault yields null when no parameter has that value, and in that case
            // nothing is removed.
            mLaunchParameter = uiKernel.Parameter.FirstOrDefault(p => p.Value == "PactStartup");
            if (mLaunchParameter != null)
            {
                mUIKernel.Parameter.Remove(mLaunchParameter.Key);
            } 
           
        }

        #region Service Methods

        public void StartAutomaticScan()
        {
            ScanConnectedDevices();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Scans all connected ports for detecting devices...
        /// </summary>
        public void ScanConnectedDevices()
        {
            // Only sends the request; the scanning itself is not performed in this class.
            SendUserinterfaceMessage.STARTSCANREQ();
        }

        #endregion
    }
}
