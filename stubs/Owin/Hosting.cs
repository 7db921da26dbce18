// Stand-in for Katana's packages (Owin, Microsoft.Owin.Hosting, Microsoft.Owin.Host.HttpListener,
// Microsoft.AspNet.WebApi.Owin), which no registry here serves. It holds only what RestApiServer calls:
// WebApp.Start listens with System.Net.HttpListener and hands every request to Web API's HttpServer,
// behind the handlers that UseCors adds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Web.Http;
using Microsoft.Owin.Cors;

namespace Owin
{
    public interface IAppBuilder
    {
        void UseCors(CorsOptions options);
        void UseWebApi(HttpConfiguration config);
    }
}

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        class AppBuilder : global::Owin.IAppBuilder
        {
            public readonly List<DelegatingHandler> Handlers = new List<DelegatingHandler>();
            public HttpMessageHandler App;

            public void UseCors(CorsOptions options) => Handlers.Add(new CorsMiddleware(options));
            /// <summary>
            /// Only sets the end of the pipeline, so UseCors handlers run before Web API whatever
            /// the call order, whereas OWIN runs middleware in the order it was added.
            /// </summary>
            public void UseWebApi(HttpConfiguration config) => App = new HttpServer(config);
        }

        public static IDisposable Start<TStartup>(string url)
        {
            var builder = new AppBuilder();
            typeof(TStartup).GetMethod("Configuration").Invoke(Activator.CreateInstance<TStartup>(), new object[] { builder });
            var invoker = new HttpMessageInvoker(HttpClientFactory.CreatePipeline(builder.App, builder.Handlers));
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    var context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Answer(invoker, context));
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Answer(HttpMessageInvoker invoker, HttpListenerContext context)
        {
            // Only the method, URL, body and headers are copied, so no OWIN context reaches Web
            // API, unlike with the real host.
            var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), context.Request.Url);
            request.Content = new StreamContent(context.Request.InputStream);
            foreach (string name in context.Request.Headers)
            {
                var values = context.Request.Headers.GetValues(name);
                if (!request.Headers.TryAddWithoutValidation(name, values))
                {
                    request.Content.Headers.TryAddWithoutValidation(name, values);
                }
            }
            var response = context.Response;
            try
            {
                using (var answer = invoker.SendAsync(request, CancellationToken.None).Result)
                {
                    response.StatusCode = (int)answer.StatusCode;
                    var body = answer.Content?.ReadAsByteArrayAsync().Result ?? new byte[0];
                    var headers = answer.Content == null ? answer.Headers : answer.Headers.Concat(answer.Content.Headers);
                    foreach (var header in headers.Where(h => h.Key != "Content-Length"))
                    {
                        response.Headers[header.Key] = string.Join(", ", header.Value);
                    }
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                }
                response.Close();
            }
            catch (Exception)
            {
                // a client that went away must not end the program
                response.Abort();
            }
        }
    }
}
