/*
 * Provides a COM-visible abstract communication channel that links FDT channel callbacks
 * (connections, transactions, scans, child add/remove checks) to an IOJobManager that each derived
 * class builds. Device information is read from the device table of the job manager's current
 * transport handler; the IDevices interfaces pass calls on to that table and return fixed
 * fallbacks when it is missing. Automatic topology building and connected-child detection both
 * check that table for boot mode and then pick a DTM device type. Validating a child and updating
 * the device table both depend on the ChannelSelectionManager held by the Channels class at the
 * end of the file, which they reach by casting the kernel's channel collection.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using DRASATOR.BusinessModel.Fdt.XML;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.ExtensionPlugIn.ComInterfaces;
using DRASATOR.DTMLib.TopologyScan;
using DRASATOR.IDTMLib.AutomaticScan;
using DRASATOR.IDTMLib.Exceptions;
using DRASATOR.IDTMLib.Project;
using Ixmetia.Common;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Engine.Channel;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.XML;
using Ixmetia.IDTMKit.CommDTM;
using Jigfdt.Fdt100;
using IAutomaticScan = DRASATOR.IDTMLib.AutomaticScan.IAutomaticScan;
using IProjectLoad = DRASATOR.IDTMLib.Project.IProjectLoad;

namespace DRASATOR.DTMLib
{
	/// <summary>
	/// Derived classes supply the IO job manager, the connect request and response objects, the
	/// comm DTM info and the DTM device types for standard and pump drive devices.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public abstract class CommunicationChannel : Ixmetia.DTMKit.Engine.Channel.CommunicationChannel,
			IFdtChannelScan,
			ICommDTM,
			DRASATOR.IDTMLib.DeviceInformation.IDevices4,
			IAutomaticScan,
			IChannel,
			IProjectLoad,
			IConnectedChildDtmDetector
	{
		// <summary>
		// For the parameterization.
		// </summary>
		private DRASATOR.DTMLib.Drivers.Parameters mParametersHandler;

		/// <summary>
		/// Protected so derived channels can set it; FunctionsHandler returns it unchanged.
		/// </summary>
		protected Ixmetia.DTMKit.Engine.Functions mFunctionsHandler;

		// <summary>
		// Object to handle all IO operations for this object.
		// </summary>
		private DRASATOR.DTMLib.Drivers.IOJobManager mIOJobManager;

		/// <summary>
		/// Written only through IProjectLoad.ReassignChannelAllowed. While true,
		/// OnChannelValidateAddChild accepts a child without asking the ChannelSelectionManager,
		/// provided the channel has no child yet.
		/// </summary>
		private bool mReassignChannelAllowed = false;

		#region public
		public Ixmetia.DTMKit.Engine.Functions FunctionsHandler
		{
			get
			{
				return mFunctionsHandler;
			}
		}

		public DRASATOR.DTMLib.Drivers.IOJobManager IOJobManager
		{
			get
			{
				return mIOJobManager;
			}
		}

		/// <summary>
		/// Hides the base Kernel property; the as cast yields null when the kernel is of another
		/// type.
		/// </summary>
		public new DRASATOR.DTMLib.Engine.Kernel Kernel
		{
			get
			{
				return mKernel as DRASATOR.DTMLib.Engine.Kernel;
			}
		}
		#endregion

		#region constructor
		protected CommunicationChannel(Ixmetia.DTMKit.Engine.Kernel kernel)
				: base(kernel)
		{
			// This abstract call runs before the derived constructor body, so an override must not
			// depend on state that the derived constructor sets.
			mIOJobManager = this.BuildIOJobManager(kernel);

			// Stays null if the kernel's parameters are another type;
			// CreateTransportHandlerGroupAndParameter relies on it being set.
			DRASATOR.DTMLib.Drivers.Parameters parameters = mKernel.Parameters as DRASATOR.DTMLib.Drivers.Parameters;
			mParametersHandler = parameters;


		}

		protected abstract DRASATOR.DTMLib.Drivers.IOJobManager BuildIOJobManager(Ixmetia.DTMKit.Engine.Kernel kernel);
		#endregion

		#region Base methods overridden
		/// <summary>
		/// Closes the job manager before preparing it for release and returns the result of Close;
		/// with no manager there is nothing to close, so it reports true.
		/// </summary>
		public override bool OnPrepareToRelease()
		{
			if (mIOJobManager != null)
			{
				bool returnVal = mIOJobManager.Close();
				mIOJobManager.PrepareToRelease();
				return returnVal;
			}
			return true;

		}

		/// <summary>
		/// The first connection opens communication without rebuilding the device table. When the
		/// kernel's channel collection reports an active automatic scan, transport handlers are not
		/// pinged.
		/// </summary>
		protected override bool OnFirstConnection(Ixmetia.DTMKit.Engine.Channel.Connection c)
		{
			bool pingTransportHandlers = true;
			IAutomaticScan2 automaticScan = mKernel.Channels as IAutomaticScan2;
			if (automaticScan != null && automaticScan.IsAutomaticScanActive)
			{
				pingTransportHandlers = false;
			}
			return Open(false, pingTransportHandlers);
		}

		/// <summary>
		/// Only the current transport handler's driver is closed; the job manager stays in place,
		/// so a later first connection can reopen it through Open.
		/// </summary>
		protected override void OnLastConnectionClosed()
		{
			if (mIOJobManager != null && mIOJobManager.mIOTransportHandler != null)
			{
				if (mIOJobManager.mIOTransportHandler.Driver != null)
				{
					mIOJobManager.mIOTransportHandler.Driver.Close();
				}
			}

		}

		protected abstract DRASATORConnectResponse CreateConnectResponse();

		protected abstract DRASATORConnectRequest CreateConnectRequest();

		/// <summary>
		/// The response document stays null until the device table exists and is complete, so a
		/// connection made before the table is built gets no response. The method returns true in
		/// every case.
		/// </summary>
		protected override bool OnNewConnection(Ixmetia.DTMKit.Engine.Channel.Connection c, string xmldoc, ref string reponseDoc)
		{
			DRASATOR.DTMLib.Communication.Connection connection = c as DRASATOR.DTMLib.Communication.Connection;

			CreateConnectRequest().Load(xmldoc);

			if (DeviceTable != null && DeviceTable.IsCompleted)
			{
				reponseDoc = GetConnectResponse(DeviceTable, connection);
			}
			else
			{
				reponseDoc = null;
			}

			return true;
		}

		/// <summary>
		/// Only the first matching error is set, in this order: no device connected, HMI or device
		/// in boot mode, subdevice user ids not unique. If none match, CommunicationError is left
		/// unset and the XML carries only the communication reference.
		/// </summary>
		private string GetConnectResponse(DeviceTableBase deviceTable, DRASATOR.DTMLib.Communication.Connection modbusConnection)
		{
			DRASATORConnectResponse response = CreateConnectResponse();
			response.CommunicationReference = modbusConnection.CommunicationReference;

			if (deviceTable.DeviceConnected == false)
			{
				response.CommunicationError = Localization.GetResString(Config.DefaultResource + "ERR_TEXT_CONNECT_NODEVICE");
			}
			else if (deviceTable.CheckIsHmiInBootmode() || deviceTable.CheckIsDeviceInBootmode())
			{
				response.CommunicationError = Localization.GetResString(Config.DefaultResource + "ERR_TEXT_CONNECT_BOOTMODE");
			}
			else if (!deviceTable.CheckUserIdsSubdevicesUnique())
			{
				response.CommunicationError = Localization.GetResString(Config.DefaultResource + "ERR_TEXT_CONNECT_USERIDSNOTUNIQUE");
			}

			return response.XML;
		}

		/// <summary>
		/// opens the communication
		/// </summary>
		/// <param name="pingTransportHandlers">if a connected dtm is found, the ping is not necessary, because the connected dtm has done it</param>
		public bool Open(bool buildDeviceTable, bool pingTransportHandlers)
		{
			// Returns false when no job manager exists; otherwise returns the manager's Open
			// result.
			return this.mIOJobManager != null && this.mIOJobManager.Open(buildDeviceTable, pingTransportHandlers);
		}

		/// <summary>
		/// Switching communication on rebuilds the device table and pings the transport handlers.
		/// Switching it off closes the job manager but keeps it, so it can be reopened.
		/// </summary>
		public override void OnIFdtCommunicationChanged(bool onoff)
		{
			if (onoff)
			{
				this.Open(true, true);
			}
			else
			{
				if (this.IOJobManager != null)
				{
					this.IOJobManager.Close();
				}
			}
		}

		protected override bool OnDisconnectRequest()
		{
			return true;
		}

		protected override void OnChannelAddChild(string tag)
		{
		}

		/// <summary>
		/// Accepts a child only when this channel has none and one of these holds: a project reload
		/// allows reassignment, no channel is active, this channel is the active one, or the active
		/// channel is not online and has no children. Example: if another channel is active and
		/// online, false is returned. If no selection manager exists, false is returned.
		/// </summary>
		protected override bool OnChannelValidateAddChild(string tag)
		{
			// Channel already has a child?
			if (DtmChildList != null && DtmChildList.Length >= 1)
			{
				return false;
			}

			if (this.mReassignChannelAllowed == true)
			{
				// Child allowed to add because project is loaded from FDT or ProjectFile.
				// Add empty dtm without child produced -> CheckChildOfChild sets ActChannel.
				return true;
			}

			// This is a hard cast, so a kernel whose channel collection is not a Channels instance
			// throws InvalidCastException here.
			ChannelSelectionManager activeChannelManager = ((Channels)mKernel.Channels).ChannelSelectionManager;
			if (activeChannelManager != null)
			{
				// Is channel active?
				CommunicationChannel activeChannel = activeChannelManager.GetActiveChannel();
				if (activeChannel != null)
				{
					if (activeChannel == this)
					{
						return true;
					}
					// This point is reached only when activeChannel is another channel, so only
					// its online state and child count matter.
					if (activeChannel != this && activeChannel.Kernel.State != DTMState.Online)
					{
						if (activeChannel.DtmChildList == null || activeChannel.DtmChildList.Length == 0)
						{
							return true;
						}
					}
					return false;
				}
				else
				{
					return true;
				}
			}

			return false;
		}

		protected override void OnChannelRemoveChild(string tag)
		{
		}

		protected override bool OnChannelValidateRemoveChild(string tag)
		{
			return true;
		}

		/// <summary>
		/// Each FDT transaction becomes an FDTDeviceJob queued on the job manager. Without a
		/// manager, true is still returned.
		/// </summary>
		protected override bool OnTransaction(string _id, Ixmetia.DTMKit.Engine.Channel.Connection _connection, Ixmetia.DTMKit.XML.DocumentHandler _doc)
		{
			if (mIOJobManager != null)
			{
				mIOJobManager.Add(new FDTDeviceJob(_connection, _id, _doc));
			}

			return true;
		}
		#endregion

		/// <summary>
		/// Calls the virtual OnScanRequest, which returns false by default; derived channels
		/// override it and may answer through SetConnectedDeviceId.
		/// </summary>
		bool IFdtChannelScan.ScanRequest(string invokeId, string request)
		{
			return this.OnScanRequest(new ScanRequestEventArgs(invokeId, request));
		}

		/// <summary>
		/// Cancelling a scan is not supported and always reports false.
		/// </summary>
		bool IFdtChannelScan.CancelAction(string invokeId)
		{
			return false;
		}

		protected virtual bool OnScanRequest(ScanRequestEventArgs scanRequestEventArgs)
		{
			return false;
		}

		/// <summary>
		/// Builds a scan identification document from the device id and bus category and passes it
		/// to the kernel's scan events under the request's invoke id. An empty document sends
		/// nothing.
		/// </summary>
		protected void SetConnectedDeviceId(ScanRequestEventArgs scanRequestEventArgs, int deviceId, string busCategory)
		{
			string document = XMLBuilder.BuildScanIdentificationInstance(deviceId, busCategory);
			if (!string.IsNullOrEmpty(document))
			{
				Kernel.IDtmScanEvents.OnScanResponse(scanRequestEventArgs.InvokeId, document);
			}
		}

		/// <summary>
		/// Creates groups for the transport handlers in the transport handler parameter view.
		/// </summary>
		public void CreateTransportHandlerGroupAndParameters()
		{
			// Handlers whose CreateParameters returns null or an empty list get no group; each
			// other handler gets its own group.
			if (IOJobManager != null)
			{
				foreach (IOTransportHandler ioTransportHandler in IOJobManager.IOTransportHandlers)
				{
					ArrayList createdParameters = ioTransportHandler.CreateParameters();
					if (createdParameters != null && createdParameters.Count > 0)
					{
						this.CreateTransportHandlerGroupAndParameter(ioTransportHandler, createdParameters);
					}
				}
			}

		}

		/// <summary>
		/// Registers each parameter with the parameter manager, using the default value at index 0,
		/// adds it to the handler's new group, and then attaches the group to the comm DTM main
		/// view.
		/// </summary>
		private void CreateTransportHandlerGroupAndParameter(IOTransportHandler ioTransportHandler, ArrayList createdParameters)
		{
			ParameterGroup grp = ioTransportHandler.CreateTransporthandlerGroup();

			foreach (Ixmetia.DTMKit.DeviceDescription.Parameter par in createdParameters)
			{
				object parDefaultValue = par.GetDefaultValue(0);

				// The as string cast makes the compiler choose the string overload of the
				// ParameterValue constructor for string parameters; all other parameter types use
				// the object overload.
				if (par is ParameterString)
				{
					mParametersHandler.Manager.Add(par, new ParameterValue(Localization, par, mParametersHandler.Manager.InstanceDataSet, parDefaultValue as string));
				}
				else
				{
					mParametersHandler.Manager.Add(par, new ParameterValue(Localization, par, mParametersHandler.Manager.InstanceDataSet, parDefaultValue));
				}

				grp.Parameters.Add(par);
			}

			// Add group to parameter view
			(mKernel.Parameters as DRASATOR.DTMLib.Drivers.Parameters).Manager.Views[DRASATOR.DTMLib.Drivers.Parameters.MAIN_VIEW_COMM_DTM].Group.Groups.Add(grp);

		}

		#region ICommDTM Members

		/// <summary>
		/// busId and channelNr are ignored; the derived class alone decides the returned info.
		/// </summary>
		ICommDTMInfo ICommDTM.GetInfo(int busId, int channelNr)
		{
			return GetCommDTMInfoInternal();
		}

		protected abstract ICommDTMInfo GetCommDTMInfoInternal();
		#endregion

		#region IDevices2 Members

		/// <summary>
		/// Read again on each access from the job manager's current transport handler. It is null
		/// when either of them is missing, so callers must not keep an older table.
		/// </summary>
		public DeviceTableBase DeviceTable
		{
			get
			{
				if (mIOJobManager != null && mIOJobManager.mIOTransportHandler != null)
				{
					return mIOJobManager.mIOTransportHandler.DeviceTable;
				}
				return null;
			}
		}

		/// <summary>
		/// Null when there is no device table or when the table does not implement IDevices2. The
		/// IDevices members below use this to choose their fallbacks.
		/// </summary>
		private DRASATOR.IDTMLib.DeviceInformation.IDevices2 DeviceInformation
		{
			get
			{
				if (DeviceTable != null)
				{
					return DeviceTable as DRASATOR.IDTMLib.DeviceInformation.IDevices2;
				}
				return null;
			}
		}
		#endregion

		#region IDevices Members

		/// <summary>
		/// With no device information, this returns an empty array rather than null.
		/// </summary>
		DRASATOR.IDTMLib.DeviceInformation.IDevice[] DRASATOR.IDTMLib.DeviceInformation.IDevices.Devices
		{
			get
			{
				if (DeviceInformation != null)
				{
					return DeviceInformation.Devices;
				}
				return new DRASATOR.IDTMLib.DeviceInformation.IDevice[0];
			}
		}

		DRASATOR.IDTMLib.DeviceInformation.IDevice[] DRASATOR.IDTMLib.DeviceInformation.IDevices.GetDevices(int deviceType)
		{
			if (DeviceInformation != null)
			{
				return DeviceInformation.GetDevices(deviceType);
			}
			return new DRASATOR.IDTMLib.DeviceInformation.IDevice[0];
		}
		
		DRASATOR.IDTMLib.DeviceInformation.IDevice DRASATOR.IDTMLib.DeviceInformation.IDevices.GetDevice(int busId)
		{
			if (DeviceInformation != null)
			{
				return DeviceInformation.GetDevice(busId);
			}
			return null;
		}

		/// <summary>
		/// Missing device information counts as unique user ids, which is the opposite of the false
		/// fallback used by the other checks.
		/// </summary>
		bool DRASATOR.IDTMLib.DeviceInformation.IDevices.CheckUserIdsUnique()
		{
			if (DeviceInformation == null)
			{
				return true;
			}
			else
			{
				return DeviceInformation.CheckUserIdsUnique();
			}
		}

		bool DRASATOR.IDTMLib.DeviceInformation.IDevices.CheckIsDeviceConnected(int deviceType, string productId, int busId)
		{
			if (DeviceInformation != null)
			{
				return DeviceInformation.CheckIsDeviceConnected(deviceType, productId, busId);
			}
			return false;
		}

		bool DRASATOR.IDTMLib.DeviceInformation.IDevices.IsDeviceConnected
		{
			get
			{
				if (DeviceInformation != null)
				{
					return DeviceInformation.IsDeviceConnected;
				}
				return false;
			}
		}

		bool DRASATOR.IDTMLib.DeviceInformation.IDevices.CheckDeviceInBootmode()
		{
			if (DeviceInformation != null)
			{
				return DeviceInformation.CheckDeviceInBootmode();
			}
			return false;
		}

		bool DRASATOR.IDTMLib.DeviceInformation.IDevices.InformationCompleted
		{
			get
			{
				if (DeviceInformation != null)
				{
					return DeviceInformation.InformationCompleted;
				}
				return false;
			}
		}

		bool DRASATOR.IDTMLib.DeviceInformation.IDevices.HmiExists
		{
			get
			{
				if (DeviceInformation != null)
				{
					return DeviceInformation.HmiExists;
				}
				return false;
			}
		}

		bool DRASATOR.IDTMLib.DeviceInformation.IDevices.IsAvailable
		{
			get
			{
				if (DeviceInformation != null)
				{
					return DeviceInformation.IsAvailable;
				}
				return false;
			}
		}
		#endregion

		#region IDevices2 Members

		DRASATOR.IDTMLib.DeviceInformation.DeviceProtocolType DRASATOR.IDTMLib.DeviceInformation.IDevices2.DeviceProtocolType
		{
			get
			{
				if (DeviceInformation != null)
				{
					return DeviceInformation.DeviceProtocolType;
				}
				return DRASATOR.IDTMLib.DeviceInformation.DeviceProtocolType.Unknown;
			}
		}

		#endregion

		#region IDevices3 Members

		/// <summary>
		/// Passes the call on only if the device information also implements IDevices4; otherwise
		/// the device is reported as not connected.
		/// </summary>
		bool DRASATOR.IDTMLib.DeviceInformation.IDevices3.CheckIsDeviceConnected(DRASATOR.IDTMLib.DeviceInformation.ModuleType moduleType, DRASATOR.IDTMLib.BinaryLoading.HMIType hmiType, DRASATOR.IDTMLib.BinaryLoading.FieldbusModuleType fieldbusModuleType, int deviceId, string productId, int busId)
		{
			DRASATOR.IDTMLib.DeviceInformation.IDevices4 devices4 = (DeviceInformation) as DRASATOR.IDTMLib.DeviceInformation.IDevices4;

			if (devices4 != null)
			{
				return devices4.CheckIsDeviceConnected(moduleType, hmiType, fieldbusModuleType, deviceId, productId, busId);
			}

			return false;
		}

		#endregion

		#region IDevices4 Members

		/// <summary>
		/// Null when the device table does not implement IDevices4.
		/// </summary>
		DRASATOR.IDTMLib.DeviceInformation.IMotorParameters DRASATOR.IDTMLib.DeviceInformation.IDevices4.MotorParameters
		{
			get
			{
				DRASATOR.IDTMLib.DeviceInformation.IDevices4 devices4 = (DeviceInformation) as DRASATOR.IDTMLib.DeviceInformation.IDevices4;
				if (devices4 != null)
				{
					return devices4.MotorParameters;
				}
				return null;
			}
		}
		#endregion

		/// <summary>
		/// Uses the same checks as BuildTopology but only returns the init schema XML for the
		/// detected DTM type, without creating a child. A boot-mode device is reported through
		/// OnError; null is returned for boot mode, a missing table or no matching type.
		/// </summary>
		string IConnectedChildDtmDetector.DetectConnectedChildDtmType()
		{
			if (this.DeviceTable != null && this.DeviceTable.Available &&
					 this.DeviceTable.DeviceConnected)
			{
				if (this.DeviceTable.CheckIsHmiInBootmode() || this.DeviceTable.CheckIsDeviceInBootmode())
				{
					mKernel.OnError(Localization.GetResString(Config.DefaultResource + "ERR_TEXT_BUILDTOPOLOGY_BOOTMODE"));
				}
				else
				{
					// Get DTM info from device description, and add DTMs to the topology
					string possibleErrorMessage = "";
					DTMDeviceType dtmDeviceType = this.GetDtmDeviceType(this.DeviceTable, out possibleErrorMessage);
					if (dtmDeviceType != null)
					{
						XMLDTMInitSchema initSchema = new XMLDTMInitSchema(mKernel.XMLManager, dtmDeviceType);
						return initSchema.XML;
					}
				}
			}
			return null;
		}

		#region IAutomaticScan Members

		/// <summary>
		/// OnBeforeBuildTopology runs first and OnAfterBuildTopology always runs in finally, even
		/// after an exception. Exceptions are reported through OnError rather than thrown. True is
		/// returned only when a child DTM was created.
		/// </summary>
		bool IAutomaticScan.BuildTopology()
		{
			try
			{
				this.OnBeforeBuildTopology();

				if (this.DeviceTable != null && this.DeviceTable.Available &&
						this.DeviceTable.DeviceConnected)
				{
					if (this.DeviceTable.CheckIsHmiInBootmode() || this.DeviceTable.CheckIsDeviceInBootmode())
					{
						mKernel.OnError(Localization.GetResString(Config.DefaultResource + "ERR_TEXT_BUILDTOPOLOGY_BOOTMODE"));
					}
					else
					{
						// Get DTM info from device description, and add DTMs to the topology
						string possibleErrorMessage = "";
						DTMDeviceType dtmDeviceType = this.GetDtmDeviceType(this.DeviceTable, out possibleErrorMessage);
						if (dtmDeviceType != null)
						{
							// The index comes from the configuration's channel collection, which
							// is cast to Channels just as in GetActiveChannelIndex.
							int channelIndex = this.GetActiveChannelIndex();
							string systemTag;
							Jigfdt.Fdt100.IDtm childDtm = mKernel.TopologyManager.CreateChild(dtmDeviceType, channelIndex,
									out systemTag);
							if (childDtm != null)
							{
								// Release FDT reference, so the pointer to the child can die with it's
								// Dispose() method. While we have a globale TopologyManager instance, we
								// have this memory leak and other class instances are not disposed, too.
								mKernel.TopologyManager.ReleaseDtmForSystemTag(systemTag);
								return true;
							}
							else
							{
								// The message chosen by GetDtmDeviceType is shown only at this
								// point, when a type was found but no child was created.
								mKernel.OnError(possibleErrorMessage);
							}
						}
					}
				}
				else
				{
					mKernel.OnError(Localization.GetResString(Config.DefaultResource + "ERR_TEXT_NO_DEVICEINFORMATION_AVAILABLE"));
				}
			}
			catch (Exception ex)
			{
				mKernel.OnError(ex.Message);
			}
			finally
			{
				this.OnAfterBuildTopology();
			}
			return false;
		}

		/// <summary>
		/// Always throws. It reads the first drive entry for the software and binary file versions,
		/// uses "N/A" for any that are missing, and fills the two placeholders of the localized
		/// message in that order.
		/// </summary>
		public static void ThrowNoMotorparameterException(DeviceTable deviceTable, ILocalizationManager localization)
		{
			string SoftwareVersion = "N/A";
			if (deviceTable.DriveEntries[0] != null && !string.IsNullOrEmpty(deviceTable.DriveEntries[0].SoftwareVersion))
			{
				SoftwareVersion = deviceTable.DriveEntries[0].SoftwareVersion;
			}
			string BinfileVersion = "N/A";
			if (deviceTable.DriveEntries[0] != null)
			{
				BinfileVersion = deviceTable.DriveEntries[0].BinfileVersion.ToString();
			}
			throw new BinaryLoadException(string.Format(localization.GetResString(Config.DefaultResource + "ERR_BINARY_LOAD_NO_VALID_MOTOR_PARAMETERS"), new object[]{SoftwareVersion, BinfileVersion}));
		}

		protected virtual void OnAfterBuildTopology()
		{

		}

		protected virtual void OnBeforeBuildTopology()
		{

		}

		private int GetActiveChannelIndex()
		{
			return ((Channels)mKernel.Configuration.Channels).ChannelSelectionManager.GetActiveChannelIndex();
		}

		/// <summary>
		/// Decision table: with an HMI, a ReelModbus protocol or a device id of 131074 selects the
		/// pump drive DTM; any other device with an HMI selects the standard DTM by device id and
		/// product id. Without an HMI, ReelModbus still selects pump drive. Every other case
		/// returns null with an empty message. The error message is prepared in advance for use if
		/// child creation fails.
		/// </summary>
		private DTMDeviceType GetDtmDeviceType(DeviceTableBase deviceTable, out string possibleErrorMessage)
		{
			DTMDeviceType dtmDeviceType = null;
			possibleErrorMessage = "";

			if (deviceTable != null)
			{
				if (deviceTable.HmiExists)
				{
					// HMI 4.2 must be detected as PumpDrive DTM
					if (deviceTable.ProtocolType == DRASATOR.IDTMLib.DeviceInformation.DeviceProtocolType.ReelModbus ||
							deviceTable.GetDeviceId() == 131074)
					{
						dtmDeviceType = this.GetDtmDeviceTypePumpDriveDtm();
						possibleErrorMessage = Localization.GetResString(Config.DefaultResource + "ERR_TEXT_PUMPDRIVE_DTM_NOT_CREATED");
					}
					else
					{
						// DTM for Device ID does not necessarily exist
						int deviceId = deviceTable.GetDeviceId();
						string productId = deviceTable.GetProductId();
						dtmDeviceType = this.GetDtmDeviceTypeStandardDtm(deviceId, productId);
						possibleErrorMessage = Localization.GetResString(Config.DefaultResource + "ERR_TEXT_DTM_NOT_CREATED", deviceId, productId);
					}
				}
				else if (deviceTable.ProtocolType == DRASATOR.IDTMLib.DeviceInformation.DeviceProtocolType.ReelModbus)
				{
					dtmDeviceType = this.GetDtmDeviceTypePumpDriveDtm();
					possibleErrorMessage = Localization.GetResString(Config.DefaultResource + "ERR_TEXT_PUMPDRIVE_DTM_NOT_CREATED");
				}
			}

			return dtmDeviceType;
		}

		protected abstract DTMDeviceType GetDtmDeviceTypeStandardDtm(int deviceId, string productId);

		protected abstract DTMDeviceType GetDtmDeviceTypePumpDriveDtm();

		private void GetDeviceType(DTMDeviceType type)
		{
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			b.AppendLine(type.Info);
			b.AppendLine(type.DeviceIconPath);
			foreach (BusCategory busCat in type.BusCategories)
			{
				b.AppendLine(busCat.name);
				b.AppendLine(busCat.guid.ToString());
				b.AppendLine(busCat.required.ToString());
				b.AppendLine(busCat.provided.ToString());
			}
			foreach (int i in type.LanguageIDs)
			{
				b.AppendLine(i.ToString());
			}
			b.AppendLine(type.VersionInformation.name);
			b.AppendLine(type.VersionInformation.vendor);
			b.AppendLine(type.VersionInformation.Date.ToString());
			b.AppendLine(type.VersionInformation.version);

			System.Windows.MessageBox.Show(b.ToString());
		}

		/// <summary>
		/// False when there is no device table.
		/// </summary>
		bool IAutomaticScan.DeviceConnected
		{
			get
			{
				return DeviceTable != null && DeviceTable.DeviceConnected;
			}
		}

		#endregion
		/// <summary>
		/// Public entry point for the OnInit hook that derived channels override.
		/// </summary>
		public void Init()
		{
			this.OnInit();
		}

		protected virtual void OnInit()
		{

		}

		#region IProjectLoad Members

		bool IProjectLoad.ReassignChannelAllowed
		{
			set
			{
				mReassignChannelAllowed = value;
			}
		}

		#endregion

		#region IChannel Members
		/// <summary>
		/// Queues the given job on this channel's own job manager.
		/// </summary>
		void IChannel.AddDeviceJob(Ixmetia.DTMKit.Engine.Channel.DeviceJob deviceJob)
		{
			IOJobManager.Add(deviceJob);
		}

		/// <summary>
		/// Rebuilds the device table of the currently active channel, which may be a different
		/// channel from this one.
		/// </summary>
		bool IChannel.UpdateDeviceTable()
		{
			return ((Channels)mKernel.Channels).ChannelSelectionManager.GetActiveChannel().IOJobManager.BuildDeviceTable();
		}

		/// <summary>
		/// Null when there is no device table or when it does not implement IDevices.
		/// </summary>
		DRASATOR.IDTMLib.DeviceInformation.IDevices IChannel.GetDeviceTable()
		{
			return DeviceTable as DRASATOR.IDTMLib.DeviceInformation.IDevices;
		}

		#endregion

		/// <summary>
		/// Taken from the current transport handler; null when there is no job manager or no
		/// transport handler.
		/// </summary>
		public DRASATOR.BusinessModel.Firmware.IFirmwareZipfileManager GetFirmwareZipfileManager()
		{
			if (this.mIOJobManager != null && this.mIOJobManager.mIOTransportHandler != null)
			{
				return this.mIOJobManager.mIOTransportHandler.GetFirmwareZipfileManager();
			}
			return null;
		}
	}

	/// <summary>
	/// The channel collection that CommunicationChannel casts the kernel's channels to, so that it
	/// can reach the ChannelSelectionManager.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class Channels : Ixmetia.DTMKit.Engine.Channels
	{

		/// <summary>
		/// The constructor shown does not set this field, so it stays null unless a derived class
		/// assigns it. While it is null, OnChannelValidateAddChild rejects children that are not
		/// being reassigned.
		/// </summary>
		protected ChannelSelectionManager mChannelSelectionManager;

		#region Public Abstract Methods
		public ChannelSelectionManager ChannelSelectionManager
		{
			get { return mChannelSelectionManager; }
		}
		#endregion

		public Channels(Ixmetia.DTMKit.DTMBObase bo) : base(bo)
		{

		}
	}
}
