/*
 * Adapts the pump-control main GUI for the HART positioner. On initialization it installs a
 * picture-based life view, docks an extra identification area at the top and removes the wizard,
 * compare and datalogger items from the toolbar and menus. Settings handling is narrowed to
 * creating the settings control and applying the timer interval, and the HMI click does nothing.
 */
using System;
using System.Windows.Forms;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Controls.BasicControls;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;

using DRASATOR.DeviceControlsLib.ApplicationView;

using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.Login;

using DRASATOR.HartLib;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Engine;
using DRASATOR.LevelControlLib.Parameter;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.PumpControlDeviceControlsLib;

namespace DRASATOR.HartPositioner.OCX.HartDTM2GUI
{
    public class HartMainGUI : DRASATOR.PumpControlDeviceControlsLib.PumpControlMainGUI
    {
        public HartMainGUI()
        {}

        /// <summary>
        /// Everything here depends on the DTM being a LevelControlLib.DTMBO; for any other DTM the
        /// method returns without calling base.OnInit, so no base controls are set up either.
        /// </summary>
        protected override void OnInit(int functionId)
        {
            LevelControlLib.DTMBO dtm = DTM as LevelControlLib.DTMBO;
            if (dtm != null)
            {
                // The life view is built from the device picture file path in the DTM settings and
                // stored in the inherited field before base.OnInit runs.
                mAbstractDTMLifeView = new LifeView(functionId, dtm.Settings.DtmFileSettings.DevicePictureFile.FullName);   
                
                base.OnInit(functionId);

                //************************************************************************
                //* Create Identification Area for more device data
                //************************************************************************
                Ixmetia.DTMKit.Controls.BasicControls.IdentificationArea identificationAreaCustomerDesc = new Ixmetia.DTMKit.Controls.BasicControls.IdentificationArea();
                identificationAreaCustomerDesc.ConfigureIdentificationArea(dtm, mDTM2DataSet, 0x40003);
                identificationAreaCustomerDesc.Dock = DockStyle.Top;
                Controls.Add(identificationAreaCustomerDesc);
                //************************************************************************

                barManager1.Items.Remove(toolbarIconWizard);
                barManager1.Items.Remove(subMenuCompareButtonDeviceVsDefault);
                barManager1.Items.Remove(subMenuCompareButtonDtmVsDevice);
            }
        }
        
        /// <summary>
        /// The override is empty, so a click on the HMI item runs no base handling.
        /// </summary>
        protected override void OnHMI_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {}

        protected override void CreateSettingsControl(int timerInterval)
        {
            InstantiateSettingsControl(timerInterval);
        }

        /// <summary>
        /// Apply only pushes the timer interval; nothing else from the settings control is applied
        /// here.
        /// </summary>
        protected override void HandleApplyClick()
        {
            SetTimerInterval();
        }

        protected override void OnExtras_Popup(object sender, EventArgs e)
        {
            // The base handler runs first, and the datalogger item is then removed on every popup
            // of the Extras menu.
            base.OnExtras_Popup(sender, e);

            // remove datalogger from data area
            barManager1.Items.Remove(extrasSubMenuDatalogger);
        }
    }
}
