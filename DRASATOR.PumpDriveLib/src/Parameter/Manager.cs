/*
 * Specialises the kit parameter manager for the pump drive. Parameter lookups take a Registers
 * value, which is cast to the register number the base lookup expects, and sub-device address
 * indices come from the device type's sub-device list. On top of these lookups it reads the user
 * ID of the drive or fieldbus module, resolves alarm texts per bus, builds parameter functions,
 * and decides from a status register bit whether parameters may be changed.
 */
using System;
using System.Collections;

using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;
using DRASATOR.PumpDriveLib.Parameter;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit;


namespace DRASATOR.PumpDriveLib.Parameter
{
	public class Manager : DRASATOR.DTMLib.Parameter.Manager
	{
		/// <summary>
		/// Erstellt ein neues Manager-Objekt
		/// </summary>
		/// <param name="bo"></param>
		public Manager(Ixmetia.DTMKit.DTMBObase bo, Ixmetia.Common.Localization.ILocalizationManager localization) : base(bo, localization)
		{
		}

        /// <summary>
        /// Builds a new manager from only this one's business object and localization.
        /// </summary>
        public override DRASATOR.DTMLib.Parameter.Manager Clone
        {
            get
            {
                return new Manager(BO, Localization);
            }
        }

		/// <summary>
		/// Über die Tabs der GUI kann der Anwender verschiedene XSL-Transformationen auswählen, welche zusätzliche, nicht-Parameter-relevante Informationen ausgeben
		/// </summary>
		/// <returns>String-Objekt mit Pfad zu XSL-File</returns>
		protected override string GetXslPrintFile ()
		{
			return DRASATOR.DTMLib.PumpDriveConfig.XSLPrintStyleFile;
		}

		/// <summary>
		/// Sucht durch alle Parameterobjekt, sucht das Parameterobjekt über die mitgegebenen Adressen
		/// </summary>
		/// <param name="deviceAddressIndex"></param>
		/// <param name="slotAddress"></param>
		/// <returns></returns>
		public Ixmetia.DTMKit.DeviceDescription.Parameter GetParameter (uint deviceAddressIndex, Registers slotAddress)
		{
			return base.GetParameter (deviceAddressIndex, (uint)slotAddress);
		}

		/// <summary>
		/// Return the parameter with the slotAddress for the selected Device.
		/// </summary>
		/// <param name="slotAddress">SlotAddress of the parameter</param>
		/// <returns></returns>
		public Ixmetia.DTMKit.DeviceDescription.Parameter GetParameter (Registers slotAddress)
		{
			return base.GetParameter((uint)slotAddress);
		}
        private Ixmetia.DTMKit.DeviceDescription.ParameterValue GetUserIDParameterValue(Ixmetia.DTMKit.DeviceDescription.ParameterDataSet dataSet, ModuleType moduleType)
        {
            // Returns null when no user-ID parameter exists at the resolved address; otherwise the
            // value is read from the data set passed in.
            Ixmetia.DTMKit.DeviceDescription.Parameter p = GetParameter(GetDeviceAddressIndex(moduleType), GetRegisterUserId(moduleType));
            if (p != null)
            {
                return dataSet.Read(p);
            }
            return null;
        }

        private DRASATOR.PumpDriveLib.Devices.Fieldbus.Registers GetRegisterUserId(DRASATOR.IDTMLib.DeviceInformation.ModuleType moduleType)
        {
            if (moduleType == DRASATOR.IDTMLib.DeviceInformation.ModuleType.Fieldbus)
            {
                return DRASATOR.PumpDriveLib.Devices.Fieldbus.Registers.UserIDFieldbus;
            }
            else
            {
                return DRASATOR.PumpDriveLib.Devices.Fieldbus.Registers.UserIDPumpDrive;
            }
        }

		private uint GetDeviceAddressIndex(ModuleType moduleType)
		{
			// Stays 0 when no matching sub-device is found, so the lookups that use it then go to
			// address index 0.
			uint adr = 0;
			if (moduleType != ModuleType.Fieldbus)
			{
				DTMLib.DeviceTypes.DRASATORSubDevice s = DRASATORKernel.DRASATORDeviceType.GetDRASATORSubDevice(DTMLib.DeviceTypes.DeviceTypesId.PumpDrive);
				if (s != null)
				{
					adr = (uint)s.NSubDev;
				}
			}
			else
			{
                DTMLib.DeviceTypes.DRASATORSubDevice s = DRASATORKernel.DRASATORDeviceType.GetDRASATORSubDevice(DTMLib.DeviceTypes.DeviceTypesId.PumpDriveLON);
                // The LON fieldbus is preferred; Profibus is used only when no LON sub-device
                // exists.
                if (s == null)
                {
					s = DRASATORKernel.DRASATORDeviceType.GetDRASATORSubDevice(DTMLib.DeviceTypes.DeviceTypesId.PumpDrivePROFI);
                }
                
				if (s != null)
				{
					adr = (uint)s.NSubDev;
				}
			}
			return adr;
		}

		protected override Ixmetia.IDTMKitRemote.Kernel.IFunction GetParameterFunction (int deviceIndex, int internalId)
		{
			// The device index and internal ID are used directly as the address index and register
			// number. The returned function reads through the instance data set, and null is
			// returned when no parameter matches.
			Ixmetia.DTMKit.DeviceDescription.Parameter p = base.GetParameter((uint)deviceIndex, (uint)internalId);
			if (p!=null)
			{
				return new DTMLib.Parameter.ParameterFunctionBase(BO, base.InstanceDataSet, p);
			}
			return null;
		}


		protected override string GetFailureText (int failureId, int busId)
		{
			if (IsPumpDriveInsourcing())
			{
				return base.GetFailureText(failureId, busId);
			}
			else
			{
				// Scans the views on the requested bus and returns the text of the first alarm
				// with this ID, or an empty string if none matches.
				string ret = "";

				foreach (DeviceView v in Views.View.Values)
				{
					if (v.SubDevice.Address.BusId == busId)
					{
						if (v.Alarms.ContainsKey(failureId))
						{
							ret = v.Alarms[failureId].Text.Value;
							break;
						}
					}
				}
				return ret;
			}
		}
        public int GetUserID(DRASATOR.IDTMLib.DeviceInformation.ModuleType moduleType)
        {
            int ret = -1;
            Ixmetia.DTMKit.DeviceDescription.ParameterValue v = GetUserIDParameterValue(this.InstanceDataSet, moduleType);
            if (v != null)
            {
                try
                {
                    // Values up to Int32.MaxValue keep only their low 16 bits: 0x12345 gives
                    // 0x2345 (9029), and -1 gives 65535. Larger values leave the result at -1, and
                    // conversion errors are logged and also leave -1.
                    long key = System.Convert.ToInt64(v.Value);
                    if (key <= Int32.MaxValue)
                    {
                        ret = System.Convert.ToInt32(key) & 0xFFFF;
                    }
                }
                catch (Exception ex)
                {
                    Ixmetia.DTMKit.Trace.KitLogger.GetErrorLogger().Error(string.Empty, ex);
                }
            }
            return ret;
        }

		protected override bool CanBeChangedHandler (Ixmetia.DTMKit.DeviceDescription.Parameter checkp, ParameterDataSet ds)
		{
			try
			{
				ValueParameter p = null;
				// Uses the first address index, counting up from 0, that has a StatusRegister
				// value parameter.
				for (uint i=0; i<DRASATORKernel.DRASATORDeviceType.Addresses.Length;i++ )
				{
					p = GetParameter(i, Registers.StatusRegister) as ValueParameter;
					if (p!=null) break;
				}

				if (p!=null)
				{
					ParameterValue v = ds.Read (p);
					if (v!=null)
					{
						// Bit 2 of the status value blocks changes: status 5 (binary 101) gives
						// false, and status 3 gives true. With no status parameter, no value or an
						// exception, changes are allowed.
						return (System.Convert.ToInt64(v.Value)&4)==0;
					}
				}
			}
			catch (Exception ex)
			{
				Ixmetia.DTMKit.Trace.KitLogger.GetErrorLogger().Error(string.Empty, ex);
			}
			return true;
		}

		public static ArrayList ExtractParameters(ArrayList parameters, int subDeviceIndex)
		{
			// Keeps the input order and leaves the input list unchanged.
			ArrayList result = new ArrayList();
			foreach(Ixmetia.DTMKit.DeviceDescription.Parameter p in parameters)
			{
				if (p.DeviceAddressIndex == subDeviceIndex)
				{
					result.Add (p);
				}
				
			}
			return result;
		}




		/// <summary>
		/// The override is empty, so nothing runs when a parameter is added, not even the base
		/// behaviour.
		/// </summary>
		protected override void OnAdded (Ixmetia.DTMKit.DeviceDescription.Parameter _p)
		{
		}
	}
}
