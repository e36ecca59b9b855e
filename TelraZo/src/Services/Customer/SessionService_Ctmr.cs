/*
 * Customer-side session queries that forward to client objects held by the base service.
 * GetBooking finds the current account's active booking for a session. The company searches work
 * by name or by position. GetSessionsForCompany turns a start date and a day count into a date
 * range.
 */
using MelveDor.Api.Constants;
using MelveDor.Client;
using MelveDor.Client.v1.Model;
using System;
using System.Threading.Tasks;
using TelraZo.Services.Api.Locations;
using MelveDor.Client.v1;
using System.Linq;

namespace TelraZo.Services.Customer
{
public class SessionService_Ctmr : SessionService, ISessionService_Ctmr
{
public SessionService_Ctmr(IStorageService storage) : base(storage)
{
}

public async Task<Booking> GetBooking(string sessionId)
{
// Bookings come back sorted by date, and only confirmed, waitlisted or tentative ones are kept.
var bookings = (await Bookings.GetAsync(accountId: AccountID, sessionId: sessionId, sort: "date"))
.Results
.Where(x => x.Status == BookingTypes.confirmed || x.Status == BookingTypes.waitlisted || x.Status == BookingTypes.tentative);

// Gives the first active booking, or null when there is none, for example when every booking for
// the session is cancelled.
return bookings.FirstOrDefault();
}

public async Task<ListResults<Company>> GetCompaniesByName(string name)
{
// Search by name returns at most 30 companies per page.
return await Companies.GetAsync(name: name, perPage: 30);
}

public async Task<ListResults<Company>> GetCompaniesByLocation(double latitude, double longitude)
{
return await Companies.GetAsync(latitude: latitude, longitude: longitude);
}

public async Task<ListResults<Session>> GetSessionsForCompany(long companyID, DateTime startDate, int days)
{
// The end is startDate plus days, so days 0 gives equal bounds and a negative value puts the end
// before the start.
return await Sessions.GetAsync(from: startDate, to: startDate.AddDays(days), companyId: companyID);
}

public async Task<Session> GetSession(string sessionID)
{
return await Sessions.GetAsync(sessionID);
}
}
}
