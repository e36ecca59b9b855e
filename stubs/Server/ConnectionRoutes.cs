// Stand-in for the platform's API (in memory): connections between accounts and companies.
using System;
using System.Linq;
using MelveDor.Api.Constants;
using MelveDor.Client.v1.Model;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Dortebex.Stubs.Server
{
    internal static class ConnectionRoutes
    {
        private class Change { public ConnectionStatuses Status; public string Message; }

        public static void Map(RouteGroupBuilder api, State s)
        {
            api.MapGet("/v1/connections", (HttpContext c) =>
            {
                lock (s)
                {
                    s.Me(c);
                    var company = Http.QLong(c, "company_id");
                    var account = Http.QLong(c, "account_id");
                    var type = Http.QEnum<ConnectionTypes>(c, "type");
                    var status = Http.QEnum<ConnectionStatuses>(c, "status");
                    var found = s.Links.Values
                        .Where(l => (company == null || l.CompanyId == company) && (account == null || l.AccountId == account)
                            && (type == null || l.Type == type) && (status == null || l.Status == status))
                        .Select(s.ConnectionOut)
                        .OrderBy(x => x.Account.LastName).ThenBy(x => x.Account.FirstName).ThenBy(x => x.Id);
                    return Http.J(Http.Page(c, found));
                }
            });

            // Accepting a new person connects them: they hear of it as a NewConnection notification.
            api.MapPut("/v1/connections/{id:long}", async (HttpContext c, long id) =>
            {
                var b = await Http.Body<Change>(c);
                lock (s)
                {
                    var me = s.Me(c);
                    var l = s.Links.TryGetValue(id, out var x) ? x : throw Fail.NotFound($"Connection {id}");
                    if (s.ManagedCompany(me) != l.CompanyId && me != l.AccountId) throw new Fail(401, 401, "Only the company or the member may change this connection.");
                    if (!Enum.IsDefined(b.Status)) throw Fail.Invalid("status", "The status is not known.");
                    var was = l.Status;
                    (l.Status, l.Message) = (b.Status, b.Message);
                    if (l.Type == ConnectionTypes.Customer && l.Status == ConnectionStatuses.Complete && was != ConnectionStatuses.Complete) s.Connected(l);
                    return Http.J(s.ConnectionOut(l));
                }
            });

            api.MapDelete("/v1/connections/{id:long}", (HttpContext c, long id) =>
            {
                lock (s)
                {
                    var me = s.Me(c);
                    var l = s.Links.TryGetValue(id, out var x) ? x : throw Fail.NotFound($"Connection {id}");
                    if (s.ManagedCompany(me) != l.CompanyId && me != l.AccountId) throw new Fail(401, 401, "Only the company or the member may remove this connection.");
                    s.Links.Remove(id);
                    // A member the company removes leaves the classes still to come that they are on.
                    if (me != l.AccountId)
                        foreach (var b in s.Places.Values.Where(p => p.AccountId == l.AccountId && State.Active(p.Status)).ToList())
                        {
                            var y = s.Session(b.SessionId);
                            if (y.CompanyId != l.CompanyId || y.Start <= DateTimeOffset.Now) continue;
                            (b.Status, b.Charge) = (BookingTypes.Cancelled, 0);
                            s.Promote(y);
                        }
                    return Results.Ok();
                }
            });
        }
    }
}
