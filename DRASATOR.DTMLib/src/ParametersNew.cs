/*
 * Holds the newer parameter stack of a DTM. After the kernel is made, it wires a parameter
 * manager, a going-online validator, a tracking online manager with its function executer, and a
 * persistence object, in that order because each depends on the earlier ones. The device
 * description is chosen by compatibility version, which comes from deserialized project data, from
 * the device table of the comm DTM's active channel, or from the latest firmware zip file; that
 * file's Default.xml is parsed into the parameter manager. Upload, download, cancel and
 * communication changes go to the online manager, and serialization goes to persistence.
 */
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Firmware;
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.Parser;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.GUILib;
using System.Collections.Generic;
using System.Linq;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using System.IO;
using System.Windows.Forms;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.DTMKit.FDT;
using DRASATOR.BusinessModel.Fdt.XML;
using Ixmetia.DTMKit.XML;
using Ixmetia.ProtocolContract;
using DRASATOR.BusinessModel.Tracking;
using DRASATOR.IDTMLib.AutomaticScan;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.Parameter.Logic;
using IOnlineManager = DRASATOR.BusinessModel.IOnlineManager;


namespace DRASATOR.DTMLib
{
	public class ParametersNew : Ixmetia.DTMKit.Engine.Parameters
	{
		private IDeviceDescriptionXmlParser mDeviceDescriptionXmlParser;
		private IFunctionExecuter mFunctionExecuter;
		private IGoingOnlineDeviceValidation mGoingOnlineDeviceValidation;
		private Ixmetia.Common.Localization.ILocalizationManager mLocalization;
		/// <summary>
		/// Not assigned in this class. The validator receives whatever value it holds when
		/// OnAfterMakeKernel runs, while LoadDeviceDescription reads it anew on each call.
		/// </summary>
		protected FirmwareZipfileManager FirmwareZipfileManager;

		protected ParametersNew(DTMBObase bo) : base(bo)
		{
		}

		public BusinessModel.Parameter.IParameterManager ParameterManager { get; private set; }

		public IOnlineManager OnlineManager { get; private set; }

		public BusinessModel.Parameter.IPersistence Persistence { get; private set; }

		/// <summary>
		/// The order matters here. The validator needs ParameterManager, CreateOnlineManager needs
		/// the validator, and the function executer needs the online manager before it is set back
		/// onto it.
		/// </summary>
		public override void OnAfterMakeKernel()
		{
			base.OnAfterMakeKernel();
			mLocalization = BO.Kernel.Localization;
			mDeviceDescriptionXmlParser = BO.Resolve<IDeviceDescriptionXmlParser>();
			this.ParameterManager = new ParameterManager(BO.Kernel, mDeviceDescriptionXmlParser);

			mGoingOnlineDeviceValidation = new GoingOnlineDeviceValidator(BO.Kernel, ParameterManager, FirmwareZipfileManager, ShowDeviceInstancesMappingDialog);

			this.OnlineManager = CreateOnlineManager();
			this.mFunctionExecuter = new FunctionExecuter(this.OnlineManager, (IHighLevelCommandFactory)this.BO, this.ParameterManager, this.BO.Kernel);
			this.OnlineManager.FunctionExecuter = this.mFunctionExecuter;
			this.Persistence = new BusinessModel.Parameter.Persistence(ParameterManager, BO.Kernel);
		}

		/// <summary>
		/// Takes the compatibility version and device instances from persisted data after a
		/// deserialization, or otherwise from the connected device table. With neither source, it
		/// falls back to the latest firmware zip file and a single placeholder instance at address
		/// 0. A version with no matching zip file is reported, stops the kernel from executing
		/// functions, and returns false.
		/// </summary>
		private bool LoadDeviceDescription()
		{
			string latestCompatibilityVersion = string.Empty;
			FirmwareZipfile firmwareZipfile = null;
			List<DeviceInstance> deviceInstances = new List<DeviceInstance>();

			// Get device description from usb connection
			if (Persistence.DeserializedCompatibilityVersion != null)
			{
				latestCompatibilityVersion = Persistence.DeserializedCompatibilityVersion;
				deviceInstances = Persistence.DeserializedDeviceInstances.ToList();
			}
			else
			{
				// Only an active channel that offers IChannelServices is asked. A missing or
				// unavailable table leaves the version empty, which triggers the fallback below.
				if (GetCommDtmChannel() is IChannelServices serviceProtocolAccessObject)
				{
					var deviceTable = serviceProtocolAccessObject.GetDeviceTable();

					if (deviceTable != null)
					{
						if (deviceTable.IsAvailable && (deviceTable is IDevicesMain devicesMain))
						{
							latestCompatibilityVersion = devicesMain.GetDeviceDirectlyConnected().CompatibilityVersion;
							deviceInstances.AddRange(GoingOnlineDeviceValidator.CreateDeviceInstances(deviceTable.Devices.Cast<IDeviceMain3>()));
						}
					}
				}
			}

			// Get latest firmware zipfile
			if (latestCompatibilityVersion == string.Empty)
			{
				latestCompatibilityVersion = FirmwareZipfileManager.LatestFirmwareZipfile.CompatibilityVersion;
				firmwareZipfile = FirmwareZipfileManager.LatestFirmwareZipfile;

				deviceInstances.Add(new DeviceInstance(true, true)
				{
					DeviceAddress = 0,
					SerialNumber = "0000000000000000"
				});
			}
			else
			{
				firmwareZipfile = FirmwareZipfileManager.GetFirmwareZipfileByCompatibilityVersion(latestCompatibilityVersion);
			}

			if (firmwareZipfile == null)
			{
				string errorMessage = string.Format(mLocalization.GetResString(BusinessModel.Config.StringResource + "ERR_TEXT_GOING_ONLINE_VALIDATION_NO_MATCHING_DEVICE_DESCRIPTION"), latestCompatibilityVersion);
				this.BO.Kernel.OnError(errorMessage);
				this.BO.Kernel.CanFunctionExecute = false;
				return false;
			}

			string ddfString = GetDDFString(firmwareZipfile);


			ParameterManager.LoadDeviceDescription(GetDeviceDescription(ddfString), deviceInstances, latestCompatibilityVersion);
			return true;
		}

		/// <summary>
		/// When the DTM was loaded by persistence, the description is loaded now and that outcome
		/// replaces the base result.
		/// </summary>
		public override bool OnSetDevice(DTMDeviceType deviceType)
		{
			bool result = base.OnSetDevice(deviceType);
			if (this.BO.Kernel.IsLoadedByPersistence)
			{
				return LoadDeviceDescription();
			}
			return result;
		}

		/// <summary>
		/// Reads only the Default.xml entry of the zip file, fully into memory, and disposes the
		/// reader afterwards.
		/// </summary>
		private static string GetDDFString(FirmwareZipfile firmwareZipfile)
		{
			string ddfString;

			using (StreamReader ddfFileReader = firmwareZipfile.GetFile("Default.xml").OpenText())
				ddfString = ddfFileReader.ReadToEnd();

			return ddfString;
		}

		private DeviceDescriptor GetDeviceDescription(string ddfString)
		{
			return this.mDeviceDescriptionXmlParser.LoadDeviceDescriptionFromXmlString(ddfString);
		}

		#region IDtmBO

		public override void DeSerialize(string parameters)
		{
			Persistence.DeserializeParameterData(parameters);
		}

		public override string Serialize()
		{
			return Persistence.SerializeParameterData();
		}

		public override bool PrepareToReleaseCommunication()
		{
			return this.OnlineManager.Disconnect();
		}

		/// <summary>
		/// Connects first; a failed Connect returns false without uploading. The upload covers
		/// every device's global instance data set, shows progress without a window, and is tagged
		/// with invokeId.
		/// </summary>
		public override bool UploadRequest(string invokeId, string paramPath)
		{
			if (this.OnlineManager.Connect())
				return this.OnlineManager.UploadAllFromAllDevices(ParameterManager.GlobalInstanceDataSet, ProgressDisplay.WithProgressNoWindow, UploadType.Normal,
					null, invokeId);

			return false;
		}

		/// <summary>
		/// The abort callback tells the frame which operation ended, signalling OnUploadFinished or
		/// OnDownloadFinished for invokeId with true.
		/// </summary>
		public override bool CancelAction(string invokeId)
		{
			return this.OnlineManager.Abort(isUpload =>
			{
				if (isUpload)
				{
					this.BO.Kernel.IDtmEvents.OnUploadFinished(invokeId, true);
				}
				else
				{
					this.BO.Kernel.IDtmEvents.OnDownloadFinished(invokeId, true);
				}
			});
		}

		public override bool DownloadRequest(string invokeId, string paramPath)
		{
			if (this.OnlineManager.Connect())
				return this.OnlineManager.DownloadAllToAllDevices(ParameterManager.GlobalInstanceDataSet, ProgressDisplay.WithProgressNoWindow, null, invokeId);

			return false;
		}


		public override bool OnIFdtCommunicationChanged(bool on)
		{
			if (on)
				return this.OnlineManager.Connect();
			else
				return this.OnlineManager.Disconnect();
		}

		/// <summary>
		/// Disposes ParameterManager before the online manager. Both are skipped when
		/// OnAfterMakeKernel has not run.
		/// </summary>
		public override void OnPrepareToRelease()
		{
			if (ParameterManager != null) ParameterManager.Dispose();
			if (this.OnlineManager != null) this.OnlineManager.Dispose();
		}

		public override string GetParameters(string path)
		{
			DRASATORSubDevice subDevice = ((Engine.Kernel)this.BO.Kernel).GetTheFirstEnabledSubDevice();
			int slaveAddress = subDevice.Address.IsHmiOfPumpDrive ? subDevice.Address.CanId : subDevice.Address.UserId;
			return new XmlParameters(this.BO.Kernel.XMLManager) {SlaveAddress = slaveAddress}.ToXML(this.BO.Kernel, this);
		}

		/// <summary>
		/// A document that fails to load gives false and changes no address.
		/// </summary>
		protected override bool OnSetParametersLocked(string path, string xmldoc)
		{
			bool res = false;
			XmlParameters parameters = new XmlParameters(this.BO.Kernel.XMLManager);
			if (parameters.Load(xmldoc))
			{
				res = SetParameters(parameters);
			}

			return res;
		}

		/// <summary>
		/// An empty path or document is treated as a request to load the device description, not as
		/// a parameter set.
		/// </summary>
		public override bool SetParameters(string path, string xmldoc)
		{
			if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(xmldoc))
			{
				return LoadDeviceDescription();
			}

			return base.SetParameters(path, xmldoc);
		}

		#endregion

		/// <summary>
		/// Throws at the cast if the kernel's topology manager is not the engine TopologyManager.
		/// </summary>
		private CommunicationChannel GetCommDtmChannel()
		{
			return ((TopologyManager)BO.Kernel.TopologyManager).GetActiveChannelOfCommDtm();
		}

		/// <summary>
		/// Handed to the validator as a delegate. It shows the mapping dialog modally and returns
		/// the user's choice.
		/// </summary>
		private DialogResult ShowDeviceInstancesMappingDialog(DeviceInstancesMappingViewModel deviceInstancesMappingViewModel)
		{
			DeviceInstancesMappingDialog dialog = new DeviceInstancesMappingDialog(deviceInstancesMappingViewModel, BO.Kernel, ParameterManager);
			return dialog.ShowDialog();
		}

		/// <summary>
		/// Applies only the slave address; any FDT tag in the document is not applied here.
		/// </summary>
		private bool SetParameters(XmlParameters xmlParameters)
		{
			return SetDeviceAddressOfFirstSubDevice(xmlParameters.SlaveAddress);
		}

		/// <summary>
		/// Always writes the user id of sub device 0.
		/// </summary>
		private bool SetDeviceAddressOfFirstSubDevice(int deviceAddress)
		{
			int subDeviceIndex = 0;
			((Engine.Kernel)this.BO.Kernel).AllSubDevices[subDeviceIndex].Address.UserId = deviceAddress;
			return true;
		}

		/// <summary>
		/// Wraps the business online manager, together with a parameter logic factory, in a
		/// TrackingOnlineManager. The wrapper is what the OnlineManager property exposes.
		/// </summary>
		private IOnlineManager CreateOnlineManager()
		{
			BusinessModel.OnlineManager onlineManager = new BusinessModel.OnlineManager(BO.Resolve<BusinessModel.Fdt.IHighLevelFdtRequestHandler>(), ParameterManager, BO.Kernel, BO.Resolve<IHighLevelCommandFactory>(), mGoingOnlineDeviceValidation);

			return new TrackingOnlineManager(BO.Kernel, onlineManager, ParameterManager, new ParameterLogicFactory(BO.Kernel, ParameterManager));
		}
	}
}
