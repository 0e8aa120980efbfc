/*
 * Carries out frame requests from a DTM, and each public method is also reachable through the COM
 * callback interface. Any asynchronous frame call blocks until it finishes.
 */
using System.Windows.Forms;
using PWID.Interfaces;
using Quanevel.PlugInHelper;

namespace DRASATOR.ExtensionPlugIn.DTMExtensions
{
    /// <summary>
    /// The frame actions a DTM asks for: the frame's options window, hiding its menus, exiting it.
    /// </summary>
    public partial class DTMExtension
    {
        public void ShowOptionDialog()
        {
            mQuaneVelUIKernel.ShowWindowAsync((IQuaneVelDescriptor)mAddinKernel, "Options").GetAwaiter().GetResult();
        }

        /// <summary>
        /// Does nothing when the kernel is not an AddInBase.
        /// </summary>
        public void HideQuanevelMenuBar()
        {
            (mAddinKernel as AddInBase)?.EnableDisableAllQuanevelMenusAsync(false).GetAwaiter().GetResult();
        }

        public bool ExitQuanevel()
        {
            // Asks the message loops to close, and true is returned without checking the outcome.
            Application.Exit();
            return true;
        }

        void ComInterfaces.IExtensionPlugInCallback.ShowOptionDialog() => ShowOptionDialog();

        void ComInterfaces.IExtensionPlugInCallback.HideQuaneVelMenuBar() => HideQuanevelMenuBar();

        bool ComInterfaces.IExtensionPlugInCallback.ExitQuaneVel() => ExitQuanevel();
    }
}
