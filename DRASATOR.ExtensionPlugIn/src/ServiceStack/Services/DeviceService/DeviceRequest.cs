/*
 * Request contract bound to the /get_device route; DeviceService ignores its serialized Parameter
 * value.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using ServiceStack.ServiceHost;

namespace DRASATOR.ExtensionPlugIn.ServiceStack.Services.DeviceService
{
	[DataContract]
	[Description("ServiceStack's GetDevice web service.")]
	[RestService("/get_device")]
	public class DeviceRequest
	{
		[DataMember]
		public string Parameter {
			get;
			set;
		}
	}
}
