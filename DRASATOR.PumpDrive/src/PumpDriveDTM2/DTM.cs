/*
 * Implements the COM-registered pump drive DTM: the constructor points tracing at log4net.xml in
 * the data directory, and MakeKernel builds the engine kernel from the first device type, one
 * shared localization manager, the parameter, persistence and documentation handlers and the
 * Functions list. The static register and unregister functions add or remove the COM registration
 * under the DTM and device categories. IsPumpDriveInsourcing reads the protocol of the device held
 * by the built kernel, so Kernel must already be set.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

using DRASATOR.PumpDriveLib;
using DRASATOR.PumpDriveLib.Devices;
using DRASATOR.PumpDriveLib.Engine;

using DRASATOR.DTMLib;
using DRASATOR.DTMLib.DeviceTypes;

using DRASATOR.IDTMLib.DtmInformation;
using DRASATOR.IDTMLib.DeviceInformation;

using Ixmetia.DTMKit;
using Ixmetia.DTMKit.COMUtil;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Trace;
using ParameterHandler = DRASATOR.PumpDriveLib.DTMHandler;

namespace DRASATOR.PumpDrive.PumpDriveDTM2
{
	/// <summary>
	/// Summary description for PumpDriveDTM2.
	/// </summary>
	[Guid("6BE4A514-C7DC-47cb-9870-DED674304871"), ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), ProgId("DRASATOR.PumpDrive2")]
	[DtmIdentification(131074, true)]
	public class DTM: PumpDriveLib.DTMBO, PumpDriveDtmIdentification
	{
		public DTM()
		{
			Ixmetia.DTMKit.Trace.Config.XmlConfigurationFile = Path.Combine(DRASATOR.DTMLib.PumpDriveConfig.DataDirectory, "log4net.xml");
		}

		protected override Ixmetia.DTMKit.Engine.Kernel MakeKernel()
		{
			KernelConfiguration config = new KernelConfiguration();
			DTMInformation deviceInfo = PumpDriveLib.Devices.DTMInfo.PumpDriveDTM2;
			// Only the first device type is used; an empty DtmDeviceTypes would throw here.
			config.DeviceType = deviceInfo.DtmDeviceTypes[0];
			// This one instance searches the assembly folder and the data directory, and is shared
			// by the parameter handler and the kernel.
			var localization = new Ixmetia.Common.Localization.LocalizationManager(
				Path.GetDirectoryName(typeof(DTM).Assembly.Location), DRASATOR.DTMLib.PumpDriveConfig.DataDirectory);

			config.Parameters = new ParameterHandler.Parameters(this, localization);
			config.Functions = new Functions(this);
			config.Persistence = new ParameterHandler.Persistence(this);
			config.Documentation = new ParameterHandler.Documentation(this);
			return new PumpDriveLib.Engine.Kernel(this, config, deviceInfo, PumpDriveLib.Devices.Devices.CreatePumpDriveDRASATORDevice(), false, localization);
		}

		protected override Guid MyGuid()
		{
			return GUID;
		}
		#region GUID
		/// <summary>
		/// GUID of DTM 
		/// </summary>
		private static System.Guid GUID
		{
			get
			{
				// Must equal the Guid attribute on the class, or the registry entries and the COM
				// class identity would disagree.
				return new System.Guid("6BE4A514-C7DC-47cb-9870-DED674304871");
			} 
		}
		[ComRegisterFunction]
		public static void RegisterServer(Type t)
		{
			Util.COMRegister(GUID, new Guid[] {UUId.CatDTM, UUId.CatDevice});
		}
		[ComUnregisterFunction]
		public static void UnregisterServer(Type t)
		{
			Util.COMUnregister(GUID);
		}
		#endregion GUID

		bool DRASATOR.IDTMLib.DtmInformation.PumpDriveDtmIdentification.IsPumpDriveInsourcing()
		{
			// The cast only holds if MakeKernel built a kernel derived from
			// DRASATOR.DTMLib.Engine.Kernel.
			DRASATORDevice kernelDRASATORDevice = ((DRASATOR.DTMLib.Engine.Kernel)this.Kernel).DRASATORDeviceType;
			// True only for the DrasatorModbus protocol; every other protocol reports false.
			return kernelDRASATORDevice.DeviceProtocol == DeviceProtocolType.DrasatorModbus;
		}
	}
}
