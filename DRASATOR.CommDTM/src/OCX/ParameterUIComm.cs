/*
 * Builds the CommDTM parameter view in DRASATOR colours and fonts, and rebuilds the COM port
 * parameter's choices before the base Init runs. Init must store the Parameters handler first,
 * because UpdateComPortParameter does nothing without it. When the DTM is online, the current COM
 * port value is saved before the enum is cleared and re-added if the fresh port list lacks its
 * key. The second button opens the scan configuration dialog.
 */
using System;
using System.Drawing;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.OCX;
using DRASATOR.GUILib;
using Ixmetia.Common;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Controls.Parameter;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.CommDTM.OCX
{
	public class ParameterUIComm : ParameterUI
	{
        private Ixmetia.DTMKit.DeviceDescription.Parameters mParametersHandler;
        private Ixmetia.DTMKit.DeviceDescription.Parameter mParameterComPort;

		public ParameterUIComm(Ixmetia.DTMKit.DTMPO po, IParameterControlFactory factory) : base(po, factory) 
		{
			base.NavigationControl.GroupColor = KSBUIStyles.DRASATORBlue;
			base.NavigationControl.GroupFontColor = KSBUIStyles.DRASATORWhite;
			base.NavigationControl.BackColor = KSBUIStyles.DRASATORWhite;
			base.NavigationControl.ForeColor = Color.Black;
			base.NavigationControl.GroupFont = KSBUIStyles.BaseFont;
			base.NavigationControl.Font = KSBUIStyles.BodyFont;		
		}

		protected ParameterUIComm()
		{
		}

		/// <summary>
		/// A click inside closes the kernel's CloseQuaneVelMenus menus; a click outside closes the
		/// DTM menu.
		/// </summary>
		protected override void OnMouseClickMessage(bool inside)
		{
			if (inside)
			{
                mBO.Kernel.CloseQuaneVelMenus();
			}
			else
			{
				CloseDtmMenu();
			}
		}

        /// <summary>
        /// The COM port choices are the ports of this computer when the window opens.
        /// </summary>
        public override void Init(DTMBObase bo, int functionId)
        {
            // The "as" cast yields null for another Parameters type, and then the COM port update
            // is skipped.
            mParametersHandler = bo.Kernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters;
            UpdateComPortParameter(bo);
            base.Init(bo, functionId);
        }

        private void UpdateComPortParameter(DTMBObase bo)
        {
            if (mParametersHandler != null)
            {
                mParameterComPort = mParametersHandler.Manager.GetParameter((uint)DRASATOR.DTMLib.Drivers.CommDtmInternalIds.Comport);
                if (mParameterComPort != null)
                {
                    // A key of -1 and an empty text mean nothing was saved; both must be set for
                    // the entry to be restored below.
                    long currentComportEnumKey = -1;
                    string currentComportEnumValue = string.Empty;
                    DoBackupOfComportParameterIfOnline(bo, ref currentComportEnumKey, ref currentComportEnumValue);
                    // The old choices are dropped so that InitComPortParameter can rebuild them
                    // for the ports found now.
                    mParameterComPort.Enum.Clear();
                    ParameterString parameterString = mParameterComPort as ParameterString;
                    if (parameterString != null)
                    {
                        DRASATOR.DTMLib.Drivers.Parameters.InitComPortParameter(parameterString, mParametersHandler.Manager, bo , true);
                        if (currentComportEnumKey != -1 && currentComportEnumValue != string.Empty && !parameterString.Enum.ContainsKey(currentComportEnumKey))
                        {
                            // The saved entry uses its full stored text as the label, so a port
                            // that is currently absent stays selectable.
                            parameterString.Enum.Add(currentComportEnumKey, new Ixmetia.Common.Localization.Label(Localization, currentComportEnumValue, currentComportEnumValue));
                        }

                        DRASATOR.DTMLib.Drivers.Parameters.AddNoComportMessageIfNoComportFound(parameterString, Localization);
                    }
                }
            }
        }

        /// <summary>
        /// Only a value starting with "COM" and having a colon after the digits yields a key. For
        /// example, "COM12:" has length 6, so Substring(3, 2) gives "12" and key 12. Text after the
        /// colon, as in "COM3:x", gives "3:", the conversion fails, the error goes to
        /// Kernel.OnError, and nothing is saved.
        /// </summary>
        private void DoBackupOfComportParameterIfOnline(DTMBObase bo, ref long currentComportEnumKey, ref string currentComportEnumValue)
        {
            // if state = online, do a backup of comport paramater, because if in online state comport paramater is invisible 
            if (bo.Kernel.State == DTMState.Online)
            {
                string currentComportParameterValue = mParametersHandler.Manager.InstanceDataSet.Read(mParameterComPort).Value as string;
                if (!string.IsNullOrEmpty(currentComportParameterValue) && currentComportParameterValue.StartsWith("COM"))
                {
                    try
                    {
                        if (currentComportParameterValue.IndexOf(':') > "COM".Length)
                        {
                            string ending = currentComportParameterValue.Substring("COM".Length, currentComportParameterValue.Length - "COM".Length - 1);
                            currentComportEnumKey = Convert.ToInt64(ending);
                            currentComportEnumValue = currentComportParameterValue;
                        }
                    }
                    catch (Exception ex)
                    {
                        string msg = string.Format("Can not extract comport name and comport number from comport value '{0}'", currentComportParameterValue);
                        bo.Kernel.OnError(msg, ex);
                    }
                }
            }
        }

		protected override void Button2ClickEventHandler(object sender, EventArgs e)
		{
            // Opens the scan configuration form as a modal dialog owned by this view.
            DRASATOR.CommDTM.Controls.AutomaticScanConfigurationsForm scanConfForm = new Controls.AutomaticScanConfigurationsForm(mBO.Kernel.ManufacturerIcon, Localization);
            scanConfForm.ShowDialog(this);
		}

        public void ConfigureButtonsForEmbeddedViewInDTM2GUI()
        {
            // when only the parameter view shall be embedded into the DTM2 GUI, disable the not needed buttons
            b1.Visible = false;
            // Of these buttons, only b2 stays visible and enabled; NavigationControl calls this
            // after its base init.
            b2.Visible = true;
            b2.Enabled = true;
            b3.Visible = false;
            cmdUpload.Visible = false;
        }
	}
}
