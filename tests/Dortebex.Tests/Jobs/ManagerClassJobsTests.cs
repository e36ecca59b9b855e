/*
 * Drives the business side of the client app through a scripted Phone and cross-checks what the
 * server stored. Each step feeds Phone.Run text commands such as tap, type, set, dialog, page and
 * screen, then asserts on the screen text it returns. Every test starts its own Phone with await
 * using, so the phone is disposed at the end of the test. Server state is read back through the
 * API clients returned by As, signed in with the emails below and the literal passwords secret1
 * and secret2. The tests rely on RegisterBusiness and RegisterMember creating accounts with those
 * credentials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using MelveDor.Api.Constants;
using MelveDor.Client;
using MelveDor.Client.v1;
using MelveDor.Client.v1.Model;
using Xunit;
using static Dortebex.Tests.Jobs.Phone;

namespace Dortebex.Tests.Jobs
{
    /// <summary>
    /// J6–J15: a business runs its classes (calendar, create, edit, hub, attendees, notices, cancel, online).
    /// </summary>
    public class ManagerClassJobsTests
    {
        /// <summary>
        /// Boss is the business owner and Ann the member; every As call pairs them with secret1 and
        /// secret2.
        /// </summary>
        const string Boss = "boss@gym.test", Ann = "ann@home.test";

        /// <summary>The classes on the server from today on, by start.</summary>
        static async Task<List<Session>> Classes(Phone phone) =>
            (await (await As<Sessions>(phone, Boss, "secret1")).Api.GetAsync(DateTime.Today, DateTime.Today.AddDays(60))).Results.ToList();

        /// <summary>From the calendar: a class at the Main Hall with the defaults (today at this hour, weekly, 10 spaces).</summary>
        static string[] NewClass(string name) => new[] { "tap fr_calendar_btn_create_booking", "type textName " + name,
            "tap actionButtonLocation", "type txtLocation Main Hall", "tap saveButton", "tap buttonSave" };

        /// <summary>Ann signs up, then the business, which makes a weekly Spin class; Ann books the given weeks of it.</summary>
        static async Task<(long Ann, List<Session> Spin)> GymWithAnnBooked(Phone phone, params int[] weeks)
        {
            // Ann's account is made on the phone and signed out before the business registers,
            // which leaves the phone signed in as Boss for the calendar steps.
            phone.RegisterMember();
            phone.SignOut();
            phone.RegisterBusiness();
            phone.Run(NewClass("Spin"));
            // Classes lists them by start and NewClass repeats weekly, so spin[w] is the
            // occurrence w weeks from today; for example, weeks 0 and 1 book today's and next
            // week's class.
            var spin = await Classes(phone);
            var (bookings, ann) = await As<Bookings>(phone, Ann, "secret2");
            // Ann books through the API rather than on the phone, with ClientApp as the
            // registration method.
            foreach (var w in weeks) await bookings.BookAsync(ann, spin[w].Id, RegistrationTypes.ClientApp);
            // These bookings went straight to the server, so the app is restarted before any
            // screen that should show them is read.
            phone.Run("restart");
            return (ann, spin);
        }

        [Fact]
        public async Task J6_CalendarPagesToADayAndTheBellCountsNewMemberRequests()
        {
            await using var phone = await Phone.StartAsync();
            phone.RegisterMember();
            phone.SignOut();
            Assert.Contains("No classes on this day", phone.RegisterBusiness());
            // Opens the third menu entry, turns on the approvals switch so that new members need
            // confirming, saves, and returns to the first entry, the calendar.
            phone.Run("item listMenu 2", "tap btnAccount", "check switchSettingsApprovials on", "tap buttonSave", "item listMenu 0");

            // next is a week ahead. first is day 1 of the month after next's month; for example, a
            // next on day 20 of a month gives day 1 of the following month, so Row sits one
            // month-pager step from next.
            var next = DateTime.Today.AddDays(7);
            var first = new DateTime(next.Year, next.Month, 1).AddMonths(1);
            var (connections, _) = await As<Connections>(phone, Boss, "secret1");
            // Boss's Member connection carries the company id that CreateAsync needs.
            var company = (await connections.GetAsync(type: ConnectionTypes.Member)).Results[0].Company.Id;
            var (sessions, _) = await As<Sessions>(phone, Boss, "secret1");
            var spin = await sessions.CreateAsync(company, new Session { Name = "Spin", Start = next.AddHours(10), Duration = 45, TotalSpacesAvailable = 8, LocationName = "Hall" });
            await sessions.CreateAsync(company, new Session { Name = "Row", Start = first.AddHours(9), Duration = 30, TotalSpacesAvailable = 8, LocationName = "Hall" });
            var (bookings, ann) = await As<Bookings>(phone, Ann, "secret2");
            // The gym confirms new people: Ann's first booking files her request and is refused.
            await Assert.ThrowsAsync<ApiException>(() => bookings.BookAsync(ann, spin.Id, RegistrationTypes.ClientApp));

            // The refused booking filed a member request, and the notifications menu entry is
            // expected to show it as a count of [1].
            Assert.Contains("menu \"View Notifications\" [1]", phone.Run("menu View Notifications", "back", "screen"));
            // other is the day after next when next is a Monday and the day before otherwise;
            // either way it is a different day from next, so it should show no classes.
            var other = next.DayOfWeek == DayOfWeek.Monday ? next.AddDays(1) : next.AddDays(-1);
            // A new class starts on the day the pager moved to, at this hour.
            Assert.Contains($"Schedule {next:ddd dd MMM} {DateTime.Now:HH}:00", phone.Run("page fr_calendar_weekPager +1", "menu Add a class", "screen"));
            // Back from the new-class form, the other day is empty because both classes were made
            // only on next and first.
            Assert.Contains("No classes on this day", phone.Run("back", $"tap \"{other:ddd dd}\"", "screen"));
            // Spin reads 0/8 because Ann's refused booking took no place.
            Assert.Contains("[0] Spin | 10:00 | 45m | Hall | 0/8 spaces booked", phone.Run($"tap \"{next:ddd dd}\"", "screen"));
            // One month-pager step from next's month reaches first's month, where Row at 09:00 is
            // expected.
            var month = phone.Run("page fr_calendar_monthPager +1", "screen");
            Assert.Contains($"fr_calendar_monthPager MonthPagerLayout \"{first:MMMM yyyy}\"", month);
            Assert.Contains("[0] Row | 09:00 | 30m | Hall", month);

            // The member-requests badge counts Ann's single pending request.
            Assert.Contains("managerNotifications_memberRequests_badge BadgeView \"1\"", phone.Run("menu View Notifications", "screen"));
            // The refusal left Ann's connection Pending rather than Complete, which is why it
            // counts as a request.
            Assert.Equal(ConnectionStatuses.Pending, (await connections.GetAsync(company, ann)).Results.Single().Status);
        }

        [Fact]
        public async Task J7_CreateARepeatingPaidClass()
        {
            await using var phone = await Phone.StartAsync();
            // Only the business registers here, since the test needs no member.
            phone.RegisterBusiness();
            // Card payments through the payments screens (J24), so the class can take a price.
            phone.Run("item listMenu 2", "tap btnPayments", "tap btnNext", "type payoutAccountNumberInput 00012345", "type payoutSortCodeInput 108800", "tap btnNext",
                "type editIndividualFirstname Pat", "type editIndividualLastname Boss", "tap pickerIndividualDoB", "set DatePicker 1980-05-01", "dialog OK",
                "type editIndividualAddress1 1 High St", "type editIndividualCity Leeds", "type editIndividualPostcode LS1 1AA", "tap legalEntityBtn", "dialog OK", "item listMenu 0");

            // Saving at once with no name is refused by the form.
            Assert.Contains("The class name cannot be empty", phone.Run("tap fr_calendar_btn_create_booking", "tap buttonSave", "screen"));
            // Fills the class form with an 18:30 start, 1h 30m, every 2 weeks for 3 sessions, 12
            // spaces, Beginner, induction required and online payment, but gives the non-numeric
            // price abc so that the next assertion sees it refused.
            phone.Run("dialog OK", "type textName Spin Class", "tap actionButtonLocation", "type txtLocation Main Hall", "tap saveButton",
                "tap actionButtonSchedule", "tap picker_starts", "set TimePicker 18:30", "dialog OK", "tap picker_duration", "set PickerHours 1", "set PickerMins 30", "dialog OK",
                "tap picker_repeats", "set NumberPicker 2 weeks", "dialog OK", "tap picker_runs", "set NumberPicker No. of sessions", "dialog OK",
                "tap picker_number_of_sessions", "set NumberPicker 3", "dialog OK", "tap btnUpdate",
                "tap textSpaces", "set NumberPicker 12", "dialog OK", "tap textFitness", "set NumberPicker Beginner", "dialog OK",
                "check switchInduction on", "check switchPayment on", "type textPrice abc", "tap buttonSave");
            Assert.Contains("Price must be a valid number", phone.Screen());
            // 7.50 is accepted; the stored Price reads 750, the amount in hundredths.
            phone.Run("dialog OK", "type textPrice 7.50", "tap buttonSave");

            // The class repeats every 2 weeks, so each +2 week step shows the next of the 3
            // sessions, and the third step, at day 42, finds none.
            var row = "Spin Class | 18:30 | 1h 30m | Main Hall | 0/12 spaces booked";
            Assert.Contains(row, phone.Screen());
            Assert.Contains(row, phone.Run("page fr_calendar_weekPager +2", "screen"));
            Assert.Contains(row, phone.Run("page fr_calendar_weekPager +2", "screen"));
            Assert.Contains("No classes on this day", phone.Run("page fr_calendar_weekPager +2", "screen"));
            var classes = await Classes(phone);
            // The starts are today plus 0, 14 and 28 days, each 18.5 hours after midnight, which
            // is 18:30.
            Assert.Equal(new[] { 0, 14, 28 }.Select(d => DateTime.Today.AddDays(d).AddHours(18.5)), classes.Select(c => c.Start.DateTime));
            Assert.All(classes, c => Assert.True(c.Name == "Spin Class" && c.LocationName == "Main Hall" && c.Duration == 90 && c.TotalSpacesAvailable == 12
                && c.FitnessLevel == FitnessLevels.Beginner && c.InductionRequired && c.OnlinePayment && c.Price == 750));
        }

        [Fact]
        public async Task J8_EditThisSessionThenAllFutureOnes()
        {
            await using var phone = await Phone.StartAsync();
            phone.RegisterBusiness();
            phone.Run(NewClass("Spin"));
            // With NewClass's weekly default, before[1] is next week's occurrence, which the
            // single-session edit must leave alone.
            var before = await Classes(phone);

            // Blanking the name on edit meets the same empty-name check as creation.
            Assert.Contains("The class name cannot be empty", phone.Run("item fr_calendar_lvItems 0", "tap edit_details", "type textName ", "tap buttonSave", "screen"));
            // Renames the class to Spin Plus and moves its start to 07:15, applied to today's
            // session only.
            var hub = phone.Run("dialog OK", "type textName Spin Plus", "tap actionButtonSchedule", "tap picker_starts", "set TimePicker 07:15", "dialog OK", "tap btnUpdate",
                "tap buttonSave", "dialog \"This session only\"", "screen");
            Assert.Contains("class_name TextView \"Spin Plus\"", hub);
            // Next week's class keeps its old name and start time, so the single edit did not
            // spread.
            Assert.Contains("[0] Spin | " + before[1].Start.ToString("HH:mm"), phone.Run("back", "page fr_calendar_weekPager +1", "screen"));
            // The second edit starts from next week's class and sets 15 spaces for all future
            // sessions, which should leave today's session at the default 10.
            phone.Run("item fr_calendar_lvItems 0", "tap edit_details", "tap textSpaces", "set NumberPicker 15", "dialog OK", "tap buttonSave", "dialog \"All future sessions\"");

            var after = await Classes(phone);
            // Today's session keeps the single edit, 7.25 hours after midnight being 07:15, and
            // still has 10 spaces because the all-future edit began a week later.
            Assert.Equal(("Spin Plus", DateTime.Today.AddHours(7.25), 10), (after[0].Name, after[0].Start.DateTime, after[0].TotalSpacesAvailable));
            // Every later session keeps its name Spin and original start but now has 15 spaces.
            // Zip pairs them by index, which relies on both lists coming back in the same start
            // order.
            Assert.All(after.Skip(1).Zip(before.Skip(1)), p => Assert.Equal(("Spin", p.Second.Start, 15), (p.First.Name, p.First.Start, p.First.TotalSpacesAvailable)));

            // An update the server refuses is shown, and the class stays as it was.
            Assert.Contains("The duration must be at least one minute.", phone.Run("tap edit_details", "tap actionButtonSchedule", "tap picker_duration",
                "set PickerHours 0", "set PickerMins 0", "dialog OK", "tap btnUpdate", "tap buttonSave", "dialog \"This session only\"", "screen"));
            // The zero duration was refused, so next week's class, whose hub the edit was made
            // from, keeps its 60 minutes.
            Assert.Equal(60, (await Classes(phone))[1].Duration);
        }

        [Fact]
        public async Task J9_ClassHubRefreshesItsSummary()
        {
            await using var phone = await Phone.StartAsync();
            phone.RegisterBusiness();
            phone.Run(NewClass("Spin"));

            // Opening today's class shows its hub; the class has no online location, so btnOnline
            // is absent.
            var hub = phone.Run("item fr_calendar_lvItems 0", "screen");
            Assert.Contains("class_availability TextView \"0/10 spaces booked (0 on waiting list)\"", hub);
            Assert.DoesNotContain("btnOnline", hub);
            // Adding a new person from the hub updates its summary to 1/10 without leaving it.
            hub = phone.Run("tap add_attendee", "tap attendee_controller_browseaccounts1", "type txtFirstname Bob", "type txtLastname Young", "type txtEmail bob@home.test",
                "tap btnAdd", "screen");
            Assert.Contains("notification_bar NotificationBar \"Bob Young added\"", hub);
            Assert.Contains("1/10 spaces booked", hub);
            // Editing from the hub refreshes both the name and the space total, now 1/12, in
            // place.
            hub = phone.Run("tap edit_details", "type textName Spin Plus", "tap textSpaces", "set NumberPicker 12", "dialog OK", "tap buttonSave", "dialog \"This session only\"", "screen");
            Assert.Contains("class_name TextView \"Spin Plus\"", hub);
            Assert.Contains("1/12 spaces booked", hub);
            // Removing the one booking from the attendee list and going back gives 0/12.
            Assert.Contains("0/12 spaces booked", phone.Run("tap view_existing", "tap RemoveBookingButton", "dialog OK", "back", "screen"));
            // The calendar row also shows the new name after going back.
            Assert.Contains("[0] Spin Plus | ", phone.Run("back", "screen"));
        }

        [Fact]
        public async Task J10_AttendeesBySurnameEmailOneRemoveOne()
        {
            await using var phone = await Phone.StartAsync();
            var (ann, spin) = await GymWithAnnBooked(phone, 0);
            // Bob is created through a client holding only the partner key, then signed in as
            // himself so he can book.
            await new Accounts(phone.Server.BaseUrl, phone.Server.PartnerKey).CreateAsync(new Account { FirstName = "Bob", LastName = "Adams", Email = "bob@home.test" }, "secret3");
            var (bookings, bob) = await As<Bookings>(phone, "bob@home.test", "secret3");
            await bookings.BookAsync(bob, spin[0].Id, RegistrationTypes.ClientApp);

            // A second restart makes Bob's booking visible, since it was made after the helper's
            // restart. The list sorts by surname, so Adams precedes Lee although Ann booked first.
            var list = phone.Run("restart", "item fr_calendar_lvItems 0", "tap view_existing", "screen");
            Assert.Contains("[0] 1. | Bob Adams\n    [1] 2. | Ann Lee", list);
            // Row 1 is Ann's, so the mail goes to her with an empty subject and a greeting by
            // first name.
            Assert.Contains("launch: chooser \"Send email...\": mail to=ann@home.test subject=\"\" text=\"Hi Ann,\"", phone.Run("tap EmailButton 1", "screen"));
            Assert.Contains("Are you sure you want to remove Bob", phone.Run("tap RemoveBookingButton 0", "screen"));
            // Cancel in the confirm dialog keeps Bob on the list; only OK removes him.
            Assert.Contains("[0] 1. | Bob Adams", phone.Run("dialog Cancel", "screen"));
            var after = phone.Run("tap RemoveBookingButton 0", "dialog OK", "screen");
            Assert.Contains("toast: Bob removed from class", after);
            Assert.DoesNotContain("Bob Adams", after);
            // Only Ann's place is left, so the calendar row reads 1/10.
            Assert.Contains("1/10 spaces booked", phone.Run("back", "screen"));
            var left = (await bookings.GetAsync(sessionId: spin[0].Id)).Results;
            // Bob's removed booking stays on the server with status Cancelled, listed after Ann's,
            // rather than vanishing.
            Assert.Equal(new[] { (ann, BookingTypes.Attendee), (bob, BookingTypes.Cancelled) }, left.Select(b => (b.Account.Id, b.Status)));
        }

        [Fact]
        public async Task J11_AddAnExistingMember()
        {
            await using var phone = await Phone.StartAsync();
            // Ann books only next week's class, index 1, so today's class starts empty.
            var (ann, spin) = await GymWithAnnBooked(phone, 1);
            await new Accounts(phone.Server.BaseUrl, phone.Server.PartnerKey).CreateAsync(new Account { FirstName = "Bob", LastName = "Young", Email = "bob@home.test" }, "secret3");
            var (bobBookings, bob) = await As<Bookings>(phone, "bob@home.test", "secret3");
            // Bob books next week's class too, which puts him in the member list that item list 3
            // picks from below.
            await bobBookings.BookAsync(bob, spin[1].Id, RegistrationTypes.ClientApp);

            var members = phone.Run("item fr_calendar_lvItems 0", "tap add_attendee", "tap attendee_controller_browseaccounts", "screen");
            // Members are grouped under surname initials, with [0] as the L heading and [1] as
            // Ann, so item list 1 adds her to today's class.
            Assert.Contains("[0] L\n    [1] Ann | Lee | ann@home.test", members);
            var hub = phone.Run("item list 1", "screen");
            Assert.Contains("notification_bar NotificationBar \"Ann Lee added\"", hub);
            Assert.Contains("1/10 spaces booked", hub);
            // Adding Ann again to the same class is refused with a message.
            Assert.Contains("This person is already booked on this class.", phone.Run("tap add_attendee", "tap attendee_controller_browseaccounts", "item list 1", "screen"));
            // With its one space taken, the class puts the next member on its waiting list.
            hub = phone.Run("dialog OK", "back", "back", "tap edit_details", "tap textSpaces", "set NumberPicker 1", "dialog OK", "tap buttonSave", "dialog \"This session only\"",
                "tap add_attendee", "tap attendee_controller_browseaccounts", "item list 3", "screen");
            // With spaces cut to 1 and Ann holding it, Bob goes onto the waiting list instead of
            // being refused.
            Assert.Contains("notification_bar NotificationBar \"Bob Young added to waiting list\"", hub);
            Assert.Contains("1/1 spaces booked (1 on waiting list)", hub);
            var (bookings, _) = await As<Bookings>(phone, Ann, "secret2");
            // Ann now has today's booking, made by the manager, and next week's, made through the
            // API, listed in that order.
            Assert.Equal(new[] { spin[0].Id, spin[1].Id }, (await bookings.GetAsync(ann)).Results.Select(b => b.Session.Id));
        }

        [Fact]
        public async Task J12_AddANewPerson()
        {
            await using var phone = await Phone.StartAsync();
            phone.RegisterBusiness();
            phone.Run(NewClass("Spin"));

            // An email without an @ is refused with a dialog, and the person is not added.
            phone.Run("item fr_calendar_lvItems 0", "tap add_attendee", "tap attendee_controller_browseaccounts1", "type txtFirstname Bob", "type txtLastname Young", "type txtEmail bob.home", "tap btnAdd");
            Assert.Contains("Please enter a valid email address", phone.Screen());
            var hub = phone.Run("dialog OK", "type txtEmail bob@home.test", "tap btnAdd", "screen");
            Assert.Contains("notification_bar NotificationBar \"Bob Young added\"", hub);
            Assert.Contains("1/10 spaces booked", hub);
            var spin = await Classes(phone);
            var (bookings, _) = await As<Bookings>(phone, Boss, "secret1");
            // Boss, as the manager, can list the session's bookings; the single one belongs to a
            // new account made from the typed details.
            var booked = (await bookings.GetAsync(sessionId: spin[0].Id)).Results.Single();
            Assert.Equal(("Bob", "Young", "bob@home.test", BookingTypes.Attendee), (booked.Account.FirstName, booked.Account.LastName, booked.Account.Email, booked.Status));

            // With its one space taken, the class puts the next person on its waiting list.
            hub = phone.Run("tap edit_details", "tap textSpaces", "set NumberPicker 1", "dialog OK", "tap buttonSave", "dialog \"This session only\"",
                "tap add_attendee", "tap attendee_controller_browseaccounts1", "type txtFirstname Cat", "type txtLastname Green", "type txtEmail cat@home.test", "tap btnAdd", "screen");
            // Spaces are 1 and Bob holds it, so the new person Cat goes to the waiting list.
            Assert.Contains("notification_bar NotificationBar \"Cat Green added to waiting list\"", hub);
        }

        [Fact]
        public async Task J13_ClassNoticesReachTheAttendees()
        {
            await using var phone = await Phone.StartAsync();
            var (ann, spin) = await GymWithAnnBooked(phone, 0);

            // A fresh class has no notice history.
            Assert.Contains("No notices sent for this class yet", phone.Run("item fr_calendar_lvItems 0", "tap send_notices", "screen"));
            // Sending an empty message is refused.
            Assert.Contains("Please enter a message to send to the class attendees.", phone.Run("tap buttonSend", "screen"));
            var sent = phone.Run("dialog OK", "type textMessage Bring a towel", "tap buttonSend", "screen");
            Assert.Contains("dialog \"Notice sent\"", sent);
            Assert.Contains("| Bring a towel", sent);
            // Reopening the notices screen still lists the sent notice, so the notice is kept
            // rather than only shown after sending.
            Assert.Contains("| Bring a towel", phone.Run("dialog OK", "back", "tap send_notices", "screen"));

            phone.Run("back", "back");
            phone.SignOut();
            phone.LogIn(Ann, "secret2");
            // Signed in on the phone, Ann finds the notice under menu entry 3.
            Assert.Contains("Bring a towel", phone.Run("item listMenu 3", "screen"));
            var (messages, _) = await As<Messages>(phone, Ann, "secret2");
            // On the server the notice is a ClassMessage notification addressed to Ann.
            Assert.Equal("Bring a towel", (await messages.GetAsync(ann, type: NotificationTypes.ClassMessage)).Results.Single().Message);
        }

        [Fact]
        public async Task J14_CancelOneClassThenTheSeries()
        {
            await using var phone = await Phone.StartAsync();
            // Ann books today's and next week's class, so both cancellations reach her.
            var (ann, spin) = await GymWithAnnBooked(phone, 0, 1);

            // The series screen is opened only to check its wording; the test then goes back and
            // cancels today's class alone.
            var details = phone.Run("item fr_calendar_lvItems 0", "tap cancel", "tap actionButtonCancelSeries", "screen");
            Assert.Contains("You are about to cancel any classes on or after", details);
            Assert.Contains("Unfortunately all Spin on", details);
            Assert.Contains("Unfortunately Spin on", phone.Run("back", "tap actionButtonCancelSingle", "screen"));
            // The typed text becomes the notice, and button1 confirms; today's row is then marked
            // CLASS CANCELLED.
            Assert.Contains("[0] Spin | " + spin[0].Start.ToString("HH:mm") + " | 1h | Main Hall | CLASS CANCELLED",
                phone.Run("type textMessage No Spin today, sorry", "tap button1", "screen"));
            // Next week's class is untouched by the single cancel.
            Assert.DoesNotContain("CLASS CANCELLED", phone.Run("page fr_calendar_weekPager +1", "screen"));
            // Cancels the series from next week's class, keeping the suggested message.
            phone.Run("item fr_calendar_lvItems 0", "tap cancel", "tap actionButtonCancelSeries", "tap button1");
            Assert.Contains("CLASS CANCELLED", phone.Run("page fr_calendar_weekPager +1", "screen"));

            // Every class in the 60-day window ends up cancelled: today's by the single cancel and
            // the rest by the series cancel.
            Assert.All(await Classes(phone), c => Assert.True(c.IsCancelled));
            var (messages, _) = await As<Messages>(phone, Ann, "secret2");
            var told = (await messages.GetAsync(ann, type: NotificationTypes.ClassCancelled)).Results.Select(n => n.Message).ToList();
            // Two notices are expected, newest first. told[0] is the series cancel with its
            // suggested text, and told[1] is the earlier single cancel with the typed text.
            Assert.Equal(2, told.Count);
            Assert.Equal("No Spin today, sorry", told[1]);
            Assert.StartsWith("Spin cancelled. Unfortunately all Spin on", told[0]);
        }

        [Fact]
        public async Task J15_OnlineClassWithZoom()
        {
            await using var phone = await Phone.StartAsync();
            phone.RegisterBusiness();

            // Picking an online location before any provider is set up is refused.
            Assert.Contains("You must setup an online provider", phone.Run("tap fr_calendar_btn_create_booking", "type textName Yoga Live", "tap actionButtonLocation",
                "check swOnline on", "tap saveButton", "screen"));
            // The setup screen offers hosting with ZOOM and carries a link under
            // /locations/v3/provider/.
            var zoom = phone.Run("dialog OK", "tap zoomSetup", "screen");
            Assert.Contains("textView TextView \"Host online with ZOOM\"", zoom);
            Assert.Contains("/locations/v3/provider/", zoom);
            // Once the provider is set up and saved, the location reads Hosted online with ZOOM.
            Assert.Contains("actionButtonLocation ActionButtonWithData \"Location Hosted online with ZOOM\"", phone.Run("tap saveButton", "screen"));
            // Saving the class and opening it shows btnOnline, which opens the join screen.
            var details = phone.Run("tap buttonSave", "item fr_calendar_lvItems 0", "tap btnOnline", "screen");
            Assert.Contains("activity: VirtualClassDetailsController \"Join Online Class\"", details);

            var yoga = (await Classes(phone))[0];
            // The server stores the location as type zoom with the provider's name.
            Assert.Equal(("zoom", "Hosted online with ZOOM"), (yoga.LocationType, yoga.LocationName));
            // The meeting link is built from the class id parsed out of the session id; the second
            // part of the parse is discarded.
            Session.TryParseSessionId(yoga.Id, out var classId, out _);
            var link = $"{phone.Server.BaseUrl}/locations/v3/meeting/{classId}";
            // The browser, clipboard and share actions each carry the same meeting link.
            Assert.Contains("browser: " + link, phone.Run("tap controller_customer_classes_class_details_buttonViewInBrowser", "screen"));
            Assert.Contains("clipboard: " + link, phone.Run("tap controller_customer_classes_class_details_buttonCopyLink", "screen"));
            Assert.Contains("share: Share Web Link |  | " + link, phone.Run("dialog OK", "tap controller_customer_classes_class_details_buttonShareLink", "screen"));
            using var http = new HttpClient();
            // Fetching the link over plain HTTP returns a page that names the class.
            Assert.Contains("Yoga Live online", await http.GetStringAsync(link));
            // The provider stays connected: a new class offers it at once.
            Assert.Contains("Host online with ZOOM", phone.Run("back", "back", "menu Add a class", "tap actionButtonLocation", "screen"));
        }
    }
}
