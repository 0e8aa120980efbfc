/*
 * Supplies the shared state for upload and download services: the online manager, the parameter
 * manager, the global edit data set and an online-state delegate. Both services are enabled
 * whenever that delegate reports online, and UploadService reads every device's values into the
 * parameter manager's global instance data set.
 */
using System;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Online
{
    public abstract class OnlineServiceUpDownload : IService
    {
        protected readonly Func<bool> IsOnline;

        protected IGlobalParameterDataSet GlobalEditDataSet { get; private set; }
        protected IOnlineManager OnlineManager { get; private set; }
        protected IParameterManager ParameterManager { get; private set; }
        protected OnlineServiceUpDownload(IOnlineManager onlineManager, IParameterManager parameterManager, IGlobalParameterDataSet globalParameterDataSet, Func<bool> isOnlineFunc)
        {
            GlobalEditDataSet = globalParameterDataSet;
            IsOnline = isOnlineFunc;
            OnlineManager = onlineManager;
            ParameterManager = parameterManager;
        }

        public abstract bool IsEnabled { get; }

        public abstract bool Execute();
    }

    public class UploadService : OnlineServiceUpDownload
    {
        public UploadService(IOnlineManager onlineManager, IParameterManager parameterManager, IGlobalParameterDataSet globalParameterDataSet, Func<bool> isOnlineFunc) : base(onlineManager, parameterManager, globalParameterDataSet, isOnlineFunc)
        {
        }

        public override bool IsEnabled => IsOnline();

        public override bool Execute()
        {
            if (IsEnabled)
            {
                // The target here is ParameterManager.GlobalInstanceDataSet, not
                // GlobalEditDataSet, which DownloadService sends instead. The result is true once
                // the call returns and false when offline.
                OnlineManager.UploadAllFromAllDevices(ParameterManager.GlobalInstanceDataSet,
                    ProgressDisplay.WithProgressNoWindow);
                return true;
            }

            return false;
        }
    }
}
