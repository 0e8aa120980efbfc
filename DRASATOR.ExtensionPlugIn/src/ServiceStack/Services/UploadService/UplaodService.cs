/*
 * Handles UploadRequest by building an Upload and returning the response envelope serialized to a
 * JSON string.
 */
using ServiceStack.Text;
using ServiceStack.ServiceInterface;

namespace DRASATOR.ExtensionPlugIn.ServiceStack.Services.UploadService
{
	public class UplaodService : ServiceBase<UploadRequest>
	{
		#region implemented abstract members of ServiceBase
		protected override object Run(UploadRequest deviceRequest)
		{
			var response = new UploadResponse();

			try
			{
				response.Response = new Upload();
				response.ResponseStatus = new global::ServiceStack.ServiceInterface.ServiceModel.ResponseStatus();
			}
			catch (System.Exception ex)
			{
				// An exception from the Upload constructor leaves Response null and reports the
				// fixed code with the exception message.
				response.ResponseStatus = new global::ServiceStack.ServiceInterface.ServiceModel.ResponseStatus("xyz", ex.Message);
			}

			return JsonSerializer.SerializeToString(response);
		}
		#endregion
	}
}
