/*
 * Drives a single device-file update. It resolves a device config loader for a requested firmware
 * version, loads the timings and firmware information for the module type from it, and hands the
 * transfer to an IDeviceFileUpdater. Config loaders are built from the DTM settings that the
 * channel's configuration manager loads for a device id. When the requested version has no zip
 * file, the latest available version is logged and used instead. After a successful update, the
 * callback passed to the updater writes the new file version, and the device content id when file
 * mapping is supported, back into the module before calling the caller's callback.
 */
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Firmware.ServiceM;
using System;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.CommDTM.ServiceM.Firmware
{
	public class FirmwareManagerServiceM : IFirmwareManagerServiceM
	{
		#region Attributes

		readonly IChannelCommDtm mChannel;
		readonly IKernel mKernel;

		#endregion Attributes

		#region Properties

		IDeviceFileUpdater DeviceFileUpdater { get; set; }

		#endregion

		#region Constructors

		public FirmwareManagerServiceM(IChannelCommDtm channel, IKernel kernel, IDeviceFileUpdater deviceFileUpdater)
		{
			mChannel = channel ?? throw new ArgumentNullException("channel");
			mKernel = kernel ?? throw new ArgumentNullException("kernel");
			DeviceFileUpdater = deviceFileUpdater ?? throw new ArgumentNullException("deviceFileUpdater");
		}

		public FirmwareManagerServiceM(IChannelCommDtm channel, IKernel kernel)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			if (kernel == null)
				throw new ArgumentNullException("kernel");

			mChannel = channel;
			mKernel = kernel;

			// This constructor builds a ServiceM updater from a job manager and a job factory
			// mapper on the same channel and kernel.
			DeviceFileUpdater = new DeviceFileUpdaterServiceM(kernel, new FirmwareJobManagerServiceM(channel, kernel), new FirmwareJobFactoryMapperServiceM(kernel));
		}

		#endregion

		#region Public Functions

		/// <returns>Config Loader if some can't be null. Otherwise an exception will be thrown.</returns>
		public DRASATOR.DTMLib.Loader.IDeviceConfigLoaderCommDtm GetDeviceConfigLoaderCommDtm(int deviceId, string firmwareVersion)
		{
			var configManager = mChannel.ConfigurationManager;
			if (configManager != null)
			{
				var dtmSettings = configManager.LoadDtmSettings(deviceId, "");
				if (dtmSettings != null)
				{
					// The loader is built with the resolved version, which differs from the
					// requested one when no zip file exists for it.
					var validFirmwareVersion = this.GetValidFirmwareVersion(dtmSettings, firmwareVersion);

					return new DRASATOR.DTMLib.Loader.DeviceConfigLoader(dtmSettings.FirmwarePath.FullName, dtmSettings.DtmFileSettings.UnpackedFirmwareDirectory.FullName, dtmSettings.FirmwareZipfilePrefix, validFirmwareVersion);
				}
				else
				{
					throw new Ixmetia.IDTMKitRemote.Exceptions.FirmwareUpdate.DtmSettingsNotAvailableException(string.Format("Settings for DTM with deviceid '{0}' are not available.", deviceId));
				}
			}
			else
			{
				throw new Ixmetia.IDTMKitRemote.Exceptions.FirmwareUpdate.GeneralFirmwareUpdateException(string.Format("ConfigurationManager for maindevice with deviceid '{0}' is not available.", deviceId));
			}
		}

		private string GetValidFirmwareVersion(DRASATOR.LevelControlLib.Configuration.DtmSettings dtmSettings, string firmwareVersion)
		{
			DRASATOR.DTMLib.Firmware.FirmwareZipfileManager zipfileManager = new DRASATOR.DTMLib.Firmware.FirmwareZipfileManager(dtmSettings.FirmwarePath.FullName, dtmSettings.DtmFileSettings.UnpackedFirmwareDirectory.FullName, dtmSettings.FirmwareZipfilePrefix);

			// For example, a version with no matching zip file is logged together with the latest
			// version, and the latest zip file's version is returned.
			if(!zipfileManager.IsVersionAvailable(firmwareVersion))
			{
				FirmwareZipfile latestZipfile = zipfileManager.LatestFirmwareZipfile;
				mKernel.Logging.LogInfo(mKernel.Localization.GetResString(DTMLib.Config.DefaultResource + "MSG_FIRMWARE_LOADFIRMWARESETTINGS_NOMATCHINGZIPFILE", firmwareVersion, latestZipfile.Version));

				return latestZipfile.Version;
			}

			return firmwareVersion;
		}

		/// <summary>
		/// The deviceid of the maindevice will be used.
		/// </summary>
		/// <remarks>See <see cref="GetDeviceConfigLoaderCommDtm(int, string)"/></remarks>
		public DRASATOR.DTMLib.Loader.IDeviceConfigLoaderCommDtm GetDeviceConfigLoaderCommDtm(string firmwareVersion)
		{
			// The hard cast requires the channel's device table to be a main-device table; any
			// other table type throws InvalidCastException.
			var table = (DRASATOR.IDTMLib.DeviceInformation.IDevicesMain)mChannel.GetDeviceTable();

			return GetDeviceConfigLoaderCommDtm(table.GetDeviceId(), firmwareVersion);
		}

		public bool UpdateFileAsync(DRASATOR.IDTMLib.DeviceInformation.IDeviceMain mainDevice, DeviceFileInfo deviceFileInfo, string updateFirmwareVersion, Action<bool, DeviceFileInfo> updateCallback)
		{
			if (mainDevice == null)
				throw new ArgumentNullException("mainDevice");

			if (deviceFileInfo == null)
				throw new ArgumentNullException("deviceFileInfo");

			var moduleType = deviceFileInfo.DeviceType;
			var firmwareVersionMainDevice = mainDevice.FirmwareVersion;

			//Call only to validate whether the device is supported.
			GetDeviceConfigLoaderCommDtm(firmwareVersionMainDevice);
			// The loader for the target version supplies all timings and firmware information;
			// like the validation call above, it throws if the settings or configuration manager
			// are missing.
			var updateConfigLoader = GetDeviceConfigLoaderCommDtm(updateFirmwareVersion);


			FirmwareTimings firmwareTimings = updateConfigLoader.LoadFirmwareTimings(moduleType);
			DRASATOR.DTMLib.Communication.ProtocolTimings protocolTimings = updateConfigLoader.LoadProtocolTimings(moduleType);

			var firmwareStandard = updateConfigLoader.LoadFirmwareInformation(moduleType, firmwareTimings);

			// The returned bool comes directly from the updater; the lambda runs whenever the
			// updater invokes it with the outcome.
			return DeviceFileUpdater.UpdateDeviceFile(deviceFileInfo, firmwareStandard, firmwareTimings, protocolTimings, (succeeded, devFileInfo) =>
			{
				if (succeeded)
				{
					// update the module's information
					var module = (mainDevice.GetModule(devFileInfo.DTMFileIndex) as DRASATOR.IDTMLib.DeviceInformation.IModule4);

					if (module == null)
					{
						string message = String.Format("Can't find module for dtm file index '{0}'", devFileInfo.DTMFileIndex);
						mKernel.Logging.LogError(message);
					}
					else
					{
						// The version written comes from the captured deviceFileInfo argument,
						// while the module and file index come from the devFileInfo passed to the
						// callback.
						module.FirmwareVersion = deviceFileInfo.FileVersion;
						module.SetFileVersion(deviceFileInfo.DTMFileIndex, deviceFileInfo.FileVersion);

						if (devFileInfo.IsFileMappingSupported)
						{
							string deviceContent = this.GetDeviceContent(devFileInfo);
							if (!String.IsNullOrEmpty(deviceContent))
								module.SetDeviceContent(devFileInfo.DTMFileIndex, deviceContent);
						}
					}
				}

				// The caller's callback is invoked in every case, including failure and a module
				// that cannot be found.
				updateCallback(succeeded, devFileInfo);
			});
		}

		/// <summary>
		/// Returns the device content id of the first mapping entry whose file name equals the
		/// file's name exactly. It returns an empty string when mapping is unsupported or no entry
		/// matches, and the caller skips empty results.
		/// </summary>
		private string GetDeviceContent(DeviceFileInfo deviceFileInfo)
		{
			if (deviceFileInfo.IsFileMappingSupported)
			{
				foreach (var mapping in deviceFileInfo.DeviceContentMapInfo.MappingEntries)
				{
					if (deviceFileInfo.Filename == mapping.FileName)
					{
						return mapping.DeviceContentId;
					}
				}
			}

			return string.Empty;
		}

		#endregion
	}
}
