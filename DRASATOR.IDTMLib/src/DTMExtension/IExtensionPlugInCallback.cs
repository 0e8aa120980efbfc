using System.Windows.Forms;
using Jigfdt.Fdt100;

namespace DRASATOR.IDTMLib.DTMExtension
{

    /// <summary>
    /// Represents the delegate for the <see cref="IExtensionPlugInCallback3.ProgressWindowShownEvent"/> event.
    /// </summary>
    public delegate void ProgressWindowShownDelegate();

    ///<summary>
    /// This interface must be implemented by Plug In which requires functionality of the CommDtm.
    ///</summary>
    public interface IExtensionPlugInCallback
    {
        /// <summary>
        /// Connect to CommDTM's events
        /// </summary>
        /// <returns>Success of connection</returns>
        bool Connect();

        /// <summary>
        /// The counterpart of Connect.
        /// </summary>
        bool Disconnect();
    }

    ///<summary>
    /// This extended interface provides specific functions available to extension DTMs using the QuaneVel interface.
    /// <remarks>Extension DTMs should implement this interface</remarks>
    ///</summary>
    public interface IExtensionPlugInCallback2 : IExtensionPlugInCallback
    {
        /// <summary>
        /// Both take a project file path; the return value is the project handle.
        /// </summary>
        IProject OpenProject(string projectFile);

        IProject NewProject(string projectFile);

        /// <summary>
        /// Get handle to currently loaded project if already opened
        /// </summary>
        /// <returns>Project object if a project has already been opened, null if no project is opened.</returns>
        IProject LoadedProject();

        void ShowOptionDialog();

        /// <summary>
        /// Returns whether the host tool was exited.
        /// </summary>
        bool ExitQuanevel();

        void HideQuanevelMenuBar();
    }

    ///<summary>
    /// This extended interface provides specific functions available to extension DTMs using the QuaneVel interface.
    /// <remarks>Extension DTMs should implement this interface</remarks>
    ///</summary>
    public interface IExtensionPlugInCallback3 : IExtensionPlugInCallback2, IExtensionPlugInCallback
    {
        /// <summary>
        /// Method causes CommDTM to display the QuaneVel progress window.
        /// </summary>
        /// <param name="ioTransfer"></param>
        void ShowProgressWindow(string ioTransfer);

        /// <summary>
        /// Method causes CommDTM to close the QuaneVel progress window.
        /// </summary>
        void CloseProgressWindow();

        /// <summary>
        /// Method causes CommDTM to perform the progress value.
        /// </summary>
        /// <param name="value">In percent</param>
        /// <param name="state">What is the DTM doing right now</param>
        /// <returns></returns>
        void PerformProgressValue(float value, string state);

        /// <summary>
        /// The extension DTM can register to this event to synchronize on the showing of the
        /// progress window in the CommDTM.
        /// </summary>
        event ProgressWindowShownDelegate ProgressWindowShownEvent;

        /// <summary>
        /// Raises the ProgressWindowShown event, so that the extension DTM may be synchronized with it.
        /// </summary>
        void RaiseProgressWindowShownEvent();
    }

    ///<summary>
    /// This extended interface provides specific functions available to extension DTMs using the QuaneVel interface.
    /// <remarks>Extension DTMs should implement this interface</remarks>
    /// Added SaveProject() at 16 Sept 2009
    ///</summary>
    public interface IExtensionPlugInCallback4 : IExtensionPlugInCallback3, IExtensionPlugInCallback2, IExtensionPlugInCallback
    {
        /// <summary>
        /// Saves the project.
        /// </summary>
        /// <param name="projectFile">The project file.</param>
        /// <returns>True if saved successfully. false if saving fails.</returns>
        bool SaveProject(string projectFile);

        /// <summary>
        /// Gets a value indicating whether extension DTM is 
        /// loaded into QuaneVel in Direct Mode.
        /// </summary>
        /// <value>
        ///   <c>true</c> if loaded into QuaneVel in Direct Mode; otherwise, <c>false</c>.
        /// </value>
        bool IsLoadedInQuanevelDirectMode { get; }
    }

    /// <summary>
    /// This extended interface provides specific functions available to extension components using the QuaneVel interface.
    /// <remarks>Extension Plugin components should implement this interface</remarks>
    ///</summary>
    public interface IExtensionPlugInCallback5
    {
        /// <summary>
        /// This method uploads the device informations synchronously
        /// </summary>
        /// <returns>true if upload was successful, false otherwise</returns>
        bool UploadSynchronously();

        /// <summary>
        /// This method downloads the device informations synchronously.
        /// </summary>
        /// <returns>true if download was successful, false otherwise</returns>
        bool DownloadSynchronously();

        /// <summary>
        /// This method can be used to set a specific FDT communication container.
        /// If no set and used, the default FDT container of the DTM is used.
        /// This method will be used for OLE automation
        /// </summary>
        /// <param name="fdtContainer">The FDT container object.</param>
        void SetFdtContainerObject(IFdtContainer fdtContainer);
    }

    /// <summary>
    /// This interface provides the functionality of device status (online/offline)
    /// </summary>
    public interface IExtensionPlugInCallback6
    {
        /// <summary>
        /// Checks whether device online or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if device is online; otherwise, <c>false</c>.
        /// </value>
        bool IsDtmOnline { get;}
    }

    /// <summary>
    /// This interface provides the IExtensionPlugInCallback which is implemented by Plug In.
    /// </summary>
    public interface IGetExtensionPlugInCallback
    {
        /// <summary>
        /// This method is called to get the actual Plug In object. 
        /// The implementation should check if the dtm ID and dtm type are matching.
        /// </summary>
        /// <param name="dtm">The dtm which is requesting this callback object</param>
        /// <returns></returns>
        IExtensionPlugInCallback GetExtensionPlugInCallback(IDtm dtm);
    }

    /// <summary>
    /// This interface provides the project functions for the plug in even if the
    /// DTM is installed in FDT quanevel or DTM quanevel.
    /// </summary>
    public interface IProject
    {
        /// <summary>
        /// Saves to the current file, or to the given path with the overload.
        /// </summary>
        bool Save();
        bool Save(string projectFile);
    }

    ///<summary>
    /// Interface for providing an IECExtensionPlugInCallback object to a DTM in OLE
    ///</summary>
    public interface ISetExtensionPlugInCallback
    {
        /// <summary>
        /// Write-only; the DTM only receives the callback and cannot read it back here.
        /// </summary>
        IExtensionPlugInCallback ExtensionPlugInCallBack { set; }
    }

    /// <summary>
    /// Interface for providing an IECExtensionPlugInCallback through a
    /// IGetIECExtensionPlugInCallback object to a DTM in OLE. This method 
    /// should be used to ensure the right dtm type and guid.
    /// </summary>
    public interface ISetExtensionPlugInCallback2 : ISetExtensionPlugInCallback
    {
        /// <summary>
        /// Hands over a factory rather than the callback, so the plug-in can first check the
        /// requesting DTM.
        /// </summary>
        void SetIGetExtensionPlugInCallBack(
            IGetExtensionPlugInCallback getExtensionPlugInCallback);
    }
}
