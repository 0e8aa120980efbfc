/*
 * Collects one device binary for each enabled sub-device of the kernel's device, fetched through
 * the Comm-DTM channel's IBinaryload2 interface. Both public entry points run one shared loop and
 * differ only in the offline flag. For each sub-device, that flag chooses an online call or an
 * offline call, which is built from HMI types, fieldbus types and motor parameters. Each loaded
 * binary writes its binfile and software versions back onto its sub-device, so every load also
 * changes device-type state.
 */
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Engine;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.PumpDriveLib.Devices;
using System;
using System.Collections;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.PumpDriveLib.Parameter
{
	public partial class BinaryFileLoader
	{
		private DTMBObase mBO;
		private Manager mManager;

		#region Konstruktors

		public BinaryFileLoader(DTMBObase bo)
		{
			mBO = bo;
			// The kernel's parameters must be the DTMKit Parameters type and their manager a
			// Manager, otherwise construction throws on the cast.
			mManager = (Manager) ((Ixmetia.DTMKit.DeviceDescription.Parameters) bo.Kernel.Configuration.Parameters).Manager;
		}

		#endregion //Konstruktors

		public DeviceBinary[] LoadDeviceBinaries()
		{
			return this.LoadDeviceBinaries(false);
		}
		public DeviceBinary[] LoadDeviceBinariesOffline()
		{
			return this.LoadDeviceBinaries(true);
		}
		/// <summary>
		/// Throws when no channel is found or the channel lacks IBinaryload2. Returns an empty
		/// array when no sub-device is enabled.
		/// </summary>
		private DeviceBinary[] LoadDeviceBinaries(bool isOffline)
		{
			ArrayList myList = new ArrayList(); 
			
			// Get DTM-interface of the Comm-DTM
			Jigfdt.Fdt100.IFdtChannel ch = GetCommDtmChannel();
			if (ch == null)
				throw new Exception("Couln't get Comm-DTM channel.");

			IBinaryload2 bl = ch as IBinaryload2;
			if (bl == null)
				throw new Exception("Comm-DTM channel doesn't implement interface 'IBinaryload2' to load the binaries.");

			DRASATORDevice kcd = ((DRASATOR.DTMLib.Engine.Kernel) mBO.Kernel).DRASATORDeviceType;
			IDTMLib.BinaryLoading.HMIType myHmiType      = kcd.GetContainingHmiType();
			// The containing HMI and fieldbus types are read once from the device and are used
			// only by the offline path.
			FieldbusModuleType myFieldbusModuleType = kcd.GetContainingFieldbusType();

			// Load binaries for all subdevices
			foreach (PumpDriveSubDevice sub in kcd.SubDevices)
			{
				if (sub.IsEnabled)
				{
					DRASATOR.IDTMLib.BinaryLoading.DeviceBinary2 myBinary = null;
					if (isOffline)
					{
						myBinary = LoadDeviceBinaryOffline(myHmiType, myFieldbusModuleType, bl, sub);
					}
					else
					{
						myBinary = LoadDeviceBinary(bl, sub);
					}

					myList.Add(myBinary);

					// Write version numbers into DevTypes.
					sub.BinfileVersion	= myBinary.BinfileVersion;
					sub.SoftwareVersion	= myBinary.SoftwareVersion;
				}
			}

			if (myList.Count == 0)
				return new DRASATOR.IDTMLib.BinaryLoading.DeviceBinary[0];
			else
				return (DRASATOR.IDTMLib.BinaryLoading.DeviceBinary[])myList.ToArray(typeof(DRASATOR.IDTMLib.BinaryLoading.DeviceBinary));
		}

		#region intern

		private DeviceBinary2 LoadDeviceBinaryOffline(HMIType				internalHmiType,
													  FieldbusModuleType	internalFieldbusType,
													  IBinaryload2			binaryLoad,
													  DRASATORSubDevice			subDev)
		{
			// A sub-device whose HMI type is None is loaded with its own fieldbus type and module
			// type. Otherwise the HMI overload is used.
			var subDevHmiType = DRASATOR.DTMLib.Engine.Kernel.GetHMIType(subDev.DeviceTypesId);
			if (subDevHmiType == HMIType.None)
			{
				FieldbusModuleType	subDevFieldbusType		= DRASATOR.DTMLib.Engine.Kernel.GetFieldbusType(subDev.DeviceTypesId);
				return binaryLoad.GetBinaryDdfDataOffline(internalHmiType, internalFieldbusType, subDevFieldbusType,
					((PumpDriveSubDevice)subDev).MotorParameterCollection,
					subDev.ModuleType
				);
			}
			else
			{
				return binaryLoad.GetBinaryDdfDataHMIOffline(internalHmiType, internalFieldbusType, subDevHmiType,
					(subDev as PumpDriveSubDevice).MotorParameterCollection
				);
			}
		} // LoadDeviceBinaryOffline

		private DeviceBinary2 LoadDeviceBinary(IBinaryload2 binaryLoad, DRASATORSubDevice subDev)
		{
			// Online, a non-HMI sub-device is addressed by the user ID of its address, while the
			// HMI call takes no device number.
			if (DRASATOR.DTMLib.Engine.Kernel.GetHMIType(subDev.DeviceTypesId) == HMIType.None)
			{
				int			devNr				= subDev.Address.UserId;
				return binaryLoad.GetBinaryDdfData(devNr);
			}
			else
			{
				return binaryLoad.GetBinaryDdfDataHMI();
			}
		} // LoadDeviceBinary
		#endregion //intern
	}
}
