// Stand-in for the old ServiceStack service model (ServiceStack.ServiceHost, ServiceStack.ServiceInterface,
// ServiceStack.ServiceInterface.ServiceModel, Funq): routes, services and response status.
using System;

namespace ServiceStack.ServiceHost
{
    /// <summary>A route of a request type, e.g. "/get_parameter/{Parameter*}".</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RestServiceAttribute : Attribute
    {
        public RestServiceAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}

namespace ServiceStack.ServiceInterface.ServiceModel
{
    public class ResponseStatus
    {
        public ResponseStatus()
        {
        }

        public ResponseStatus(string errorCode, string message)
        {
            ErrorCode = errorCode;
            Message = message;
        }

        public string ErrorCode { get; set; }

        public string Message { get; set; }
    }

    public interface IHasResponseStatus
    {
        ResponseStatus ResponseStatus { get; set; }
    }
}

namespace ServiceStack.ServiceInterface
{
    internal interface IRequestService
    {
        Type RequestType { get; }

        object Execute(object request);
    }

    /// <summary>A service answering one request type; the host makes a new one per request.</summary>
    public abstract class ServiceBase<TRequest> : IRequestService
    {
        Type IRequestService.RequestType => typeof(TRequest);

        object IRequestService.Execute(object request)
        {
            return Run((TRequest)request);
        }

        protected abstract object Run(TRequest request);
    }
}

namespace Funq
{
    /// <summary>The dependency container handed to AppHost.Configure.</summary>
    public class Container
    {
    }
}
