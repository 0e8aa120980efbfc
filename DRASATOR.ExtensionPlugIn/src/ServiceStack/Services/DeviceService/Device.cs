using System;
using Ixmetia.IDTMKitRemote.Kernel;
using PWID.Interfaces;

namespace DRASATOR.ExtensionPlugIn.ServiceStack.Services.DeviceService
{
	/// <summary>
	/// Snapshot of the connected device, taken when the object is constructed.
	/// </summary>
	public class Device
    {
		/// <summary>
		/// Gets the name of the device.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the identifier of the device.
		/// </summary>
		public int Id { get; private set; }

		/// <summary>
		/// Gets the version of the device.
		/// </summary>
		public string Version { get; private set; }


		/// <summary>
		/// Initializes a new instance of the <see cref="Device"/> class.
		/// </summary>
		public Device()
		{
			IQuaneVelProjectNode projectNode = WebServiceManager.DeviceDtmNode;

			// Name stays null when no project node is selected.
			if (projectNode != null) {
				Name = projectNode.CatalogueObject.Name;
			}

			IBO4 device = WebServiceManager.DeviceDTM;

			if (device != null) {
				Version = device.DtmVersion;
				// The hex digits are parsed back as base 16, so Id holds the DeviceType value,
				// as in 0x1A giving Id 26.
				Id = Convert.ToInt32(device.DtmSubdevices.DtmSubdevices [0].DeviceType.ToString("X"), 16);
			}
        }
	}
}
