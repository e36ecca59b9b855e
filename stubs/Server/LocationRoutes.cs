// Stand-in for the platform's API (in memory): online-class providers (Zoom), their sign-in and the meeting link of a class.
using System;
using System.Linq;
using System.Net;
using MelveDor.Client.v1.Model;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Dortebex.Stubs.Server
{
    internal static class LocationRoutes
    {
        private class NewProvider { public long? CompanyId; public string Type, SuccessUrl; }

        public static void Map(RouteGroupBuilder api, WebApplication app, State s)
        {
            // Only providers whose sign-in has finished are listed.
            api.MapGet("/locations/v3/provider", (HttpContext c) =>
            {
                lock (s)
                {
                    s.Me(c);
                    var company = Http.QLong(c, "company_id");
                    return Http.J(s.Zooms.Values.Where(z => z.Connected && (company == null || z.CompanyId == company)).ToList());
                }
            });

            api.MapPost("/locations/v3/provider", async (HttpContext c) =>
            {
                var b = await Http.Body<NewProvider>(c);
                lock (s)
                {
                    var company = b.CompanyId ?? throw Fail.Invalid("companyId", "companyId is required.");
                    if (s.ManagedCompany(s.Me(c)) != company) throw new Fail(401, 401, "Only the company's manager may add a provider.");
                    if (!string.Equals(b.Type, "zoom", StringComparison.OrdinalIgnoreCase)) throw Fail.Invalid("type", "Only the zoom provider is offered.");
                    if (string.IsNullOrWhiteSpace(b.SuccessUrl)) throw Fail.Invalid("successUrl", "successUrl is required.");
                    var z = new Zoom { Id = Guid.NewGuid(), Name = "Zoom", Type = "zoom", CompanyId = company, SuccessUrl = b.SuccessUrl };
                    z.AuthUrl = $"{Http.Base(c)}/locations/v3/provider/{z.Id}/authorize";
                    s.Zooms[z.Id] = z;
                    return Http.J(z);
                }
            });

            // The provider's sign-in: it connects the provider and goes back to the app's SuccessUrl.
            app.MapGet("/locations/v3/provider/{id:guid}/authorize", (Guid id) =>
            {
                lock (s)
                {
                    if (!s.Zooms.TryGetValue(id, out var z)) return Http.Html("Provider not found", "", 404);
                    z.Connected = true;
                    // Any request for this link connects the provider and redirects at once, with
                    // no sign-in or consent step. Zoom's own authorization instead asks the user
                    // to sign in and approve the app first.
                    return Results.Redirect(z.SuccessUrl + (z.SuccessUrl.Contains('?') ? "&" : "?") + "status=connected");
                }
            });

            api.MapGet("/locations/v3/location/connect", (HttpContext c) =>
            {
                lock (s)
                {
                    s.Me(c);
                    var classId = Http.QLong(c, "class_id") ?? throw Fail.Invalid("class_id", "class_id is required.");
                    var x = s.Sessions.Values.FirstOrDefault(v => Session.TryParseSessionId(v.Id, out var id, out _) && id == classId) ?? throw Fail.NotFound($"Class {classId}");
                    if (x.LocationType == null || x.LocationType == "offline") throw Fail.Invalid("class_id", "This class is not hosted online.");
                    return Http.J(new { WebUrl = $"{Http.Base(c)}/locations/v3/meeting/{classId}" });
                }
            });

            app.MapGet("/locations/v3/meeting/{classId:long}", (long classId) =>
            {
                lock (s)
                {
                    var x = s.Sessions.Values.FirstOrDefault(v => Session.TryParseSessionId(v.Id, out var id, out _) && id == classId);
                    return x == null ? Http.Html("Meeting not found", "", 404)
                        : Http.Html($"{x.Name} online", $"<p>Online class of {WebUtility.HtmlEncode(s.Firm(x.CompanyId).Company.Name)}, hosted with {WebUtility.HtmlEncode(x.LocationType)}.</p>");
                }
            });
        }
    }
}
