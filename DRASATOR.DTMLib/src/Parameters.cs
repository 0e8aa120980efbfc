/*
 * Extends the kit's device-description parameters for DRASATOR devices by pairing a DRASATOR
 * parameter manager with its online manager at construction. It connects the online side when FDT
 * communication turns on and loads the device description through a subclass-supplied manager when
 * a device is set. Parameter exchange with the frame carries the first sub device's slave address
 * as XML, together with an FDT tag that derived types may store.
 */
using Ixmetia.DTMKit.DeviceDescription;
using System;
using System.Diagnostics.CodeAnalysis;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.Engine;
using DRASATOR.BusinessModel.Fdt.XML;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.DeviceTypes;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.XML;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.DTMLib
{
	/// <summary>
	/// Function for extending parameters object
	/// </summary>
	public abstract class Parameters : Ixmetia.DTMKit.DeviceDescription.Parameters
	{
		//Overridable Function for creating the DeviceDescriptor
		public abstract DRASATOR.DTMLib.Parameter.DeviceDescriptionManager CreateDeviceDescriptionManager(DTMBO bo);
		/// <summary>
		/// Returns null when the base Manager is not the DRASATOR type.
		/// </summary>
		public DRASATOR.DTMLib.Parameter.Manager DRASATORManager
		{
			get
			{
				return this.Manager as DRASATOR.DTMLib.Parameter.Manager;
			}
		}

		public DRASATOR.DTMLib.Parameter.OnlineManager DRASATOROnlineManager
		{
			get
			{
				return this.OnlineManager as DRASATOR.DTMLib.Parameter.OnlineManager;
			}
		}

		public Parameters(DTMBObase bo, DRASATOR.DTMLib.Parameter.Manager manager, DRASATOR.DTMLib.Parameter.OnlineManager onlineManager) : base(bo, manager, onlineManager)
		{
			// Links the online manager to the parameter manager at construction. This throws if
			// the online manager is not the DRASATOR type.
			var manager1 = this.OnlineManager as DRASATOR.DTMLib.Parameter.OnlineManager;
			manager1.SetManager(DRASATORManager);
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "See Source")]
		public override void OnDeviceTypeLoaded(DTMDeviceType devicetype)
		{
			// Views are built only once. A manager that already has views keeps them across
			// repeated device type loads.
			if (this.DRASATORManager.Views.View.Count == 0)
			{
				this.DRASATORManager.BuildViews();
			}
		}

		/// <summary>
		/// Returns false only when turning communication on and Connect fails. Turning it off
		/// returns true without disconnecting.
		/// </summary>
		public override bool OnIFdtCommunicationChanged(bool on)
		{
			if (on)
			{
				if (!this.OnlineManager.Connect())
				{
					return (false);
				}
			}

			return true;
		}

		public override void OnPrepareToRelease()
		{
			if (this.OnlineManager != null)
			{
				this.OnlineManager.PrepareToRelease();
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Generic Exception send to IErrorLogger")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "See Source")]
		public override bool OnSetDevice(DTMDeviceType devicetype)
		{
			// Tells the online manager the device first, then loads the description into the
			// DRASATOR manager. Any exception from either step is reported to the kernel and turns
			// into false.
			try
			{
				this.DRASATOROnlineManager.OnSetDevice(devicetype);
				this.CreateDeviceDescriptionManager((DTMBO)this.BO).LoadDeviceDescription(this.DRASATORManager);
				return true;
			}
			catch (System.Exception e)
			{
				this.BO.Kernel.OnError(e.Message, e);
			}

			return false;
		}

		/// <summary>
		/// Reports the CAN id when the first enabled sub device is the HMI of a pump drive, and its
		/// user id otherwise. For example, an HMI with CanId 5 and UserId 1 reports 5.
		/// </summary>
		public override string GetParameters(string path)
		{
			DRASATORSubDevice subDevice = ((Kernel)this.BO.Kernel).GetTheFirstEnabledSubDevice();
			int slaveAddress = subDevice.Address.IsHmiOfPumpDrive ? subDevice.Address.CanId : subDevice.Address.UserId;
			return new XmlParameters(this.BO.Kernel.XMLManager) {SlaveAddress = slaveAddress}.ToXML(this.BO.Kernel, this);
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Generic Exception send to IErrorLogger")]
		protected override bool OnSetParametersLocked(string path, string xmldoc)
		{
			// The comm DTM's channel hands each new child an empty document (to the newer generation a
			// request to reload its description, see ParametersNew); this generation loaded it at
			// OnSetDevice, so there is nothing to set.
			if (string.IsNullOrEmpty(xmldoc))
			{
				return true;
			}

			bool res = false;
			XmlParameters parameters = new XmlParameters(this.BO.Kernel.XMLManager);
			if (parameters.Load(xmldoc))
			{
				res = SetParameters(parameters);
			}

			return res;
		}

		/// <summary>
		/// Uses the non-short-circuit &amp; so the tag setter still runs when the address step
		/// reports false. The result is true only if both steps succeed.
		/// </summary>
		private bool SetParameters(XmlParameters xmlParameters)
		{
			return SetDeviceAddressOfFirstSubDevice(xmlParameters.SlaveAddress) & SetFdtTagParameter(xmlParameters.FdtTag);
		}

		/// <summary>
		/// Accepts any tag by default; derived types override this to apply it.
		/// </summary>
		protected virtual bool SetFdtTagParameter(string fdtTag)
		{
			return true;
		}

		/// <summary>
		/// Always writes the user id of sub device 0, whichever sub devices are enabled.
		/// </summary>
		private bool SetDeviceAddressOfFirstSubDevice(int deviceAddress)
		{
			int subDeviceIndex = 0;
			((Kernel) this.BO.Kernel).AllSubDevices[subDeviceIndex].Address.UserId = deviceAddress;
			return true;
		}
	}
}
