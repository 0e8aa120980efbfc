/*
 * Envelope that ParameterService serializes: Response holds the parameter array, null after a
 * failure, and ResponseStatus any error.
 */
using System.Runtime.Serialization;
using ServiceStack.ServiceInterface.ServiceModel;

namespace DRASATOR.ExtensionPlugIn.ServiceStack.Services.ParameterService
{
	[DataContract]
	public class ParameterResponse : IHasResponseStatus
    {
		[DataMember]
		public Parameter[] Response { get; set; }

		[DataMember]
		public ResponseStatus ResponseStatus { get; set; }
    }
}
