/*
 * Adds customer calls to the booking contract: listing bookings in a date range, and booking a
 * session by its ID.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using MelveDor.Client.v1.Model;

namespace TelraZo.Services.Customer
{
	public interface IBookingService_Ctmr : IBookingService
	{
		Task<IList<Booking>> GetBookings(DateTime from, DateTime to);
		Task<Booking> BookSession(string sessionID);
	}
}
