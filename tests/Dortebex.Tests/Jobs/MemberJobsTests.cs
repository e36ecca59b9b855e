/*
 * Drives the member's side of the app on a scripted phone, with server checks made through API
 * clients signed in as the owner or the member. OpenGymAsync builds the starting state: it
 * registers a business, creates a class through the calendar screens, signs out, and gathers
 * owner-authenticated clients and the company into a Gym. Each test then adds what it needs
 * through Gym and registers a member on the phone. The member finds the gym by name, books or
 * pays, and the screen dumps are compared with booking statuses, charges, connections and messages
 * read back from the server.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MelveDor.Api.Constants;
using MelveDor.Client.Payments;
using MelveDor.Client.v1;
using MelveDor.Client.v1.Model;
using MelveDor.Client.v1.Model.Payments;
using Xunit;
using static Dortebex.Tests.Jobs.Phone;

namespace Dortebex.Tests.Jobs
{
    /// <summary>
    /// J27–J35: a member finds a gym, books, pays for and cancels its classes, reads notifications
    /// and keeps a profile. The business and its first class are made on the phone; what no
    /// member screen sets (more classes, notices, cancellations, the payment account, the gym's
    /// place) the manager's side sets through 001's endpoint classes.
    /// </summary>
    public class MemberJobsTests
    {
        /// <summary>
        /// Midnight of the day that is the given number of days from today, plus whole hours:
        /// Day(2, 0) is the date used for list headers, and Day(2, 19) is 19:00 that day.
        /// </summary>
        static DateTime Day(int days, int hour) => DateTime.Today.AddDays(days).AddHours(hour);

        /// <summary>
        /// Owner-authenticated clients and the owner's company, filled in by OpenGymAsync and used
        /// by tests to set up and check what member screens cannot.
        /// </summary>
        class Gym
        {
            /// <summary>
            /// Each client comes from its own As call, and Company is read from the owner's
            /// connection.
            /// </summary>
            public Sessions Sessions; public Companies Companies; public Bookings Bookings; public Company Company;

            /// <summary>
            /// Classes last 45 minutes; LocationType "offline" gets the venue "Studio 2", and any
            /// other type gets the other location name. Price is in minor units, so 1250 shows as
            /// £12.50, and OnlinePayment is on only when the price is above zero.
            /// </summary>
            public Task<Session> AddAsync(string name, int spaces = 10, int days = 2, int hour = 19, string description = null, string type = "offline", int price = 0) =>
                Sessions.CreateAsync(Company.Id, new Session
                {
                    Name = name, Description = description, Start = Day(days, hour), Duration = 45, LocationName = type == "offline" ? "Studio 2" : "Zoom",
                    LocationType = type, TotalSpacesAvailable = spaces, Price = price, OnlinePayment = price > 0
                });

            /// <summary>
            /// Searches the next seven days for the class made on the phone, two days out; First
            /// throws if no class is named "Yoga".
            /// </summary>
            public async Task<Session> Yoga() => (await Sessions.GetAsync(DateTime.Today, DateTime.Today.AddDays(7), Company.Id)).Results.First(s => s.Name == "Yoga");

            /// <summary>The company takes card payments into a UK bank account.</summary>
            public async Task TakePaymentsAsync(Phone phone)
            {
                // This client uses the server's partner key, not the owner's.
                var payments = new Payments(phone.Server.BaseUrl, phone.Server.PartnerKey);
                payments.SetStripeOptions("pk_test_local");
                var details = new PaymentAccountDetails { OwnerType = OwnerTypes.Individual };
                // The bank details are turned into a token first, and only the token goes into the
                // account details.
                details.PayoutAccount.Token = await payments.TokeniseBankAccountAsync("00012345", "108800", "gbp", "GB");
                (details.PayoutAccount.Currency, details.PayoutAccount.Country, details.Individual.Firstname, details.Individual.Lastname) = ("GBP", "GB", "Pat", "Boss");
                // CreatePaymentOptionsAsync returns a boolean, asserted true so later price checks
                // run against a company that takes payments.
                Assert.True(await Companies.CreatePaymentOptionsAsync(Company.Id, details));
            }
        }

        /// <summary>
        /// The business signs up and creates "Yoga" (18:00 in two days, weekly) with the calendar's
        /// "Create a class", then signs out.
        /// </summary>
        static async Task<Gym> OpenGymAsync(Phone phone, int spaces = 10)
        {
            phone.RegisterBusiness();
            // Creates the class through the calendar screens: name, venue "Main Hall", start two
            // days out at 18:00 and the requested number of spaces.
            phone.Run("tap fr_calendar_btn_create_booking", "type textName Yoga", "tap actionButtonLocation", "type txtLocation Main Hall", "tap saveButton",
                "tap actionButtonSchedule", "tap picker_starts", "set DatePicker " + Day(2, 0).ToString("yyyy-MM-dd"), "set TimePicker 18:00", "dialog OK", "tap btnUpdate",
                "tap textSpaces", "set NumberPicker " + spaces, "dialog OK", "tap buttonSave");
            // Signing out leaves the phone ready for each test to register a member.
            phone.SignOut();

            // As signs in with the owner's credentials and returns a client with the owner's
            // account id.
            var (sessions, id) = await As<Sessions>(phone, "boss@gym.test", "secret1");
            var gym = new Gym { Sessions = sessions, Companies = (await As<Companies>(phone, "boss@gym.test", "secret1")).Api, Bookings = (await As<Bookings>(phone, "boss@gym.test", "secret1")).Api };
            var connections = (await As<Connections>(phone, "boss@gym.test", "secret1")).Api;
            // The owner's Member connection carries the company; Results[0] takes the first, the
            // only one for a new business.
            gym.Company = (await connections.GetAsync(accountId: id, type: ConnectionTypes.Member)).Results[0].Company;
            return gym;
        }

        /// <summary>From the drawer: Find a Class, search the gym by name, open its page.</summary>
        static string OpenGymPage(Phone phone) =>
            phone.Run("item listMenu 1", "type find_search_text iron", "tap find_search_button", "item find_results 0", "screen");

        /// <summary>
        /// Statuses are ordered by booking id, so comparisons do not depend on the order the server
        /// lists them in.
        /// </summary>
        static async Task<BookingTypes[]> PlacesAsync(Gym gym, Session session) =>
            (await gym.Bookings.GetAsync(sessionId: session.Id)).Results.OrderBy(b => b.Id).Select(b => b.Status).ToArray();

        [Fact]
        public async Task J27_MyBookingsByDayWithTheToolbarActions()
        {
            await using var phone = await Phone.StartAsync();
            var gym = await OpenGymAsync(phone);
            // The second class is a day after Yoga, at 19:00.
            await gym.AddAsync("Pilates", days: 3);
            // RegisterMember returns the screen, and a new member's bookings list starts empty;
            // the member's credentials are those later passed to As.
            Assert.Contains("You have no upcoming classes.", phone.RegisterMember());

            // The empty list's button leads to Find a Class.
            Assert.Contains("activity: CustomerHostController \"Find a Class\"", phone.Run("tap fragment_customer_classes_bookings_upcoming_NoRes_Button", "screen"));
            // Timetable rows 0 and 2 are date headers, so row 1 is Yoga and row 3 is Pilates; each
            // booking is confirmed before the next search.
            phone.Run("type find_search_text iron", "tap find_search_button", "item find_results 0", "item company_timetable 1", "tap ClassDetail_Button_Book", "tap confirmation_done",
                "menu Find a class", "item find_results 0", "item company_timetable 3", "tap ClassDetail_Button_Book", "tap confirmation_done");
            var bookings = phone.Screen();
            Assert.Contains("activity: CustomerHostController \"My Bookings\"", bookings);
            Assert.Contains("NotificationBar \"You are booked on Pilates.\"", bookings);
            // Bookings are grouped under a header per day; Pilates shows the 45 minutes AddAsync
            // sets, and Yoga shows the length the calendar gave it.
            Assert.Contains($"[0] {Day(2, 0):dddd, MMMM d}\n    [1] Yoga | 18:00 | 1h | Iron Gym | Main Hall | Booked\n    [2] {Day(3, 0):dddd, MMMM d}\n    [3] Pilates | 19:00 | 45m | Iron Gym | Studio 2 | Booked", bookings);

            var (member, id) = await As<Bookings>(phone, "ann@home.test", "secret2");
            // Filtering on Attendee keeps only active bookings, in the order the server returns.
            Assert.Equal(new[] { "Yoga", "Pilates" }, (await member.GetAsync(accountId: id)).Results.Where(b => b.Status == BookingTypes.Attendee).Select(b => b.Session.Name));
            Assert.Contains("activity: ClassDetailController \"Pilates\"", phone.Run("item fragment_customer_classes_bookings_upcoming_listview 3", "screen"));
            // Booking the first class made the member a customer, which sent the first
            // notification.
            Assert.Contains("[0] You can now book classes with Iron Gym", phone.Run("back", "menu Notifications", "screen"));
        }

        [Fact]
        public async Task J28_FindAGymByConnectionNameAndPlace()
        {
            await using var phone = await Phone.StartAsync();
            var gym = await OpenGymAsync(phone);
            // The gym's place is set through the API because no member screen can set it.
            gym.Company.Location = new Location { Latitude = 51.5136, Longitude = -0.1365, Address = "1 Carnaby Street, London" };
            await gym.Companies.UpdateAsync(gym.Company);
            phone.RegisterMember();

            var find = phone.Run("item listMenu 1", "screen");
            // Before any search, the screen lists the member's own gyms, none yet.
            Assert.Contains("find_results_title TextView \"My gyms\"", find);
            Assert.Contains("find_no_results TextView \"No gyms found.\"", find);
            // A name that matches nothing keeps the empty message.
            Assert.Contains("find_no_results TextView \"No gyms found.\"", phone.Run("type find_search_text spin city", "tap find_search_button", "screen"));
            Assert.Contains("[0] Iron Gym | 1 Carnaby Street, London", phone.Run("type find_search_text iron", "tap find_search_button", "screen"));

            // Near-me from coordinates far from the gym finds nothing.
            find = phone.Run("location 40.7128 -74.0060", "tap find_near_me", "screen");
            Assert.Contains("find_results_title TextView \"Near me\"", find);
            Assert.Contains("find_no_results TextView \"No gyms found.\"", find);
            // The phone moving after a search by name leaves its results in place.
            Assert.Contains("find_results_title TextView \"Found\"", phone.Run("type find_search_text iron", "tap find_search_button", "location 40.7130 -74.0062", "screen"));
            // Moving near the gym and searching nearby finds it with its address.
            Assert.Contains("[0] Iron Gym | 1 Carnaby Street, London", phone.Run("location 51.5145 -0.1420", "tap find_near_me", "screen"));

            var page = phone.Run("item find_results 0", "screen");
            Assert.Contains("activity: CompanyController \"Iron Gym\"", page);
            Assert.Contains("company_address TextView \"1 Carnaby Street, London\"", page);
            Assert.Contains("company_telephone TextView \"0200\"", page);
            // The gym page timetable shows the phone-made class at row 1, under a date header.
            Assert.Contains("[1] Yoga | 18:00 | 1h | Main Hall", page);
            Assert.Contains("activity: ClassDetailController \"Yoga\"", phone.Run("item company_timetable 1", "screen"));

            // After a booking, the member's gym list holds the gym.
            Assert.Contains("[0] Iron Gym", phone.Run("tap ClassDetail_Button_Book", "tap confirmation_done", "item listMenu 1", "screen"));
            var (connections, id) = await As<Connections>(phone, "ann@home.test", "secret2");
            Assert.Equal("Iron Gym", (await connections.GetAsync(accountId: id, type: ConnectionTypes.Customer)).Results.Single().Company.Name);
            phone.Run("item listMenu 0", "location 51.5 -0.13");
        }

        [Fact]
        public async Task J29_ClassDetailsMoreAboutMessagesMapAndOnlineLink()
        {
            await using var phone = await Phone.StartAsync();
            var gym = await OpenGymAsync(phone);
            // Three spaces triggers the low-spaces notice; the description feeds the About screen.
            var pilates = await gym.AddAsync("Pilates", spaces: 3, description: "Core work on the mat.");
            // Any type other than "offline" makes an online class; at 20:00 it sorts after the
            // other two, at timetable row 3.
            var spin = await gym.AddAsync("Spin", type: "zoom", hour: 20);
            phone.RegisterMember();

            // Row 2 is Pilates, between Yoga at 18:00 and Spin at 20:00.
            var details = phone.Run("item listMenu 1", "type find_search_text iron", "tap find_search_button", "item find_results 0", "item company_timetable 2", "screen");
            Assert.Contains("ClassDetail_Layout_Notification NotificationBar \"Hurry only 3 spaces left!\"", details);
            Assert.Contains("ClassDetail_Button_Book Button \"Book\"", details);
            Assert.Contains("moreinfo_description TextView \"Core work on the mat.\"", phone.Run("tap ClassDetail_Button_About", "screen"));
            // An offline venue opens a maps search built from the location name, with the space
            // written as +.
            Assert.Contains("launch: browser http://maps.google.com/maps?q=Studio+2", phone.Run("back", "tap ClassDetail_Button_Location", "screen"));
            Assert.Contains("activity: CompanyController \"Iron Gym\"", phone.Run("tap ClassDetail_Button_AboutSchool", "screen"));

            // Online details open once booked: the link is the server's meeting page of the class.
            details = phone.Run("back", "back", "item company_timetable 3", "tap ClassDetail_Button_Location", "screen");
            Assert.Contains("activity: ClassDetailController \"Spin\"", details);
            Assert.DoesNotContain("VirtualClassDetailsController", details);
            phone.Run("tap ClassDetail_Button_Book", "tap confirmation_done");
            // Spin is the member's only booking, so it is row 1 of the upcoming list after its
            // date header.
            Assert.Contains("ClassDetail_Button_Cancel Button \"Cancel my attendance\"", phone.Run("item fragment_customer_classes_bookings_upcoming_listview 1", "screen"));
            var online = phone.Run("tap ClassDetail_Button_Location", "tap controller_customer_classes_class_details_buttonViewInBrowser", "screen");
            Assert.Contains("activity: VirtualClassDetailsController \"Join Online Class\"", online);
            // Pulls the class part out of the session id for the meeting URL; the second out value
            // is discarded.
            Session.TryParseSessionId(spin.Id, out var spinClass, out _);
            Assert.Contains($"browser: {phone.Server.BaseUrl}/locations/v3/meeting/{spinClass}", online);

            // Two messages are sent in order; the class details show only the later one.
            await gym.Sessions.SendMessageAsync(pilates.Id, "Bring a mat");
            await gym.Sessions.SendMessageAsync(pilates.Id, "We meet in Studio 3");
            details = phone.Run("back", "back", "item listMenu 1", "item find_results 0", "item company_timetable 2", "screen");
            Assert.Contains("ClassDetail_TextView_MessageText TextView \"We meet in Studio 3\"", details);
            // The message list groups by today's date; the earlier message also appears on it.
            Assert.Contains("[1] " + DateTime.Now.ToString("dddd, MMMM d") + " at", phone.Run("tap ClassDetail_Layout_Message", "screen"));
            Assert.Contains("| Bring a mat", phone.Screen());
        }

        [Fact]
        public async Task J30_BookAFreeClassThenJoinTheWaitingListWhenFull()
        {
            await using var phone = await Phone.StartAsync();
            // One space: the first member fills the class and the second meets a full class.
            var gym = await OpenGymAsync(phone, spaces: 1);
            phone.RegisterMember();

            // The notice shows the count as is, giving "1 spaces".
            Assert.Contains("NotificationBar \"Hurry only 1 spaces left!\"", phone.Run("item listMenu 1", "type find_search_text iron", "tap find_search_button", "item find_results 0", "item company_timetable 1", "screen"));
            var done = phone.Run("tap ClassDetail_Button_Book", "screen");
            Assert.Contains("confirmation_message TextView \"You are booked on Yoga.\"", done);
            Assert.Contains("sessiondetails_location TextView \"Main Hall\"", done);
            // Booking again on the same class is refused by the server.
            Assert.Contains("dialog \"Error\": This person is already booked on this class.", phone.Run("back", "tap ClassDetail_Button_Book", "screen"));

            phone.Run("dialog OK", "back", "back");
            phone.SignOut();
            // A second member on the same phone sees the class full and can only join the waiting
            // list.
            phone.RegisterMember("bob@home.test", "Bob");
            OpenGymPage(phone);
            var full = phone.Run("item company_timetable 1", "screen");
            Assert.Contains("NotificationBar \"This class is currently full\"", full);
            Assert.Contains("confirmation_message TextView \"You are on the waiting list for Yoga. We will let you know if a place comes up.\"",
                phone.Run("tap ClassDetail_Button_AwaitingReserveList", "screen"));
            Assert.Contains("ClassDetail_Button_Cancel Button \"Remove me from waiting list\"", phone.Run("tap confirmation_done", "item listMenu 1", "item find_results 0", "item company_timetable 1", "screen"));
            // Ordered by booking id: the first member attends and the second waits.
            Assert.Equal(new[] { BookingTypes.Attendee, BookingTypes.WaitingList }, await PlacesAsync(gym, await gym.Yoga()));
        }

        [Fact]
        public async Task J31_BookAndPayForAPaidClass()
        {
            await using var phone = await Phone.StartAsync();
            var gym = await OpenGymAsync(phone);
            await gym.TakePaymentsAsync(phone);
            // One space at 1250 pence; the price shows as £12.50.
            var boxing = await gym.AddAsync("Boxing", spaces: 1, price: 1250);
            phone.RegisterMember();

            // Row 2 is Boxing at 19:00, after Yoga at 18:00 under the same date header.
            var details = phone.Run("item listMenu 1", "type find_search_text iron", "tap find_search_button", "item find_results 0", "item company_timetable 2", "screen");
            Assert.Contains("ClassDetail_TextView_Price TextView \"£12.50\"", details);
            var page = phone.Run("tap ClassDetail_Button_BookWithPayment", "screen");
            Assert.Contains("activity: PaymentGatewayController \"Boxing on", page);
            Assert.Contains("Pay by card", page);

            // A declined card leaves the payment due; the class details take it up again.
            Assert.Contains("dialog \"Payment not taken\": Your card was declined.", phone.Run("submit payment_webview card_number=4000000000000002 expiry=12/30 cvc=123 \"name=Ann Lee\"", "screen"));
            // The declined payment still leaves a booking, with status PendingPayment.
            Assert.Equal(new[] { BookingTypes.PendingPayment }, await PlacesAsync(gym, boxing));
            // The place awaiting payment is held: its one space taken, Bob finds the class full.
            phone.Run("dialog OK", "back", "back");
            phone.SignOut();
            phone.RegisterMember("bob@home.test", "Bob");
            OpenGymPage(phone);
            // The held place fills the only space, so the second member gets only the waiting-list
            // button.
            Assert.Contains("ClassDetail_Button_AwaitingReserveList", phone.Run("item company_timetable 2", "screen"));
            phone.Run("back", "back");
            phone.SignOut();
            phone.LogIn("ann@home.test", "secret2");
            OpenGymPage(phone);
            // Back as the first member, the class offers payment again for the same place.
            Assert.Contains("ClassDetail_Button_BookWithPayment Button \"Book and pay\"", phone.Run("item company_timetable 2", "screen"));
            var done = phone.Run("tap ClassDetail_Button_BookWithPayment", "submit payment_webview card_number=4242424242424242 expiry=12/30 cvc=123 \"name=Ann Lee\"", "screen");
            Assert.Contains("confirmation_message TextView \"You are booked on Boxing.\"", done);
            Assert.Contains("sessiondetails_price TextView \"£12.50\"", done);

            // The member's payment history shows the amount paid.
            Assert.Contains("| £12.50", phone.Run("tap confirmation_done", "item listMenu 2", "tap btnPaymentHistory", "screen"));
            Assert.Equal(new[] { BookingTypes.Attendee }, await PlacesAsync(gym, boxing));
            // Signed in as the owner, the gym has exactly one charge: the paid booking, not the
            // declined one.
            var charge = (await (await As<Payments>(phone, "boss@gym.test", "secret1")).Api.ListChargesAsync(companyId: gym.Company.Id)).Single();
            Assert.Equal((1250, "Iron Gym"), (charge.Amount, charge.Payee));
        }

        [Fact]
        public async Task J32_CancelABookingAndLeaveTheWaitingList()
        {
            await using var phone = await Phone.StartAsync();
            var gym = await OpenGymAsync(phone, spaces: 1);
            phone.RegisterMember();
            phone.Run("item listMenu 1", "type find_search_text iron", "tap find_search_button", "item find_results 0", "item company_timetable 1", "tap ClassDetail_Button_Book", "tap confirmation_done");
            phone.SignOut();
            phone.RegisterMember("bob@home.test", "Bob");
            OpenGymPage(phone);
            // The second member joins the waiting list and ends on the class page with its cancel
            // button.
            phone.Run("item company_timetable 1", "tap ClassDetail_Button_AwaitingReserveList", "tap confirmation_done", "item listMenu 1", "item find_results 0", "item company_timetable 1");

            // Answering No keeps the place on the waiting list.
            Assert.Contains("ClassDetail_Button_Cancel Button \"Remove me from waiting list\"", phone.Run("tap ClassDetail_Button_Cancel", "dialog No", "screen"));
            Assert.Equal(new[] { BookingTypes.Attendee, BookingTypes.WaitingList }, await PlacesAsync(gym, await gym.Yoga()));
            // Answering Yes leaves the waiting list.
            Assert.Contains("NotificationBar \"Ok thanks for cancelling\"", phone.Run("tap ClassDetail_Button_Cancel", "dialog Yes", "screen"));

            phone.SignOut();
            phone.LogIn("ann@home.test", "secret2");
            // The first member cancels from row 1 of the upcoming list, the only booking.
            var bookings = phone.Run("item fragment_customer_classes_bookings_upcoming_listview 1", "tap ClassDetail_Button_Cancel", "dialog Yes", "screen");
            Assert.Contains("NotificationBar \"Ok thanks for cancelling\"", bookings);
            Assert.Contains("You have no upcoming classes.", bookings);
            // Both records remain, each with status Cancelled.
            Assert.Equal(new[] { BookingTypes.Cancelled, BookingTypes.Cancelled }, await PlacesAsync(gym, await gym.Yoga()));
        }

        [Fact]
        public async Task J33_NotificationsOpenTheClassOrTheGym()
        {
            await using var phone = await Phone.StartAsync();
            var gym = await OpenGymAsync(phone);
            phone.RegisterMember();
            // Menu item 3 is notifications, empty for a new member.
            Assert.Contains("notifications_empty", phone.Run("item listMenu 3", "screen"));
            phone.Run("item listMenu 1", "type find_search_text iron", "tap find_search_button", "item find_results 0", "item company_timetable 1", "tap ClassDetail_Button_Book", "tap confirmation_done");
            var yoga = await gym.Yoga();
            await gym.Sessions.SendMessageAsync(yoga.Id, "Bring a mat");
            // Cancelling the class with a reason sends the member a notice carrying that reason.
            await gym.Sessions.CancelAsync(yoga.Id, false, "The teacher is ill");

            var list = phone.Run("menu Notifications", "screen");
            // Newest first: the cancellation at row 0, the message at row 1 and the welcome at row
            // 2.
            Assert.Contains($"[0] Class cancelled | Yoga | {Day(2, 0):dddd, MMMM d} | Just now\n    [1] ", list);
            Assert.Contains("Bring a mat", list);
            Assert.Contains("[2] You can now book classes with Iron Gym | Just now", list);

            var details = phone.Run("item notifications_list 0", "screen");
            Assert.Contains("ClassDetail_TextView_IsCancelled TextView \"This class has been cancelled\"", details);
            Assert.Contains("dialog \"Class Cancelled\": The teacher is ill", details);
            // A message notice opens its class; the earlier cancellation dialog is dismissed
            // first.
            Assert.Contains("activity: ClassDetailController \"Yoga\"", phone.Run("dialog OK", "back", "item notifications_list 1", "screen"));
            Assert.Contains("activity: CompanyController \"Iron Gym\"", phone.Run("dialog OK", "back", "item notifications_list 2", "screen"));
            var (messages, id) = await As<Messages>(phone, "ann@home.test", "secret2");
            // All three notices exist on the server as messages for the member.
            Assert.Equal(3, (await messages.GetAsync(accountId: id)).Results.Count);
        }

        [Fact]
        public async Task J34_ProfilePasswordAndPrivacy()
        {
            await using var phone = await Phone.StartAsync();
            await OpenGymAsync(phone);
            phone.RegisterMember();
            phone.Run("item listMenu 1", "type find_search_text iron", "tap find_search_button", "item find_results 0", "item company_timetable 1", "tap ClassDetail_Button_Book", "tap confirmation_done");

            var profile = phone.Run("item listMenu 2", "tap btnProfile", "screen");
            Assert.Contains("profile_email EditTextWithIcon \"ann@home.test\"", profile);
            // An email without a domain is refused with the form's validation error.
            Assert.Contains("dialog \"Error\": Please enter your name and a valid email address.", phone.Run("type profile_email ann.lee", "tap profile_save", "screen"));
            Assert.Contains("activity: CustomerHostController \"Settings\"", phone.Run("dialog OK", "type profile_email ann.lee@home.test", "type profile_lastname Leigh", "type profile_telephone 0999", "tap profile_save", "screen"));
            // Signing in with the new email proves it was saved; the password is still the old
            // one.
            var (accounts, _) = await As<Accounts>(phone, "ann.lee@home.test", "secret2");
            var account = await accounts.GetAsync();
            Assert.Equal(("Ann", "Leigh", "0999"), (account.FirstName, account.LastName, account.Telephone));

            // The current password is wrong and the two new ones differ.
            phone.Run("tap btnProfile", "tap profile_change_password", "type txtOldPassword wrong", "type txtPassword1 newpass1", "type txtPassword2 newpass2");
            // The mismatch is reported first; the wrong current password is only reported once the
            // new passwords agree.
            Assert.Contains("dialog \"Error\": The new password you entered does not match", phone.Run("tap btnSave", "screen"));
            Assert.Contains("dialog \"Error\": The current password is incorrect.", phone.Run("dialog OK", "type txtPassword2 newpass1", "tap btnSave", "screen"));
            Assert.Contains("activity: ProfileController \"Profile\"", phone.Run("dialog OK", "type txtOldPassword secret2", "tap btnSave", "screen"));
            // Signing in with the new password proves the change.
            var (connections, id) = await As<Connections>(phone, "ann.lee@home.test", "newpass1");

            var privacy = phone.Run("tap profile_privacy", "screen");
            Assert.Contains("activity: ContentPageController \"Privacy Settings\"", privacy);
            // Each gym the member is connected to has a switch, on by default.
            Assert.Contains("[0] Iron Gym | forms_switch_0 [on]", privacy);
            Assert.Contains("dialog \"Success\"", phone.Run("check forms_switch_0 off", "tap \"Update Settings\"", "screen"));
            // Turning the switch off and updating removes the customer connection on the server.
            Assert.Empty((await connections.GetAsync(accountId: id, type: ConnectionTypes.Customer)).Results);
            // The removed gym leaves the list, and a second update has nothing left to remove.
            Assert.DoesNotContain("Iron Gym", phone.Run("dialog OK", "screen"));
            Assert.Contains("dialog \"Success\"", phone.Run("tap \"Update Settings\"", "screen"));
        }

        [Fact]
        public async Task J35_PaymentHistoryPages()
        {
            await using var phone = await Phone.StartAsync();
            var gym = await OpenGymAsync(phone);
            await gym.TakePaymentsAsync(phone);
            // Eleven paid classes at 06:00 to 16:00 on the same day, priced 500 to 510 pence;
            // Boxing 1 is the cheapest at £5.00.
            for (var i = 0; i < 11; i++)
                await gym.AddAsync("Boxing " + (i + 1), hour: 6 + i, price: 500 + i);
            phone.RegisterMember();
            // No payments yet: the history shows its empty message.
            Assert.Contains("noPayments TextView \"No payments yet.\"", phone.Run("item listMenu 2", "tap btnPaymentHistory", "screen"));

            phone.Run("back");
            OpenGymPage(phone);
            // Timetable rows 1 to 11 are Boxing 1 to 11 in start order, each booked and paid with
            // a card that goes through.
            for (var i = 1; i <= 11; i++)
                phone.Run("item company_timetable " + i, "tap ClassDetail_Button_BookWithPayment", "submit payment_webview card_number=4242424242424242 expiry=12/30 cvc=123 \"name=Ann Lee\"",
                    "tap confirmation_done", "item listMenu 1", "item find_results 0");

            // Newest first, ten to a page: Boxing 11 is row 0 and Boxing 2 is row 9.
            var history = phone.Run("back", "item listMenu 2", "tap btnPaymentHistory", "screen");
            Assert.Contains("[0] Boxing 11 on", history);
            Assert.Contains("[9] Boxing 2 on", history);
            Assert.DoesNotContain("[10]", history);
            Assert.DoesNotContain("No payments yet", history);
            // Scrolling loads the next page, which holds only Boxing 1 at £5.00.
            history = phone.Run("scroll simpleListView", "screen");
            Assert.Contains("[10] Boxing 1 on", history);
            Assert.Contains("| £5.00", history);
            var (payments, id) = await As<Payments>(phone, "ann@home.test", "secret2");
            // perPage 20 covers all eleven charges in one call.
            Assert.Equal(11, (await payments.ListChargesAsync(accountId: id, perPage: 20)).Count);
        }
    }
}
