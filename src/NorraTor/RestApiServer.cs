/*
 * Hosts the Web API on localhost port 5000 through OWIN self-hosting. Start hands this class to
 * WebApp.Start, which creates its own instance and calls Configuration to build the pipeline. That
 * pipeline is a CORS policy read from the AllowedOrigins setting, followed by attribute and
 * convention routes.
 */
using Microsoft.Owin.Hosting;
using System;
using System.Configuration;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Cors;
using Microsoft.Owin.Cors;
using Owin;

namespace LordeRix
{
    public class RestApiServer
    {
        const string baseAddress = "http://localhost:5000/";

        public void Start()
        {
            try
            {
                // A start failure, such as the address already being in use, goes to
                // HandleException, which logs it and rethrows only in debug mode.
                WebApp.Start<RestApiServer>(url: baseAddress);
            }
            catch (Exception ex)
            {
                ProgramCore.Instance.HandleException(ex);
            }
        }

        public void Exit()
        {
        }

        public void Configuration(IAppBuilder appBuilder)
        {
            var config = new HttpConfiguration();

            // "*", or the comma-separated origins of the pages that may call the server.
            var allowedOrigins = ConfigurationManager.AppSettings["AllowedOrigins"] ?? "*";
            var corsPolicy = new CorsPolicy()
            {
                AllowAnyHeader = true,
                AllowAnyMethod = true,
                AllowAnyOrigin = allowedOrigins == "*",
                SupportsCredentials = true
            };
            // Each comma-separated entry is added trimmed of spaces; the default "*" adds a single
            // entry alongside AllowAnyOrigin.
            foreach (var origin in allowedOrigins.Split(','))
            {
                corsPolicy.Origins.Add(origin.Trim());
            }
            corsPolicy.ExposedHeaders.Add("x-markit-currentpage");
            corsPolicy.ExposedHeaders.Add("x-markit-totalpages");
            corsPolicy.ExposedHeaders.Add("x-markit-totalresults");

            config.EnableCors(new EnableCorsAttribute(allowedOrigins, "*", "*"));
            appBuilder.UseCors(new CorsOptions
            {
                PolicyProvider = new CorsPolicyProvider
                {
                    PolicyResolver = context => Task.FromResult(corsPolicy)
                }
            });
            config.MapHttpAttributeRoutes();
            // Convention routes have no prefix: a request to /Name/7 goes to NameController with
            // id 7, and the id may be left out.
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
                );

            // UseCors was registered before this, so the CORS middleware handles requests ahead of
            // Web API.
            appBuilder.UseWebApi(config);
        }
    }
}
