/*
 * Specializes the kit's parameter editor: it colours the navigation tree, trims the button bar,
 * and sends accepted parameter edits either to the device or to storage. Online data is checked
 * and downloaded, and offline data is saved. Closing with unsaved changes asks the user first and
 * may keep the dialog open while a download runs. For function ids 10 and 11, search keys open a
 * parameter search dialog, which is closed on release. A cyclic upload of a configured parameter
 * list can also be prepared for the base class's timer.
 */
using Ixmetia.GUILib;
using System;
using System.Collections;
using System.Windows.Forms;

using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Controls.Parameter;
using Ixmetia.DTMKit.Controls.BasicControls;
using Ixmetia.DTMKit.Controls.DTMActiveX;
using Ixmetia.DTMKit.Trace;

using DRASATOR.DTMLib.OCX.TrendViewer;
using DRASATOR.DTMLib.Controls.BasicControls;
using DRASATOR.DTMLib.Engine;
using Ixmetia.DTMKit.XML;
using DRASATOR.DTMLib.DeviceTypes;

namespace DRASATOR.DTMLib.OCX
{
	public class ParameterUI : Ixmetia.DTMKit.Controls.DTMActiveX.ParameterUI
	{
		/// <summary>
		/// Created and held by ParameterSearch.ProcessPressedParameterSearchKeys through a ref
		/// argument, and closed in both release paths.
		/// </summary>
		private ParameterSearchDialog   mParameterSearchDialog = null;
		/// <summary>
		/// Stays -1 until Init runs; ProcessCmdKey reads it to decide whether search keys are
		/// handled.
		/// </summary>
		private int                     mFunctionID = -1;

        /// <summary>
        /// Empty until SetupCustomCyclicalParameterUpload finds parameters;
        /// UploadCyclicalParameters uploads whatever list this holds.
        /// </summary>
        private ArrayList mCyclicalUploadParameters = new ArrayList();

		public ParameterUI(DTMPO po, IParameterControlFactory factory)
			: base(po, factory)
		{
			NavigationControl.ShowGroupIdentifier = false;
			NavigationControl.GroupColor = Config.DRASATORBlue;
			NavigationControl.GroupFontColor = Config.DRASATORWhite;
			NavigationControl.BackColor = Config.DRASATORGray;

			// The handler is attached only while the delegate is still empty, so an existing
			// subscription is not duplicated.
			if( NavigationControl.OnAcceptChangedParameter == null )
			{
				NavigationControl.OnAcceptChangedParameter += OnAcceptChangedParameter_Received;
			}
		}

		// Damit die VisualControlStudio mit dem .NET"Code" etwas anfangen kann ...
		protected ParameterUI()
			:base()
		{
		}

		public override void Init(DTMBObase bo, int functionId)
		{
			base.Init(bo, functionId);
			// Kept for ProcessCmdKey once base initialization has run.
			mFunctionID = functionId;
			// The button states are applied after base.Init, so they are the last ones set.
			DisableButtons();

            // set hack in OnlineManager
            DRASATOR.DTMLib.Parameter.OnlineManager manager = mParameters.OnlineManager as DRASATOR.DTMLib.Parameter.OnlineManager;
            // Only the device library's own OnlineManager type has this field; with any other
            // manager type the assignment is skipped.
            if (manager != null)
            {
                manager.mHackGuiThreadControl = this;
            }
		}

		public override void InitDtm2(IParameterDataSetBase dtm2DataSet, DTMBObase bo)
		{
		    base.InitDtm2(dtm2DataSet, bo);

            DeviceContainer dtm2DeviceContainer = (mBO.Kernel as Kernel).GetDeviceContainerById(DeviceContainerID);
            // The tree is filled from the container's combined view on its sub-devices before the
            // base configuration runs.
            LoadParametersFromActiveDevContainerView(dtm2DeviceContainer.CombinedViewOnSubDevices);

			base.ConfigureParameterUI();

			ConfigureParameterUIForDTM2();
			DisableButtons();
		}

        private void LoadParametersFromActiveDevContainerView(ParameterView containerViews)
        {
            // AddTree returns the index of the new root node, under which LoadParameters places
            // the view's parameters.
            int rootNodeIndex = Navigation.AddTree(containerViews.Group.Name);

            Navigation.LoadParameters(rootNodeIndex, mBO.Kernel, mParameters.Manager, containerViews, 
                                        mFactory, mEditDataSet, mPO);
        }

		private void DisableButtons()
		{
			// b2 and b3 are always hidden and disabled, and the upload button is always shown with
			// its localized label. b1 is shown only when the function allows direct device access.
			b3.Enabled = b3.Visible = b2.Enabled = b2.Visible = false;
			cmdUpload.Visible = true;
			cmdUpload.Text = Localization.GetResString(Config.DefaultResource + "LBL_PARAM_UI_BUTTON_UPLOAD");
			if (mDTMFunction.DirectDeviceAccess)
			{
			    b1.Visible = true;
				b1.Text = Localization.GetResString(Config.DefaultResource + "LBL_PARAM_UI_BUTTON1");
			}
			else
			{
			    b1.Visible = false;
			}
		}

		protected override bool OnDialogClosingInternal(ref bool parameterSavedInInstanceDataset)
		{
			// Moving focus commits a pending combo box edit before ExistsUnsavedParameters is
			// read.
			b1.Focus();  // Validete Lostfocus from ComboBox
			if(mEditDataSet.ExistsUnsavedParameters)
			{
				ResultMessageEnum res = SaveModifiedParametersDialog(MessageButtonsEnum.buttonsYesNoCancel,
					MessageDefaultEnum.buttonCancel, mEditDataSet.IsOnlineData);
				switch(res)
				{
					case ResultMessageEnum.buttonCancel:
					{
						return false;	// Cancelt das schließen des Dialogs
					}
					case ResultMessageEnum.buttonNo:
					{
						// No leaves the edits unsaved and continues to the base class's closing
						// checks.
						break;
					}
					case ResultMessageEnum.buttonYes:
					{
                        if (mEditDataSet.IsOnlineData)
                        {
                            Download();
                            return false;   // zum warten bis der download ferig ist
                        }
                        else
                        {
                            // Offline, the edits are stored and the ref flag tells the caller they
                            // went into the instance data set; closing then continues.
                            Navigation.Save(true);
                            parameterSavedInInstanceDataset = true;
                        }
						break;
					}
				}
			}
			// Reached when there are no unsaved parameters, on No, or after an offline save.
			return base.OnDialogClosingInternal(ref parameterSavedInInstanceDataset);
		}
		public override void PrepareToRelease()
		{
			// Removes the handler repeatedly until the delegate is empty, then closes any open
			// search dialog before the base release.
			while(NavigationControl.OnAcceptChangedParameter != null)
				NavigationControl.OnAcceptChangedParameter -= OnAcceptChangedParameter_Received;
			if (mParameterSearchDialog != null)
			    mParameterSearchDialog.Close();

			base.PrepareToRelease();
		}
		public override void PrepareToReleaseDTM2()
		{
			// Same cleanup as PrepareToRelease, for the DTM2 release path.
			while (NavigationControl.OnAcceptChangedParameter != null)
				NavigationControl.OnAcceptChangedParameter -= OnAcceptChangedParameter_Received;
			if (mParameterSearchDialog != null)
				mParameterSearchDialog.Close();

			base.PrepareToReleaseDTM2();
		}
		public override void OnlineStateChanged(bool isOnline)
		{
			// The navigation control is told first, and only when it implements IDtm2Component.
			IDtm2Component iDtm2 = NavigationControl as IDtm2Component;
			if(iDtm2 != null)
				iDtm2.OnlineStateChanged(isOnline);
			base.OnlineStateChanged(isOnline);
		}
		protected override void Button1Click(object sender, System.EventArgs e)
		{
			mPO.CloseRequest();
		}
		protected override void Button1OnlineClick(object sender, System.EventArgs e)
		{
			// The online variant of the b1 click starts a parameter upload instead of closing.
			DoUpload();
		}
		protected override void ButtonUploadClick(object sender, System.EventArgs e)
		{
			mPO.CloseRequest();
        }


        #region Parameter Search Handling

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
            // Any exception from the search handling is swallowed, and the key goes to the base
            // class as if it were unhandled.
            try
            {
                // Search keys are handled only for function ids 10 and 11; every other id goes
                // straight to the base class.
                switch (mFunctionID)
                {
                    case 10:
                    case 11:
                    {
                        if (NavigationControl == null)
                            break;

                        // Returning true marks the key as consumed; otherwise it falls through to
                        // the base handling.
                        if (
                            ParameterSearch.ProcessPressedParameterSearchKeys(Localization, keyData,
                                Navigation.CurrentParameterSearch, ref mParameterSearchDialog))
                            return true;

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                //Evtl geht die Suche schief, jedeoch kann dann der dialog geöffnet werden !?
                return base.ProcessCmdKey(ref msg, keyData);
            }
			return base.ProcessCmdKey(ref msg, keyData);
		}

		#endregion Parameter Search Handling




		#region Local Parameter Event Handler

		private ResultMessageEnum SaveModifiedParametersDialog(MessageButtonsEnum buttons,
															MessageDefaultEnum defaultbutton, bool isOnlineDialog)
		{
			string resText;
            // Online and offline edits get different question texts, but share the caption and the
            // caller's buttons and default button.
            if (isOnlineDialog)
            {
                resText = Localization.GetResString(Config.DefaultResource + "MSG_TEXT_WRITE_MODIFIED_PARAMETERS_ONLINE_DIALOG");
            }
            else
            {
                resText = Localization.GetResString(Config.DefaultResource + "MSG_TEXT_SAVEMODPARAMETERS_OFFLINE_DIALOG");
            }
			string resCaption = Localization.GetResString(Config.DefaultResource + "MSG_TITLE_SAVEMODPARAMETERS");
			// Returns the button the user picked, which OnDialogClosingInternal switches on.
			return mBO.Kernel.OnQuanevelDialog(resText, resCaption, MessageTypesEnum.messageQuestion, buttons, defaultbutton);
		}

		private void OnAcceptChangedParameter_Received(ParameterControl pctrl)
		{
            // Each accepted change is checked and downloaded at once when the data is online, and
            // saved otherwise. Unlike the save on closing, no flag about the instance data set is
            // reported here.
            if (mEditDataSet.IsOnlineData)
            {
                Navigation.Check();
                Download();
            }
            else
            {
                Navigation.Save(false);
            }
		}

		#endregion Local Parameter Event Handler


        protected override FDTStatusBar NewStatusBar()
        {
            // Replaces the kit's status bar with the device library's own, built with this
            // control's localization.
            return new DRASATORStatusBar(Localization);
        }


        #region Cyclic Parameter Upload

        /// <summary>
        /// The DTM should prepare the CycleUploadTimer to
        ///  upload parameter.
        /// Best Practise:
        /// - get Cycletime from the DTMFunction.UpdateTime
        /// - check if there are parameters specified in DTMFunction.Views[..].AllParameters
        /// - set up a list of parameter for upload
        ///   -> can use method Navigation.GetParameters to get the list of parameters
        /// </summary>
        protected override void SetupCustomCyclicalParameterUpload()
        {
            // get cyclic update function
            Ixmetia.DTMKit.DeviceDescription.ParameterDisplayFunction cyclicUpdateFunction = mBO.Kernel.Functions.List.Get(21) as Ixmetia.DTMKit.DeviceDescription.ParameterDisplayFunction;
            if (cyclicUpdateFunction != null)
            {
                // Setup happens only when the function exists, is marked for periodic updates and
                // has at least one parameter. Otherwise the list stays empty and this method
                // starts no timer.
                if (cyclicUpdateFunction.PeriodicUpdate && cyclicUpdateFunction.Views != null && cyclicUpdateFunction.Views.AllParameters.Count > 0)
                {
                    mCyclicalUploadParameters = cyclicUpdateFunction.Views.AllParameters;
                    SetupCyclicalUploadTimer(cyclicUpdateFunction.UpdateTime);
                }
            }
        }

        /// <summary>
        /// The DTM should upload his custom set of parameter.
        /// - The parameter handling has to be done inside this method.
        ///  - Note: If a upload is currently active, the upload will not be performed,
        ///          '(Parameters::Manager::Upload).
        /// </summary>
        protected override void UploadCyclicalParameters()
        {
            // Uploads the list captured during setup, which is empty if nothing was configured.
            Upload(mCyclicalUploadParameters, false, true);
        }

        #endregion
    }
}
