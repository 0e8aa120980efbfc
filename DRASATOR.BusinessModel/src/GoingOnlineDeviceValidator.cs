/*
 * Decides whether the application may go online with the connected hardware: it checks the
 * communication channel, device ID, bootloader state and compatibility versions, then pairs the
 * detected devices with the device instances held by the parameter manager. CanGoOnline drives the
 * sequence, and IsCorrectDeviceConnected must run first because it sets
 * DirectlyConnectedDeviceMain, which the later version checks read. Results are published through
 * properties as well as the return value: CanExecuteExchangeDeviceDescription,
 * DetectedDeviceInstances, DeviceInstancesMappingViewModel and IsCloseAllGUIRequestExecuting are
 * set along the way for callers to read afterwards. Errors and questions reach the user through
 * the kernel as localized strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmetia.DTMKit.Engine;
using DRASATOR.BusinessModel.Parameter;
using System.Windows.Forms;
using DRASATOR.BusinessModel.ViewModels;
using Ixmetia.DTMKit.XML;
using Ixmetia.IDTMKit.DtmFunctions;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.BusinessModel.Firmware;

namespace DRASATOR.BusinessModel
{
    public class GoingOnlineDeviceValidator : IGoingOnlineDeviceValidation
    {
        private readonly IKernel mKernel;
        private readonly IParameterManager mParameterManager;
        /// <summary>
        /// Shows the manual mapping dialog; only a DialogResult.OK accepts the user's mapping.
        /// </summary>
        private readonly Func<DeviceInstancesMappingViewModel, DialogResult> mShowDeviceInstancesMappingDialogFunc;

        public GoingOnlineDeviceValidator(IKernel kernel, IParameterManager parameterManager, IFirmwareZipfileManager firmwareZipfileManager, Func<DeviceInstancesMappingViewModel, DialogResult> showDeviceInstancesMappingDialogFunc)
        {
            mKernel = kernel;
            mParameterManager = parameterManager;
            FirmwareZipfileManager = firmwareZipfileManager;
            mShowDeviceInstancesMappingDialogFunc = showDeviceInstancesMappingDialogFunc;
            // Starts empty so the Clear and AddRange calls in the mapping steps never run on null.
            DetectedDeviceInstances = new List<DeviceInstance>();
        }

        /// <summary>
        /// Set only by IsCorrectDeviceConnected after the channel and device ID checks pass; a
        /// failure before that point leaves the previous value.
        /// </summary>
        public IDeviceMain DirectlyConnectedDeviceMain { get; private set; }
        public IFirmwareZipfileManager FirmwareZipfileManager { get; private set; }
        /// <summary>
        /// Set true when the user agrees to load the matching device description or when a manual
        /// mapping requires an exchange, and set false when the user declines or cancels.
        /// CanGoOnline does not reset it at its start, so a failing early check leaves the previous
        /// value.
        /// </summary>
        public bool CanExecuteExchangeDeviceDescription { get; set; }
        /// <summary>
        /// Set true when CloseAllOpenDTMFunctions sends a close-all request; nothing in this class
        /// sets it back to false.
        /// </summary>
        public bool IsCloseAllGUIRequestExecuting { get; set; }
        public List<DeviceInstance> DetectedDeviceInstances { get; private set; }
        public DeviceInstancesMappingViewModel DeviceInstancesMappingViewModel { get; private set; }

        /// <summary>
        /// Returns true only when every check passes and the instances are mapped.
        /// matchingDeviceDescriptionFound becomes false only for the version-mismatch and
        /// missing-description cases, so callers can tell these apart from cancellation or other
        /// failures.
        /// </summary>
        public bool CanGoOnline(out bool matchingDeviceDescriptionFound)
        {
            matchingDeviceDescriptionFound = true;
            // Cleared so a view model from an earlier run is not taken as this run's mapping.
            DeviceInstancesMappingViewModel = null;

            if (!IsCorrectDeviceConnected())
                return false;

            // Materialized once so the same list feeds the version check, the error message and
            // the mapping.
            var detectedDevices = mKernel.GetDetectedDevices().ToList();

            // Every detected device must share the directly connected device's version; for
            // example, versions 2, 2 and 3 fail here and each device is listed in the error.
            if (!AreCompatibilityVersionsEqual(detectedDevices))
            {
                ShowMismatchingCVForMultipleDevicesErrorMessage(detectedDevices);
                matchingDeviceDescriptionFound = false;
                return false;
            }

            var isCorrectDeviceDescriptionLoaded = DirectlyConnectedDeviceMain.CompatibilityVersion == mParameterManager.CompatibilityVersion;

            if (!isCorrectDeviceDescriptionLoaded)
            {
                // A null path means no device description exists for the device's version, which
                // ends in an error below.
                var deviceDescriptionPath = FirmwareZipfileManager.GetDeviceDescriptionFilePathByCompatibilityVersion(DirectlyConnectedDeviceMain.CompatibilityVersion);

                if (deviceDescriptionPath != null)
                {
                    // Unsaved changes are handled before the exchange question, so the user can
                    // stop here before being asked.
                    if (ShouldGoingOnlineBeCanceledIfChangesExist())
                        return false;

                    // The default button is No, so only an explicit Yes allows the exchange.
                    var isReplaceDeviceDescriptionSelected = ShouldTheDeviceDescriptionBeExchanged() == ResultMessageEnum.buttonYes;

                    if (isReplaceDeviceDescriptionSelected)
                    {
                        CanExecuteExchangeDeviceDescription = true;
                    }
                    else
                    {
                        CanExecuteExchangeDeviceDescription = false;
                        return false;
                    }
                }
                else
                {
                    ShowErrorMessage("ERR_TEXT_GOING_ONLINE_VALIDATION_NO_MATCHING_DEVICE_DESCRIPTION", DirectlyConnectedDeviceMain.CompatibilityVersion);
                    matchingDeviceDescriptionFound = false;
                    return false;
                }
            }
            else if (ShouldGoingOnlineBeCanceledIfChangesExist())
            {
                return false;
            }

            // Clears results from a previous run before the mapping step fills the list again.
            DetectedDeviceInstances.Clear();

            // The one-to-one case is mapped without comparing serial numbers; any other
            // combination of counts goes through serial matching. The negated flag means open DTM
            // functions are closed only when the description is going to be exchanged.
            if (detectedDevices.Count == 1 && mParameterManager.DeviceInstances.Count == 1)
                return MapSingleDeviceInstance(detectedDevices[0], !isCorrectDeviceDescriptionLoaded);
            else
                return MapMultipleDeviceInstances(detectedDevices, !isCorrectDeviceDescriptionLoaded);
        }

        private bool AreCompatibilityVersionsEqual(IEnumerable<IDeviceMain3> detectedDevices)
        {
            // An empty sequence passes because All returns true for it.
            return detectedDevices.All(x => x.CompatibilityVersion == DirectlyConnectedDeviceMain.CompatibilityVersion);
        }

        private void ShowErrorMessage(string resourceId, string formatItem)
        {
            // formatItem appears only where the localized text has a {0} placeholder.
            string msg = string.Format(mKernel.Localization.GetResString(Config.StringResource + resourceId), formatItem);
            mKernel.OnError(msg);
        }

        private void ShowMismatchingCVForMultipleDevicesErrorMessage(IEnumerable<IDeviceMain3> detectedDevices)
        {
            // The leading newline separates the device list from the message text; each device
            // then adds a line such as "serial: 'CV = version'".
            string additionalText = Environment.NewLine;
            foreach (var detectedDevice in detectedDevices)
            {
                additionalText += Environment.NewLine + detectedDevice.SerialNumber + ": 'CV = " + detectedDevice.CompatibilityVersion + "'";
            }

            ShowErrorMessage("ERR_TEXT_GOING_ONLINE_VALIDATION_MISMATCHING_CV_MULTIPLE_DEVICES", additionalText);
        }

        private ResultMessageEnum ShouldTheDeviceDescriptionBeExchanged()
        {
            string msg = mKernel.Localization.GetResString(Config.StringResource + "MSG_TEXT_GOING_ONLINE_VALIDATION_WRONG_DEVICE_DESCRIPTION_LOADED");
            string caption = mKernel.Localization.GetResString(Config.StringResource + "MSG_TITLE_GOING_ONLINE_VALIDATION_WRONG_DEVICE_DESCRIPTION_LOADED");

            return mKernel.OnQuanevelDialog(msg, caption, MessageTypesEnum.messageQuestion, MessageButtonsEnum.buttonsYesNo, MessageDefaultEnum.buttonNo);
        }

        private bool ShouldGoingOnlineBeCanceledIfChangesExist()
        {
            // With no unsaved parameters the user is not asked; otherwise going online is
            // cancelled only if the user refuses to discard the changes.
            return mParameterManager.GlobalEditDataSet.ExistUnsavedParameters() && !UserInteractions.ShouldChangesBeDiscarded(mKernel, mParameterManager.GlobalEditDataSet);
        }

        /// <summary>
        /// Runs the full connection check, which also refreshes DirectlyConnectedDeviceMain and
        /// shows any error, before comparing versions. The out value tells callers whether a false
        /// result came from the connection itself.
        /// </summary>
        public bool IsCorrectDeviceDescriptionLoaded(out bool isCorrectDeviceConnected)
        {
            isCorrectDeviceConnected = IsCorrectDeviceConnected();
            return isCorrectDeviceConnected && DirectlyConnectedDeviceMain.CompatibilityVersion == mParameterManager.CompatibilityVersion;
        }

        private bool IsCorrectDeviceConnected()
        {
            // The device table is reachable only through channel services, so a communication
            // object without them is reported as incompatible.
            var channelServices = mKernel.IFdtCommunication as IChannelServices;

            if (channelServices == null)
            {
                var msg = mKernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_GOING_ONLINE_VALIDATION_NOT_COMPATIBLE_WITH_COMMDTM");
                mKernel.OnError(msg);
                return false;
            }

            var deviceTable = channelServices.GetDeviceTable() as IDevicesMain;

            if (deviceTable == null)
            {
                mKernel.OnError(mKernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_GOING_ONLINE_VALIDATION_WRONG_PROTOCOL"));
                return false;
            }

            var deviceIdDD = mKernel.GetDeviceId();
            var deviceIdCommDtm = deviceTable.GetDeviceId();

            // The device ID of the loaded description must equal the one reported by the device
            // table; both IDs are passed to the message, the device table's first.
            if (deviceIdDD != deviceIdCommDtm)
            {
                string msg = mKernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_GOING_ONLINE_VALIDATION_WRONG_DEVICEID", deviceIdCommDtm, deviceIdDD);
                mKernel.OnError(msg);
                return false;
            }

            // Assigned before the bootloader and version checks, so the property is updated even
            // when those checks fail.
            DirectlyConnectedDeviceMain = deviceTable.GetDeviceDirectlyConnected();

            if (DirectlyConnectedDeviceMain.IsInBootloadMode)
            {
                mKernel.OnError(mKernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_GOING_ONLINE_VALIDATION_DEVICE_IS_IN_BOOTLOADER_MODE"));
                return false;
            }

            // Rejecting a null version here keeps null out of the version comparisons and the file
            // lookup in CanGoOnline.
            if (DirectlyConnectedDeviceMain.CompatibilityVersion == null)
            {
                mKernel.OnError(mKernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_GOING_ONLINE_VALIDATION_COMPATIBILITY_VERSION_IS_NULL"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the detected serial number and device number onto the single configured instance
        /// in place, then reports the configured list as the detected instances.
        /// </summary>
        private bool MapSingleDeviceInstance(IDeviceMain3 detectedDevice, bool closeAllOpenDtmFunctions = true)
        {
            mParameterManager.DeviceInstances[0].SerialNumber = detectedDevice.SerialNumber;
            mParameterManager.DeviceInstances[0].DeviceAddress = detectedDevice.DeviceNumber;

            DetectedDeviceInstances.AddRange(mParameterManager.DeviceInstances);

            // Without a description exchange, open DTM functions stay open and the mapping
            // succeeds.
            if (!closeAllOpenDtmFunctions)
                return true;

            return CloseAllOpenDTMFunctions();
        }

        private bool MapMultipleDeviceInstances(IList<IDeviceMain3> detectedDevices, bool closeAllOpenDtmFunctions = true)
        {
            // Sorting makes the match ignore order: detected B, A matches configured A, B, while
            // duplicate serial numbers must occur equally often on both sides.
            var serialNumbersDevice = GetSerialNumbersInAscendingOrder(detectedDevices.Select(x => x.SerialNumber));
            var serialNumbersDD = GetSerialNumbersInAscendingOrder(mParameterManager.DeviceInstances.Select(x => x.SerialNumber));

            if (serialNumbersDevice.SequenceEqual(serialNumbersDD))
            {
                // On a match the configured instances are taken over as a new list and the mapping
                // is logged.
                DetectedDeviceInstances = new List<DeviceInstance>(mParameterManager.DeviceInstances);
                var deviceInstancesMsg = string.Join(", ", DetectedDeviceInstances.Select(di => di.SerialNumber));

                mKernel.Logging.LogInfo(string.Format("Automatically mapped {0} detected device instances ({1}).", DetectedDeviceInstances.Count, deviceInstancesMsg));
            }
            else
            {
                // On a mismatch the user pairs instances freshly built from the detected devices
                // with the configured ones in the dialog.
                DeviceInstancesMappingViewModel = new DeviceInstancesMappingViewModel(CreateDeviceInstances(detectedDevices), mParameterManager.DeviceInstances);

                if (mShowDeviceInstancesMappingDialogFunc(DeviceInstancesMappingViewModel) == DialogResult.OK)
                {
                    // Only rows not marked as ignored contribute their detected instance.
                    DetectedDeviceInstances.AddRange(DeviceInstancesMappingViewModel.DeviceInstanceMappingItemViewModels.Where(x => !x.IsIgnoreDeviceSelected).Select(x => x.DetectedDeviceInstance));
                    var serialNumbersChanged = !GetSerialNumbersInAscendingOrder(DetectedDeviceInstances.Select(di => di.SerialNumber)).SequenceEqual(serialNumbersDD);
                    // True only when the configured serial list is exactly this one fixed value.
                    var hasNoSerialNumberDD = serialNumbersDD.Count() == 1 && serialNumbersDD.First() == "0000000000000000";

                    bool exchangeDD = DirectlyConnectedDeviceMain.CompatibilityVersion != mParameterManager.CompatibilityVersion;

                    // && binds tighter than ||, so an exchange is needed when the versions differ,
                    // or when the serials changed and the configured list is not that single fixed
                    // value. For example, equal versions and a changed configured serial of 123
                    // give true.
                    CanExecuteExchangeDeviceDescription = exchangeDD || serialNumbersChanged && !hasNoSerialNumberDD;
                }
                else
                {
                    // Cancelling the dialog aborts going online and withdraws the exchange.
                    CanExecuteExchangeDeviceDescription = false;
                    return false;
                }
            }

            if (!closeAllOpenDtmFunctions)
                return true;

            return CloseAllOpenDTMFunctions();
        }

        private IEnumerable<string> GetSerialNumbersInAscendingOrder(IEnumerable<string> listToOrder)
        {
            return listToOrder.OrderBy(x => x);
        }

        private bool CloseAllOpenDTMFunctions()
        {
            // A close request is sent only when some DTM function is open; with none open the step
            // succeeds at once. Otherwise the request's result becomes the result of CanGoOnline.
            if (mKernel.DtmFunctions.GetAllOpenDtmFunctions().Any())
            {
                IsCloseAllGUIRequestExecuting = true;
                return mKernel.DtmFunctions.CloseAllGUIRequest();
            }

            return true;
        }

        /// <summary>
        /// Builds one new DeviceInstance per device, copying the connection flags, device number,
        /// serial number and detection state; empty input gives an empty list.
        /// </summary>
        public static IEnumerable<DeviceInstance> CreateDeviceInstances(IEnumerable<IDeviceMain3> devices)
        {
            var deviceInstances = new List<DeviceInstance>();

            foreach (var device in devices)
            {
                deviceInstances.Add(new DeviceInstance(device.IsDirectlyConnected, device.IsMainControl)
                {
                    DeviceAddress = device.DeviceNumber,
                    SerialNumber = device.SerialNumber,
                    DeviceDetection = device.DeviceDetection
                });
            }

            return deviceInstances;
        }
    }
}
