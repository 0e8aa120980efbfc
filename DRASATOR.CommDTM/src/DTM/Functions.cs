/*
 * Supplies the functions the comm DTM offers and decides when one of them may run. OnSetDevice
 * fills the function list through Build. Build registers a configuration view, two hidden firmware
 * update views, a dialog-selection function that holds both of them, and the mapping table view.
 * With matching dongle rights it also registers the device file updater. Channel-specific
 * functions are not kept here: OnGetChannelSpecificFunction looks them up in the active channel's
 * own list. OnCanExecute adds a device-table check for the mapping table and passes every other
 * function to the base class.
 */
using System.Collections.Generic;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Channels = DRASATOR.DTMLib.Channels;

namespace DRASATOR.CommDTM.DTM
{
    internal class Functions : Ixmetia.DTMKit.Engine.Functions
    {
        public Functions(Ixmetia.DTMKit.DTMBObase bo) : base(bo)
        {
        }

        /// <summary>
        /// Resolves a function id against the channel chosen by the channel selection manager. The
        /// result stays null when there is no selection manager or no active channel, and also when
        /// that channel's list has no function with this id.
        /// </summary>
        protected override Function OnGetChannelSpecificFunction(int functionId)
        {
            Function result = null;

            CommunicationChannel channel = null;
            Channels channels = mBO.Kernel.Channels as Channels;
            if (channels.ChannelSelectionManager != null)
            {
                channel = channels.ChannelSelectionManager.GetActiveChannel();
            }

            if (channel != null)
            {
                result = channel.FunctionsHandler.List.Get(functionId);
            }

            return result;
        }

        /// <summary>
        /// Builds the function list when the device type is set; the device type itself is not
        /// inspected, and the call always reports success.
        /// </summary>
        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            Build();
            return true;
        }

        private void Build()
        {
            ILocalizationManager localization = mBO.Kernel.Localization;

            Ixmetia.DTMKit.Engine.Function func = new Ixmetia.DTMKit.Engine.Function(localization);

            // ##############################################################
            // Configuration
            // ##############################################################
            func.HasGUI = true;
            func.Name = "Configuration";
            // This is the only function that this method marks with IsStandard true and gives the
            // fdtConfiguration application id.
            func.FunctionId = 10;
            func.IsStandard = true;
            func.OCXProgId = "DRASATOR.CommDTM-ParameterOCX";
            func.ApplicationId = ApplicationID.fdtConfiguration;
            List.Add(func);

            // ##############################################################
            // CC Firmware Update
            // ##############################################################

            DRASATOR.DTMLib.Engine.Kernel kernel = BO.Kernel as DRASATOR.DTMLib.Engine.Kernel;

            Ixmetia.DTMKit.Engine.Function firmwareUpdateCCFunction = new Ixmetia.DTMKit.Engine.Function(localization);
            // Hidden, like function 1003 below; both are handed to the dialog-selection function
            // 1004, which also receives the kernel.
            firmwareUpdateCCFunction.Visible = false;
            firmwareUpdateCCFunction.HasGUI = true;
            firmwareUpdateCCFunction.Name = "FirmwareUpdate";
            firmwareUpdateCCFunction.FunctionId = 1002;
            firmwareUpdateCCFunction.OCXProgId = "DRASATOR.CommDTM-FirmwareUpdateOCX";
            firmwareUpdateCCFunction.Label.Text.Value = "Firmware Update";
            firmwareUpdateCCFunction.IsStandard = false;
            firmwareUpdateCCFunction.Rights = new DRASATORAccessRights(Ixmetia.IDTMKitRemote.AccessRights.All);
            firmwareUpdateCCFunction.ApplicationId = ApplicationID.CommunicationDTM;
            List.Add(firmwareUpdateCCFunction);

            // ##############################################################
            // Servie Firmware Update
            // ##############################################################

            Ixmetia.DTMKit.Engine.Function firmwareUpdateServiceMFunction = new Ixmetia.DTMKit.Engine.Function(localization);
            firmwareUpdateServiceMFunction.Visible = false;
            firmwareUpdateServiceMFunction.HasGUI = true;
            firmwareUpdateServiceMFunction.Name = "FirmwareUpdateServiceM";
            firmwareUpdateServiceMFunction.FunctionId = 1003;
            firmwareUpdateServiceMFunction.OCXProgId = "DRASATOR.CommDTM-FirmwareUpdateServiceMOCX";
            firmwareUpdateServiceMFunction.Label.Text.Value = "Firmware Update";
            firmwareUpdateServiceMFunction.IsStandard = false;
            firmwareUpdateServiceMFunction.Rights = new DRASATORAccessRights(Ixmetia.IDTMKitRemote.AccessRights.All);
            firmwareUpdateServiceMFunction.ApplicationId = ApplicationID.CommunicationDTM;
            List.Add(firmwareUpdateServiceMFunction);

            // ##############################################################
            // Firmware Update Dialog
            // ##############################################################

            FirmwareDialogSelectionFunction firmwareDialogUpdateFunction = new FirmwareDialogSelectionFunction(firmwareUpdateCCFunction, firmwareUpdateServiceMFunction, kernel);
            // The dialog-selection function has no GUI of its own, unlike the two hidden update
            // functions it is given.
            firmwareDialogUpdateFunction.HasGUI = false;
            firmwareDialogUpdateFunction.Name = "FirmwareDialogSelection";
            firmwareDialogUpdateFunction.FunctionId = 1004;
            firmwareDialogUpdateFunction.Label.Text.Value = "Firmware Update";
            firmwareDialogUpdateFunction.Rights = new DRASATORAccessRights(Ixmetia.IDTMKitRemote.AccessRights.All);
            firmwareDialogUpdateFunction.ApplicationId = ApplicationID.CommunicationDTM;
            List.Add(firmwareDialogUpdateFunction);

            // ##############################################################
            // ShowMappingTable
            // ##############################################################

            Ixmetia.DTMKit.Engine.Function func_sm = new Ixmetia.DTMKit.Engine.Function(mBO.Kernel.Localization);
            func_sm.HasGUI = true;
            func_sm.Name = "Show Mapping Table";
            // Its label comes from a resource id in the DTMLib default resource, while the
            // firmware functions use fixed label text.
            func_sm.Label.Text.ResourceID = DRASATOR.DTMLib.Config.DefaultResource + "LBL_FUNCTIONS_SHOW_MAPPINGTABLE";
            // OnCanExecute also checks id 1005, so changing the id here requires changing it there
            // as well.
            func_sm.FunctionId = 1005;
            func_sm.IsStandard = false;
            func_sm.OCXProgId = "DRASATOR.ShowMappingTableOCX2";
            func_sm.ApplicationId = ApplicationID.CommunicationDTM;
            List.Add(func_sm);

            // The device file updater is registered only when the dongle rights allow firmware
            // file selection for the LevelControl family or the PumpDrive family. With neither
            // right, id 1006 is absent from the list.
            if (kernel.DongleUserRights.FirmwareFileSelection(DRASATOR.DTMLib.DeviceTypes.DeviceFamily.LevelControl) ||
                kernel.DongleUserRights.FirmwareFileSelection(DRASATOR.DTMLib.DeviceTypes.DeviceFamily.PumpDrive))
            {
                Ixmetia.DTMKit.Engine.Function func_su = new Ixmetia.DTMKit.Engine.Function(mBO.Kernel.Localization);
                func_su.HasGUI = true;
                func_su.Name = "DeviceFileUpdater";
                func_su.FunctionId = 1006;
                func_su.OCXProgId = "DRASATOR.CommDTM-DeviceFileUpdater";
                func_su.Label.Text.Value = "Device File Updater";
                func_su.IsStandard = false;
                func_su.Rights = new DRASATORAccessRights(Ixmetia.IDTMKitRemote.AccessRights.All);
                func_su.ApplicationId = ApplicationID.CommunicationDTM;
                List.Add(func_su);

            }
        }

        protected override bool OnCanExecute(Function f)
        {
            // Only the mapping table function has its own rule. Example: offline, it returns
            // false. Online, with a Communication.Channel whose device table is available and
            // reports 3 devices, it returns true; with 0 devices it returns false.
            if (f.FunctionId == 1005)
            {
                Ixmetia.DTMKit.FDT.DTMState state = mBO.Kernel.State;
                if (state == Ixmetia.DTMKit.FDT.DTMState.Online)
                {
                    CommunicationChannel channel = ((DRASATOR.DTMLib.Channels)mBO.Kernel.Channels).ChannelSelectionManager.GetActiveChannel();


                    // An active channel of any other type yields null here, so the function cannot
                    // run.
                    Communication.Channel com_i = channel as Communication.Channel;

                    if (com_i != null && com_i.DeviceTable != null && com_i.DeviceTable.Available)
                    {
                        return com_i.DeviceTable.GetNumberOfDevices() > 0;
                    }

                }
                return false;
            }

            // Every other function id gets the base class decision unchanged.
            return base.OnCanExecute(f);
        }
    }
}
