/*
 * Provides one firmware function that opens either an old or a new firmware dialog, chosen by the
 * device protocol the channel selection manager has detected. On invoke it first checks the COM
 * port, then pings for devices, then picks the dialog by protocol. While either dialog is open
 * this function is disabled, and it is re-enabled when one closes. OnPrepareToRelease detaches
 * from both dialogs' events.
 */
using Ixmetia.DTMKit.Engine;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.CommDTM.DTM
{
    public class FirmwareDialogSelectionFunction : Function
    {
        readonly Function mOldFirmwareDialogFunction;
        readonly Function mNewFirmwareDialogFunction;
        readonly Kernel mKernel;
        readonly DRASATOR.CommDTM.DTM.DTM mCommDtm;

        public FirmwareDialogSelectionFunction(Function oldFirmwareDialogFunction, Function newFirmwareDialogFunction, Kernel kernel) : base(kernel.Localization)
        {
            mKernel = kernel ?? throw new System.ArgumentNullException("kernel");
            // The kernel's business object must be this CommDTM's DTM class, or the cast throws.
            mCommDtm = (DRASATOR.CommDTM.DTM.DTM)mKernel.BO;

            mOldFirmwareDialogFunction = oldFirmwareDialogFunction ?? throw new System.ArgumentNullException("oldFirmwareDialogFunction");
            mNewFirmwareDialogFunction = newFirmwareDialogFunction ?? throw new System.ArgumentNullException("newFirmwareDialogFunction");

            FunctionInvokeRequested += FunctionInvokeRequestedEventHandler;

            oldFirmwareDialogFunction.FunctionOpened += FunctionOpenedEventHandler;
            oldFirmwareDialogFunction.FunctionClosed += FunctionClosedEventHandler;

            newFirmwareDialogFunction.FunctionOpened += FunctionOpenedEventHandler;
            newFirmwareDialogFunction.FunctionClosed += FunctionClosedEventHandler;
        }

        /// <summary>
        /// Read on each use, so it follows the channels the kernel currently holds.
        /// </summary>
        private IChannelSelectionManager ChannelSelectionManager => ((DRASATOR.DTMLib.Channels)mKernel.Channels).ChannelSelectionManager;

        private void FunctionClosedEventHandler(Function function)
        {
            IsEnabled = true;
        }

        private void FunctionOpenedEventHandler(Function function)
        {
            IsEnabled = false;
        }

        private bool FunctionInvokeRequestedEventHandler(Function function, int functionId, ref bool isAsync)
        {
            // With no configured port, the edit window is shown instead of the dialog if possible;
            // if it cannot be shown, the ping below still runs.
            if (!IsComPortConfigured() && mCommDtm.TryShowEditUI())
                return true;

            // A null ping result leads to an error and no dialog is opened.
            if (ChannelSelectionManager.PingDevices() == null)
                mKernel.OnError("Can't open firmware dialog! No device has been detected.");
            else
                OpenActiveXControl();

            // Always reports the request as handled, even after an error.
            return true;
        }

        private bool IsComPortConfigured()
        {
            string port = mCommDtm.GetComPort();
            return mCommDtm.IsConfiguredComPort(port);
        }

        private void OpenActiveXControl()
        {
            DeviceProtocolType deviceProtocolType = ChannelSelectionManager.DetectedDeviceProtocolType;
            // The service protocol uses the old dialog, any other known protocol the new one.
            switch (deviceProtocolType)
            {
                // With an unknown protocol, neither dialog is opened.
                case DeviceProtocolType.Unknown:
                    mKernel.OnError("Firmware update not possible! Protocol unknown.");
                    break;

                case DeviceProtocolType.DrasatorService:
                    mKernel.OpenActiveXControlRequest(mOldFirmwareDialogFunction.FunctionId);
                    break;

                default:
                    mKernel.OpenActiveXControlRequest(mNewFirmwareDialogFunction.FunctionId);
                    break;
            }
        }

        public override void OnPrepareToRelease()
        {
            // Both dialogs are detached before the base release runs.
            mOldFirmwareDialogFunction.FunctionOpened -= FunctionOpenedEventHandler;
            mOldFirmwareDialogFunction.FunctionClosed -= FunctionClosedEventHandler;

            mNewFirmwareDialogFunction.FunctionOpened -= FunctionOpenedEventHandler;
            mNewFirmwareDialogFunction.FunctionClosed -= FunctionClosedEventHandler;

            base.OnPrepareToRelease();
        }
    }
}
