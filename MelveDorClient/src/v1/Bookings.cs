/*
 * Lists, creates and changes bookings. The list call gathers its filters in a query dictionary
 * through AddOptional and AddPaging. Calls on a single booking put booking_id into the route and
 * send either no body or a small anonymous one.
 */
namespace MelveDor.Client.v1
{
	using MelveDor.Api.Constants;
	using MelveDor.Client.v1.Model;
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;

	public class Bookings : _Base
	{
		public Bookings(string baseUrl, string partnerKey) : base(baseUrl, partnerKey) { }
		/// <summary>
		/// Defaults are sort "date", page 1 and perPage 10. AddPaging runs after all filters. The
		/// includeProperties key is camel case, unlike the underscored keys beside it.
		/// </summary>
		public async Task<ListResults<Booking>> GetAsync(long? accountId = null, string sessionId = null,
			BookingTypes? status = null, long? companyId = null,
			DateTime? from = null, DateTime? to = null, string includeProperties = null,
			bool? isActive = null,
			string sort = "date", 
			int page = 1, int perPage = 10)
		{
			var p = new Dictionary<string, object>();
			AddOptional(p, "account_id", accountId);
			AddOptional(p, "session_id", sessionId);
			AddOptional(p, "status", status);
			AddOptional(p, "company_id", companyId);
			AddOptional(p, "from", from);
			AddOptional(p, "to", to);
			AddOptional(p, "is_active", isActive);
			AddOptional(p, "sort", sort);
			AddOptional(p, "includeProperties", includeProperties);

			AddPaging(p, page, perPage);

			return await this.GetListAsync<Booking>("v1/bookings", null, p);
		}

		/// <summary>
		/// Account, session and registration method go as an anonymous body.
		/// </summary>
		public async Task<Booking> BookAsync(long accountId, string sessionId, RegistrationTypes method)
		{
			return await PostAsync<Booking>("v1/bookings", new { accountId, sessionId, method });
		}

		/// <summary>
		/// Cancellation is a PUT with a null body to the cancel sub-route; the Booking sent back is
		/// returned.
		/// </summary>
		public async Task<Booking> CancelAsync(long bookingId)
		{
			var s = new Dictionary<string, string>() { { "booking_id", bookingId.ToString() } };
			return await this.PutAsync<Booking>("v1/bookings/{booking_id}/cancel", null, s);
		}

		/// <summary>
		/// This DeleteAsync(long) calls the inherited DeleteAsync(string, dictionary); the
		/// different parameter types choose the base overload, so it does not recurse.
		/// </summary>
		public async Task DeleteAsync(long bookingId)
		{
			var s = new Dictionary<string, string>() { { "booking_id", bookingId.ToString() } };
			await this.DeleteAsync("v1/bookings/{booking_id}", s);
		}

		/// <summary>
		/// Sets or clears check-in with a PUT to the booking itself, sending only isCheckedIn.
		/// </summary>
		public async Task<Booking> CheckInAsync(long bookingId, bool isCheckedIn)
		{
			var s = new Dictionary<string, string>() { { "booking_id", bookingId.ToString() } };
			return await this.PutAsync<Booking>("v1/bookings/{booking_id}", new { isCheckedIn }, s);
		}

		/// <summary>
		/// Refund mirrors cancel: a PUT with a null body to the refund sub-route.
		/// </summary>
		public async Task<Booking> RefundAsync(long bookingId)
		{
			var s = new Dictionary<string, string>() { { "booking_id", bookingId.ToString() } };
			return await this.PutAsync<Booking>("v1/bookings/{booking_id}/refund", null, s);
		}
	}
}
