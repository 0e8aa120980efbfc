/*
 * Registers a HART positioner device type manager as a COM class and builds its kernel.
 * OnBeforeMakeKernel runs first: it marks the configuration manager as HART and loads the DTM
 * settings. MakeKernel then reads the device type and device information from those settings and
 * combines them with the HART parameter set and the positioner Functions into a HART kernel.
 * Functions names the positioner's OCX controls and trims the base function list once a device
 * type is set.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Ixmetia.DTMKit;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.COMUtil;
using Ixmetia.DTMKit.Engine;

using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.Engine;
using DRASATOR.LevelControlLib.Engine;
using DRASATOR.DTMLib.Login;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Parameter;
using DRASATOR.IDTMLib.DtmInformation;
using DRASATOR.HartLib;

namespace DRASATOR.HartPositioner.DTM
{
	/// <summary>
	/// DTM-BOs are Device-Type-Managers operating in the backgound.
	/// Their sole purpose is to provide the business-logic for the accompanying HMI.
	/// 
	/// Following two methods have to be overridden to configure the kernel. Especially GetGUIDString() need an unique
	/// identifier
	/// </summary>
	[Guid("FEBE08A7-2179-458a-90AF-EB5044F1F3A8")]
	[ProgId("DRASATOR.HartPositioner-DTM")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
    [DtmIdentification(0xEEEE1)]
	public class DTM : LevelControlLib.DTMBO
	{
		public DTM()
		{		
		}

		/// <summary>
		/// The settings are those of a HART DTM: its device is addressed by the polling address 0,
		/// not by the long address of the DRASATOR devices (ConfigurationManagerBase.IsHartDtmInstantiated).
		/// </summary>
		protected override void OnBeforeMakeKernel()
		{
			// The base preparation runs first. The HART flag is set before LoadDtmSettings is
			// called, so the settings load with HART mode already on.
			base.OnBeforeMakeKernel();
			mConfigurationManager.IsHartDtmInstantiated = true;
			mDtmSettings = mConfigurationManager.LoadDtmSettings(this);
		}

		protected override Ixmetia.DTMKit.Engine.Kernel MakeKernel()
		{
			KernelConfiguration config = new KernelConfiguration();
			
			DTMInformation dtmInformation = Settings.DTMInformation;
			// Only the first device type from the DTM information is used. An empty DtmDeviceTypes
			// array throws IndexOutOfRangeException here.
			config.DeviceType = dtmInformation.DtmDeviceTypes[0];
			// The HART Parameters set receives this DTM as its business object.
			config.Parameters = new HartLib.Parameter.Parameters(this);
			config.Functions = new Functions(this);
			config.Persistence = new LevelControlLib.Engine.Persistence(this);
			config.Documentation = new LevelControlLib.Parameter.Documentation(this);
			//************************************************************************
			//* SetUserRights to False Only for Demo Purposes to allow easy parameter 
			//* change for customer (which normaly not allowed) !!!!!!!!
			//************************************************************************
			UserRights userRights = new UserRights(false);
			// The kernel receives the same dtmInformation that supplied the device type above,
			// along with the device from Settings.
			return new DRASATOR.HartLib.Engine.Kernel(this, config, dtmInformation, Settings.DRASATORDevice, false, userRights);
			//************************************************************************
		}

		protected override Guid MyGuid()
		{
			return GUID;
		}

		/// <summary>
		/// The value matches the class's Guid attribute. MyGuid, RegisterServer and
		/// UnregisterServer all use it, so the COM class id and the registry entries stay in step.
		/// </summary>
		static private Guid GUID
		{
			get
			{
                return new Guid("FEBE08A7-2179-458a-90AF-EB5044F1F3A8");
			}
		}

		[ComRegisterFunction]
		public static void RegisterServer(Type t)
		{
			// The class is registered under exactly two categories: the DTM category and the
			// device category.
			Guid[] cat = new Guid[2];
			cat[0] = UUId.CatDTM;
			cat[1] = UUId.CatDevice;
			Util.COMRegister(GUID, cat);
		}

		[ComUnregisterFunction]
		public static void UnregisterServer(Type t)
		{
			Util.COMUnregister(GUID);
		}
    }


    /// <summary>
    /// The base HartLib.Functions is given the positioner's own ProgIds through these overrides.
    /// </summary>
    public class Functions : HartLib.Functions
    {
        protected override string OCXProgIdParameterDialog
        {
            get { return "DRASATOR.HartPositioner-Parameter-OCX"; }
        }

        protected override string OCXProgIdAlertsDialog
        {
            get { return "DRASATOR.HartPositioner-DeviceAlerts-OCX"; }
        }

        protected override string OCXProgIdParameterComparer
        {
            get { return "DRASATOR.HartPositioner-ParameterComparer"; }
        }

        protected override string OCXProgIdHMIControl
        {
            get { return "DRASATOR.HartPositioner-HMIControl"; }
        }

        protected override string OCXEnhancedDTMGUI
        {
            get { return "DRASATOR.HartPositioner-DTM2EnhancedGUI-OCX"; }
        }

        protected override string OCXDTM2PrintControl
        {
            get { return "DRASATOR.HartPositioner-DTM2PrintControl"; }
        }

        protected override string OCXProgIdLogin
        {
            get { return "DRASATOR.HartPositioner-Login-OCX"; }
        }

        protected override string OCXProgIDTrendView
        {
            get { return "DRASATOR.HartPositioner-TrendViewControl"; }
        }
        
        public Functions(DTMBObase bo) : base(bo)
        {}

        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // The base call fills the list first, and the removals below act on that result. The
            // returned value of the base call is ignored.
            base.OnSetDevice(devicetype);

            List.Remove(15); // Remove InternalData
            List.Remove(13);
            List.Remove(12);
            List.Remove(18);
            List.Remove(17);

            // Functions 10 and 11 are created only when they are missing, so an existing entry is
            // kept rather than added a second time.
            if (List.Get(10) == null)
            {
                List.Add(CreateOfflineConfigurationFunction());
            }
            if (List.Get(11) == null)
            {
                List.Add(CreateOnlineConfigurationFunction());
            }

            List.Get(10).ShowIdentificationArea = true;
            List.Get(11).ShowIdentificationArea = true;
            // The method returns true in every case, whatever the base call returned.
            return true;
        }
    }
}
