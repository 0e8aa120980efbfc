/*
 * COM-visible set of operations offered back to an extension plug-in. It covers reading online and
 * direct-mode state, connecting and disconnecting, synchronous download and upload, creating,
 * opening, saving and fetching projects as IProject, and controlling the progress window, option
 * dialog and menus.
 */
using System.Runtime.InteropServices;

namespace DRASATOR.ExtensionPlugIn.ComInterfaces
{
    [ComVisible(true)]
    [Guid("BF8B40A9-22D8-4E56-A9BE-843F424E846B")]
    public interface IExtensionPlugInCallback
    {
        bool IsDtmOnline { get; }
        bool IsLoadedInQuaneVelDirectMode { get; }
        void    CloseProgressWindow();
        bool    Connect();
        bool    Disconnect();
        bool    DownloadSynchronously();
        bool    ExitQuaneVel();
        void    HideQuaneVelMenuBar();
        void    CloseOpenQuaneVelMenu();
        IProject LoadedProject();
        IProject NewProject(string projectFile);
        IProject OpenProject(string projectFile);
        void    PerformProgressValue(double value, string state);
        void    RaiseProgressWindowShownEvent();
        bool    SaveProject(string projectFile);
        void    ShowOptionDialog();
        void    ShowProgressWindow(string ioTransfer);
        bool    UploadSynchronously();
    }
}
