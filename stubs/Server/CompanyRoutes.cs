// Stand-in for the platform's API (in memory): companies, logos, payment accounts and verification, subscriptions, countries and currencies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using MelveDor.Api.Constants;
using MelveDor.Client.v1.Model;
using MelveDor.Client.v1.Model.Payments;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Dortebex.Stubs.Server
{
    internal static class CompanyRoutes
    {
        private class NewCompany : Company { public long ManagerId; public string Plan; }

        /// <summary>The caller must manage the company.</summary>
        private static Firm Managed(State s, HttpContext c, long id)
        {
            var f = s.Firm(id);
            if (s.ManagedCompany(s.Me(c)) != id) throw new Fail(401, 401, "Only the company's manager may do this.");
            return f;
        }

        private static double Km(Location a, double lat, double lng)
        {
            double R(double d) => d * Math.PI / 180;
            var h = Math.Pow(Math.Sin(R(lat - a.Latitude) / 2), 2) + Math.Cos(R(a.Latitude)) * Math.Cos(R(lat)) * Math.Pow(Math.Sin(R(lng - a.Longitude) / 2), 2);
            return 6371 * 2 * Math.Asin(Math.Sqrt(h));
        }

        /// <summary>What the payment provider still needs: the owners' identity documents.</summary>
        private static string[] Due(PaymentAccountDetails d)
        {
            if (d.OwnerType == OwnerTypes.Individual)
                return string.IsNullOrEmpty(d.Individual?.VerificationDocument) ? new[] { "individual.verification.document" } : new string[0];
            var due = new List<string> { StripeConstants.Verification.LegalEntityDocument };
            var owners = d.Business?.AddiitonalOwners ?? new List<IndividualEntity>();
            for (var i = 0; i < Math.Min(4, owners.Count); i++)
                if (string.IsNullOrEmpty(owners[i].VerificationDocument)) due.Add($"legal_entity.additional_owners.{i}.verification.document");
            return due.ToArray();
        }

        public static void Map(RouteGroupBuilder api, WebApplication app, State s)
        {
            // Made at registration, before the manager has logged in: no account key is needed.
            api.MapPost("/v1/companies", async (HttpContext c) =>
            {
                var b = await Http.Body<NewCompany>(c);
                lock (s)
                {
                    s.Member(b.ManagerId);
                    if (s.ManagedCompany(b.ManagerId) != null) throw Fail.Invalid("managerId", "The manager already has a company.");
                    if (string.IsNullOrWhiteSpace(b.Name)) throw Fail.Invalid("name", "A company name is required.");
                    if (s.Firms.Values.Any(f => string.Equals(f.Company.Name, b.Name.Trim(), StringComparison.OrdinalIgnoreCase)))
                        throw new Fail(400, ErrorCodes.Company.APIERROR_COMPANY_NAME_EXISTS, "A company with this name already exists.", "name");
                    var co = new Company
                    {
                        Id = s.Next(), Name = b.Name.Trim(), Address = b.Address, Location = b.Location, Telephone = b.Telephone, Email = b.Email, Web = b.Web,
                        BookingWindow = b.BookingWindow ?? new BookingWindow(), ConfirmMembers = b.ConfirmMembers, OpeningTime = b.OpeningTime,
                        ClosingTime = b.ClosingTime, Currency = State.Currencies[0], VerificationRequired = new string[0]
                    };
                    s.Firms[co.Id] = new Firm { Company = co, Subscription = new Subscription { Id = s.Next(), AccountNumber = $"SUB{co.Id:D6}", AccountTypeName = b.Plan ?? "Free trial" } };
                    s.AddLink(co.Id, b.ManagerId, ConnectionTypes.Member, ConnectionStatuses.Complete);
                    return Http.J(co);
                }
            });

            api.MapGet("/v1/companies/{id:long}", (HttpContext c, long id) =>
            {
                lock (s)
                {
                    s.Me(c);
                    var include = Http.Q(c, "include_properties") ?? "";
                    return Http.J(s.CompanyOut(id, include.Split(',').Any(p => p.Trim().Equals("AdditionalOwners", StringComparison.OrdinalIgnoreCase))));
                }
            });

            api.MapPut("/v1/companies/{id:long}", async (HttpContext c, long id) =>
            {
                var b = await Http.Body<Company>(c);
                lock (s)
                {
                    var co = Managed(s, c, id).Company;
                    if (string.IsNullOrWhiteSpace(b.Name)) throw Fail.Invalid("name", "A company name is required.");
                    (co.Name, co.Telephone, co.Email, co.Web, co.Address, co.Location, co.BookingWindow, co.ConfirmMembers, co.OpeningTime, co.ClosingTime) =
                        (b.Name.Trim(), b.Telephone, b.Email, b.Web, b.Address, b.Location, b.BookingWindow ?? co.BookingWindow, b.ConfirmMembers, b.OpeningTime, b.ClosingTime);
                    return Http.J(s.CompanyOut(id));
                }
            });

            api.MapGet("/v1/companies", (HttpContext c) =>
            {
                lock (s)
                {
                    s.Me(c);
                    var name = Http.Q(c, "name");
                    var lat = Http.QDouble(c, "location.latitude");
                    var lng = Http.QDouble(c, "location.longitude");
                    var radius = Http.QDouble(c, "radius") ?? 25;
                    var found = s.Firms.Values.Select(f => f.Company)
                        .Where(co => name == null || co.Name.Contains(name.Trim(), StringComparison.OrdinalIgnoreCase));
                    found = lat == null || lng == null ? found.OrderBy(co => co.Name)
                        : found.Where(co => co.Location != null && Km(co.Location, lat.Value, lng.Value) <= radius).OrderBy(co => Km(co.Location, lat.Value, lng.Value));
                    return Http.J(Http.Page(c, found.Select(co => s.CompanyOut(co.Id))));
                }
            });

            api.MapPost("/v1/companies/{id:long}/logo", async (HttpContext c, long id) =>
            {
                var file = await Http.Upload(c);
                lock (s)
                {
                    var f = Managed(s, c, id);
                    (f.Logo, f.LogoType) = (file.Data, file.Type ?? "application/octet-stream");
                    f.Company.LogoUrl = $"{Http.Base(c)}/v1/companies/{id}/logo?v={s.Next()}";
                    return Results.Ok();
                }
            });

            app.MapGet("/v1/companies/{id:long}/logo", (long id) =>
            {
                lock (s) return s.Firms.TryGetValue(id, out var f) && f.Logo != null ? Results.Bytes(f.Logo, f.LogoType) : Results.NotFound();
            });

            api.MapPost("/v1/companies/{id:long}/paymentaccount", async (HttpContext c, long id) =>
            {
                var b = await Http.Body<PaymentAccountDetails>(c);
                lock (s)
                {
                    var f = Managed(s, c, id);
                    var currency = State.CurrencyOf(b.PayoutAccount?.Currency) ?? throw Fail.Invalid("payoutAccount.currency", "The payout currency is not supported.");
                    if (!State.Countries.Any(x => x.Code == b.PayoutAccount.Country)) throw Fail.Invalid("payoutAccount.country", "The payout country is not supported.");
                    if (b.PayoutAccount.Token == null || !s.BankTokens.Contains(b.PayoutAccount.Token))
                        throw Fail.Invalid("payoutAccount.token", "The bank account token is not known.");
                    var owner = b.OwnerType == OwnerTypes.Individual ? (LegalEntity)b.Individual : b.Business;
                    if (string.IsNullOrWhiteSpace(owner?.Firstname) || string.IsNullOrWhiteSpace(owner.Lastname))
                        throw Fail.Invalid(b.OwnerType == OwnerTypes.Individual ? "individual" : "business", "The owner's first and last names are required.");
                    f.Payment = b;
                    f.Company.AcceptsPayments = true;
                    f.Company.Currency = currency;
                    f.Company.VerificationRequired = Due(b);
                    return Http.J(true);
                }
            });

            api.MapPost("/company/v3/companies/{id:long}/verification", async (HttpContext c, long id) =>
            {
                var b = await Http.Body<CheckVerificationOptions>(c);
                lock (s)
                {
                    var f = Managed(s, c, id);
                    var due = f.Company.VerificationRequired ?? new string[0];
                    string url = null;
                    if (due.Length > 0)
                    {
                        var token = Guid.NewGuid().ToString("N");
                        s.VerifyLinks[token] = (id, b.SuccessUrl);
                        url = $"{Http.Base(c)}/company/v3/verify/{token}";
                    }
                    return Http.J(new Verification { RequiresVerification = due.Length > 0, RedirectUrl = url });
                }
            });

            // The provider's page: one form that takes the documents still due.
            app.MapGet("/company/v3/verify/{token}", (string token) =>
            {
                lock (s)
                {
                    if (!s.VerifyLinks.TryGetValue(token, out var v)) return Http.Html("Link expired", "<p>This verification link is no longer valid.</p>", 404);
                    var fields = string.Join("", s.Firm(v.CompanyId).Company.VerificationRequired.Select(d =>
                        $"<p><label>{WebUtility.HtmlEncode(d)} <input type=\"file\" name=\"{WebUtility.HtmlEncode(d)}\"></label></p>"));
                    return Http.Html("Verify your account", $"<form method=\"post\" enctype=\"multipart/form-data\">{fields}<button type=\"submit\">Submit</button></form>");
                }
            });

            app.MapPost("/company/v3/verify/{token}", async (HttpContext c, string token) =>
            {
                var form = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : null;
                lock (s)
                {
                    if (!s.VerifyLinks.TryGetValue(token, out var v)) return Http.Html("Link expired", "<p>This verification link is no longer valid.</p>", 404);
                    var co = s.Firm(v.CompanyId).Company;
                    // Any non-empty file sent under a requirement's name clears that requirement,
                    // with no look at its content. Stripe instead reviews uploaded identity
                    // documents before it clears a requirement.
                    co.VerificationRequired = co.VerificationRequired.Where(d => form?.Files[d] == null || form.Files[d].Length == 0).ToArray();
                    if (co.VerificationRequired.Length > 0)
                        return Http.Html("Verify your account", $"<p>Still needed: {WebUtility.HtmlEncode(string.Join(", ", co.VerificationRequired))}</p>", 400);
                    s.VerifyLinks.Remove(token);
                    return v.Success != null ? Results.Redirect(v.Success) : Http.Html("Thank you", "<p>Your account is verified.</p>");
                }
            });

            api.MapGet("/v1/subscriptions", (HttpContext c) =>
            {
                lock (s)
                {
                    var me = s.Me(c);
                    var company = Http.QLong(c, "company_id") ?? s.ManagedCompany(me);
                    return Http.J(Http.Page(c, s.Firms.Values.Where(f => f.Company.Id == company).Select(f => f.Subscription)));
                }
            });

            // The subscription page the app opens with a single-use key in ?token=.
            app.MapGet("/account/cancel", (HttpContext c) =>
            {
                lock (s)
                {
                    var token = Http.Q(c, "token");
                    if (token == null || !s.Keys.TryGetValue(token, out var k) || !k.SingleUse || k.Expires < DateTimeOffset.Now)
                        return Http.Html("Link expired", "<p>This link is no longer valid.</p>", 401);
                    s.Keys.Remove(token);
                    if (s.ManagedCompany(k.AccountId) is not long id) return Http.Html("No subscription", "<p>This account has no company.</p>", 404);
                    var f = s.Firm(id);
                    return Http.Html("Your subscription", $"<p>{WebUtility.HtmlEncode(f.Company.Name)}: account {f.Subscription.AccountNumber}, {WebUtility.HtmlEncode(f.Subscription.AccountTypeName)}.</p>");
                }
            });

            api.MapGet("/v1/countries", () => Http.J(Http.All(State.Countries)));
            api.MapGet("/v1/currencies", () => Http.J(Http.All(State.Currencies)));
        }
    }
}
