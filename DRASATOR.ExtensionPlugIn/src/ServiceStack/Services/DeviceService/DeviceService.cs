/*
 * Answers /get_device by building a Device from the currently loaded DTM and returning the filled
 * envelope as a JSON string rather than as an object.
 */
using System;
using ServiceStack.Text;
using ServiceStack.ServiceInterface;

namespace DRASATOR.ExtensionPlugIn.ServiceStack.Services.DeviceService
{
	public class DeviceService : ServiceBase<DeviceRequest>
    {
        #region implemented abstract members of ServiceBase
        protected override object Run(DeviceRequest deviceRequest)
		{
            var response = new DeviceResponse();

			try
			{
				response.Response = new Device();
				response.ResponseStatus = new global::ServiceStack.ServiceInterface.ServiceModel.ResponseStatus();
			}
			catch (Exception ex)
			{
				// Any exception from the Device constructor lands here, so Response stays null and
				// the message travels in ResponseStatus with a fixed code.
				response.ResponseStatus = new global::ServiceStack.ServiceInterface.ServiceModel.ResponseStatus("xyz", ex.Message);
			}

            return JsonSerializer.SerializeToString(response);
		}
		#endregion
	}
}
