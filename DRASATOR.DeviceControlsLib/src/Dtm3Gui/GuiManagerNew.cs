/*
 * Builds and coordinates the GUI-side component tree of a DTM. Init creates a DataSetManagerNew,
 * loads the GUI description from dtm2gui.xml inside the latest firmware zip, creates the online
 * and file services, and registers them together with the passed GUI component as children. Kernel
 * transitions to Online or GoingOffline are pushed through the whole tree, children before
 * parents, and then the menu is refreshed. PrepareToRelease walks the same tree to unsubscribe
 * event handlers, and InitFinalize starts the upload service once Init has finished.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Online;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Quanevel;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
using DRASATOR.DeviceControlsLib.GuiDescription;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.IDTMLib.DTMExtension;
using Ixmetia.Common.Dispatching;
using Ixmetia.Common.Serialization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Menu;
using Kernel = DRASATOR.DTMLib.Engine.Kernel;
using DTMBO = DRASATOR.DTMLib.DTMBO;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui {
    public class GuiManagerNew : IDtmGuiManagerNew, IDtm2Component {
        private IDtm2Component mDtm3Gui;
        private DataSetManagerNew mDataSetManager;
        public DataSetManagerNew DataSetManager { get { return mDataSetManager; } }

        #region Constructor
        public GuiManagerNew() {
            Childs = new List<IDtm2Component>();
        }
        #endregion Constructor

        #region Public methods

        /// <summary>
        /// The non-short-circuit &amp; makes ExitQuanevel run even when ExitGui returns false;
        /// ExitQuanevel may end the whole process.
        /// </summary>
        public bool Close() {
            return ExitGui() & ExitQuanevel();
        }

        private bool ExitGui() {
            var dtmpo = mDtm3Gui as DTMPO;
            if (dtmpo != null) {
                dtmpo.CloseRequest();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when the kernel is the DRASATOR Kernel with an
        /// IExtensionPlugInCallback4 callback and it is not in direct mode; in direct mode the
        /// process exits with the current exit code, and any missing link returns false.
        /// </summary>
        private bool ExitQuanevel() {
            var dtmbo = Bo;
            if (dtmbo != null) {
                var kernel = dtmbo.Kernel as Kernel;
                if (kernel != null) {
                    var callback = kernel.ExtensionPlugInCallback as IExtensionPlugInCallback4;
                    if (callback != null) {
                        if (callback.IsLoadedInQuanevelDirectMode) {
                            System.Environment.Exit(System.Environment.ExitCode);
                        } else {
                            return true;
                        }
                    }
                }                
            }
            return false;
        }

        public Bitmap GetBitmapFromResource(string resourceId) {
            throw new System.NotSupportedException();
        }

        public IMenuManager MenuManager { get; private set; }

        public DTMBO Bo { get; private set; }

        /// <summary>
        /// Throws NullReferenceException until Init has created mDataSetManager.
        /// </summary>
        public IGlobalParameterDataSet Dtm2DataSet
        {
            get { return mDataSetManager.DTM2GlobalEditDataSet; }
        }
        public Dtm2GuiDescriptor DtmGuiDescription { get; private set; }
        public IViewsContainer ViewsContainer { get; set; }
        public IDispatcher Dispatcher { get; set; }
        /// <summary>
        /// Depends on DtmGuiDescription, which is only set by Init.
        /// </summary>
        public GuiParametersCollectionDescriptor GuiParametersCollection { get { return DtmGuiDescription.GuiParametersDescription; } }
        public void PrepareToReleaseDtm2Component(IDtm2Component dtm2Component) {
            ExecuteMethodForEachChild(dtm2Component, childIDtm2Component => childIDtm2Component.PrepareToReleaseDTM2());
        }
        public IQuanevelFileServices QuanevelFileServices { get; private set; }
        public IOnlineServices OnlineServices { get; private set; }
        public GuiConfig GuiConfigurations { get; private set; }
        public FirmwareZipfileManager FirmwareZipFileManager { get; private set; }

        /// <summary>
        /// The order matters: Bo and GuiConfigurations must be set before the firmware lookup,
        /// because it reads Bo.Kernel and the firmware directories, and mDataSetManager must be
        /// initialized before the services receive its edit data set.
        /// </summary>
        public void Init(DTMBO bo, IDtm2Component dtm3Gui, GuiConfig config) {
            Bo = bo;
            mDtm3Gui = dtm3Gui;
            GuiConfigurations = config;
            Dispatcher = mDtm3Gui as IDispatcher;
            mDataSetManager = new DataSetManagerNew();
            var parameterManager = (bo.Kernel.Configuration.Parameters as ParametersNew).ParameterManager;
            mDataSetManager.InitDtm2(parameterManager.GlobalInstanceDataSet, bo);

            var fi = GetFileFromFirmwareZipForDtm3GuiXml("dtm2gui.xml");
            // Installpath is passed to the deserializer together with the file found in the
            // firmware zip.
            DtmGuiDescription = (Dtm2GuiDescriptor)Serializer.SeralizeFromfile(bo.Kernel.Localization, fi.FullName, GuiConfigurations.Installpath);
            OnlineServices = new OnlineServices(GuiParametersCollection, this, Dispatcher);
            OnlineServices.InitDtm2(mDataSetManager.DTM2GlobalEditDataSet, Bo);
            QuanevelFileServices = new QuanevelFileServices(null);
            QuanevelFileServices = new QuanevelFileServices(mDataSetManager);
            QuanevelFileServices.InitDtm2(mDataSetManager.DTM2GlobalEditDataSet, Bo);
            // Removed again in PrepareToReleaseDTM2, which runs last during PrepareToRelease.
            Bo.Kernel.DTMStateChanged += OnOnlineStateChanged;

            // The insertion order fixes the order in which children receive OnlineStateChanged and
            // PrepareToReleaseDTM2.
            Childs.Add(mDataSetManager);
            Childs.Add(OnlineServices);
            Childs.Add(QuanevelFileServices);
            Childs.Add(mDtm3Gui);
        }

        /// <summary>
        /// Each child subtree is released before this instance, so this instance's own handler is
        /// unsubscribed last.
        /// </summary>
        public void PrepareToRelease() {
            ExecuteMethodForEachChild(this, childIDtm2Component => childIDtm2Component.PrepareToReleaseDTM2());
        }


        public void SetMenuManager(MenuManager<IGUI> menuManager) {
            MenuManager = menuManager;
        }

        #endregion Public methods
        #region IDtm3Component implementation
        /// <summary>
        /// This component is set up through Init, which needs the GUI component and configuration
        /// that this signature lacks.
        /// </summary>
        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo) {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Intentionally empty: this instance is the last node reached by UpdateOnlineState's tree
        /// walk.
        /// </summary>
        public void OnlineStateChanged(bool isOnline) {
        }

        public void PrepareToReleaseDTM2() {
            Bo.Kernel.DTMStateChanged -= OnOnlineStateChanged;
        }

        public List<IDtm2Component> Childs { get; private set; }

        #endregion IDtm3Component implementation

        #region Private methods
        /// <summary>
        /// Only GoingOffline and Online are forwarded; GoingOffline maps to false, so
        /// DataSetManagerNew takes its snapshot before the connection is closed.
        /// </summary>
        private void OnOnlineStateChanged(DTMState newstate) {
            switch (newstate) {
                case DTMState.GoingOffline: // going offline (CommunicationSet is also entered before every connect)
                    UpdateOnlineState(false);
                    break;
                case DTMState.Online:
                    UpdateOnlineState(true);
                    break;
            }
        }

        private void UpdateOnlineState(bool isOnline) {
            ExecuteMethodForEachChild(this, childIDtm2Component => childIDtm2Component.OnlineStateChanged(isOnline));
            // SetMenuManager must have been called before the first Online or GoingOffline
            // transition, otherwise MenuManager is null here.
            MenuManager.StateChanged();
        }

        /// <summary>
        /// Post-order recursion: for a tree this→[A, B] with A→[A1], the method runs on A1, A, B,
        /// then this. A node with null or empty Childs only gets the method itself.
        /// </summary>
        private void ExecuteMethodForEachChild(IDtm2Component iDtm2Component, Action<IDtm2Component> method) {
            if (iDtm2Component.Childs != null && iDtm2Component.Childs.Count > 0) {
                foreach (IDtm2Component child in iDtm2Component.Childs) {
                    ExecuteMethodForEachChild(child, method);
                }
            }
            method.Invoke(iDtm2Component);
        }

        /// <summary>
        /// Sets FirmwareZipFileManager as a side effect. Any exception, including the
        /// FileNotFoundException for a missing entry, is reported through Bo.Kernel.OnError, and
        /// the method then returns null.
        /// </summary>
        private FileInfo GetFileFromFirmwareZipForDtm3GuiXml(string fileToSearch) {
            try {
                FirmwareZipFileManager = GetFirmwareZipfileManager();
                FirmwareZipfile firmwareZipfile = FirmwareZipFileManager.LatestFirmwareZipfile;
                bool containsFile = firmwareZipfile.ContainsFile(fileToSearch);
                if (!containsFile) {
                    throw new FileNotFoundException(string.Format("Can't fiind dtm2gui description file '{0}' in firmware zip file '{1}'.",
                                                         fileToSearch, firmwareZipfile.Zipfile.FullName),
                                                     fileToSearch);
                }

                return firmwareZipfile.GetFile(fileToSearch);
            } catch (Exception ex) {
                string errorMessage = string.Format("Error while trying to get {0} file from firmware directory. {1}", fileToSearch, ex.Message);
                Bo.Kernel.OnError(errorMessage, ex);
            }
            return null;
        }

        /// <summary>
        /// Bo.Kernel must be the DRASATOR Kernel, otherwise the cast throws InvalidCastException.
        /// </summary>
        private FirmwareZipfileManager GetFirmwareZipfileManager() {
            var kernel = (Kernel)Bo.Kernel;
            DRASATORDevice drasatorDevice = kernel.DRASATORDeviceType;
            // The Reel flag is true only for the Reel protocol; every other protocol passes false.
            return new FirmwareZipfileManager(GuiConfigurations.FirmwareDirectory, GuiConfigurations.UnpackedFirmwareDirectory,
                drasatorDevice.DeviceFamily,
                (drasatorDevice.DeviceProtocol == IDTMLib.DeviceInformation.DeviceProtocolType.ReelModbus),
                GuiConfigurations.FirmwareZipfilePrefix);
        }

        #endregion Private methods

        /// <summary>
        /// Requires Init to have run first, because OnlineServices is created there.
        /// </summary>
        public void InitFinalize() {
            this.OnlineServices.UploadService.Execute();
        }
    }
}
