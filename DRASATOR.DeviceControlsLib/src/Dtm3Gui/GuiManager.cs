/*
 * Sets up and tears down the GUI for a DRASATOR device. Init creates a DataSetManager, loads the
 * dtm2gui.xml GUI description from the firmware zip that matches the device's firmware version,
 * and builds the online and Quanevel file services on the DataSetManager's edit data set. Those
 * components and the GUI root form a tree of IDtm2Component children, and that tree is walked
 * depth-first both for online-state notifications and for release. The kernel states online and
 * offline set the edit data set's online flag, notify the tree and refresh the menu. Close asks
 * the GUI form to close and, in Quanevel direct mode, ends the process.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Online;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Quanevel;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
using DRASATOR.DeviceControlsLib.GuiDescription;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.IDTMLib.DTMExtension;
using Ixmetia.Common.Serialization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Menu;
using DTMBO = DRASATOR.DTMLib.DTMBO;
using Kernel = DRASATOR.DTMLib.Engine.Kernel;
using Parameters = DRASATOR.DTMLib.Parameters;
using OnlineManager = DRASATOR.DTMLib.Parameter.OnlineManager;
using DeviceView = DRASATOR.DTMLib.Parameter.DeviceView;
using Manager = Ixmetia.DTMKit.DeviceDescription.Manager;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui
{
    public class GuiManager : IDtmGuiManager, IGUI, IGuiManager, IDtm2Component
    {
        /// <summary>
        /// GUI root given to Init; ExitGui closes it only when it is a DTMPO, and it is the last
        /// entry added to Childs.
        /// </summary>
        private IDtm2Component mDtm3Gui;
        private DataSetManager mDataSetManager = null;
        private OnlineManager mOnlineManager = null;

        public DataSetManager DataSetManager { get { return mDataSetManager; } }

        public GuiManager()
        {
            Childs = new List<IDtm2Component>();
        }

        public bool Close()
        {
            // The single & evaluates both sides, so the Quanevel exit check runs even when the GUI
            // is not a DTMPO; the result is true only when both sides succeed.
            return ExitGui() & ExitQuanevel();
        }

        private bool ExitGui()
        {
            var guiMainForm = mDtm3Gui as DTMPO;
            if (guiMainForm != null)
            {
                guiMainForm.CloseRequest();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when Bo is null, the kernel is not the DRASATOR kernel, or the callback
        /// does not implement IExtensionPlugInCallback4. In direct mode the process ends here with
        /// the current exit code, so the method does not return.
        /// </summary>
        private bool ExitQuanevel()
        {
            var dtmbo = Bo;
            if (dtmbo != null)
            {
                var kernel = dtmbo.Kernel as Kernel;
                if (kernel != null)
                {
                    var extensionPlugInCallback = kernel.ExtensionPlugInCallback as IExtensionPlugInCallback4;
                    if (extensionPlugInCallback != null)
                    {
                        if (extensionPlugInCallback.IsLoadedInQuanevelDirectMode)
                        {
                            System.Environment.Exit(Environment.ExitCode);
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public Bitmap GetBitmapFromResource(string resourceId)
        {
            // Returns null for every resource id.
            return null;
        }

        #region IGuiManager Members

        public MenuManager<IGUI> MenuManager { get; private set; }
        public DTMBO Bo { get; private set; }
        /// <summary>
        /// This is the same object that Init hands to both services, so the GUI and the services
        /// work on one edit data set.
        /// </summary>
        public ParameterDataSet Dtm2DataSet { get { return mDataSetManager.DTM2EditDataSet; } }

        public Dtm2GuiDescriptor DtmGuiDescription {get; private set;}

        public IViewsContainer ViewsContainer { get; set; }

        public GuiParametersCollectionDescriptor GuiParametersCollection { get { return DtmGuiDescription.GuiParametersDescription; } }

        public void PrepareToReleaseDtm2Component(IDtm2Component dtm2Component)
        {
            // A post-order walk: the component's children are prepared before the component
            // itself.
            ExecuteMethodForEachChild(dtm2Component, (childIDtm2Component) => childIDtm2Component.PrepareToReleaseDTM2());
        }

        public IQuanevelFileServices QuanevelFileServices { get; private set; }

        public IOnlineServices OnlineServices { get; private set; }

        public GuiConfig GuiConfigurations { get; private set; }

        /// <summary>
        /// The order of steps matters. The DataSetManager must be initialised before the services,
        /// because they receive its edit data set, and the GUI description must be loaded before
        /// OnlineServices is built from its parameter descriptions.
        /// </summary>
        public void Init(DTMBO bo, IDtm2Component dtm3Gui, GuiConfig config)
        {
            // get reference for device
            Bo = bo;
            mDtm3Gui = dtm3Gui;
            GuiConfigurations = config;

            this.mDataSetManager = new DataSetManager();

            // Despite its name, this variable holds the parameter configuration; its Manager
            // supplies the instance data set and the fallback firmware version.
            var kernel = bo.Kernel.Configuration.Parameters as Parameters;
            var paramManager = kernel.Manager;
            mOnlineManager = kernel.OnlineManager as OnlineManager;

            mDataSetManager.InitDTM2(paramManager.InstanceDataSet, bo);

            // load gui descriptor
            var guiFileExtensionZipper = GetFileFromFirmwareZipForDtm3GuiXml(paramManager, "dtm2gui.xml");
            // The zip lookup returns null after reporting an error, and this line then
            // dereferences that result.
            var gui11XMLFilePath = guiFileExtensionZipper.FullName;

            DtmGuiDescription = (Dtm2GuiDescriptor)Serializer.SeralizeFromfile(gui11XMLFilePath, GuiConfigurations.Installpath);

            OnlineServices = new OnlineServices(DtmGuiDescription.GuiParametersDescription);
            ((IDtm2Component)OnlineServices).InitDTM2(mDataSetManager.DTM2EditDataSet, (DTMBObase)Bo);
            QuanevelFileServices = new QuanevelFileServices(mDataSetManager);
            ((IDtm2Component)QuanevelFileServices).InitDTM2(mDataSetManager.DTM2EditDataSet, (DTMBObase)Bo);

            // Hooked only after the services exist, so a state change can reach every child;
            // PrepareToReleaseDTM2 removes it.
            Bo.Kernel.DTMStateChanged += OnOnlineStateChanged;

            // The order of Childs sets the order in which siblings are notified and released.
            Childs.Add(mDataSetManager);
            Childs.Add((IDtm2Component)OnlineServices);
            Childs.Add((IDtm2Component)QuanevelFileServices);
            Childs.Add(mDtm3Gui);
        }

        public void PrepareToRelease()
        {
            // The walk starts at this instance, so every child is released first and this class's
            // own PrepareToReleaseDTM2 unhooks the state handler last.
            ExecuteMethodForEachChild(this, (childIDtm2Component) => childIDtm2Component.PrepareToReleaseDTM2());
        }

        public void SetMenuManager(MenuManager<IGUI> menuManager)
        {
            MenuManager = menuManager;
        }

        #endregion

        #region IDtm2Component Members

        /// <summary>
        /// Empty: GuiManager is set up through Init instead.
        /// </summary>
        public void InitDTM2(ParameterDataSet dataSet, DTMBObase bo)
        {
        }

        /// <summary>
        /// Empty: GuiManager learns of online changes through its own kernel handler,
        /// OnOnlineStateChanged.
        /// </summary>
        public void OnlineStateChanged(bool isOnline)
        {

        }

        public void PrepareToReleaseDTM2()
        {
            Bo.Kernel.DTMStateChanged -= OnOnlineStateChanged;
        }

        public List<IDtm2Component> Childs { get; private set; }
        #endregion


        /// <summary>
        /// Only STATE_ONLINE and STATE_OFFLINE are forwarded; every other state is ignored here.
        /// </summary>
        private void OnOnlineStateChanged(DTMState newstate)
        {
            switch (newstate)
            {
                case DTMState.STATE_ONLINE:
                    UpdateOnlineState(true);
                    break;

                case DTMState.STATE_OFFLINE:
                    UpdateOnlineState(false);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// The flag is set on the shared edit data set first, then every component in the tree is
        /// told, children before parents, and the menu is refreshed last so that it sees the new
        /// state.
        /// </summary>
        private void UpdateOnlineState(bool isOnline)
        {
            Dtm2DataSet.IsOnlineData = isOnline;
            ExecuteMethodForEachChild(this, (childIDtm2Component) => childIDtm2Component.OnlineStateChanged(isOnline));
            MenuManager.StateChanged();
        }

        /// <summary>
        /// Depth-first recursion that applies the action after a component's children. Example: a
        /// root with children A (no children) and B (one child C) is visited in the order A, C, B,
        /// root.
        /// </summary>
        private void ExecuteMethodForEachChild(IDtm2Component iDtm2Component, Action<IDtm2Component> method)
        {
            if (iDtm2Component.Childs != null && iDtm2Component.Childs.Count > 0)
            {
                foreach(var child in iDtm2Component.Childs)
                {
                    ExecuteMethodForEachChild(child, method);
                }
            }
            method(iDtm2Component);
        }

        /// <summary>
        /// Any exception, including the FileNotFoundException for a missing entry, is caught,
        /// reported through Kernel.OnError, and turns into a null result.
        /// </summary>
        private System.IO.FileInfo GetFileFromFirmwareZipForDtm3GuiXml(Manager paramManager, string fileToSearch)
        {
            try
            {
                string firmwareVersion = GetFirmwareVersionForDtm3GuiXml(paramManager);
                FirmwareZipfileManager firmwareZipfileManager = GetFirmwareZipfileManager();

                // Uses the zip for the requested firmware version, or the latest zip when none
                // matches that version.
                FirmwareZipfile requestedFirmwareFile = firmwareZipfileManager.GetFirmwareZipfile(firmwareVersion);
                if (requestedFirmwareFile == null)
                {
                    requestedFirmwareFile = firmwareZipfileManager.LatestFirmwareZipfile;
                }

                if (!requestedFirmwareFile.ContainsFile(fileToSearch))
                {
                    throw new System.IO.FileNotFoundException(
                        string.Format("Can't fiind dtm2gui description file '{0}' in firmware zip file '{1}'.", fileToSearch, requestedFirmwareFile.Zipfile.FullName),
                        fileToSearch);
                }

                return requestedFirmwareFile.GetFile(fileToSearch);
            }
            catch (Exception e)
            {
                string message = string.Format("Error while trying to get {0} file from firmware directory. {1}", fileToSearch, e.Message);
                Bo.Kernel.OnError(message, e);
            }
            return null;
        }

        private FirmwareZipfileManager GetFirmwareZipfileManager()
        {
            DRASATORDevice drasatorDevice = ((Kernel)Bo.Kernel).DRASATORDeviceType;

            // The protocol flag passed in is true only for MAIN_PROTOCOL devices; the directories
            // and the file prefix come from the GUI configuration.
            FirmwareZipfileManager firmwareZipfileManager = new FirmwareZipfileManager(GuiConfigurations.FirmwareDirectory,
                GuiConfigurations.UnpackedFirmwareDirectory,
                drasatorDevice.DeviceFamily, (drasatorDevice.DeviceProtocol == DeviceProtocolType.MAIN_PROTOCOL),
                GuiConfigurations.FirmwareZipfilePrefix);

            return firmwareZipfileManager;
        }

        /// <summary>
        /// Prefers the firmware version from the online manager's description load parameters.
        /// Without them it falls back to the project's device views, and the result stays empty if
        /// no enabled view is found.
        /// </summary>
        private string GetFirmwareVersionForDtm3GuiXml(Manager paramManager)
        {
            var firmwareVersion = string.Empty;

            // Use DTMOnlineManager's DescriptionLoadParameters
            if (mOnlineManager != null && mOnlineManager.DescriptionLoadParameters != null)
            {
                firmwareVersion = mOnlineManager.DescriptionLoadParameters.FirmwareVersion;
            }
            // Use parameter manager
            else
            {
                firmwareVersion = GetFirmwareVersionFromProjectForDtm3GuiXml(paramManager, firmwareVersion);
            }

            return firmwareVersion;
        }

        /// <summary>
        /// Takes the first view whose sub-device is enabled. Example: with view 0 disabled and
        /// views 1 and 2 enabled, view 1's version is returned. If no view is enabled, the value
        /// passed in is returned unchanged.
        /// </summary>
        private string GetFirmwareVersionFromProjectForDtm3GuiXml(Manager paramManager, string firmwareVersion)
        {
            for (int index = 0; index < paramManager.Views.View.Count; index++)
            {
                DeviceView deviceView = (DeviceView)paramManager.Views[index];

                if (deviceView.SubDevice.IsEnabled)
                {
                    firmwareVersion = deviceView.DeviceFirmwareVersion;
                    break;
                }
            }

            return firmwareVersion;
        }

        #region Initialization
        /// <summary>
        /// Requires Init to have run, since OnlineServices is created there; it runs the upload
        /// service once.
        /// </summary>
        public void InitFinalize()
        {
            OnlineServices.UploadService.Execute();
        }
        #endregion

    }
}
