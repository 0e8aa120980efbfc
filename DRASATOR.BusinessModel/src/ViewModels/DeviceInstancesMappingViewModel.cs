/*
 * Builds the mapping items for a device-mapping view by pairing each detected device with a
 * projected device of the same serial number. It also exposes confirm and cancel commands, each of
 * which closes the view by raising CloseRequested with its reason. Confirm is allowed only when
 * the directly connected device's item has a projected device or the default data set chosen;
 * cancel is always allowed.
 */
namespace DRASATOR.BusinessModel.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class DeviceInstancesMappingViewModel
    {
        private readonly DelegateCommandWithResult<bool> mCancelCommand;
        private readonly DelegateCommandWithResult<bool> mConfirmCommand;

        public DeviceInstancesMappingViewModel(IEnumerable<DeviceInstance> detectedDeviceInstances, IEnumerable<DeviceInstance> projectedDeviceInstances)
        {
            this.DeviceInstanceMappingItemViewModels = new List<DeviceInstanceMappingItemViewModel>();

            this.mCancelCommand = new DelegateCommandWithResult<bool>(action => this.ExecuteCancel(), predicate => CanExecuteCancelCommand());
            this.mConfirmCommand = new DelegateCommandWithResult<bool>(action => this.ExecuteConfirm(), predicate => this.CanExecuteConfirmCommand());

            // The projected devices are copied to a list once, so the serial-number search for
            // each detected device does not enumerate the source again.
            this.DeviceInstanceMappingItemViewModels.AddRange(CreateDeviceInstanceMappingItemViewModels(detectedDeviceInstances, projectedDeviceInstances.ToList()));
        }

        public event EventHandler<CloseEventArgs> CloseRequested;

        public DelegateCommandWithResult<bool> CancelCommand
        {
            get
            {
                return this.mCancelCommand;
            }
        }

        public DelegateCommandWithResult<bool> ConfirmCommand
        {
            get
            {
                return this.mConfirmCommand;
            }
        }

        public List<DeviceInstanceMappingItemViewModel> DeviceInstanceMappingItemViewModels{ get; private set; }

        private static IEnumerable<DeviceInstanceMappingItemViewModel> CreateDeviceInstanceMappingItemViewModels(IEnumerable<DeviceInstance> detectedDeviceInstances, List<DeviceInstance> projectedDeviceInstances)
        {
            var deviceInstanceMappingItemViewModels = new List<DeviceInstanceMappingItemViewModel>();

            foreach (var detectedDeviceInstance in detectedDeviceInstances)
            {
                // With duplicate serial numbers the first projected entry wins; an unmatched
                // device gets null, which the item treats as ignore unless it is directly
                // connected.
                var matchingProjectedDevice = projectedDeviceInstances.FirstOrDefault(x => x.SerialNumber == detectedDeviceInstance.SerialNumber);

                deviceInstanceMappingItemViewModels.Add(new DeviceInstanceMappingItemViewModel(detectedDeviceInstance, matchingProjectedDevice));
            }

            return deviceInstanceMappingItemViewModels;
        }

        private bool CanExecuteConfirmCommand()
        {
            // Requires at least one item whose device is directly connected, and only the first
            // such item decides. Example: a projection of null with the default data set chosen
            // still enables confirm.
            var selectedViewModel = this.DeviceInstanceMappingItemViewModels.First(x => x.DetectedDeviceInstance.IsDirectlyConnected);
            return selectedViewModel.ProjectedDeviceInstance != null || selectedViewModel.IsDefaultDataSetSelected;
        }

        private void ExecuteConfirm()
        {
            this.FireCloseRequestedEvent(ClosingReason.Normal);
        }

        private static bool CanExecuteCancelCommand()
        {
            return true;
        }

        private void ExecuteCancel()
        {
            // Clearing before the event means handlers receiving Canceled see an empty mapping
            // list.
            this.DeviceInstanceMappingItemViewModels.Clear();
            this.FireCloseRequestedEvent(ClosingReason.Canceled);
        }

        private void FireCloseRequestedEvent(ClosingReason closingReason)
        {
            // With no subscribers the request is simply dropped.
            if (this.CloseRequested != null)
            {
                this.CloseRequested(this, new CloseEventArgs(closingReason));
            }
        }
    }
}
