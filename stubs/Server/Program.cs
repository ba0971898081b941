// Stand-in for the app's back end, which can't be had: a small ASP.NET Core app that answers the
// requests JGApiClient and GetAddressApiClient make, from in-memory state loaded fresh from
// seed.json at each start. Run it with `dotnet run --project stubs/Server --urls http://127.0.0.1:5080`;
// tests start it in-process with LocalServer.ServerApp.Build(url).
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

var settings = new ConfigurationBuilder().AddEnvironmentVariables("ASPNETCORE_").AddCommandLine(args).Build();
LocalServer.ServerApp.Build((settings["urls"] ?? "http://127.0.0.1:5080").Split(';')[0]).Run();

namespace LocalServer
{
    public static class ServerApp
    {
        /// <summary>Builds the server bound to url (e.g. http://127.0.0.1:5080) with fresh state.</summary>
        public static WebApplication Build(string url)
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            var store = Store.Load(url.TrimEnd('/'));
            // One request at a time, so the in-memory state needs no further locking.
            var gate = new SemaphoreSlim(1);
            app.Use(async (context, next) =>
            {
                await gate.WaitAsync();
                try { await next(); } finally { gate.Release(); }
            });
            AccountApi.Map(app, store);
            FundraisingApi.Map(app, store);
            OtherApi.Map(app, store);
            return app;
        }

        public static IResult Json(object value) => Results.Text(JsonConvert.SerializeObject(value), "application/json");

        public static IResult Error(int status, string text) => Results.Text(text, "text/plain", statusCode: status);

        public static IResult Unauthorised() => Error(401, "Authorization has been denied for this request.");

        public static async Task<JObject> Body(HttpRequest request)
        {
            using var reader = new StreamReader(request.Body);
            var text = await reader.ReadToEndAsync();
            return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
        }

        public static async Task<byte[]> Bytes(HttpRequest request)
        {
            using var memory = new MemoryStream();
            await request.Body.CopyToAsync(memory);
            return memory.ToArray();
        }
    }
}
