/*
 * Acts as the DTM2 component that owns all online services and the cyclic upload manager. Every
 * service and CyclicUpdater is null until InitDtm2 builds them from the business object's kernel
 * configuration. The services share the IsOnline property through lambdas, so OnlineStateChanged
 * updates all their IsEnabled results at once. PrepareToReleaseDTM2 disposes the cyclic updater,
 * so it must come after InitDtm2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmetia.Common.Dispatching;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication.CyclicUpdateManager;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using DRASATOR.DTMLib.Engine;
using Ixmetia.GUILib;
using Ixmetia.ProtocolContract;
using Kernel = DRASATOR.DTMLib.Engine.Kernel;
using DTMBO = DRASATOR.DTMLib.DTMBO;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Online
{
    public class OnlineServices : IOnlineServices, IDtm2Component
    {
        private Kernel mKernel;
        private IGlobalParameterDataSet mDTM2GlobalEditDataSet;
        private readonly IDispatcher mUIDispatcher;
        private readonly IGUI mGUI;

        public OnlineServices(GuiParametersCollectionDescriptor guiParameterDescriptors, IGUI gui, IDispatcher uiDispatcher)
        {
            mGUI = gui;
            mUIDispatcher = uiDispatcher;
            Childs = new List<IDtm2Component>();
        }

        public ConnectService ConnectService { get; private set; }

        public DisconnectService DisconnectService { get; private set; }

        public UploadService UploadService { get; private set; }

        public DownloadService DownloadService { get; private set; }

        public StartCyclicUploadService StartCyclicUploadService { get; private set; }

        public StopCyclicUploadService StopCyclicUploadService { get; private set; }

        public bool IsOnline { get; private set; }

        public ICyclicUpdater CyclicUpdater { get; private set; }

        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo)
        {
            // The data set must be an IGlobalParameterDataSet. Its Parent is the instance data set
            // handed to the cyclic manager below.
            mDTM2GlobalEditDataSet = (IGlobalParameterDataSet)dataSet;
            // A kernel of another type gives null here, and the connect and disconnect services
            // then treat the plug-in as disabled.
            mKernel = bo.Kernel as Kernel;
            IsOnline = bo.Kernel.State == Ixmetia.DTMKit.FDT.DTMState.Online;
            // Configuration.Parameters is expected to be ParametersNew, because the next two lines
            // read its managers directly.
            ParametersNew parameters = bo.Kernel.Configuration.Parameters as ParametersNew;
            IParameterManager parameterManager = parameters.ParameterManager;
            IOnlineManager onlineManager = parameters.OnlineManager;
            IHighLevelCommandFactory factory = (IHighLevelCommandFactory)bo;
            IGlobalParameterDataSet globalInstanceDataSet = mDTM2GlobalEditDataSet.Parent;
            // Online services
            CyclicUpdater = new CyclicUploadManager(onlineManager, globalInstanceDataSet, factory, bo.Kernel, mGUI)
            {
                UpdateInterval = ((DTMBO)bo).UserSettingsManager.UserDeviceSettings.CyclicUploadDelayInMs,
            };
            // Each lambda reads the IsOnline property on every call, so later OnlineStateChanged
            // calls reach all six services.
            ConnectService = new ConnectService(mKernel, () => IsOnline);
            DisconnectService = new DisconnectService(mKernel, () => IsOnline);
            UploadService = new UploadService(onlineManager, parameterManager, mDTM2GlobalEditDataSet, () => IsOnline);
            DownloadService = new DownloadService(onlineManager, parameterManager, mDTM2GlobalEditDataSet, () => IsOnline);
            StartCyclicUploadService = new StartCyclicUploadService(parameterManager, CyclicUpdater, ((DTMBO)bo).UserSettingsManager, () => IsOnline, mUIDispatcher);
            StopCyclicUploadService = new StopCyclicUploadService(parameterManager, CyclicUpdater, () => IsOnline, mUIDispatcher);
        }

        public static GuiParameterDescriptor FindParameterDescriptor(GuiParametersCollectionDescriptor guiParameterDescriptors, string displayName)
        {
            // Uses an ordinal, case-sensitive match on DisplayName and returns the first hit. It
            // returns null when the collection, its list, or any match is missing.
            if ((guiParameterDescriptors != null) && (guiParameterDescriptors.GuiParametersDescription != null))
            {
                return guiParameterDescriptors.GuiParametersDescription.FirstOrDefault(guiParameterDescriptor => string.CompareOrdinal(guiParameterDescriptor.DisplayName, displayName) == 0);
            }

            return null;
        }

        public void OnlineStateChanged(bool isOnline)
        {
            IsOnline = isOnline;
        }

        public void PrepareToReleaseDTM2()
        {
            CyclicUpdater.Dispose();
        }

        public List<IDtm2Component> Childs { get; private set; }
    }
}
