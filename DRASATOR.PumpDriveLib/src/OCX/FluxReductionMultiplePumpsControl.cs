/*
 * Shows one flux-reduction editor for each drive sub-device of the DTM. OnInit gets the drive
 * sub-devices from the kernel, builds a FluxReductionControl for each, and places them either in a
 * single panel or in one tab per pump. It then initializes each control with the stored function
 * id. The dictionary keyed by sub-device holds the controls, so both initialization and release
 * reach every one of them. The controls must exist before InitFluxReductionControls runs, which is
 * why the build step comes first in OnInit.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using DRASATOR.DTMLib.DeviceTypes;
using Ixmetia.DTMKit;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.PumpDriveLib.OCX
{
    public class FluxReductionMultiplePumpsControl : DTMPO
    {
        private Engine.Kernel mKernel;
        private DRASATORSubDevice[] mDriveSubdevices;
        /// <summary>
        /// Filled by AddFluxReductionTabPageControls; a duplicate sub-device key would make
        /// Dictionary.Add throw.
        /// </summary>
        private Dictionary<DRASATORSubDevice, FluxReductionControl> mFluxReductionControls = new Dictionary<DRASATORSubDevice, FluxReductionControl>();
        private int mFunctionId;
        private IContainer components;

        public FluxReductionMultiplePumpsControl()
        {
            InitializeComponent();
        }

        protected override void OnInit(int functionId)
        {
            mFunctionId = functionId;
            // The cast throws InvalidCastException if the DTM kernel is not an Engine.Kernel.
            mKernel = (Engine.Kernel)DTM.Kernel;
            mDriveSubdevices = mKernel.GetAllSubDeviceForModuleType(ModuleType.Drive);
            AddFluxReductionTabPageControls();
            InitFluxReductionControls();
        }

        //initialize the FluxReductionControl of every drive
        private void InitFluxReductionControls()
        {
            foreach(FluxReductionControl fluxReductionControl in mFluxReductionControls.Values)
            {
                fluxReductionControl.OnInitForMultipleDrives(mFunctionId);
            }
        }

        //add a panel or tabcontrol depending on if there exists two drives
        private void AddFluxReductionTabPageControls()
        {
            SuspendLayout();

            Control container = CreateContainerControl();
            container.Dock = DockStyle.Fill;

            //foreach drive add a control
            foreach(DRASATORSubDevice driveSubdevice in mDriveSubdevices)
            {
                FluxReductionControl fluxReductionControl = new FluxReductionControl(driveSubdevice,DTM,this);
                fluxReductionControl.Dock = DockStyle.Fill;

                // With one drive, the control goes straight into the Panel. Otherwise the
                // container is the TabControl from CreateContainerControl, so the 'as' cast is not
                // null. For example, drives with UserIds 1 and 2 give the tabs "Pump 1" and "Pump
                // 2".
                if(mDriveSubdevices.Length == 1)
                {
                    container.Controls.Add(fluxReductionControl);
                }
                else
                {
                    TabPage tabPage = new TabPage(string.Format("Pump {0}", driveSubdevice.Address.UserId.ToString()));
                    tabPage.Controls.Add(fluxReductionControl);
                    (container as TabControl).TabPages.Add(tabPage);
                }

                mFluxReductionControls.Add(driveSubdevice, fluxReductionControl);
            }

            Controls.Add(container);
            ResumeLayout(true);
        }

        private Control CreateContainerControl()
        {
            if (mDriveSubdevices.Length == 1)
            {
                return new Panel();
            }
            else if (mDriveSubdevices.Length > 1)
            {
                return new TabControl();
            }
            else
            {
                // Zero drives throws here, so OnInit fails before any control is created or
                // initialized.
                throw new InvalidOperationException("DTM must have at least on drive.");
            }                       
        }

        public override void PrepareToReleaseDTM2()
        {
            // Forwards to OnPrepareToRelease so each per-drive control is prepared for release.
            OnPrepareToRelease();
        }

        protected override void OnPrepareToRelease()
        {
            foreach (FluxReductionControl fluxReductionControl in mFluxReductionControls.Values)
            {
                fluxReductionControl.PrepareToRelease();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FluxReductionMultiplePumpsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FluxReductionMultiplePumpsControl";
            this.Size = new System.Drawing.Size(413, 290);
            this.ResumeLayout(false);
        }

    }
}
