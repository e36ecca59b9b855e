// Stand-in for the platform's API (in memory): accounts, log in and out, keys, passwords, devices and privacy statements.
using System;
using System.Linq;
using System.Net;
using MelveDor.Api.Constants;
using MelveDor.Client.v1.Model;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace Dortebex.Stubs.Server
{
    internal static class AccountRoutes
    {
        private class NewAccount : Account { public string Password; public long? CompanyId; }
        private class Device { public string DeviceId, Os, PushChannel; public long AccountId; }

        private const string PrivacyTag = "customer_general";
        private const string PrivacyText = "We keep your name, e-mail address and telephone number to manage your bookings. "
            + "Each gym you book with sees them, until you stop sharing with that gym in your privacy settings.";

        private static string NewKey() => Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant();

        private static void CheckEmail(State s, string email, long self)
        {
            if (string.IsNullOrWhiteSpace(email) || !email.Contains("@")) throw Fail.Invalid("email", "A valid e-mail address is required.");
            if (s.Members.Values.Any(m => m.Account.Id != self && string.Equals(m.Account.Email, email.Trim(), StringComparison.OrdinalIgnoreCase)))
                throw new Fail(400, ErrorCodes.Account.EMAIL_IN_USE, "The e-mail address is already in use.", "email");
        }

        public static void Map(RouteGroupBuilder api, WebApplication app, State s)
        {
            // A person signs up without a key (password needed); staff add one with a key and a
            // company, or with a manager's key and no password: it becomes a Managed customer.
            api.MapPost("/v1/accounts", async (HttpContext c) =>
            {
                var b = await Http.Body<NewAccount>(c);
                lock (s)
                {
                    var me = s.MeOrNull(c);
                    var company = b.CompanyId ?? (me != null && string.IsNullOrEmpty(b.Password) ? s.ManagedCompany(me.Value) : null);
                    if (company == null && string.IsNullOrEmpty(b.Password)) throw Fail.Invalid("password", "A password is required.");
                    if (company != null) s.Firm(company.Value);
                    if (company == null || !string.IsNullOrWhiteSpace(b.Email)) CheckEmail(s, b.Email, 0);
                    if (string.IsNullOrWhiteSpace(b.FirstName)) throw Fail.Invalid("firstName", "A first name is required.");
                    var a = new Account
                    {
                        Id = s.Next(), FirstName = b.FirstName.Trim(), LastName = b.LastName?.Trim(), Email = b.Email?.Trim(),
                        Telephone = b.Telephone, MembershipNumber = b.MembershipNumber, JobTitle = b.JobTitle
                    };
                    s.Members[a.Id] = new Member { Account = a, Password = string.IsNullOrEmpty(b.Password) ? null : b.Password };
                    if (company != null) s.AddLink(company.Value, a.Id, ConnectionTypes.Customer, ConnectionStatuses.Managed);
                    return Http.J(a);
                }
            });

            api.MapPost("/v1/accounts/login", async (HttpContext c) =>
            {
                var b = await Http.Body<JObject>(c);
                var email = (string)b.GetValue("email", StringComparison.OrdinalIgnoreCase);
                var password = (string)b.GetValue("password", StringComparison.OrdinalIgnoreCase);
                lock (s)
                {
                    var m = s.Members.Values.FirstOrDefault(x => string.Equals(x.Account.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
                    if (m == null || m.Password == null || m.Password != password)
                        throw new Fail(401, 401, "The e-mail address or password is incorrect.");
                    var key = NewKey();
                    s.Keys[key] = new ApiKey { AccountId = m.Account.Id };
                    return Http.J(new Login { Key = key, AccountID = m.Account.Id });
                }
            });

            api.MapGet("/v1/accounts", (HttpContext c) => { lock (s) return Http.J(s.Member(s.Me(c)).Account); });

            api.MapGet("/v1/accounts/{id:long}", (HttpContext c, long id) => { lock (s) { s.Me(c); return Http.J(s.Member(id).Account); } });

            api.MapPut("/v1/accounts/{id:long}", async (HttpContext c, long id) =>
            {
                var b = await Http.Body<Account>(c);
                lock (s)
                {
                    s.Me(c);
                    var a = s.Member(id).Account;
                    if (!string.IsNullOrWhiteSpace(b.Email) || !string.IsNullOrWhiteSpace(a.Email)) CheckEmail(s, b.Email, id);
                    if (string.IsNullOrWhiteSpace(b.FirstName)) throw Fail.Invalid("firstName", "A first name is required.");
                    (a.FirstName, a.LastName, a.Email, a.Telephone, a.MembershipNumber, a.JobTitle) =
                        (b.FirstName.Trim(), b.LastName?.Trim(), b.Email?.Trim(), b.Telephone, b.MembershipNumber, b.JobTitle);
                    return Http.J(a);
                }
            });

            api.MapGet("/v1/accounts/{id:long}/logout", (HttpContext c, long id) =>
            {
                lock (s)
                {
                    var me = s.Me(c);
                    if (Http.QBool(c, "all_devices") == true)
                        foreach (var k in s.Keys.Where(k => k.Value.AccountId == me).Select(k => k.Key).ToList()) s.Keys.Remove(k);
                    else
                        s.Keys.Remove(c.Request.Headers["x-melvedor-apikey"]);
                    return Http.J(true);
                }
            });

            api.MapPut("/v1/accounts/{id:long}/changepassword", async (HttpContext c, long id) =>
            {
                var b = await Http.Body<ChangePassword>(c);
                lock (s)
                {
                    if (s.Me(c) != id) throw new Fail(401, 401, "An account can change only its own password.");
                    var m = s.Member(id);
                    if (m.Password != b.CurrentPassword) throw Fail.Invalid("currentPassword", "The current password is incorrect.");
                    if (string.IsNullOrWhiteSpace(b.NewPassword)) throw Fail.Invalid("newPassword", "A new password is required.");
                    m.Password = b.NewPassword;
                    return Http.J(true);
                }
            });

            // Nothing is sent from here: true tells the address is known.
            api.MapPost("/v1/accounts/sendpassword", async (HttpContext c) =>
            {
                var email = (string)(await Http.Body<JObject>(c)).GetValue("email", StringComparison.OrdinalIgnoreCase);
                lock (s)
                {
                    return Http.J(s.Members.Values.Any(m => string.Equals(m.Account.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase)));
                }
            });

            // A single-use key, for the web pages the app opens with ?token=.
            api.MapPost("/v1/accounts/{id:long}/apikey", (HttpContext c, long id) =>
            {
                lock (s)
                {
                    if (s.Me(c) != id) throw new Fail(401, 401, "An account can make keys only for itself.");
                    var key = NewKey();
                    s.Keys[key] = new ApiKey { AccountId = id, SingleUse = true, Expires = DateTimeOffset.Now.AddHours(Http.QLong(c, "age_in_hours") ?? 24) };
                    return Http.J(key);
                }
            });

            api.MapPost("/notifications/v3/device", async (HttpContext c) =>
            {
                var b = await Http.Body<Device>(c);
                lock (s)
                {
                    var me = s.Me(c);
                    if (string.IsNullOrWhiteSpace(b.DeviceId)) throw Fail.Invalid("deviceId", "A device id is required.");
                    if (!Enum.TryParse<DevicePlatforms>(b.Os, true, out _)) throw Fail.Invalid("os", "os must be Android or iOS.");
                    s.Devices[b.DeviceId] = me;
                    return Results.Ok();
                }
            });

            api.MapDelete("/notifications/v3/device/{deviceId}", (HttpContext c, string deviceId) =>
            {
                lock (s)
                {
                    s.Me(c);
                    if (!s.Devices.Remove(deviceId)) throw Fail.NotFound($"Device {deviceId}");
                    return Results.Ok();
                }
            });

            api.MapGet("/v2/accounts/privacystatement/{tag}", (HttpContext c, string tag) => Http.J(Statement(c, tag, false)));

            api.MapGet("/v2/accounts/{id:long}/privacystatement/{tag}", (HttpContext c, long id, string tag) =>
            {
                lock (s) { s.Me(c); return Http.J(Statement(c, tag, s.Member(id).Agreed.Contains(tag))); }
            });

            api.MapPost("/v2/accounts/{id:long}/privacystatement", async (HttpContext c, long id) =>
            {
                var b = await Http.Body<PrivacyStatement>(c);
                lock (s)
                {
                    s.Me(c);
                    Statement(c, b.Tag, false);
                    if (b.Accepted) s.Member(id).Agreed.Add(b.Tag); else s.Member(id).Agreed.Remove(b.Tag);
                    return Http.J(true);
                }
            });

            app.MapGet("/privacy/{tag}", (string tag) =>
                tag == PrivacyTag ? Http.Html("Privacy policy", $"<p>{WebUtility.HtmlEncode(PrivacyText)}</p>") : Http.Html("Not found", "", 404));
        }

        private static PrivacyStatement Statement(HttpContext c, string tag, bool accepted) => tag == PrivacyTag
            ? new PrivacyStatement { Tag = tag, Statement = PrivacyText, PolicyUrl = $"{Http.Base(c)}/privacy/{tag}", Accepted = accepted }
            : throw Fail.NotFound($"Privacy statement {tag}");
    }
}
