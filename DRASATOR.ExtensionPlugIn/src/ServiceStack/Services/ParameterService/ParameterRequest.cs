/*
 * Request contract for /get_parameter; the second route fills Parameter from the path, and an
 * empty value asks for every parameter.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using ServiceStack.ServiceHost;

namespace DRASATOR.ExtensionPlugIn.ServiceStack.Services.ParameterService
{
	[DataContract]
	[Description("ServiceStack's GetParameter web service.")]
	[RestService("/get_parameter")]
	[RestService("/get_parameter/{Parameter*}")]
	public class ParameterRequest
	{
		[DataMember]
		public string Parameter {
			get;
			set;
		}
	}
}
