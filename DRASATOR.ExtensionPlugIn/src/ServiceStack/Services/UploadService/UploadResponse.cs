/*
 * Envelope that UplaodService serializes: Response carries the Upload object, and ResponseStatus
 * carries any error code and message.
 */
using System.Runtime.Serialization;
using ServiceStack.ServiceHost;
using ServiceStack.ServiceInterface.ServiceModel;

namespace DRASATOR.ExtensionPlugIn.ServiceStack.Services.UploadService
{
	[DataContract]
	public class UploadResponse : IHasResponseStatus
	{
		[DataMember]
		public Upload Response { get; set; }
		[DataMember]
		public ResponseStatus ResponseStatus { get; set; }
	}

}
