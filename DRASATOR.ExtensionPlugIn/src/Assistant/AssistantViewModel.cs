/*
 * Backs the device assistant dialog, which offers three things. It can start an automatic
 * serial-port scan through the scan service. It lists the device drivers that the demo mode
 * manager accepted, and can run demo mode for the selected one. It also stores whether the
 * assistant shows on startup. Demo mode first adds the communication and device nodes, then opens
 * the device's parameter window, reporting progress in one window. The startup flag is read once
 * in the constructor and written back to the current-user registry on each change.
 */
using DRASATOR.ExtensionPlugIn.ComInterfaces;
using Microsoft.Win32;
using PWID;
using PWID.Enumerations;
using PWID.Interfaces;
using PWUtil5;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using Ixmetia.Common;
using static Quanevel.PlugInHelper.QuanevelExtensions;

namespace DRASATOR.ExtensionPlugIn.Assistant
{
    public class AssistantViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Also used as the property name in the change notification, so it must match the
        /// ShowOnStartup property.
        /// </summary>
        private const string KeyShowOnStartup = "ShowOnStartup";
        private const string MainSection = @"Software\QuaneVel\QuaneVel 5.0\ExtensionSettings";
        private const string SectionAssistant = "DrasatorDeviceAssistant";

        private readonly IAutomaticScanService mAutomaticScanService;
        private readonly IDemoModeManager mDemoModeUtils;
        private readonly IQuaneVelUIKernel mUiKernel;
        private bool mShowOnStartup;

        public AssistantViewModel(IQuaneVelUIKernel uiKernel, IAutomaticScanService automaticScanService, IDemoModeManager demoModeManager)
        {
            mUiKernel = uiKernel ?? throw new ArgumentNullException(nameof(uiKernel));
            mAutomaticScanService = automaticScanService ?? throw new ArgumentNullException(nameof(automaticScanService));
            mDemoModeUtils = demoModeManager ?? throw new ArgumentNullException(nameof(demoModeManager));
            // A missing registry value defaults to 1, so the assistant shows on startup until
            // turned off. Any nonzero stored value counts as true.
            mShowOnStartup = ReadFromRegistry(KeyShowOnStartup, 1) != 0;
        }


        /// <summary>
        /// Re-enumerates the serial ports on every read, so with no COM ports present the scan
        /// cannot be started.
        /// </summary>
        public bool CanStartAutomaticScan => SerialPort.GetPortNames().Length > 0;

        public IReadOnlyCollection<IQuaneVelCatalogueNode> Devices => mDemoModeUtils.InstalledDeviceDtms;

        public IQuaneVelCatalogueNode SelectedDevice
        {
            get => GetPropertyValue<IQuaneVelCatalogueNode>();
            set => SetPropertyValue(value);
        }

        public bool ShowOnStartup
        {
            get => mShowOnStartup;
            set
            {
                if (value != mShowOnStartup)
                {
                    mShowOnStartup = value;
                    WriteToRegisty(KeyShowOnStartup, value ? 1 : 0);
                    NotifyPropertyChanged(KeyShowOnStartup);
                }
            }
        }

        public void StartAutomaticScan()
        {
            mAutomaticScanService.StartAutomaticScan();
        }

        public async void StartDemoMode()
        {
            // This check sits outside the try block, so this exception is neither logged nor shown
            // by the catch below.
            if (SelectedDevice == null)
            {
                throw new InvalidOperationException();
            }

            try
            {
                var window = await mUiKernel.ShowProgressWindowAsync(mUiKernel, SelectedDevice.Name);
                await window.SetProgress(0, SelectedDevice.Name);

                // The node-adding step reports 0 to 100, which is halved onto the first half of
                // the window. For example, 50 becomes 25 and 100 becomes 50. The lambda is async,
                // so Report returns before SetProgress finishes.
                var progress = new DelegateProgress<int>(async value => await window.SetProgress(value / 2, SelectedDevice.Name));
                string deviceNodeId = await mDemoModeUtils.AddCommDtmAndDeviceNodeAsync(SelectedDevice, progress);

                await window.SetProgress(50, SelectedDevice.Name);
                // Must follow the node creation, because it opens the window of the device node
                // whose id that step returned.
                await mDemoModeUtils.ShowParameterUIAsync(deviceNodeId);

                await window.SetProgress(100, SelectedDevice.Name);
                await window.UnloadAsync();
            }
            catch (Exception ex)
            {
                // Each failure in the steps above is logged with its exception and then shown as
                // an error message box.
                Configurations.ExtensionPlugInLogger.Error(ex.Message, ex);
                await mUiKernel.ShowMessageBoxAsync(mUiKernel, ex.Message, "Error", QuaneVelEnumMessageTypes.mdbErrorCancel);
            }
        }

        private static T ReadFromRegistry<T>(string key, T defaultValue)
        {
            // The stored value is cast directly to T, so T must match the stored type; the startup
            // flag uses int.
            return (T)clsRegistry.GetRegValue(Registry.CurrentUser, MainSection, SectionAssistant, key, defaultValue);
        }

        private static void WriteToRegisty(string key, object value)
        {
            clsRegistry.SetRegValue(Registry.CurrentUser, MainSection, SectionAssistant, key, value);
        }

        /// <summary>
        /// Unlike Progress&lt;T&gt;, calls the action synchronously on whichever thread calls
        /// Report, without posting to a captured context.
        /// </summary>
        public class DelegateProgress<T> : IProgress<T>
        {
            private readonly Action<T> mReportAction;

            public DelegateProgress(Action< T> reportAction)
            {
                mReportAction = reportAction ?? throw new ArgumentNullException(nameof(reportAction));
            }
            public void Report(T value)
            {
                mReportAction.Invoke(value);
            }
        }
    }
}
