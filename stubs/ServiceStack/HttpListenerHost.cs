// Stand-in for the old ServiceStack self-host (ServiceStack.WebHost.Endpoints and .Endpoints.Support):
// an HttpListener that routes GET requests by the request types' [RestService] paths to their services
// and writes the answer as JSON (ServiceStack.Text).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using Funq;
using ServiceStack.ServiceHost;
using ServiceStack.ServiceInterface;
using ServiceStack.Text;
using ServiceStack.WebHost.Endpoints.Support;

namespace ServiceStack.WebHost.Endpoints
{
    public class EndpointHostConfig
    {
        public Dictionary<string, string> GlobalResponseHeaders { get; } = new Dictionary<string, string>();
    }

    public abstract class AppHostHttpListenerBase : HttpListenerBase
    {
        protected AppHostHttpListenerBase(string serviceName, params Assembly[] assembliesWithServices)
            : base(serviceName, assembliesWithServices)
        {
        }
    }
}

namespace ServiceStack.WebHost.Endpoints.Support
{
    public abstract class HttpListenerBase
    {
        private readonly Assembly[] mAssemblies;
        private readonly List<KeyValuePair<string[], Type>> mRoutes = new List<KeyValuePair<string[], Type>>();
        private EndpointHostConfig mConfig = new EndpointHostConfig();
        private HttpListener mListener;

        protected HttpListenerBase(string serviceName, Assembly[] assembliesWithServices)
        {
            mAssemblies = assembliesWithServices ?? new Assembly[0];
        }

        /// <summary>
        /// Init passes Configure a new, empty Container and then drops it, so nothing registered
        /// there reaches a service; ServiceStack keeps its Funq container and autowires services
        /// from it.
        /// </summary>
        public abstract void Configure(Container container);

        public void SetConfig(EndpointHostConfig config)
        {
            mConfig = config;
        }

        /// <summary>Finds the services of the given assemblies and their routes, then configures the host.</summary>
        public void Init()
        {
            mRoutes.Clear();
            foreach (Type type in mAssemblies.SelectMany(a => a.GetTypes()))
            {
                if (type.IsAbstract || !typeof(IRequestService).IsAssignableFrom(type))
                {
                    continue;
                }

                Type requestType = ((IRequestService)Activator.CreateInstance(type)).RequestType;
                foreach (RestServiceAttribute route in requestType.GetCustomAttributes(typeof(RestServiceAttribute), false))
                {
                    mRoutes.Add(new KeyValuePair<string[], Type>(Segments(route.Path), type));
                }
            }

            Configure(new Container());
        }

        /// <summary>Listens on urlBase, e.g. "http://localhost:83/".</summary>
        public virtual void Start(string urlBase)
        {
            mListener = new HttpListener();
            mListener.Prefixes.Add(urlBase);
            mListener.Start();
            mListener.BeginGetContext(OnContext, mListener);
        }

        public virtual void Stop()
        {
            if (mListener != null)
            {
                mListener.Close();
                mListener = null;
            }
        }

        private void OnContext(IAsyncResult asyncResult)
        {
            var listener = (HttpListener)asyncResult.AsyncState;
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(asyncResult);
                listener.BeginGetContext(OnContext, listener);
            }
            catch (Exception)
            {
                // The listener was stopped.
                return;
            }

            ProcessRequest(context);
        }

        private void ProcessRequest(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            string body;
            try
            {
                object result = Dispatch(context.Request);
                if (result == null)
                {
                    response.StatusCode = 404;
                    body = "Not found: " + context.Request.Url.AbsolutePath;
                }
                else
                {
                    // The answer is always JSON, and a string result is written unchanged;
                    // ServiceStack picks the format from the Accept header or the format query
                    // value.
                    response.ContentType = "application/json";
                    body = result as string ?? JsonSerializer.SerializeToString(result, result.GetType());
                }
            }
            catch (Exception ex)
            {
                response.StatusCode = 500;
                body = ex.Message;
            }

            foreach (KeyValuePair<string, string> header in mConfig.GlobalResponseHeaders)
            {
                response.AddHeader(header.Key, header.Value);
            }

            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.ContentLength64 = bytes.Length;
            try
            {
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (IOException)
            {
                // The client went away.
            }
            catch (HttpListenerException)
            {
            }
        }

        /// <summary>Runs the service whose route matches the path; null when none does.</summary>
        private object Dispatch(HttpListenerRequest request)
        {
            // Routes match by path alone and the HTTP method is never checked, although
            // ServiceStack's RestService attribute can limit a route to given verbs.
            string[] path = Segments(request.Url.AbsolutePath);
            foreach (KeyValuePair<string[], Type> route in mRoutes)
            {
                var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (!Match(route.Key, path, values))
                {
                    continue;
                }

                foreach (string key in request.QueryString.AllKeys.Where(k => k != null))
                {
                    values[key] = request.QueryString[key];
                }

                var service = (IRequestService)Activator.CreateInstance(route.Value);
                object dto = Activator.CreateInstance(service.RequestType);
                // Only path variables and query-string values fill the request object; the request
                // body is never read, whereas ServiceStack also deserializes POST bodies into it.
                foreach (PropertyInfo property in service.RequestType.GetProperties())
                {
                    if (property.CanWrite && values.TryGetValue(property.Name, out string value))
                    {
                        property.SetValue(dto, Convert.ChangeType(value, property.PropertyType));
                    }
                }

                return service.Execute(dto);
            }

            return null;
        }

        /// <summary>"{Name}" takes one path segment, "{Name*}" the rest of the path.</summary>
        private static bool Match(string[] template, string[] path, Dictionary<string, string> values)
        {
            for (int i = 0; i < template.Length; i++)
            {
                string part = template[i];
                bool variable = part.StartsWith("{") && part.EndsWith("}");
                if (variable && part.EndsWith("*}"))
                {
                    values[part.Substring(1, part.Length - 3)] = string.Join("/", path.Skip(i));
                    return path.Length > i;
                }

                if (i >= path.Length)
                {
                    return false;
                }

                if (variable)
                {
                    values[part.Substring(1, part.Length - 2)] = Uri.UnescapeDataString(path[i]);
                }
                else if (!string.Equals(part, path[i], StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            return template.Length == path.Length;
        }

        private static string[] Segments(string path)
        {
            return path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
