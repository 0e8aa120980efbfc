/*
 * Answers /get_parameter with the device's parameters as a JSON string, either all of them or the
 * single one whose id the request names.
 */
using System;
using ServiceStack.Text;
using ServiceStack.ServiceInterface;

namespace DRASATOR.ExtensionPlugIn.ServiceStack.Services.ParameterService
{
	public class ParameterService : ServiceBase<ParameterRequest>
    {
        #region implemented abstract members of ServiceBase
        protected override object Run(ParameterRequest parameterRequest)
		{
            var response = new ParameterResponse();
            try
            {
				// Convert.ToInt32 throws on text such as "abc" or on a number outside int range;
				// the catch below turns that into an error status.
				ParameterFactory factory = string.IsNullOrEmpty(parameterRequest.Parameter) ? new ParameterFactory() : new ParameterFactory(new int[] { Convert.ToInt32(parameterRequest.Parameter) });
                
                response.Response = factory.ParameterList();
                response.ResponseStatus = new global::ServiceStack.ServiceInterface.ServiceModel.ResponseStatus();
            }
            catch (Exception ex)
            {
                response.ResponseStatus = new global::ServiceStack.ServiceInterface.ServiceModel.ResponseStatus("xyz", ex.Message);
            }
            
            return JsonSerializer.SerializeToString(response);
		}
		#endregion
	}
}
