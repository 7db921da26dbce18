// Stand-in for Microsoft.Owin.Cors, Microsoft.AspNet.Cors and Microsoft.AspNet.WebApi.Cors, which no
// registry here serves. It holds only what RestApiServer calls: UseCors answers preflight requests and
// sets the policy's headers on every response to a request from an allowed Origin; EnableCors makes Web API
// add Allow-Origin for the attribute's origins.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Cors;
using System.Web.Http.Cors;

namespace System.Web.Cors
{
    public class CorsPolicy
    {
        public bool AllowAnyHeader { get; set; }
        public bool AllowAnyMethod { get; set; }
        public bool AllowAnyOrigin { get; set; }
        public bool SupportsCredentials { get; set; }
        public IList<string> Origins { get; } = new List<string>();
        public IList<string> ExposedHeaders { get; } = new List<string>();
    }
}

namespace System.Web.Http.Cors
{
    public class EnableCorsAttribute : Attribute
    {
        /// <summary>
        /// The headers and methods arguments are dropped in this stub, whereas the real attribute
        /// keeps them in its policy.
        /// </summary>
        public EnableCorsAttribute(string origins, string headers, string methods)
        {
            Origins = origins;
        }

        public string Origins { get; }
    }

    class CorsMessageHandler : DelegatingHandler
    {
        readonly EnableCorsAttribute attribute;

        public CorsMessageHandler(EnableCorsAttribute attribute)
        {
            this.attribute = attribute;
        }

        /// <summary>
        /// Only adds Allow-Origin to responses, whereas Web API's real CORS handler also answers
        /// preflights with the attribute's methods and headers.
        /// </summary>
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var response = await base.SendAsync(request, cancellationToken);
            if (request.Headers.TryGetValues("Origin", out var origins)
                && (attribute.Origins == "*" || attribute.Origins.Split(',').Select(o => o.Trim()).Contains(origins.First())))
            {
                response.Headers.TryAddWithoutValidation("Access-Control-Allow-Origin", attribute.Origins == "*" ? "*" : origins.First());
            }
            return response;
        }
    }
}

namespace System.Web.Http
{
    public static class CorsHttpConfigurationExtensions
    {
        public static void EnableCors(this HttpConfiguration config, EnableCorsAttribute attribute)
        {
            config.MessageHandlers.Add(new CorsMessageHandler(attribute));
        }
    }
}

namespace Microsoft.Owin.Cors
{
    public class CorsPolicyProvider
    {
        public Func<HttpRequestMessage, Task<CorsPolicy>> PolicyResolver { get; set; }
    }

    public class CorsOptions
    {
        public CorsPolicyProvider PolicyProvider { get; set; }
    }

    class CorsMiddleware : DelegatingHandler
    {
        readonly CorsOptions options;

        public CorsMiddleware(CorsOptions options)
        {
            this.options = options;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var policy = await options.PolicyProvider.PolicyResolver(request);
            if (!request.Headers.TryGetValues("Origin", out var origins) || !(policy.AllowAnyOrigin || policy.Origins.Contains(origins.First())))
            {
                return await base.SendAsync(request, cancellationToken);
            }
            var preflight = request.Method == HttpMethod.Options && request.Headers.Contains("Access-Control-Request-Method");
            var response = preflight ? new HttpResponseMessage() : await base.SendAsync(request, cancellationToken);
            // The Origin is echoed even with AllowAnyOrigin and no credentials, a case where the
            // real CORS engine sends *.
            Set(response, "Access-Control-Allow-Origin", origins.First());
            if (policy.SupportsCredentials)
            {
                Set(response, "Access-Control-Allow-Credentials", "true");
            }
            if (!preflight)
            {
                // Sent even when the list is empty, whereas the real engine leaves the header out
                // then.
                Set(response, "Access-Control-Expose-Headers", string.Join(",", policy.ExposedHeaders));
                return response;
            }
            if (policy.AllowAnyMethod)
            {
                Set(response, "Access-Control-Allow-Methods", request.Headers.GetValues("Access-Control-Request-Method").First());
            }
            if (policy.AllowAnyHeader && request.Headers.TryGetValues("Access-Control-Request-Headers", out var headers))
            {
                Set(response, "Access-Control-Allow-Headers", string.Join(",", headers));
            }
            return response;
        }

        static void Set(HttpResponseMessage response, string name, string value)
        {
            response.Headers.Remove(name);
            response.Headers.TryAddWithoutValidation(name, value);
        }
    }
}
