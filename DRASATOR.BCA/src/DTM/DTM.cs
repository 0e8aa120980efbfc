/*
 * COM-visible DTM that inherits its behaviour from DTMBO and supplies only its identity and its
 * kernel. MakeKernel wires this product's Parameters and Functions, together with the shared
 * persistence and documentation, into a kernel built from the generator settings. A single GUID
 * constant serves as the COM class id, the value MyGuid reports, and the key for registration and
 * unregistration.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using HKEY = Microsoft.Win32.RegistryKey;
using DRASATOR.IDTMLib.DtmInformation;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.COMUtil;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Parameter;

namespace DRASATOR.BCA.DTM
{
	[DtmIdentification(0x10003)]
	[Guid(GUID_STRING)]
	[ClassInterface(ClassInterfaceType.AutoDual), ProgId("DRASATOR.BoosterControl-Advanced-DTM")]
	[ComVisible(true)]
	public class DTM : DRASATOR.LevelControlLib.DTMBO
	{
		private const string GUID_STRING = "2B57C3AD-8124-4185-ADDC-CC150F223A65";

		public DTM() : base()
		{

		}

		/// <summary>
		/// Builds the kernel from the generator settings.
		/// </summary>
		protected override Kernel MakeKernel()
		{
			KernelConfiguration configuration = new KernelConfiguration();
			DRASATOR.LevelControlLib.Configuration.DtmSettingsDtmGenerator settings = Settings;
			DTMInformation info = settings.DTMInformation;

			// Takes the first entry only, so the generator settings must list at least one device
			// type or this index throws.
			configuration.DeviceType = info.DtmDeviceTypes[0];
			configuration.Parameters = new Parameters(this);
			configuration.Functions = new Functions(this);
			configuration.Persistence = new DRASATOR.LevelControlLib.Engine.Persistence(this);
			configuration.Documentation = new DRASATOR.LevelControlLib.Parameter.Documentation(this);

			return new DRASATOR.LevelControlLib.Engine.Kernel(this, configuration, info, settings.DRASATORDevice, false, new Ixmetia.Common.Localization.LocalizationManager(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), Settings.LocalizationFilesPath.FullName));
		}

		protected override Guid MyGuid()
		{
			return GUID;
		}

		private static Guid GUID {
			// Parses the constant anew on each read, and it must stay equal to the Guid attribute
			// on the class.
			get { return new Guid(GUID_STRING); }
		}

		[ComRegisterFunction]
		public static void RegisterServer(Type t)
		{
			Util.COMRegister(GUID, new[] { UUId.CatDTM, UUId.CatDevice });
		}

		[ComUnregisterFunction]
		public static void UnregisterServer(Type t)
		{
			Util.COMUnregister(GUID);
		}

	}
}
