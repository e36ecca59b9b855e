// Stand-in for the platform's API (in memory): bookings against a session's spaces, the waiting list and payment due.
using System;
using System.Linq;
using MelveDor.Api.Constants;
using MelveDor.Client.v1.Model;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Dortebex.Stubs.Server
{
    internal static class BookingRoutes
    {
        private class Book { public long AccountId; public string SessionId; public RegistrationTypes Method; }

        public static void Map(RouteGroupBuilder api, State s)
        {
            // A member's first booking at a company connects them as a customer: New when the company
            // confirms new people (the booking is refused until the manager approves them from a
            // list), else connected. A refused customer cannot book.
            api.MapPost("/v1/bookings", async (HttpContext c) =>
            {
                var b = await Http.Body<Book>(c);
                lock (s)
                {
                    s.Me(c);
                    s.Member(b.AccountId);
                    var x = s.Session(b.SessionId);
                    var co = s.Firm(x.CompanyId).Company;
                    var self = b.Method == RegistrationTypes.ClientApp;
                    if (x.IsCancelled) throw new Fail(400, ErrorCodes.Booking.APIERROR_SESSION_CANCELLED, "This class has been cancelled.");
                    var now = DateTimeOffset.Now;
                    if (self && (x.Start.AddMinutes(x.Duration) <= now || co.BookingWindow?.IsActive == true
                        && (now < x.Start.AddMinutes(-co.BookingWindow.Opens) || now > x.Start.AddMinutes(-co.BookingWindow.Closes))))
                        throw new Fail(400, ErrorCodes.Booking.APIERROR_BOOKING_CLOSED, "Booking is closed for this class.");
                    var held = s.PlacesOn(x.Id).FirstOrDefault(p => p.AccountId == b.AccountId && State.Active(p.Status));
                    if (held != null && held.Status == BookingTypes.PendingPayment && self) return Http.J(s.BookingOut(held));
                    if (held != null) throw new Fail(400, ErrorCodes.Booking.APIERROR_BOOKING_CLASH, "This person is already booked on this class.");
                    var link = s.Links.Values.FirstOrDefault(l => l.CompanyId == co.Id && l.AccountId == b.AccountId && l.Type == ConnectionTypes.Customer);
                    if (link?.Status == ConnectionStatuses.Refused) throw new Fail(400, ErrorCodes.Booking.APIERROR_NOT_A_MEMBER, $"{co.Name} has not accepted this member.");
                    if (link?.Status == ConnectionStatuses.Suspended) throw new Fail(400, ErrorCodes.Booking.APIERROR_MEMBERSHIP_SUSPENDED, "This membership is suspended.");
                    if (link == null)
                        link = s.AddLink(co.Id, b.AccountId, ConnectionTypes.Customer, b.Method == RegistrationTypes.Managed ? ConnectionStatuses.Managed
                            : self && co.ConfirmMembers ? ConnectionStatuses.Pending : ConnectionStatuses.Complete);
                    if (link.Status == ConnectionStatuses.Pending)
                        throw new Fail(400, ErrorCodes.Booking.APIERROR_MEMBERSHIP_PENDING, $"{co.Name} confirms new people before they book. Your request has been sent: you can book once {co.Name} accepts it.");
                    var pay = self && x.OnlinePayment && x.Price > 0;
                    var full = s.Held(x.Id) >= x.TotalSpacesAvailable;
                    var place = new Place
                    {
                        Id = s.Next(), AccountId = b.AccountId, SessionId = x.Id, Method = b.Method,
                        Status = full ? BookingTypes.WaitingList : pay ? BookingTypes.PendingPayment : BookingTypes.Attendee, Charge = !full && pay ? x.Price : 0
                    };
                    s.Places[place.Id] = place;
                    return Http.J(s.BookingOut(place));
                }
            });

            api.MapGet("/v1/bookings", (HttpContext c) =>
            {
                lock (s)
                {
                    s.Me(c);
                    var account = Http.QLong(c, "account_id");
                    var session = Http.Q(c, "session_id");
                    var status = Http.QEnum<BookingTypes>(c, "status");
                    var company = Http.QLong(c, "company_id");
                    var from = Http.QDate(c, "from") ?? DateTimeOffset.MinValue;
                    var to = Http.QDate(c, "to") ?? DateTimeOffset.MaxValue;
                    var active = Http.QBool(c, "is_active");
                    var found = s.Places.Values.Select(p => (p, x: s.Session(p.SessionId)))
                        .Where(t => (account == null || t.p.AccountId == account) && (session == null || t.p.SessionId == session)
                            && (status == null || t.p.Status == status) && (company == null || t.x.CompanyId == company)
                            && t.x.Start >= from && t.x.Start <= to && (active == null || active == (t.p.Status != BookingTypes.Cancelled)));
                    found = Http.Q(c, "sort") == "-date" ? found.OrderByDescending(t => t.x.Start).ThenByDescending(t => t.p.Id) : found.OrderBy(t => t.x.Start).ThenBy(t => t.p.Id);
                    return Http.J(Http.Page(c, found.Select(t => s.BookingOut(t.p))));
                }
            });

            // A place that frees goes to the first on the waiting list.
            api.MapPut("/v1/bookings/{id:long}/cancel", (HttpContext c, long id) =>
            {
                lock (s)
                {
                    var me = s.Me(c);
                    var p = s.Places.TryGetValue(id, out var x) ? x : throw Fail.NotFound($"Booking {id}");
                    var session = s.Session(p.SessionId);
                    if (me != p.AccountId && s.ManagedCompany(me) != session.CompanyId) throw new Fail(401, 401, "Only the member or the company may cancel this booking.");
                    var freed = State.Holds(p.Status);
                    (p.Status, p.Charge) = (BookingTypes.Cancelled, 0);
                    if (freed) s.Promote(session);
                    return Http.J(s.BookingOut(p));
                }
            });
        }
    }
}
