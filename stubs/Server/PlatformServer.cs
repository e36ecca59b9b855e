// Stand-in for the platform's API (in memory): the entry point, JSON, errors and the request helpers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using MelveDor.Client;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Dortebex.Stubs.Server
{
    /// <summary>
    /// Starts the stand-in server on 127.0.0.1. In process: <c>await using var s = await
    /// PlatformServer.StartAsync();</c>, then point the app at <c>s.BaseUrl</c> with
    /// <c>s.PartnerKey</c>, and Stripe.net at <c>s.StripeBaseUrl</c>. Alone: <c>dotnet run --project
    /// stubs/Server -- --urls http://127.0.0.1:5080</c> (only the port of --urls is used).
    /// </summary>
    public static class PlatformServer
    {
        public const string PartnerKey = "local-partner-key";

        public static async Task Main(string[] args)
        {
            var urls = new ConfigurationBuilder().AddCommandLine(args).Build()["urls"] ?? "http://127.0.0.1:5080";
            await using var server = await StartAsync(new Uri(urls.Split(';')[0].Replace("*", "localhost").Replace("+", "localhost")).Port);
            Console.WriteLine($"Platform stand-in on {server.BaseUrl} (partner key {server.PartnerKey}, Stripe {server.StripeBaseUrl}); Ctrl+C stops it.");
            await server.App.WaitForShutdownAsync();
        }

        /// <summary>Starts a server with empty state; port 0 takes a free port.</summary>
        public static async Task<RunningServer> StartAsync(int port = 0)
        {
            // Empty: no configuration files, environment or logging, so many servers may run in one process.
            var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
            builder.WebHost.UseKestrelCore().ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
            builder.Services.AddRoutingCore();
            var app = builder.Build();
            var state = new State();
            app.Use(async (ctx, next) =>
            {
                try { await next(); }
                catch (Fail f)
                {
                    ctx.Response.Clear();
                    await Http.J(new ApiError { HttpStatus = (HttpStatusCode)f.Status, ErrorNumber = f.Number, Message = f.Message, Errors = f.Errors }, f.Status).ExecuteAsync(ctx);
                }
            });
            var api = app.MapGroup("").AddEndpointFilter(async (ctx, next) =>
            {
                if (ctx.HttpContext.Request.Headers["x-melvedor-partnerkey"] != PartnerKey)
                    throw new Fail(401, 401, "A valid partner key is required.");
                return await next(ctx);
            });
            AccountRoutes.Map(api, app, state);
            CompanyRoutes.Map(api, app, state);
            ConnectionRoutes.Map(api, state);
            SessionRoutes.Map(api, state);
            BookingRoutes.Map(api, state);
            PaymentRoutes.Map(api, app, state);
            FileRoutes.Map(api, app, state);
            LocationRoutes.Map(api, app, state);
            StripeRoutes.Map(app, state);
            await app.StartAsync();
            var url = new Uri(app.Urls.First());
            return new RunningServer(app, $"http://127.0.0.1:{url.Port}");
        }
    }

    /// <summary>A started server; disposing it stops it.</summary>
    public sealed class RunningServer : IAsyncDisposable
    {
        internal readonly WebApplication App;
        internal RunningServer(WebApplication app, string baseUrl) { App = app; BaseUrl = baseUrl; }
        public string BaseUrl { get; }
        public string PartnerKey => PlatformServer.PartnerKey;
        public string StripeBaseUrl => BaseUrl + "/stripe";
        public async ValueTask DisposeAsync() { await App.StopAsync(); await App.DisposeAsync(); }
    }

    /// <summary>A refused request; the middleware answers it as an ApiError body.</summary>
    internal class Fail : Exception
    {
        public int Status; public long Number; public List<FieldError> Errors = new List<FieldError>();
        public Fail(int status, long number, string message, string field = null) : base(message)
        {
            Status = status; Number = number;
            if (field != null) Errors.Add(new FieldError { Field = field, Message = message });
        }
        public static Fail Invalid(string field, string message) => new Fail(400, 1000, message, field);
        public static Fail NotFound(string what) => new Fail(404, 404, what + " was not found.");
    }

    internal static class Http
    {
        public static readonly JsonSerializerSettings Json = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };

        public static IResult J(object o, int status = 200) => Results.Text(JsonConvert.SerializeObject(o, Json), "application/json", Encoding.UTF8, status);

        public static IResult Html(string title, string body, int status = 200) =>
            Results.Text($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(title)}</title></head><body><h1>{WebUtility.HtmlEncode(title)}</h1>{body}</body></html>", "text/html", Encoding.UTF8, status);

        public static string Base(HttpContext c) => $"{c.Request.Scheme}://{c.Request.Host}";

        /// <summary>Reads a JSON body; property names match whatever their case.</summary>
        public static async Task<T> Body<T>(HttpContext c) where T : class
        {
            var text = await new StreamReader(c.Request.Body).ReadToEndAsync();
            try { return JsonConvert.DeserializeObject<T>(text) ?? throw Fail.Invalid("body", "A request body is required."); }
            catch (JsonException e) { throw Fail.Invalid("body", "The request body is not valid JSON: " + e.Message); }
        }

        public static async Task<(byte[] Data, string Name, string Type)> Upload(HttpContext c)
        {
            var file = c.Request.HasFormContentType ? (await c.Request.ReadFormAsync()).Files["file"] : null;
            if (file == null) throw new Fail(400, 1001, "A multipart part named \"file\" is required.", "file");
            using var ms = new MemoryStream();
            await file.CopyToAsync(ms);
            return (ms.ToArray(), file.FileName, file.ContentType);
        }

        public static string Q(HttpContext c, string name) { var v = (string)c.Request.Query[name]; return string.IsNullOrEmpty(v) ? null : v; }

        public static long? QLong(HttpContext c, string name) =>
            Q(c, name) is string v ? long.TryParse(v, out var l) ? l : throw Fail.Invalid(name, $"{name} must be a whole number.") : null;

        public static double? QDouble(HttpContext c, string name) =>
            Q(c, name) is string v ? double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : throw Fail.Invalid(name, $"{name} must be a number.") : null;

        public static bool? QBool(HttpContext c, string name) =>
            Q(c, name) is string v ? bool.TryParse(v, out var b) ? b : throw Fail.Invalid(name, $"{name} must be True or False.") : null;

        /// <summary>A member name (any alias, exact case first) or a number.</summary>
        public static T? QEnum<T>(HttpContext c, string name) where T : struct, Enum =>
            Q(c, name) is string v ? Enum.TryParse<T>(v, false, out var e) || Enum.TryParse<T>(v, true, out e) ? e : throw Fail.Invalid(name, $"{name} '{v}' is not known.") : null;

        /// <summary>ISO dates; one without an offset is the server's local time.</summary>
        public static DateTimeOffset? QDate(HttpContext c, string name) =>
            Q(c, name) is string v ? DateTimeOffset.TryParse(v, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var d) ? d : throw Fail.Invalid(name, $"{name} must be an ISO date.") : null;

        public static ListResults<T> Page<T>(HttpContext c, IEnumerable<T> all, int perPage = 10)
        {
            var page = (int)Math.Max(1, QLong(c, "page") ?? 1);
            var per = (int)Math.Max(1, QLong(c, "per_page") ?? perPage);
            var list = all.ToList();
            return new ListResults<T> { Results = list.Skip((page - 1) * per).Take(per).ToList(), Page = page, PerPage = per, TotalResults = list.Count };
        }

        public static ListResults<T> All<T>(IEnumerable<T> all)
        {
            var list = all.ToList();
            return new ListResults<T> { Results = list, Page = 1, PerPage = Math.Max(1, list.Count), TotalResults = list.Count };
        }
    }
}
