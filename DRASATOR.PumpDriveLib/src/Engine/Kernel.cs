using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Jigfdt.Fdt100;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.TopologyScan;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.PumpDriveLib.Commissioning;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.DTMKit.XML;
using Ixmetia.IDTMKitRemote.Kernel;

namespace DRASATOR.PumpDriveLib.Engine
{
	/// <summary>
	/// Pump drive specialisation of the shared DTM kernel: decides whether commissioning must run
	/// when the DTM is placed under a parent, and builds the default two sub-device container.
	/// </summary>
	public class Kernel : DRASATOR.DTMLib.Engine.Kernel
	{
		#region Public properties

		/// <summary>
		/// Persisted with the project as isSensorEnabled and isCommissioningDone; OnEnvironment
		/// skips commissioning and OnInitNew fails while this is false.
		/// </summary>
		public bool IsCommissioningDone { get; set; }
		public bool IsSensorEnabled { get; set; }


		#endregion


		#region Class functions

		protected override string GetFilepathManufacturerIcon()
		{
			return PumpDriveConfig.DRASATORLogoIconFile;
		}

		/// <summary>
		/// The pump drive has no settings file, so the defaults apply.
		/// </summary>
		protected override Ixmetia.DTMKit.Configuration.ParameterSettings GetParameterSettings()
		{
			return new Ixmetia.DTMKit.Configuration.ParameterSettings();
		}

		public Kernel(DTMBObase bo, KernelConfiguration configuration,
				DTMInformation information, DRASATORDevice drasatorType, bool isBetaVersion, Ixmetia.Common.Localization.ILocalizationManager localization)
			: base(bo, configuration, information, drasatorType, isBetaVersion, localization)
		{
			// Runs inside the base constructor chain's aftermath, so mDRASATORDeviceType is already
			// set by the base class when the default container is built.
			SetDefaultDeviceConfiguration();
		}


		/// <summary>
		/// This function gets the tag of the device. The tag is a collection of all canids and uids
		/// </summary>
		public override string Tag
		{
			get
			{
				// Addresses are joined with ':' and no trailing separator; e.g. an HMI with CanId
				// 247 and a drive with UserId 1 give "247:1".
				StringBuilder builder = new StringBuilder();
				foreach (DeviceAddress address in Addresses)
				{
					if (builder.Length > 0)
					{
						builder.Append(":");
					}
					// HMI entries are identified by CAN id, every other address by user id.
					if (address.IsHmiOfPumpDrive)
					{
						builder.Append(address.CanId.ToString());
					}
					else
					{
						builder.Append(address.UserId.ToString());
					}
				}
				return builder.ToString();
			}
		}


		#region Device container functions

		/// <summary>
		/// Returns true if one device of the container contains a pump drive
		/// </summary>
		/// <returns>true if one device of the container contains a pump drive, false otherwise</returns>
		public bool CheckContainsDrive()
		{
			bool isOneToOne = false;

			foreach (DeviceAddress address in DRASATORDeviceType.Addresses)
			{
				// Only user ids 1 to 7 count as a drive; the first match returns, so the local
				// flag is only ever returned as false.
				if (1 <= address.UserId && address.UserId <= 7)
				{
					return true;
				}
			}

			return isOneToOne;
		}

		/// <summary>
		/// Returns true if one device of the container contains a hmi
		/// </summary>
		/// <returns>true if one device of the container contains a hmi, false otherwise</returns>
		public bool CheckContainsHMI()
		{
			bool foundHmi = false;

			foreach (DeviceAddress address in DRASATORDeviceType.Addresses)
			{
				// CAN id 247 marks the HMI; any address carrying it makes this true.
				if (address.CanId == 247)
				{
					return true;
				}
			}

			return foundHmi;
		}

		/// <summary>
		/// Returns true if the container contains a pump drive AND no HMI and the parent device is the root dtm
		/// </summary>
		/// <returns>true if the container contains a pump drive AND no HMI and the parent device is the root dtm, false otherwise</returns>
		public bool CheckIsOneToOneDrive()
		{
			return CheckContainsDrive() && !CheckContainsHMI() && ParentDtmIsRootDtm();
		}

		/// <summary>
		/// This function gets the SubDeviceIndex by the given position in the deviceContainer list
		/// and the deviceTypesId
		/// </summary>
		/// <param name="userId">The UserID of the drive</param>
		/// <param name="deviceTypesId">The specific device type</param>
		/// <returns>The subDeviceIndex</returns>
		public int GetSubDeviceIndexByUserId(int userId, int deviceTypesId)
		{
			// Returns -1 when no sub-device matches both the user id and the device type; the
			// first match wins.
			int subDeviceIndex = -1;
			foreach (DRASATORSubDevice subDevice in mAllSubDevices)
			{
				if (subDevice.Address.UserId == userId)
				{
					if ((int)subDevice.DeviceTypesId == deviceTypesId)
					{
						subDeviceIndex = subDevice.NSubDev;
						break;
					}
				}
			}

			return subDeviceIndex;
		}

		#endregion

		protected override bool OnEnvironment()
		{
			bool result = base.OnEnvironment();

			// The container is cast directly, so a container that does not implement IFdtTopology
			// throws here.
			IFdtTopology topology = (IFdtTopology)this.IFdtContainer;
			string parentNodes = topology.GetParentNodes(Systemtag);

			XMLDTMSystemTagList xml = new XMLDTMSystemTagList(this.XMLManager);
			xml.Load(parentNodes);

			// Without a parent tag there is nothing to commission against, so this counts as
			// success.
			if (xml.DtmParentTag == null)
			{
				return true;
			}

			// Tags of three characters or fewer, and projects already commissioned, skip the
			// commissioning step.
			if (Systemtag != null && Systemtag.Length > 3 && !IsCommissioningDone)
			{
				// Disposing releases the parent DTM obtained for the tag, also on the early
				// returns below.
				using (DtmForSystemTag dtmForSystemTag = new DtmForSystemTag(topology, xml.DtmParentTag))
				{
					IBO ibo = dtmForSystemTag.Dtm as IBO;
					if (ibo != null)
					{
						// Also use the users culture in the commissioning dialog when this is a child dtm
						Ixmetia.DTMKit.Localisation.Manager.Current = new CultureInfo(ibo.UserLanguage).TwoLetterISOLanguageName;

						var dtm = ibo as IDtm;

						if (dtm != null)
						{
							var deviceInfo = GetDeviceInformation(dtm);
							if (deviceInfo == null)
							{
								OnError("Error in OnEnviroment of PumpDriveLib.Kernel while trying to get the device information.");
								return false;
							}
							// If the channel already reports devices, their settings are taken
							// over directly instead of opening the dialog.
							if (deviceInfo.IsAvailable)
							{
								var selector = new DeviceSelector(this, dtm);
								selector.SaveDeviceSettings();
								selector.PrepareToRelease();
							}
							else
							{
								CommissioningForm commissioning = new CommissioningForm(this, dtm);

								// Open the commissioning form as as child of the current process and as modal dialog
								var topMostWindow = HwndWindow.CreateFromParentProcess();
								commissioning.ShowDialog(topMostWindow);
							}
						}
						else
						{
							OnError("Error in OnEnviroment of PumpDriveLib.Kernel while trying to cast IBO to IDtm.");
							return false;
						}
					}
					else
					{
						ErrorLogger.Error("Error in OnEnviroment of PumpDriveLib.Kernel while trying to cast CommDTM to IBO.");
						return false;
					}
				}
			}

			return true;
		}

		// Generates a 'real' window handle from the parent process.
		private class HwndWindow : IWin32Window
		{
			public IntPtr Handle { get; set; }

			private HwndWindow()
			{
			}

			public static HwndWindow CreateFromParentProcess()
			{
				var currentProcess = Process.GetCurrentProcess();

				int parentProcessId = GetParentProcess(currentProcess.Id);
				var parentProcess = Process.GetProcessById(parentProcessId);

				// MainWindowHandle is IntPtr.Zero when the parent process has no main window,
				// which gives an unowned dialog.
				var parentProcessHandle = parentProcess.MainWindowHandle;

				return new HwndWindow { Handle = parentProcessHandle };
			}

			private static int GetParentProcess(int processId)
			{
				// The process id is an int, so formatting it into the WQL text cannot inject query
				// syntax.
				string query = "SELECT ParentProcessId FROM Win32_Process " +
							   $"WHERE ProcessId = {processId}";

				var wmiResults = GetWmiQueryResults(query);
				// FirstOrDefault returns null when the process is not found, and the indexer then
				// throws.
				var prop = wmiResults.FirstOrDefault()["ParentProcessId"];

				return int.Parse(prop.ToString());
			}

			private static IEnumerable<System.Management.ManagementObject> GetWmiQueryResults(string query)
			{
				using (var searcher = new System.Management.ManagementObjectSearcher(query))
				{
					// The result collection is enumerated lazily and only after the searcher has
					// been disposed.
					return searcher.Get().Cast<System.Management.ManagementObject>();
				}
			}
		}


		// Helper class to release dtm in case of early leave.
		private class DtmForSystemTag : IDisposable
		{
			private readonly IFdtTopology mTopology;
			private readonly string mSystemTag;

			public IDtm Dtm { get; }

			public DtmForSystemTag(IFdtTopology topology, string systemTag)
			{
				mTopology = topology;
				mSystemTag = systemTag;
				Dtm = topology.GetDtmForSystemTag(systemTag);
			}

			public void Dispose()
			{
				mTopology.ReleaseDtmForSystemTag(mSystemTag);
			}
		}

		/// <summary>
		/// Succeeds only when the base init succeeds, the root DTM offers IBinaryload2 and
		/// commissioning is already marked done.
		/// </summary>
		protected override bool OnInitNew(DTMDeviceType deviceType)
		{
			if (base.OnInitNew(deviceType))
			{
				if (IsCompatibleToCommDtm())
				{
					if (IsCommissioningDone)
					{
						return true;
					}
				}
				else
				{
					ShowErrorMessagePumpDriveDtmNotCompatibleToCommDtm();
				}
			}
			return false;
		}

		/// <summary>
		/// Returns null when the DTM is not a channel or the pump drive channel does not implement
		/// IDevices; the latter is also reported.
		/// </summary>
		public IDevices GetDeviceInformation(IDtm iDtmCommBo)
		{
			IDevices deviceInformation = null;
			var iDtmChannel = iDtmCommBo as IDtmChannel;
			if (iDtmChannel != null)
			{
				deviceInformation = GetPumpDriveChannel(iDtmChannel) as IDevices;
				if (deviceInformation == null)
				{
					string errorMessage = "The pumpdrive channel doesn't implement the interface 'IDevices'.";
					OnError(errorMessage);
				}
			}
			return deviceInformation;
		}

		/// <summary>
		/// The comm DTM's high level channel, which serves the pump drive (device information and
		/// binaries); null when there is none.
		/// </summary>
		public static IFdtChannel GetPumpDriveChannel(IDtmChannel dtmChannel)
		{
			IFdtChannelCollection channels = dtmChannel?.GetChannels();
			if (channels == null)
			{
				return null;
			}
			// get_Item counts channels from 1.
			object index = DRASATOR.DTMLib.Config.HIGHLEVEL_CHANNEL_INDEX + 1;
			return channels.get_Item(ref index);
		}

		private void ShowErrorMessagePumpDriveDtmNotCompatibleToCommDtm()
		{
			string errorHeader = Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_HEADER_DTM_NOT_INITIALIZABLE");
			string errorContent = Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_MESSAGE_DTM_NOT_COMPATIBLE_TO_COMMDTM");

			BO.Kernel.OnError(errorHeader + " " + errorContent);
		}

		/// <summary>
		/// The root DTM counts as compatible only if its high-level channel supports IBinaryload2.
		/// </summary>
		private bool IsCompatibleToCommDtm()
		{
			var currentDtmNode = TopologyManager.GetRootDtmNode();
			if (currentDtmNode != null)
			{
				var binaryload2 = GetPumpDriveChannel(currentDtmNode.Dtm as IDtmChannel) as IBinaryload2;
				if (binaryload2 != null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Sub-devices 0 and 1 are enabled even if the container is then dropped; the container is
		/// registered only when both exist.
		/// </summary>
		protected override void SetDefaultDeviceConfiguration()
		{
			DeviceContainer deviceContainer = new DeviceContainer(this);
			var subDeviceSingle = mDRASATORDeviceType.GetDRASATORSubDevice(0);
			if (subDeviceSingle != null)
			{
				subDeviceSingle.IsEnabled = true;
				deviceContainer.AddSubDevice(subDeviceSingle);
			}
			var subDeviceMin = mDRASATORDeviceType.GetDRASATORSubDevice(1);
			if (subDeviceMin != null)
			{
				subDeviceMin.IsEnabled = true;
				deviceContainer.AddSubDevice(subDeviceMin);
			}

			if (deviceContainer.ContainedSubDevices.Count == 2)
			{
				mDeviceContainers.Add(deviceContainer);
			}
		}

		public void ApplyDeviceContainersToKernel(List<DeviceContainer> deviceContainers)
		{
			// The list is stored as given, not copied, so later changes by the caller show
			// through.
			mDeviceContainers = deviceContainers;
		}

		#endregion

		#region Scanning

		public override string GetDeviceIdentificationInfo(string protocolID)
		{
			int userId = -1;
			
			// The user id is fixed to 1, so the identification is always built for user id 1.
			userId = 1;

			if (userId != -1)
			{
				return XMLBuilder.BuildDeviceIdentificationInstance(userId.ToString(), protocolID, null, null);
			}

			return string.Empty;
		}

		#endregion


		#region ModuleType to DeviceFamily Conversion

		/// <summary>
		/// Throws for any device type other than the drive and its fieldbus option modules.
		/// </summary>
		public static ModuleType GetModuleType(DeviceTypesId devType)
		{
			if (devType == DeviceTypesId.PumpDrive)
			{
				return ModuleType.Drive;
			}
			if (devType == DeviceTypesId.PumpDriveLON
				|| devType == DeviceTypesId.PumpDrivePROFI)
			{
				return ModuleType.Fieldbus;
			}
			throw new Exception(string.Format("DeviceType with the value '{0}' is no ModuleType.", (int)devType));
		}

		#endregion

		#region Helper methods

		private bool ParentDtmIsRootDtm()
		{
			string rootSystemtag = string.Empty;
			// Both DTMs fetched by system tag are released in finally, also when the comparison or
			// a lookup throws.
			string parentDtmSystemtag = TopologyManager.GetSystemTagParentDtm(BO.Kernel.Systemtag);
			try
			{
				var parentDtm = TopologyManager.GetDtmForSystemTag(parentDtmSystemtag);
				var rootDtm = TopologyManager.GetRootDtm(out rootSystemtag);

				// Reference equality: true only when the topology hands back the same root object.
				return parentDtm == rootDtm;
			}
			finally
			{
				if (!string.IsNullOrEmpty(parentDtmSystemtag))
				{
					TopologyManager.ReleaseDtmForSystemTag(parentDtmSystemtag);
				}
				if (!string.IsNullOrEmpty(rootSystemtag))
				{
					TopologyManager.ReleaseDtmForSystemTag(rootSystemtag);
				}
			}
		}

		#endregion
	}
}
