/*
 * Envelope that DeviceService serializes: Response holds the device details, and ResponseStatus
 * holds any error code and message.
 */
using System.Runtime.Serialization;
using ServiceStack.ServiceInterface.ServiceModel;

namespace DRASATOR.ExtensionPlugIn.ServiceStack.Services.DeviceService
{
	[DataContract]
	public class DeviceResponse : IHasResponseStatus
    {
		[DataMember]
		public Device Response { get; set; }

		[DataMember]
		public ResponseStatus ResponseStatus { get; set; }
    }
}
