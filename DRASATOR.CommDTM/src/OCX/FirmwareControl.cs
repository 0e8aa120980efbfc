/*
 * A firmware-update control that the DTM frame hosts as a COM control. OnInit builds the UI and
 * queues a pool-thread job with three steps: close open functions of child device DTMs, get any
 * online child DTM taken offline, then search the active channel. The search and the build of a
 * FirmwareWorkflow, the tree view and the config file controls run on the UI thread through
 * Invoke. The wizard's Mode is the state that decides how button presses are handled. Workflow
 * events move that mode on to Running, RetryWorkstep or MoreUpdates, and are re-invoked onto the
 * UI thread when they arrive from another thread. OnPrepareToRelease takes the channel offline and
 * removes each handler that RegisterEvents added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DRASATOR.CommDTM.Communication;
using DRASATOR.CommDTM.DTM;
using DRASATOR.CommDTM.Firmware;
using DRASATOR.CommDTM.Firmware.Worksteps;
using DRASATOR.CommDTM.OCX.FirmwareControls;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.GUILib;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Engine;
using DRASATOR.PumpDriveLib;
using DRASATOR.PumpDriveLib.Devices;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Configuration;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Sequencing;
using Ixmetia.DTMKit.XML;
using Ixmetia.IDTMKit.DtmFunctions;

namespace DRASATOR.CommDTM.OCX
{
	/// <summary>
	/// The fixed Guid and ProgId let COM clients create this control by identity, and AutoDispatch
	/// gives it a late-bound dispatch interface.
	/// </summary>
	[Guid("97FC91F1-81BB-4353-AF6C-752FDA48462A")]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[ComVisible(true)]
	[ProgId("DRASATOR.CommDTM-FirmwareUpdateOCX")]
	public class FirmwareControl : DTMPO
	{

		/// <summary>
		/// Layout hosts from InitializeComponent: panelInformation holds the wizard, and panel2
		/// holds the configuration panel and the tree-view panel.
		/// </summary>
		private System.Windows.Forms.Panel panelInformation;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panelConfiguration;
		private System.Windows.Forms.Panel panelTreeView;

		/// <summary>
		/// Active channel set by SearchDevices. It stays null until a search reaches
		/// GetActiveChannel, and OnAfterSelect and the DeviceTable property test for that.
		/// </summary>
		private Channel mChannel;
		/// <summary>
		/// Taken from the kernel's Channels in OnInit. It switches the online state and reports the
		/// device families of the child DTM and the detected channel.
		/// </summary>
		private ChannelSelectionManager mChannelSelectionManager;

		/// <summary>
		/// The tree view, config files and device information controls are created in InitializeUI,
		/// the wizard and configuration in InitializeComponent, and the workflow in OnInit.
		/// </summary>
		private FirmwareTreeView mFirmwareTreeView;
		private FirmwareWizard fwWizard;
		private FirmwareConfiguration fwConfiguration;
		private FirmwareConfigurationFiles mFirmwareConfigFiles;
		private DeviceInformationControl mDeviceInformationControl;
		private FirmwareWorkflow mWorkflow;

		private Ixmetia.Common.Localization.ResourceManagerSetter resourceManagerSetter1;

		/// <summary>
		/// Returns null when no channel was found or it has no table. CheckFirmwareUpdatePossible
		/// and CheckForDeviceChange dereference it directly, so they depend on SearchDevices having
		/// set mChannel before them.
		/// </summary>
		private DeviceTable DeviceTable
		{
			get
			{
				if ((this.mChannel != null) && (this.mChannel.DeviceTable != null))
				{
					return (DeviceTable)this.mChannel.DeviceTable;
				}
				return null;
			}

		}

		/// <summary>
		/// Root of the topology, set in OnInit. Its ChildNodes are the device DTMs whose open
		/// functions must be closed before an update.
		/// </summary>
		private DtmNode mCommDtmNode;

		/// <summary>
		/// Runtime setup is left to OnInit, because localization and kernel access come from the
		/// DTM, which the constructor does not have.
		/// </summary>
		public FirmwareControl()
		{
			if (this.DesignMode)
			{
				// enforce correct background colors in design mode
				this.InitializeUI();
			}
		}

		/// <summary>
		/// Order matters here. Localization must be set before InitializeUI, since the child
		/// controls take it in their constructors. The workflow must exist before RegisterEvents
		/// subscribes to its events.
		/// </summary>
		protected override void OnInit(int functionId)
		{
			base.OnInit(functionId);

			// set localization here
			this.Localization = this.DTM.Kernel.Localization;

			this.InitializeUI();

			mCommDtmNode = DTM.Kernel.TopologyManager.GetRootDtmNode();

			// Cast to this DTM's own Channels type to reach its ChannelSelectionManager. The base
			// Channels property below is used only for IsChildDtmOnline.
			DRASATOR.CommDTM.DTM.Channels channels = (DRASATOR.CommDTM.DTM.Channels)this.DTM.Kernel.Channels;
			mChannelSelectionManager = channels.ChannelSelectionManager;

			mWorkflow = new FirmwareWorkflow((DTMBOComm)this.DTM, this);

			this.fwWizard.Init();
			this.mFirmwareTreeView.Init();

			this.RegisterEvents();

			// Preparation runs on a pool thread so OnInit can return. That thread may block for
			// several seconds while waiting for DTM functions to close, and it shows dialogs
			// itself. The UI work it triggers is marshalled back through Invoke.
			ThreadPool.QueueUserWorkItem(
				obj =>
				{
					this.TryPrepareFirmwareUpdateWorkflow();
				});
		}

		/// <summary>
		/// Runs from the pool thread queued in OnInit, and again on the wizard's Yes buttons. There
		/// are three gates in order. If DTM functions stay open, it warns and closes this control.
		/// If a child DTM stays online, the wizard moves to RetryChildDtmsOnline. Otherwise the
		/// search and build run. A ServiceM channel makes SearchDevices return false after setting
		/// mChannel, so the check below catches it and closes the control.
		/// </summary>
		private void TryPrepareFirmwareUpdateWorkflow()
		{
			// find alle device dtms and close dtm functions

			if (this.CloseAllDeviceDtmFunctions())
			{
				if (this.CheckChildDtmsConnected())
				{
					// search for devices (channel selection manager)
					this.PrepareFirmwareUpdateWorkflow();

					if ((this.mChannel != null) && (this.mChannel.DeviceTable != null)
														&& this.mChannel.DeviceTable.ProtocolType == DeviceProtocolType.ServiceM)
					{
						string messageTitle = Localization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "MSG_TITLE_WARNING");
						string protocolName = this.GetProtocolName(this.mChannel.DeviceTable.ProtocolType);
						string text = Localization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "ERR_TEXT_FIRMWARE_PROTOCOL_NOT_SUPPORTED", protocolName);

						this.Kernel.OnQuanevelInfoDialog(text, messageTitle);

						base.CloseRequest();
					}
				}
				else
				{
					// This method may be running on the pool thread while the wizard is a UI
					// control, so the mode change is marshalled through Invoke.
					this.Invoke(new Action(() => { this.fwWizard.Mode = WizardMode.RetryChildDtmsOnline; }));
				}
			}
			else
			{
				this.Kernel.OnQuanevelWarningDialog(
					Localization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "WARN_TEXT_FIRMWARE_NOTALLDTMFUNCTIONS_CLOSED"),
					Localization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "WARN_TITLE_FIRMWARE_NOTALLDTMFUNCTIONS_CLOSED"));

				this.CloseRequest();
			}
		}

		/// <summary>
		/// ServiceM gets a fixed display name. Any other value falls back to the enum member name
		/// read from the channel's device table.
		/// </summary>
		private string GetProtocolName(DeviceProtocolType protocolType)
		{
			if (protocolType == DeviceProtocolType.ServiceM)
			{
				return "DrasatorModbusServiceM";
			}
			else
			{
				return Enum.GetName(typeof (DeviceProtocolType), this.mChannel.DeviceTable.ProtocolType);
			}
		}

		/// <summary>
		/// With no child DTMs there is nothing to close, so it returns true. If the first child
		/// does not implement IDtmFunctions, a warning is shown and true is still returned, so
		/// preparation goes on. Otherwise it closes open functions and polls until they are gone.
		/// </summary>
		private bool CloseAllDeviceDtmFunctions()
		{
			if (this.mCommDtmNode.ChildNodes.Length == 0)
			{
				return true;
			}

			// search for DTMfunctions
			if (this.IsCloseForDtmFunctionsOfAllDeviceDtmsCallable())
			{
				if (!this.AreAllDtmFunctionsOfAllDeviceDtmsClosed())
				{
					// The count comes from all child DTMs, and is taken before closing.
					// It is the target that GetNumberOfExecutedPrepareToReleases is compared
					// against.
					int openFunctionsCount = this.GetAllOpenDtmFunctionsOfAllDeviceDtms().Count;

					this.CloseAllDtmFunctions();

					// wait up to 36 x 200 ms or until the number of executed prepareToReleases equals the number of open dtmFunctions
					for (int counter = 0; counter <= 35; counter++)
					{
						Application.DoEvents();

						if (this.AreAllDtmFunctionsOfAllDeviceDtmsClosed() || this.GetNumberOfExecutedPrepareToReleases() == openFunctionsCount)
						{
							break;
						}
						Thread.Sleep(200);
					}
				}
				// The loop may have ended on the count match, but success is decided only by
				// whether the open list is now empty.
				return this.AreAllDtmFunctionsOfAllDeviceDtmsClosed();
			}
			else
			{
				// display a warning, but no user question
				this.Kernel.OnQuanevelWarningDialog(
					Localization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "WARN_TEXT_FIRMWARE_NOTALLDTMFUNCTIONS_CLOSED_2"),
					Localization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "WARN_TITLE_FIRMWARE_NOTALLDTMFUNCTIONS_CLOSED"));

				return true;
			}
		}

		/// <summary>
		/// Counts only functions that still appear in the open list. A function that has already
		/// dropped out of that list adds nothing to the count.
		/// </summary>
		private int GetNumberOfExecutedPrepareToReleases()
		{
			int prepareToReleaseExecuted = 0;

			foreach (IDtmPo dtmFunction in this.GetAllOpenDtmFunctionsOfAllDeviceDtms())
			{
				if (dtmFunction.PrepareToReleaseExecuted)
				{
					prepareToReleaseExecuted++;
				}
			}

			return prepareToReleaseExecuted;
		}

		/// <summary>
		/// CloseDtmFunction is called on each entry of a list built once before the loop. Whether
		/// they really closed is checked afterwards by the polling in CloseAllDeviceDtmFunctions.
		/// </summary>
		private void CloseAllDtmFunctions()
		{
			if (this.mCommDtmNode.ChildNodes.Length == 0)
			{
				return;
			}

			// close all DTM functions
			this.GetAllOpenDtmFunctionsOfAllDeviceDtms().ForEach(
				dtmFuntion =>
				{
					dtmFuntion.CloseDtmFunction();
				});
		}

		private bool AreAllDtmFunctionsOfAllDeviceDtmsClosed()
		{
			if (this.mCommDtmNode.ChildNodes.Length == 0)
			{
				return true;
			}

			return this.GetAllOpenDtmFunctionsOfAllDeviceDtms().Count == 0;
		}

		/// <summary>
		/// A fresh list is built on every call. Child DTMs that do not implement IDtmFunctions are
		/// skipped, so their functions never count as open.
		/// </summary>
		private List<IDtmPo> GetAllOpenDtmFunctionsOfAllDeviceDtms()
		{
			List<IDtmPo> dtmFunctions = new List<IDtmPo>();
			foreach (DtmNode dtmNode in this.mCommDtmNode.ChildNodes)
			{
				IDtmFunctions dtmFunctionsOfDtm = dtmNode.Dtm as IDtmFunctions;
				if (dtmFunctionsOfDtm != null)
				{
					dtmFunctions.AddRange(dtmFunctionsOfDtm.GetAllOpenDtmFunctions());
				}
			}
			return dtmFunctions;
		}

		/// <summary>
		/// Only the first child node is tested. The false result for no children is not reached
		/// from CloseAllDeviceDtmFunctions, which returns true for that case first.
		/// </summary>
		private bool IsCloseForDtmFunctionsOfAllDeviceDtmsCallable()
		{
			// important for old ParameterChannelDTMs (CommSerialDrv = 131074 and HART-DTM)
			if (this.mCommDtmNode.ChildNodes.Length == 0)
			{
				return false;
			}
			return (this.mCommDtmNode.ChildNodes[0].Dtm is IDtmFunctions);
		}

		/// <summary>
		/// Returns true when no child DTM is online. If one is online, the user is asked Yes/No
		/// with No as default, and true follows only on Yes when Disconnect succeeds. A missing
		/// ExtensionPlugInCallback, a No answer or a failed Disconnect each give false.
		/// </summary>
		private bool CheckChildDtmsConnected()
		{
			if (this.Channels.IsChildDtmOnline)
			{
				if (this.Kernel.ExtensionPlugInCallback != null)
				{
					string message = this.Localization.GetResString (DRASATOR.LevelControlLib.Config.DefaultResource + ("MSG_TEXT_DEVICE_DTM_ONLINE"));
					string caption = this.Localization.GetResString (DRASATOR.LevelControlLib.Config.DefaultResource + ("MSG_TITLE_DEVICE_DTM_ONLINE"));
					ResultMessageEnum val = this.Kernel.OnQuanevelDialog (message, caption, MessageTypesEnum.messageQuestion, MessageButtonsEnum.buttonsYesNo, MessageDefaultEnum.buttonNo);
					if (val == ResultMessageEnum.buttonYes && this.Kernel.ExtensionPlugInCallback.Disconnect ())
					{
						return true;
					}
				}
			}
			else
			{
				// child dtm already offline
				return true;
			}
			return false;
		}


		private KernelCommDtm Kernel
		{
			get
			{
				return (KernelCommDtm) this.DTM.Kernel;
			}
		}

		private DRASATOR.DTMLib.Channels Channels
		{
			get
			{
				return (DRASATOR.DTMLib.Channels) this.DTM.Kernel.Channels;
			}
		}

		/// <summary>
		/// The body runs on the UI thread through Invoke, so the pool-thread caller waits until it
		/// finishes. Messages and the old workflow are cleared before searching, so a failed search
		/// leaves nothing from an earlier run. On success, the workflow is built from the channel
		/// first, and the tree view and config files are built from it. Next the activity handlers
		/// are attached, then the mode is set to Start, and only then is a node selected.
		/// </summary>
		private void PrepareFirmwareUpdateWorkflow()
		{
			// the following invoke is required for a displayed dialog from the function manager before the workflow/controls update
			this.Invoke(
				new Action(
				() =>
				{
					try
					{
						this.Cursor = Cursors.WaitCursor;

						this.mDeviceInformationControl.ClearMessages();

						this.mWorkflow.Clear();
						bool found = this.SearchDevices();
						if (found)
						{
							this.mWorkflow.Build(this.mChannel);
							this.mFirmwareTreeView.Build(this.mWorkflow);
							this.mFirmwareConfigFiles.Init(this.DTM, this.mChannel, this.mWorkflow);

							OnWorkflowBuilt();

							this.fwWizard.Mode = WizardMode.Start;

							this.SelectFirstDevicenodeInTreeView();
							this.mFirmwareTreeView.PerformClick();
						}
						else
						{
							this.fwWizard.Mode = WizardMode.RetrySearchNoDevice;
						}
					}
					catch (Exception ex)
					{
						this.fwWizard.Mode = WizardMode.RetrySearchNoDevice;
						this.DTM.Kernel.OnError(ex.Message, ex);
						this.ShowMessage(ex.Message);
					}
					finally
					{
						this.Cursor = Cursors.Default;
					}
				}));
		}

		/// <summary>
		/// Selects the first child of the first top-level node. Setting SelectedNode raises
		/// AfterSelect, so OnAfterSelect fills the configuration and information panels. An empty
		/// tree selects nothing.
		/// </summary>
		private void SelectFirstDevicenodeInTreeView()
		{
			if (this.mFirmwareTreeView.Nodes.Count > 0 && this.mFirmwareTreeView.Nodes[0].Nodes.Count > 0)
			{
				this.mFirmwareTreeView.SelectedNode = this.mFirmwareTreeView.Nodes[0].Nodes[0];
			}
		}

		/// <summary>
		/// Goes offline and then online again, and only the result of going online is used. True is
		/// returned only when the active channel is not ServiceM and CheckFirmwareUpdatePossible
		/// passes. ServiceM returns false here without a message; TryPrepareFirmwareUpdateWorkflow
		/// reports it. Exceptions are logged with a generic firmware error text and give false.
		/// </summary>
		private bool SearchDevices()
		{
			try
			{
				this.mChannelSelectionManager.OnlineStateChanged(false, true);
				if (this.mChannelSelectionManager.OnlineStateChanged(true, true))
				{
					this.mChannel = (Channel)this.mChannelSelectionManager.GetActiveChannel();

					if (mChannel.DeviceTable.ProtocolType == DeviceProtocolType.ServiceM)
					{
						return false;
					}

					if (CheckFirmwareUpdatePossible())
					{
						return true;
					}
				}
				else
				{
					string messageTitle = Localization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "MSG_TITLE_WARNING");
					string text = Localization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "ERR_TEXT_FIRMWARE_NO_DEVICE_FOUND");
					this.Kernel.OnQuanevelInfoDialog(text, messageTitle);
				}
			}
			catch (Exception ex)
			{
				string text = this.Localization.GetResString(DRASATOR.LevelControlLib.Configuration.ConfigurationManagerBase.DTMConfigurationCommDTM.DefaultResource + "ERR_TEXT_FIRMWARE_UNKNOWN_ERROR");
				this.Kernel.OnError(text, ex);
			}
			return false;
		}

		private bool CheckFirmwareUpdatePossible()
		{
			string messageTitle = this.Localization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + ("MSG_TITLE_WARNING"));

			//
			// check device families
			//
			bool isDtmOnline;
			DeviceFamily dtmDeviceFamily = this.mChannelSelectionManager.GetDeviceFamilyOfChildDtm(out isDtmOnline);

			bool found;
			// A child DTM of NoFamily accepts any detected family. For example, a LevelControl DTM
			// with a detected PumpDrive channel fails and shows the wrong-family message, while a
			// NoFamily DTM with the same channel passes on to the install checks.
			DeviceFamily detectedDeviceFamily = this.mChannelSelectionManager.GetDeviceFamilyOfDetectedChannel(out found);

			// A DTM of no family accepts any detected family. Any other family needs the detected
			// family to match exactly.
			if ((dtmDeviceFamily == DeviceFamily.NoFamily) || (dtmDeviceFamily != DeviceFamily.NoFamily && detectedDeviceFamily == dtmDeviceFamily))
			{
				// check for installed device DTMs (MPA, DPA, ...)
				if (detectedDeviceFamily == DeviceFamily.LevelControl && this.DeviceTable.HmiExists && !this.DeviceTable.HmiEntry.IsInBootloadMode)
				{
					// Applies only to a LevelControl device whose HMI entry exists and is not in
					// bootloader mode. The message shows the device id in hex, for example 255 as
					// FF.
					int deviceId = this.DeviceTable.HmiEntry.DeviceId;
					string productID = this.DeviceTable.HmiEntry.ProductID;
					if (!this.Kernel.ConfigurationManager.CheckIsDtmInstalled(deviceId, productID))
					{
						string text = this.Localization.GetResString(DRASATOR.LevelControlLib.Configuration.ConfigurationManagerBase.DTMConfigurationCommDTM.DefaultResource + ("ERR_TEXT_FIRMWARE_DTM_NOT_INSTALLED"), deviceId.ToString("X"), productID);
						this.Kernel.OnQuanevelInfoDialog(text, messageTitle);
						this.ShowMessage(text);
						return false;
					}
				}

				// check if PumpDriveDTM is installed, so we can directly insert it if necessary
				if (detectedDeviceFamily == DeviceFamily.PumpDrive)
				{
					// A null or empty install directory counts as the pump drive DTM not being
					// installed.
					if (PumpDriveConfig.InstallDirectory == null || PumpDriveConfig.InstallDirectory.Length == 0)
					{
						string text = this.Localization.GetResString(DRASATOR.LevelControlLib.Configuration.ConfigurationManagerBase.DTMConfigurationCommDTM.DefaultResource + (
							"ERR_TEXT_FIRMWARE_PUMPDRIVE_DTM_NOT_INSTALLED"));
						this.Kernel.OnQuanevelInfoDialog(text, messageTitle);
						this.ShowMessage(text);
						return false;
					}
				}

				// This is reached only when the families match and neither install check applied
				// or failed.
				return true;
			}
			else
			{
				string text = Localization.GetResString(DRASATOR.LevelControlLib.Configuration.ConfigurationManagerBase.DTMConfigurationCommDTM.DefaultResource + "ERR_TEXT_WRONG_DEVICE_FAMILY_CONNECTED");
				this.Kernel.OnQuanevelInfoDialog(text, messageTitle);
				this.ShowMessage(text);
			}
			return false;
		}

		/// <summary>
		/// Removing the handler before adding it keeps each workstep at one subscription, and
		/// removing an absent handler has no effect for ordinary events.
		/// </summary>
		private void OnWorkflowBuilt()
		{
			FirmwareControl.UnregisterWorkstepActivityChangedEvents(mWorkflow, WorkstepActivityChangedEventhandler);
			FirmwareControl.RegisterWorkstepActivityChangedEvents(mWorkflow, WorkstepActivityChangedEventhandler);
		}

		/// <summary>
		/// Subscribes every WorkstepUpdate in the tree below the root, found depth-first. The root
		/// must be a FirmwareWorkstep or the cast throws.
		/// </summary>
		public static void RegisterWorkstepActivityChangedEvents(FirmwareWorkflow workflow, Workstep.WorkstepActivityChangedDelegate activityChangedEventhandler)
		{
			foreach (WorkstepUpdate workstep in FirmwareControl.GetAllChildUpdateWorksteps((FirmwareWorkstep)workflow.RootWorkstep))
			{
				workstep.WorkstepActivityChanged += activityChangedEventhandler;
			}
		}

		public static void UnregisterWorkstepActivityChangedEvents(FirmwareWorkflow workflow, Workstep.WorkstepActivityChangedDelegate activityChangedEventhandler)
		{
			foreach (WorkstepUpdate workstep in FirmwareControl.GetAllChildUpdateWorksteps((FirmwareWorkstep)workflow.RootWorkstep))
			{
				workstep.WorkstepActivityChanged -= activityChangedEventhandler;
			}
		}

		/// <summary>
		/// Any change in which worksteps are active recomputes whether Start is enabled.
		/// </summary>
		void WorkstepActivityChangedEventhandler(Workstep wsCurrent)
		{
			this.UpdateStartButton();
		}

		/// <summary>
		/// Routes the button by the wizard's current mode. A mode or button without a case here is
		/// ignored.
		/// </summary>
		private void OnWizardButtonSelected(WizardMode mode, WizardButton selectedButton)
		{
			switch (mode)
			{
				case WizardMode.Start:
					this.OnWizardStartButtonSelected(selectedButton);
					break;

				case WizardMode.Running:
					this.OnWizardRunningButtonSelected(selectedButton);
					break;

				case WizardMode.RetryWorkstep:
					this.OnWizardRetryWorkstepButtonSelected(selectedButton);
					break;

				case WizardMode.MoreUpdates:
				case WizardMode.RetrySearchDevicesChanged:
				case WizardMode.RetrySearchNoDevice:
					this.OnWizardDoAgainButtonSelected(selectedButton);
					break;

				case WizardMode.RetryChildDtmsOnline:
					this.OnWizardRetryChildDtmsOfflineButtonSelected(selectedButton);
					break;

				case WizardMode.ConfirmStart:
					this.OnWizardConfirmButtonSelected(selectedButton);
					break;
			}
		}

		/// <summary>
		/// From a wizard button this runs on the UI thread, not the pool thread, and Invoke called
		/// on the control's own thread runs the delegate directly.
		/// </summary>
		private void OnWizardRetryChildDtmsOfflineButtonSelected(WizardButton selectedButton)
		{
			switch (selectedButton)
			{
				case WizardButton.Yes:
					this.TryPrepareFirmwareUpdateWorkflow();
					break;

				case WizardButton.No:
					base.CloseRequest();
					break;
			}
		}

		/// <summary>
		/// Yes starts despite the version warning; No goes back to Start mode without starting.
		/// </summary>
		private void OnWizardConfirmButtonSelected(WizardButton selectedButton)
		{
			switch (selectedButton)
			{
				case WizardButton.Yes:
					this.StartUpdate();
					break;

				case WizardButton.No:
					this.fwWizard.Mode = WizardMode.Start;
					break;
			}
		}

		/// <summary>
		/// Returns true as soon as an active WorkstepFirmware reports FilesNoValidVersions or
		/// FileIsOlder, and that result sends the Start button to ConfirmStart. Inactive steps and
		/// non-firmware steps are skipped, and false means no step needs confirming.
		/// </summary>
		static bool CheckFirmwareIsUpToDate(FirmwareWorkflow workflow)
		{
			foreach (WorkstepUpdate workstep in FirmwareControl.GetAllChildUpdateWorksteps((FirmwareWorkstep)workflow.RootWorkstep))
			{
				var firmwareWorkstep = workstep as WorkstepFirmware;
				if (firmwareWorkstep != null && workstep.Active)
				{
					string message;
					var upDateRecommendation = firmwareWorkstep.GetFileUpToDateState(out message);
					if (upDateRecommendation == UpToDateState.FilesNoValidVersions
						|| upDateRecommendation == UpToDateState.FileIsOlder)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Pre-order depth-first walk that includes the given workstep itself when it is a
		/// WorkstepUpdate. For example, a non-update root with children A, which has child A1, and
		/// B, all updates, gives [A, A1, B].
		/// </summary>
		public static List<WorkstepUpdate> GetAllChildUpdateWorksteps(FirmwareWorkstep selectedWorkstep)
		{
			List<WorkstepUpdate> ws = new List<WorkstepUpdate>();
			FirmwareControl.AddUpdateWorksteps(ws, selectedWorkstep);
			return ws;
		}

		private static void AddUpdateWorksteps(List<WorkstepUpdate> listOfWorksteps, FirmwareWorkstep workstep)
		{
			var updateWorkstep = workstep as WorkstepUpdate;
			if (updateWorkstep != null)
			{
				listOfWorksteps.Add(updateWorkstep);
			}
			foreach (FirmwareWorkstep subWorkstep in workstep.Childs)
			{
				FirmwareControl.AddUpdateWorksteps(listOfWorksteps, subWorkstep);
			}
		}

		/// <summary>
		/// Start asks for confirmation only when an active firmware step needs it, and otherwise
		/// starts at once.
		/// </summary>
		private void OnWizardStartButtonSelected(WizardButton selectedButton)
		{
			switch (selectedButton)
			{
				case WizardButton.Start:
					if (CheckFirmwareIsUpToDate(this.mWorkflow))
					{
						this.fwWizard.Mode = WizardMode.ConfirmStart;
					}
					else
						this.StartUpdate();
					break;

				case WizardButton.Close:
					base.CloseRequest();
					break;
			}
		}

		/// <summary>
		/// The workflow starts only when CheckForDeviceChange finds no problem. Otherwise the
		/// wizard goes to RetrySearchDevicesChanged, whose Yes reruns the whole preparation.
		/// </summary>
		void StartUpdate()
		{
			if (!this.CheckForDeviceChange())
			{
				this.mWorkflow.Start();
			}
			else
			{
				this.ShowMessage(this.Localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_FIRMWARE_DEVICES_CHANGED"));
				this.fwWizard.Mode = WizardMode.RetrySearchDevicesChanged;
			}
		}

		/// <summary>
		/// True when there is at least one drive and drives are running. It adds its own message,
		/// and StartUpdate then adds the devices-changed message as well.
		/// </summary>
		private bool CheckForDeviceChange()
		{
			// check if devices are still there and haven't changed
			if (this.DeviceTable.NumberOfDrives > 0 && this.DeviceTable.DrivesAreRunning)
			{
				this.ShowMessage(this.Localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_FIRMWAREDOWNLOAD_NOTALLDRIVESOFF"));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Pattern shared by the workflow handlers below: when raised on another thread and the
		/// window handle exists, the handler re-invokes itself on the UI thread and returns.
		/// Without a handle it runs on the raising thread.
		/// </summary>
		private void OnWorkflowStarted(Workflow workflow)
		{
			if (this.InvokeRequired && this.IsHandleCreated)
			{
				this.Invoke(new WorkflowDelegate(this.OnWorkflowStarted), new object[] { workflow });
				return;
			}
			this.fwWizard.Mode = WizardMode.Running;
		}

		private void OnWorkstepStarted(Workstep ws)
		{
			if (this.InvokeRequired && this.IsHandleCreated)
			{
				this.Invoke(new WorkstepDelegate(this.OnWorkstepStarted), new object[] { ws });
				return;
			}
			// Tree nodes are matched by the workstep's FullPath; a workstep without a node only
			// updates the wizard and messages.
			FirmwareTreeNode node = this.mFirmwareTreeView.SearchNode(ws.FullPath);
			if (node != null)
			{
				node.State = ws.State;
			}
			this.fwWizard.Mode = WizardMode.Running;
			this.ShowMessage(this.Localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "MSG_TEXT_FIRMWARE_WORKSTEP_INPROGRESS", new object[] { ws.Label }));
		}

		private void OnWorkstepInterrupted(Workstep wsCurrent)
		{
			if (this.InvokeRequired && this.IsHandleCreated)
			{
				this.Invoke(new WorkstepDelegate(this.OnWorkstepInterrupted), new object[] { wsCurrent });
				return;
			}
			this.fwWizard.Mode = WizardMode.RetryWorkstep;
		}

		/// <summary>
		/// Both outcomes copy the workstep's state to its tree node. A successful step also shows
		/// its SuccessMessage when that is not empty.
		/// </summary>
		private void OnWorkstepFinished(Workstep ws)
		{
			if (this.InvokeRequired && this.IsHandleCreated)
			{
				this.Invoke(new WorkstepDelegate(this.OnWorkstepFinished), new object[] { ws });
				return;
			}
			if (ws.Succeeded)
			{
				ShowMessage(Localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "MSG_TEXT_FIRMWARE_WORKSTEP_SUCCEEDED", ws.Label));
				if (ws.SuccessMessage.Length > 0)
				{
					ShowMessage(ws.SuccessMessage);
				}
			}
			else
			{
				ShowMessage(Localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "MSG_TEXT_FIRMWARE_WORKSTEP_FAILED", ws.Label));
			}
			FirmwareTreeNode node = this.mFirmwareTreeView.SearchNode(ws.FullPath);
			if (node != null)
			{
				node.State = ws.State;
			}
		}

		/// <summary>
		/// After the result message, the workflow is cleared and the tree is rebuilt from the empty
		/// workflow. The config and info panels are emptied, and MoreUpdates is offered, whose Yes
		/// runs the preparation again.
		/// </summary>
		protected virtual void OnWorkflowFinished(Workflow workflow)
		{
			if (this.InvokeRequired && this.IsHandleCreated)
			{
				this.Invoke(new WorkflowDelegate(this.OnWorkflowFinished), new object[] { workflow });
				return;
			}
			if (this.mWorkflow.Succeeded)
			{
				this.ShowMessage(this.Localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "MSG_TEXT_FIRMWARE_WORKFLOW_SUCCEEDED"));
			}
			else
			{
				this.ShowMessage(this.Localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "MSG_TEXT_FIRMWARE_WORKFLOW_FAILED"));
			}
			this.mWorkflow.Clear();
			this.mFirmwareTreeView.Build(this.mWorkflow);
			this.mFirmwareConfigFiles.Controls.Clear();
			this.mDeviceInformationControl.Clear();
			this.fwWizard.Mode = FirmwareControls.WizardMode.MoreUpdates;
		}

		/// <summary>
		/// While running, only Cancel has an effect.
		/// </summary>
		private void OnWizardRunningButtonSelected(WizardButton selectedButton)
		{
			if (selectedButton == WizardButton.Cancel)
			{
				this.mWorkflow.Cancel();
			}
		}

		/// <summary>
		/// Retry and Continue both report the interrupted current workstep as done, with different
		/// arguments to OnWorkstepDoneEvent.
		/// </summary>
		private void OnWizardRetryWorkstepButtonSelected(WizardButton selectedButton)
		{
			switch (selectedButton)
			{
				case WizardButton.Cancel:
					this.mWorkflow.Cancel();
					break;

				case WizardButton.Retry:
					this.mWorkflow.CurrentWorkstep.OnWorkstepDoneEvent(false, false, true);
					break;

				case WizardButton.Continue:
					this.mWorkflow.CurrentWorkstep.OnWorkstepDoneEvent(false);
					break;
			}
		}

		/// <summary>
		/// Shared by MoreUpdates and both retry-search modes: Yes reruns the full preparation, No
		/// closes.
		/// </summary>
		private void OnWizardDoAgainButtonSelected(WizardButton selectedButton)
		{
			switch (selectedButton)
			{
				case WizardButton.Yes:
					this.TryPrepareFirmwareUpdateWorkflow();
					break;

				case WizardButton.No:
					base.CloseRequest();
					break;
			}
		}

		/// <summary>
		/// Error messages go to the error log as well as to the visible message list.
		/// </summary>
		private void OnWorkflowInformation(string msg, bool error)
		{
			if (error)
			{
				this.DTM.Kernel.ErrorLogger.Error(msg);
			}
			this.ShowMessage(msg);
		}

		private void OnConfigFilesInformation(string msg)
		{
			this.ShowMessage(msg);
		}

		/// <summary>
		/// Prefixes the text with the current local time in the current culture's default format,
		/// separated by " :   ".
		/// </summary>
		void ShowMessage(string msg)
		{
			string timestampedMsg = string.Concat(new string[]
			{
			   DateTime.Now.ToString(),
			   " :   ",
			   msg
			});
			this.Message(timestampedMsg);
		}

		/// <summary>
		/// Messages are dropped while the device information control does not yet exist, that is
		/// before InitializeUI.
		/// </summary>
		private void Message(string msg)
		{
			if (this.mDeviceInformationControl != null)
			{
				this.mDeviceInformationControl.AppendMessage(msg);
			}
		}


		/// <summary>
		/// Cancelling the selection keeps the config panels fixed while a workflow runs.
		/// </summary>
		private void OnBeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			if (this.mWorkflow != null && this.mWorkflow.IsRunning)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Returning false refuses the close while the workflow is running.
		/// </summary>
		protected override bool OnDialogClosing()
		{
			if (this.mWorkflow != null && this.mWorkflow.IsRunning)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Ignored until a channel was found. The node must be a FirmwareTreeNode, and its workstep
		/// drives both the config file designer and the info panel. Errors are logged rather than
		/// thrown to the tree view.
		/// </summary>
		private void OnAfterSelect(object sender, TreeViewEventArgs e)
		{
			try
			{
				if (mChannel != null)
				{
					FirmwareWorkstep workstep = ((FirmwareTreeNode) e.Node).Workstep;

					this.mFirmwareConfigFiles.DesignControl(workstep);

					this.mDeviceInformationControl.UpdateInfo(workstep, this.DeviceTable);
				}
			}
			catch (Exception ex)
			{
				this.Kernel.OnError("Error during selection of a workstep.", ex);
			}
		}

		private void OnAfterCheck(object sender, TreeViewEventArgs e)
		{
		}

		private void OnTreeViewClick(object sender, EventArgs e)
		{
			this.UpdateStartButton();
		}

		/// <summary>
		/// Acts only in Start mode. Start is enabled when at least one active file-based update
		/// step exists and the config files report no invalid firmware files.
		/// </summary>
		private void UpdateStartButton()
		{
			if (fwWizard.Mode == FirmwareControls.WizardMode.Start)
			{
				if (this.IsAtLeastOneWorkstepActivated((FirmwareWorkstep)mWorkflow.RootWorkstep))
					fwWizard.EnableStartButton = !mFirmwareConfigFiles.InvalidFirmwareFiles ;
				else
					fwWizard.EnableStartButton = false;
			}
		}

		/// <summary>
		/// Looks only at active WorkstepUpdateWithFile steps at or below the given workstep; other
		/// update steps do not enable Start.
		/// </summary>
		private bool IsAtLeastOneWorkstepActivated(FirmwareWorkstep workstep)
		{
			List<WorkstepUpdate> list = FirmwareControl.GetAllChildUpdateWorksteps(workstep).FindAll(
				ws => ws is WorkstepUpdateWithFile && ((WorkstepUpdateWithFile) ws).Active);

			return list.Count > 0;
		}


		/// <summary>
		/// Builds settings for a pump drive device DTM from the configuration manager. They combine
		/// the pump drive install directory, the serial driver settings loaded for type 131074 and
		/// PumpDriveConfig constants. Device name and type are set on the result after
		/// construction.
		/// </summary>
		public static DtmSettingsNewDeviceType CreateDtmSettingsForPumpDriveInsourcingDtm(IConfigurationManager configurationManager)
		{
			// Pump Drive Settings
			PumpDriveSettings pumpDriveSettings = configurationManager.GetPumpDriveSettings();

			// Pump Driver Settings
			SerialDriverSettings settings = configurationManager.LoadSerialDriverSettings(131074);					

			DtmFileSettings dtmFileSettings = new DtmFileSettings(
				pumpDriveSettings.InstallDirectory, 
				DRASATOR.DTMLib.Config.Vendor, 
				PumpDriveConfig.DTMName, 
				PumpDriveConfig.FunctionsFile.Name);

			DtmSettingsNewDeviceType newSettings = new DtmSettings (
				settings,
				PumpDriveConfig.FirmwareInformation,
				new ParameterSettings (),
				// new Settings object
				Devices.CreatePumpDriveDRASATORDevice (),
				// new Info object
				DTMInfo.PumpDriveDTM2,
				// new DTM file
				new FileInfo ("NoFile"),
				PumpDriveConfig.DTMTypeDescription,
				// path to DTM files
				pumpDriveSettings.InstallDirectory,
				dtmFileSettings,
				true/*service=true*/
			);

			newSettings.SetDevicename (PumpDriveConfig.DTMTypeDescription);

			newSettings.SetDeviceType (131074);

			return newSettings;
		}

		/// <summary>
		/// Goes offline unless the wizard is waiting in RetryChildDtmsOnline while the child DTM is
		/// still online, which leaves that child's connection untouched. Then each handler from
		/// RegisterEvents is removed, the child controls are released, and the workflow is disposed
		/// before the base release.
		/// </summary>
		protected override void OnPrepareToRelease()
		{
			if (this.mChannelSelectionManager != null)
			{
				if (fwWizard.Mode != FirmwareControls.WizardMode.RetryChildDtmsOnline || !this.Channels.IsChildDtmOnline)
				{
					// go offline
					this.mChannelSelectionManager.OnlineStateChanged(false, true);
				}
			}

			this.fwWizard.ButtonSelected -= OnWizardButtonSelected;
			this.fwWizard.PrepareToRelease();

			this.mFirmwareConfigFiles.InformationEvent -= OnConfigFilesInformation;
			this.mFirmwareConfigFiles.PrepareToRelease();

			this.mFirmwareTreeView.AfterCheck -= this.OnAfterCheck;
			this.mFirmwareTreeView.AfterSelect -= this.OnAfterSelect;
			this.mFirmwareTreeView.BeforeSelect -= this.OnBeforeSelect;
			this.mFirmwareTreeView.Click -= this.OnTreeViewClick;
			this.mFirmwareTreeView.PrepareToRelease();

			if (this.mWorkflow != null)
			{
				this.mWorkflow.InformationEvent -= this.OnWorkflowInformation;
				this.mWorkflow.WorkflowStarted -= this.OnWorkflowStarted;
				this.mWorkflow.WorkflowFinished -= this.OnWorkflowFinished;
				this.mWorkflow.WorkstepStarted -= this.OnWorkstepStarted;
				this.mWorkflow.WorkstepInterrupted -= this.OnWorkstepInterrupted;
				this.mWorkflow.WorkstepFinished -= this.OnWorkstepFinished;
				this.mWorkflow.Dispose();
			}

			base.OnPrepareToRelease();
		}

		/// <summary>
		/// Called once in OnInit, after the workflow exists. Each subscription here is removed in
		/// OnPrepareToRelease, so a new one must be added to both places.
		/// </summary>
		private void RegisterEvents()
		{
			this.fwWizard.ButtonSelected += OnWizardButtonSelected;

			this.mFirmwareConfigFiles.InformationEvent += OnConfigFilesInformation;

			this.mWorkflow.InformationEvent += this.OnWorkflowInformation;
			this.mWorkflow.WorkflowStarted += this.OnWorkflowStarted;
			this.mWorkflow.WorkflowFinished += this.OnWorkflowFinished;
			this.mWorkflow.WorkstepStarted += this.OnWorkstepStarted;
			this.mWorkflow.WorkstepFinished += this.OnWorkstepFinished;
			this.mWorkflow.WorkstepInterrupted += this.OnWorkstepInterrupted;

			this.mFirmwareTreeView.AfterCheck += this.OnAfterCheck;
			this.mFirmwareTreeView.AfterSelect += this.OnAfterSelect;
			this.mFirmwareTreeView.BeforeSelect += this.OnBeforeSelect;
			this.mFirmwareTreeView.Click += this.OnTreeViewClick;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The designer components come first because fwConfiguration and panelTreeView must exist
		/// before the hand-made controls are added to them. Those controls take Localization in
		/// their constructors.
		/// </summary>
		private void InitializeUI()
		{
			this.InitializeComponent();
		
			mFirmwareConfigFiles = new FirmwareConfigurationFiles(Localization);
			mFirmwareConfigFiles.BackColor = DRASATOR.DTMLib.Config.DRASATORGray;
			// add config controls 
			fwConfiguration.AddConfigFilesControl(mFirmwareConfigFiles);

			mDeviceInformationControl = new DeviceInformationControl(Localization);
			mDeviceInformationControl.BackColor = DRASATOR.DTMLib.Config.DRASATORGray;
			mDeviceInformationControl.SetLabelBackColor(DRASATOR.DTMLib.Config.DRASATORBlue);
			mDeviceInformationControl.SetLabelTextColor(DRASATOR.DTMLib.Config.DRASATORWhite);
			fwConfiguration.AddConfigInfoControl(mDeviceInformationControl);

			this.mFirmwareTreeView = new FirmwareTreeView(Localization);
			mFirmwareTreeView.Dock = DockStyle.Fill;
			this.panelTreeView.Controls.Add(mFirmwareTreeView);

			this.fwWizard.BackColor = DRASATOR.DTMLib.Config.DRASATORGray;

			// Built in OnInit, after the frame has shown and sized the control: lay the docked panels out now.
			this.PerformLayout();
		}

		/// <summary>
		/// Layout is suspended while children are added and resources applied. The resources are
		/// applied through LocalizationManagerResourceManager, so texts come from the DTM's
		/// localization rather than only from the assembly.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirmwareControl));
			this.panelInformation = new System.Windows.Forms.Panel();
			this.fwWizard = new DRASATOR.CommDTM.OCX.FirmwareControls.FirmwareWizard(Localization);
			this.panel2 = new System.Windows.Forms.Panel();
			this.panelConfiguration = new System.Windows.Forms.Panel();
			this.fwConfiguration = new DRASATOR.CommDTM.OCX.FirmwareControls.FirmwareConfiguration(Localization);
			this.panelTreeView = new System.Windows.Forms.Panel();
			this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
			System.ComponentModel.ComponentResourceManager manager = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(Localization, typeof(FirmwareControl));
			this.panelInformation.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panelConfiguration.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelInformation
			// 
			this.panelInformation.Controls.Add(this.fwWizard);
			manager.ApplyResources(this.panelInformation, "panelInformation");
			this.panelInformation.Name = "panelInformation";
			// 
			// fwWizard
			// 
			manager.ApplyResources(this.fwWizard, "fwWizard");
			this.fwWizard.EnableStartButton = true;
			this.fwWizard.Mode = DRASATOR.CommDTM.OCX.FirmwareControls.WizardMode.Start;
			this.fwWizard.Name = "fwWizard";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panelConfiguration);
			this.panel2.Controls.Add(this.panelTreeView);
			manager.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// panelConfiguration
			// 
			this.panelConfiguration.Controls.Add(this.fwConfiguration);
			manager.ApplyResources(this.panelConfiguration, "panelConfiguration");
			this.panelConfiguration.Name = "panelConfiguration";
			// 
			// fwConfiguration
			// 
			manager.ApplyResources(this.fwConfiguration, "fwConfiguration");
			this.fwConfiguration.Name = "fwConfiguration";
			// 
			// panelTreeView
			// 
			manager.ApplyResources(this.panelTreeView, "panelTreeView");
			this.panelTreeView.Name = "panelTreeView";
			// 
			// FirmwareControl
			// 
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panelInformation);
			this.Name = "FirmwareControl";
			manager.ApplyResources(this, "$this");
			this.panelInformation.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panelConfiguration.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
