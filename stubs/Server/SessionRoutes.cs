// Stand-in for the platform's API (in memory): classes and their sessions, repeats, updates, cancellation, class messages and notifications.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MelveDor.Api.Constants;
using MelveDor.Client.v1.Model;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Dortebex.Stubs.Server
{
    internal static class SessionRoutes
    {
        private class Body
        {
            public string Name, Description, Colour, Date, StartTime, LocationName, LocationType;
            public int TotalSpacesAvailable, Duration, Price;
            public long? LocationId, InstructorId;
            public decimal CostForGymToRunSession;
            public RepeatPattern RepeatPattern;
            public bool UpdateAllFutureSessions, InductionRequired, OnlinePayment;
            public FitnessLevels FitnessLevel;
        }
        private class Cancel { public bool CancelAllFuture; public string CancelReason; }
        private class Notice { public string Message; }

        /// <summary>"date" and "startTime" are the phone's wall clock, taken as the server's local time.</summary>
        private static DateTimeOffset Start(Body b) =>
            DateTime.TryParseExact($"{b.Date} {b.StartTime}", "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)
                ? new DateTimeOffset(d) : throw Fail.Invalid("date", "date (yyyy-MM-dd) and startTime (HH:mm:ss) are required.");

        private static void Check(Body b, Company co)
        {
            if (string.IsNullOrWhiteSpace(b.Name)) throw Fail.Invalid("name", "The class name cannot be empty.");
            if (b.TotalSpacesAvailable < 1) throw Fail.Invalid("totalSpacesAvailable", "A class needs at least one space.");
            if (b.Duration < 1) throw Fail.Invalid("duration", "The duration must be at least one minute.");
            if (b.Price < 0) throw Fail.Invalid("price", "The price cannot be negative.");
            if (b.OnlinePayment && !co.AcceptsPayments) throw Fail.Invalid("onlinePayment", "The company does not take card payments yet.");
        }

        private static void Apply(Session s, Body b)
        {
            (s.Name, s.Description, s.Colour, s.TotalSpacesAvailable, s.Duration, s.LocationId, s.LocationName, s.LocationType) =
                (b.Name.Trim(), b.Description, b.Colour, b.TotalSpacesAvailable, b.Duration, b.LocationId, b.LocationName, b.LocationType ?? "offline");
            (s.InstructorId, s.CostForGymToRunSession, s.InductionRequired, s.FitnessLevel, s.Price, s.OnlinePayment) =
                (b.InstructorId, b.CostForGymToRunSession, b.InductionRequired, b.FitnessLevel, b.Price, b.OnlinePayment);
        }

        /// <summary>The session and, when asked, every later one of its class.</summary>
        private static List<Session> Targets(State s, Session first, bool allFuture)
        {
            Session.TryParseSessionId(first.Id, out var classId, out var index);
            return !allFuture ? new List<Session> { first } : s.Sessions.Values
                .Where(x => Session.TryParseSessionId(x.Id, out var c, out var i) && c == classId && i >= index).OrderBy(x => x.Start).ToList();
        }

        private static IEnumerable<long> Bookers(State s, Session x) => s.PlacesOn(x.Id).Where(p => State.Active(p.Status)).Select(p => p.AccountId);

        private static Session Managed(State s, HttpContext c, string id)
        {
            var x = s.Session(id);
            if (s.ManagedCompany(s.Me(c)) != x.CompanyId) throw new Fail(401, 401, "Only the company's manager may change its classes.");
            return x;
        }

        public static void Map(RouteGroupBuilder api, State s)
        {
            // The app sends Recurrs Weekly with the gap in weeks in SeparationCount (1 by default):
            // a pattern repeats every SeparationCount weeks, MaxOccurrences times or for a year.
            // No pattern, NoRecurrance, or a gap below 1, is one session.
            api.MapPost("/v1/companies/{companyId:long}/sessions", async (HttpContext c, long companyId) =>
            {
                var b = await Http.Body<Body>(c);
                lock (s)
                {
                    var co = s.Firm(companyId).Company;
                    if (s.ManagedCompany(s.Me(c)) != companyId) throw new Fail(401, 401, "Only the company's manager may add classes.");
                    Check(b, co);
                    var start = Start(b);
                    var p = b.RepeatPattern;
                    var gap = p == null || p.Recurrs == RecurringTypes.NoRecurrance ? 0 : p.SeparationCount;
                    var count = gap < 1 ? 1 : p.MaxOccurrences ?? int.MaxValue;
                    if (count < 1) throw Fail.Invalid("repeatPattern.maxOccurrences", "A class needs at least one session.");
                    var classId = s.Next();
                    Session first = null;
                    for (var i = 0; i < count; i++)
                    {
                        var at = new DateTimeOffset(start.DateTime.AddDays(7 * gap * i));
                        if (p?.MaxOccurrences == null && at > start.AddYears(1)) break;
                        var x = new Session { Id = $"{classId}-{i}", CompanyId = companyId, Start = at, Reccurancy = p };
                        Apply(x, b);
                        s.Sessions[x.Id] = x;
                        first ??= x;
                    }
                    return Http.J(s.SessionOut(first));
                }
            });

            api.MapGet("/v1/sessions/{id}", (HttpContext c, string id) => { lock (s) { s.Me(c); return Http.J(s.SessionOut(s.Session(id))); } });

            api.MapGet("/v1/sessions", (HttpContext c) =>
            {
                lock (s)
                {
                    s.Me(c);
                    var from = Http.QDate(c, "from") ?? DateTimeOffset.MinValue;
                    var to = Http.QDate(c, "to") ?? DateTimeOffset.MaxValue;
                    var company = Http.QLong(c, "company_id");
                    var instructor = Http.QLong(c, "instructor_id");
                    return Http.J(Http.All(s.Sessions.Values
                        .Where(x => x.Start >= from && x.Start < to && (company == null || x.CompanyId == company) && (instructor == null || x.InstructorId == instructor))
                        .OrderBy(x => x.Start).Select(s.SessionOut)));
                }
            });

            // All future moves each later session by the same shift of wall-clock time.
            api.MapPut("/v1/sessions/{id}", async (HttpContext c, string id) =>
            {
                var b = await Http.Body<Body>(c);
                lock (s)
                {
                    var x = Managed(s, c, id);
                    Check(b, s.Firm(x.CompanyId).Company);
                    var shift = Start(b).DateTime - x.Start.DateTime;
                    foreach (var t in Targets(s, x, b.UpdateAllFutureSessions))
                    {
                        Apply(t, b);
                        t.Start = new DateTimeOffset(t.Start.DateTime + shift);
                        s.Promote(t);
                        s.Notify(NotificationTypes.ClassUpdated, t.CompanyId, t.Id, $"{t.Name} on {t.Start:ddd dd MMM} at {t.Start:HH:mm} has changed.", Bookers(s, t));
                    }
                    return Http.J(s.SessionOut(x));
                }
            });

            api.MapPut("/v1/sessions/{id}/cancel", async (HttpContext c, string id) =>
            {
                var b = await Http.Body<Cancel>(c);
                lock (s)
                {
                    foreach (var t in Targets(s, Managed(s, c, id), b.CancelAllFuture).Where(t => !t.IsCancelled))
                    {
                        (t.IsCancelled, t.CancellationReason) = (true, b.CancelReason);
                        s.Notify(NotificationTypes.ClassCancelled, t.CompanyId, t.Id,
                            string.IsNullOrWhiteSpace(b.CancelReason) ? $"{t.Name} on {t.Start:ddd dd MMM} at {t.Start:HH:mm} has been cancelled." : b.CancelReason, Bookers(s, t));
                    }
                    return Http.J(true);
                }
            });

            api.MapPost("/v1/sessions/{id}/messages", async (HttpContext c, string id) =>
            {
                var b = await Http.Body<Notice>(c);
                lock (s)
                {
                    var x = Managed(s, c, id);
                    if (string.IsNullOrWhiteSpace(b.Message)) throw Fail.Invalid("message", "The message cannot be empty.");
                    s.Notify(NotificationTypes.ClassMessage, x.CompanyId, x.Id, b.Message.Trim(), Bookers(s, x));
                    return Http.J(s.NoteOut(s.Notes.Last()));
                }
            });

            // An account's notifications, or the messages of a session; newest first.
            api.MapGet("/v1/messages", (HttpContext c) =>
            {
                lock (s)
                {
                    s.Me(c);
                    var account = Http.QLong(c, "account_id");
                    var session = Http.Q(c, "session_id");
                    var type = Http.QEnum<NotificationTypes>(c, "message_type");
                    var from = Http.QDate(c, "from") ?? DateTimeOffset.MinValue;
                    var to = Http.QDate(c, "to") ?? DateTimeOffset.MaxValue;
                    return Http.J(Http.Page(c, s.Notes
                        .Where(n => (account == null || n.To.Contains(account.Value)) && (session == null || n.SessionId == session)
                            && (type == null || n.Type == type) && n.SentOn >= from && n.SentOn <= to)
                        .Reverse().Select(s.NoteOut)));
                }
            });
        }
    }
}
