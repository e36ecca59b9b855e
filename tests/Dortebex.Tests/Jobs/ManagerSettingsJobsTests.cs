/*
 * Drives a scripted phone through the business owner's screens and checks each outcome against
 * what the server holds, read back through the client API. Each test starts its own phone and
 * registers a business. Where it needs server access, it gets the owner's key and company from
 * Boss and seeds accounts, classes, bookings or payments through Api<T> before issuing screen
 * commands. Phone.Run takes a sequence of commands, and the text it returns after a trailing
 * "screen" command is what the assertions search. The helpers supply what the screens cannot:
 * timed classes, image files for the phone's next pick, and the URL of a browser launch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MelveDor.Api.Constants;
using MelveDor.Client;
using MelveDor.Client.Files;
using MelveDor.Client.Payments;
using MelveDor.Client.v1;
using MelveDor.Client.v1.Model;
using MelveDor.Client.v1.Model.Payments;
using Xunit;
using static Dortebex.Tests.Jobs.Phone;

namespace Dortebex.Tests.Jobs
{
    /// <summary>
    /// J16–J25, signed in as a business: people, member requests, settings and payments.
    /// </summary>
    public class ManagerSettingsJobsTests
    {
        /// <summary>
        /// One client shared by every test in the class, used to fetch the document, logo and
        /// cancel-link URLs the server returns and to post card forms straight to payment pages;
        /// reusing a single HttpClient avoids opening a new connection pool for each request.
        /// </summary>
        static readonly HttpClient Http = new HttpClient();

        /// <summary>
        /// Overwrites Start, Duration and TotalSpacesAvailable on the session it is given, so
        /// callers set only name, price or recurrence. The class starts two days from now, which
        /// keeps it upcoming and bookable, and runs 60 minutes with five spaces. The returned
        /// session is the one the server created, with its Id filled in.
        /// </summary>
        static Task<Session> AddClass(Phone phone, string key, Company company, Session session)
        {
            (session.Start, session.Duration, session.TotalSpacesAvailable) = (DateTimeOffset.Now.AddDays(2), 60, 5);
            return Api<Sessions>(phone, key).CreateAsync(company.Id, session);
        }

        /// <summary>A file for the phone's next photo pick.</summary>
        static string Photo(byte b)
        {
            // A fresh GUID in each name keeps files from parallel tests and repeated calls apart.
            var path = Path.Combine(Path.GetTempPath(), $"dortebex-{Guid.NewGuid():N}.png");
            // Five bytes in all: the first four are fixed and the last is the argument, so
            // Photo(1) and Photo(2) differ and a byte comparison can tell which upload the server
            // holds. J23 relies on this length when it expects the logo shown as 5 bytes.
            File.WriteAllBytes(path, new byte[] { 0x89, 0x50, 0x4E, 0x47, b });
            return path;
        }

        /// <summary>
        /// Returns the first run of non-space characters after "launch: browser "; with no such
        /// line the match fails and Groups[1].Value is the empty string.
        /// </summary>
        static string Launched(string screen) => Regex.Match(screen, @"launch: browser (\S+)").Groups[1].Value;

        [Fact]
        public async Task J16_PeopleBySurnameViewEditAndDelete()
        {
            // await using disposes the phone asynchronously when the test ends, whichever
            // assertion fails.
            await using var phone = await Phone.StartAsync();
            phone.RegisterBusiness();
            var (key, company) = await Boss(phone);
            // The account created first is booked onto the class below, so deleting this person
            // can later be checked against that booking.
            var zed = await Api<Accounts>(phone, key).CreateAsync(new Account { FirstName = "Zed", LastName = "Young", Email = "zed@home.test" });
            await Api<Accounts>(phone, key).CreateAsync(new Account { FirstName = "Amy", LastName = "Brown", Email = "amy@home.test" });
            var yoga = await AddClass(phone, key, company, new Session { Name = "Yoga" });
            await Api<Bookings>(phone, key).BookAsync(zed.Id, yoga.Id, RegistrationTypes.Managed);

            // The people list sorts by surname with an initial header row per letter, so Brown
            // comes before Young even though Young was created first; headers take indexes 0 and
            // 2, and the person opened next sits at index 3.
            Assert.Matches(@"\[0\] B\s+\[1\] Amy Brown \| amy@home.test\s+\[2\] Y\s+\[3\] Zed Young", phone.Run("item listMenu 1", "screen"));
            Assert.Contains("activity: ViewConnectionController \"Zed Young\"", phone.Run("item list 3", "screen"));
            // Typing nothing into the last-name field empties it, and saving with it empty brings
            // up an error dialog instead of saving.
            Assert.Contains("dialog \"Error\": Please enter the last name.", phone.Run("tap edit_member_controller_btnSaveMember",
                "type edit_member_controller_textlastname ", "tap edit_member_controller_btnSaveMember", "screen"));
            Assert.Contains("activity: ViewConnectionController \"Zed Adams\"", phone.Run("dialog OK", "type edit_member_controller_textlastname Adams",
                "tap edit_member_controller_btnSaveMember", "screen"));
            // After the rename, the only surnames are Adams and Brown, so the renamed person moves
            // under a new "A" header at index 0 with the row at 1.
            Assert.Matches(@"\[0\] A\s+\[1\] Zed Adams", phone.Run("back", "screen"));
            Assert.Equal("Adams", (await Api<Accounts>(phone, key).GetAsync(zed.Id)).LastName);

            // Index 1 now holds the renamed person, so the same row is reopened; deleting asks for
            // confirmation first.
            Assert.Contains("dialog \"Confirm delete\"", phone.Run("item list 1", "tap edit_member_controller_btnSaveMember", "tap edit_member_controller_btnDelete", "screen"));
            // Confirming returns to the People screen, which must no longer list the deleted
            // person.
            var people = phone.Run("dialog OK", "screen");
            Assert.Contains("activity: ManagerHostController \"People\"", people);
            Assert.DoesNotContain("Zed", people);
            // Only the other customer keeps a connection to the company.
            var left = await Api<Connections>(phone, key).GetAsync(companyId: company.Id, type: ConnectionTypes.Customer);
            Assert.Equal(new[] { "amy@home.test" }, left.Results.Select(c => c.Account.Email));
            // The deleted person's booking survives as a record with Cancelled status; Single also
            // proves no second booking was made.
            Assert.Equal(BookingTypes.Cancelled, (await Api<Bookings>(phone, key).GetAsync(accountId: zed.Id)).Results.Single().Status);
        }

        [Fact]
        public async Task J17_MemberDocumentsAddedFromTheGallery()
        {
            await using var phone = await Phone.StartAsync();
            phone.RegisterBusiness();
            var (key, _) = await Boss(phone);
            var amy = await Api<Accounts>(phone, key).CreateAsync(new Account { FirstName = "Amy", LastName = "Brown", Email = "amy@home.test" });

            // A person with no documents shows the placeholder text on the documents screen.
            Assert.Contains("noResult TextView \"Tap + to add a document\"", phone.Run("item listMenu 1", "item list 1", "tap edit_member_controller_btnManageDocs", "screen"));
            // The gallery opened and nothing picked: nothing is added.
            Assert.Contains("noResult TextView \"Tap + to add a document\"", phone.Run("menu Add a document", "dialog Camera Roll", "screen"));
            var (first, second) = (Photo(1), Photo(2));
            // "photo <path>" queues the file for the phone's next gallery pick; after the first
            // upload the pager shows page 0.
            Assert.Contains("viewPager ViewPager page 0", phone.Run("photo " + first, "menu Add a document", "dialog Camera Roll", "screen"));
            // The second upload adds a page, and "page viewPager 1" swipes to it.
            Assert.Contains("viewPager ViewPager page 1", phone.Run("photo " + second, "menu Add a document", "dialog Camera Roll", "page viewPager 1", "screen"));

            // Null is passed as the second argument to list every file on the account.
            var docs = (await Api<Files>(phone, key).GetFilesAsync(amy.Id, null)).ToList();
            Assert.Equal(2, docs.Count);
            // docs[1] must be the second upload, so the listing keeps upload order and the stored
            // bytes match the picked file exactly.
            Assert.Equal(File.ReadAllBytes(second), await Http.GetByteArrayAsync(docs[1].Url));

            // A camera photo keeps its JPEG type.
            var jpeg = Path.Combine(Path.GetTempPath(), $"dortebex-{Guid.NewGuid():N}.jpg");
            // Any picked path works for the camera too; the ".jpg" extension and these bytes make
            // this file distinguishable from the gallery photos.
            File.WriteAllBytes(jpeg, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0 });
            phone.Run("photo " + jpeg, "menu Add a document", "dialog \"Take Photo\"");
            // Last takes the newest file, given the upload order checked above.
            var photo = (await Api<Files>(phone, key).GetFilesAsync(amy.Id, null)).Last();
            Assert.Equal("image/jpeg", (await Http.GetAsync(photo.Url)).Content.Headers.ContentType.MediaType);
        }

        [Fact]
        public async Task J18_ApproveAndIgnoreNewMemberRequests()
        {
            await using var phone = await Phone.StartAsync();
            // The first member registers on the phone and signs out before the business exists.
            phone.RegisterMember("ann@home.test", "Ann", "Lee");
            phone.SignOut();
            // The second member is created through the API with the server's partner key, without
            // touching the phone.
            await new Accounts(phone.Server.BaseUrl, phone.Server.PartnerKey).CreateAsync(new Account { FirstName = "Bob", LastName = "Hart", Email = "bob@home.test" }, "secret2");
            phone.RegisterBusiness();
            // Approvals are switched on in account settings before any class exists, so every
            // later first booking needs the gym's consent.
            phone.Run("item listMenu 2", "tap btnAccount", "check switchSettingsApprovials on", "tap buttonSave");
            var (key, company) = await Boss(phone);
            var yoga = await AddClass(phone, key, company, new Session { Name = "Yoga" });
            // A first booking files the request and is refused until the gym accepts it.
            phone.SignOut();
            phone.LogIn("ann@home.test", "secret2");
            // The member finds the gym by name and tries to book the class at timetable row 1; the
            // refusal dialog names the gym and files a join request.
            Assert.Contains("dialog \"Error\": Iron Gym confirms new people before they book.", phone.Run("item listMenu 1", "type find_search_text iron", "tap find_search_button",
                "item find_results 0", "item company_timetable 1", "tap ClassDetail_Button_Book", "screen"));
            phone.Run("dialog OK", "back", "back");
            phone.SignOut();
            // LogIn returns the member's API key and account id; these drive the booking through
            // the API instead of the screens.
            var bob = await LogIn(phone, "bob@home.test", "secret2");
            // A booking through the API is refused with the pending-membership error number, and
            // it files a request too, as the two requests listed below show.
            var refused = await Assert.ThrowsAsync<ApiException>(() => Api<Bookings>(phone, bob.Key).BookAsync(bob.AccountID, yoga.Id, RegistrationTypes.ClientApp));
            Assert.Equal(ErrorCodes.Booking.APIERROR_MEMBERSHIP_PENDING, refused.Error.ErrorNumber);

            // The owner's sign-in screen already shows a count of 2 against the notifications
            // menu.
            Assert.Contains("menu \"View Notifications\" [2]", phone.LogIn("boss@gym.test", "secret1"));
            Assert.Contains("managerNotifications_memberRequests_badge BadgeView \"2\"", phone.Run("menu View Notifications", "screen"));
            // The later request comes first: the API attempt was made after the in-app one.
            Assert.Matches(@"\[0\] Bob Hart \| bob@home.test\s+\[1\] Ann Lee \| ann@home.test", phone.Run("tap managerNotifications_memberRequests", "screen"));
            // Approving row 0 keeps that row on screen with a status, and the next ignore, also
            // given index 0, lands on the other request, as the expected statuses show.
            Assert.Matches(@"\[0\] Bob Hart \| bob@home.test \| Approved\s+\[1\] Ann Lee \| ann@home.test \| Ignored",
                phone.Run("tap btnApprove 0", "tap btnIgnore 0", "screen"));

            // Keyed by first name; ToDictionary would throw if two customers shared one, which
            // cannot happen with these two accounts.
            var statuses = (await Api<Connections>(phone, key).GetAsync(companyId: company.Id, type: ConnectionTypes.Customer)).Results.ToDictionary(c => c.Account.FirstName, c => c.Status);
            Assert.Equal(ConnectionStatuses.Complete, statuses["Bob"]);
            Assert.Equal(ConnectionStatuses.Refused, statuses["Ann"]);
            // Bob, accepted, can book now; Ann, ignored, still cannot.
            await Api<Bookings>(phone, bob.Key).BookAsync(bob.AccountID, yoga.Id, RegistrationTypes.ClientApp);
            var ann = await LogIn(phone, "ann@home.test", "secret2");
            await Assert.ThrowsAsync<ApiException>(() => Api<Bookings>(phone, ann.Key).BookAsync(ann.AccountID, yoga.Id, RegistrationTypes.ClientApp));
            // The ignored member's attempts left no booking, so only the approved member is on the
            // class.
            Assert.Equal(new[] { "Bob" }, (await Api<Bookings>(phone, key).GetAsync(sessionId: yoga.Id)).Results.Select(x => x.Account.FirstName));
            // With both requests handled, the badge disappears and the request list shows its
            // empty message.
            Assert.DoesNotContain("managerNotifications_memberRequests_badge", phone.Run("back", "screen"));
            Assert.Contains("lytNoRecords LinearLayout \"No new people requests\"", phone.Run("tap managerNotifications_memberRequests", "screen"));
        }

        [Fact]
        public async Task J19_BusinessProfileWithALocationFound()
        {
            await using var phone = await Phone.StartAsync();
            phone.RegisterBusiness();
            // Saving the profile before any location is chosen is refused.
            Assert.Contains("dialog \"Error\": Please supply your location", phone.Run("item listMenu 2", "tap btnProfile", "tap buttonSaveProfile", "screen"));
            // The phone's position is set first, then a place is searched by text; the first
            // result is the address that starts with "South Bank, ".
            Assert.Contains("[0] South Bank, ", phone.Run("dialog OK", "location 51.5033 -0.1196", "tap textEditLocationAddress",
                "type find_location_text South Bank", "tap find_location_search", "screen"));
            // Choosing the result fills the address field with that address.
            Assert.Contains("textEditLocationAddress TextView \"South Bank, ", phone.Run("item find_location_results 0", "screen"));
            Assert.Contains("activity: ManagerHostController \"Settings\"", phone.Run("type textWebsite irongym.test", "type textBusinessName Iron Gym SE1", "tap buttonSaveProfile", "screen"));

            var (_, company) = await Boss(phone);
            // The stored coordinates equal the ones given to the phone's location command.
            Assert.Equal((51.5033, -0.1196), (company.Location.Latitude, company.Location.Longitude));
            Assert.StartsWith("South Bank, ", company.Location.Address);
            Assert.Equal(("Iron Gym SE1", "irongym.test"), (company.Name, company.Web));
        }

        [Fact]
        public async Task J20_AccountSettingsAndChangePassword()
        {
            await using var phone = await Phone.StartAsync();
            phone.RegisterBusiness();
            // An email without an @ fails validation before anything is saved.
            Assert.Contains("dialog \"Error\": Please enter a valid email address.", phone.Run("item listMenu 2", "tap btnAccount", "type textSettingsEmail bossgym.test", "tap buttonSave", "screen"));
            // A valid email and the approvals switch are saved together, returning to Settings.
            Assert.Contains("activity: ManagerHostController \"Settings\"", phone.Run("dialog OK", "type textSettingsEmail owner@gym.test", "check switchSettingsApprovials on", "tap buttonSave", "screen"));
            // Reopening the account screen shows the switch still on, so the value was saved and
            // reloaded.
            Assert.Contains("switchSettingsApprovials Switch [on]", phone.Run("tap btnAccount", "screen"));

            // The new password is typed along with a wrong current one.
            var refused = phone.Run("tap buttonChangePassword", "type textChangePasswordOld wrong", "type textChangePasswordNew secret9", "tap buttonSave", "screen");
            // The "\n    buttons" suffix makes sure the dialog text ends right there, with the
            // dialog's buttons on the next line.
            Assert.Contains("dialog \"Error\": The current password is incorrect.\n    buttons", refused);
            // Only the current password is retyped; the new-password field still holds secret9
            // from the refused attempt.
            Assert.Contains("activity: AccountSettingsController", phone.Run("dialog OK", "type textChangePasswordOld secret1", "tap buttonSave", "screen"));

            // Signing in with the new email and new password proves both changes reached the
            // server.
            var (_, company) = await Boss(phone, "owner@gym.test", "secret9");
            Assert.True(company.ConfirmMembers);
        }

        [Fact]
        public async Task J21_SubscriptionShownAndOpenedOnTheWeb()
        {
            await using var phone = await Phone.StartAsync();
            phone.RegisterBusiness();
            var (key, company) = await Boss(phone);
            // Single asserts that a newly registered business has exactly one subscription.
            var subscription = (await Api<Subscriptions>(phone, key).GetAsync(companyId: company.Id)).Results.Single();
            // btnSubscription is tapped twice, and the dump after the second tap holds both the
            // subscription fields and the browser launch read below.
            var screen = phone.Run("item listMenu 2", "tap btnSubscription", "tap btnSubscription", "screen");
            Assert.Contains($"txtAccNumberValue TextView \"{subscription.AccountNumber}\"", screen);
            Assert.Contains("txtAccTypeValue TextView \"Free trial\"", screen);

            var url = Launched(screen);
            // The launched link is the server's cancel page, carrying a token in the query string.
            Assert.StartsWith(phone.Server.BaseUrl + "/account/cancel?token=", url);
            // The first fetch consumes the token and returns a page naming the account number and
            // plan.
            Assert.Contains($"account {subscription.AccountNumber}, Free trial", await Http.GetStringAsync(url));
            // The link's token is single-use.
            Assert.Equal(HttpStatusCode.Unauthorized, (await Http.GetAsync(url)).StatusCode);
        }

        [Fact]
        public async Task J22_BookingWindowFromDurationPickers()
        {
            await using var phone = await Phone.StartAsync();
            phone.RegisterBusiness();
            // Only the closing picker is set, to 2 days, while the switch turns the window on; the
            // server refuses values that would let nobody book.
            Assert.Contains("dialog \"Error\": The booking values you have chosen will not allow people to book", phone.Run("item listMenu 2", "tap btnBooking",
                "check switchSettings on", "tap layoutToDate", "set PickerDays 2", "dialog OK", "tap buttonSaveBookingSettings", "screen"));
            // The closing picker still holds 2 days from the refused attempt, so days are zeroed
            // before setting 3 hours 30.
            Assert.Contains("activity: ManagerHostController \"Settings\"", phone.Run("dialog OK", "tap layoutFromDate", "set PickerWeeks 2", "dialog OK",
                "tap layoutToDate", "set PickerDays 0", "set PickerHours 3", "set PickerMins 30", "dialog OK", "tap buttonSaveBookingSettings", "screen"));

            var window = (await Boss(phone)).Company.BookingWindow;
            // Both limits are stored in minutes: 2 weeks opens at 14 × 24 × 60 = 20160, and 3 h 30
            // closes at 3 × 60 + 30 = 210.
            Assert.Equal((true, 14 * 24 * 60, 3 * 60 + 30), (window.IsActive, window.Opens, window.Closes));
            // The fields read weeks - days - hours - minutes; [^$]* spans everything between the
            // two fields, newlines included.
            Assert.Matches("textViewFromDate TextView \"02 - 00 - 00 - 00\"[^$]*textViewToDate TextView \"00 - 00 - 03 - 30\"", phone.Run("tap btnBooking", "screen"));
        }

        [Fact]
        public async Task J23_LogoFromAPickedPhoto()
        {
            await using var phone = await Phone.StartAsync();
            phone.RegisterBusiness();
            // Nothing picked: the logo stays empty.
            Assert.Contains("imageSettingsLogo AsyncImageView\n", phone.Run("item listMenu 2", "tap btnLogo", "tap textSettingsLoginLogoChange", "screen"));
            var photo = Photo(7);
            // Once picked, the view shows the local file.
            Assert.Contains($"imageSettingsLogo AsyncImageView image={photo}", phone.Run("photo " + photo, "tap textSettingsLoginLogoChange", "screen"));

            var company = (await Boss(phone)).Company;
            // The server's logo URL returns exactly the picked file's bytes.
            Assert.Equal(File.ReadAllBytes(photo), await Http.GetByteArrayAsync(company.LogoUrl));
            // The logo is downloaded and shown from its bytes.
            Assert.Contains("imageSettingsLogo AsyncImageView image=PNG, 5 bytes", phone.Run("back", "tap btnLogo", "screen"));
        }

        [Fact]
        public async Task J24_TakeCardPaymentsWithTheOwnersDetails()
        {
            await using var phone = await Phone.StartAsync();
            phone.RegisterBusiness();
            // The first visit to Payments opens the terms of service before any bank details are
            // asked for.
            Assert.Contains("activity: TermsOfServiceController", phone.Run("item listMenu 2", "tap btnPayments", "screen"));
            // A four-digit account number fails the eight-digit format check.
            Assert.Contains("dialog \"Error\": Account number must match the format '00012345'", phone.Run("tap btnNext",
                "type payoutAccountNumberInput 1234", "type payoutSortCodeInput 108800", "tap btnNext", "screen"));
            // Only the account number is retyped; the sort code typed before is kept.
            phone.Run("dialog OK", "type payoutAccountNumberInput 00012345", "tap btnNext");
            // The birth date is set exactly 17 years back in the format the date picker takes, one
            // year short of the age limit.
            Assert.Contains("dialog \"Error\": You must be older than 18", phone.Run("type editIndividualFirstname Pat", "type editIndividualLastname Boss",
                "type editIndividualAddress1 1 High St", "type editIndividualCity London", "type editIndividualPostcode SE1",
                "tap pickerIndividualDoB", "set DatePicker " + DateTime.Today.AddYears(-17).ToString("yyyy-MM-dd"), "dialog OK", "tap legalEntityBtn", "screen"));

            // Switching to a business owner, with a representative born in 1980, completes the
            // form.
            Assert.Contains("dialog \"Complete\"", phone.Run("dialog OK", "tap legalEntityType_business", "type editLegalBusinessName Iron Gym Ltd", "type editBusinessTaxId 0123",
                "type editBusinessAddress1 2 Quay", "type editBusinessCity London", "type editBusinessPostcode SE1", "type editBusinessFirstname Pat", "type editBusinessLastname Boss",
                "type editBusinessRepAddress1 3 Lane", "type editBusinessRepCity London", "type editBusinessRepPostcode SE2",
                "tap pickerBusinessDoB", "set DatePicker 1980-05-01", "dialog OK", "tap legalEntityBtn", "screen"));
            Assert.Contains("activity: ManagerHostController \"Settings\"", phone.Run("dialog OK", "screen"));

            var company = (await Boss(phone)).Company;
            Assert.True(company.AcceptsPayments);
            // The account takes payments but still needs one verification document, which J25
            // supplies.
            Assert.Equal(new[] { StripeConstants.Verification.LegalEntityDocument }, company.VerificationRequired);
            // Once payments are set up, the same button leads to the payments menu instead of the
            // terms.
            Assert.Contains("activity: PaymentsMenuController", phone.Run("tap btnPayments", "screen"));
        }

        [Fact]
        public async Task J25_PaymentsMenuPendingPayoutHistoryAndVerification()
        {
            await using var phone = await Phone.StartAsync();
            phone.RegisterBusiness();
            var (key, company) = await Boss(phone);
            // The payment account is built and tokenised directly, without the screens J24 covers.
            var details = new PaymentAccountDetails { OwnerType = OwnerTypes.Individual };
            (details.PayoutAccount.Token, details.PayoutAccount.Country, details.PayoutAccount.Currency, details.Individual.Firstname, details.Individual.Lastname) =
                (await new TelraZo.Services.StripeService().TokeniseBankAccountAsync("00012345", "108800", "GBP", "GB"), "GB", "GBP", "Pat", "Boss");
            await Api<Companies>(phone, key).CreatePaymentOptionsAsync(company.Id, details);
            // Weekly with MaxOccurrences 11 gives eleven classes, the first two days out because
            // AddClass sets the start.
            await AddClass(phone, key, company, new Session { Name = "Spin", Price = 500, OnlinePayment = true,
                Reccurancy = new RepeatPattern { Recurrs = RecurringTypes.Weekly, SeparationCount = 1, MaxOccurrences = 11 } });
            // The member is created through the API with the partner key, never on the phone.
            await new Accounts(phone.Server.BaseUrl, phone.Server.PartnerKey).CreateAsync(new Account { FirstName = "Ann", LastName = "Lee", Email = "ann@home.test" }, "secret2");
            var ann = await LogIn(phone, "ann@home.test", "secret2");
            // Ann books and pays for each of the 11 classes on the payment page.
            foreach (var spin in (await Api<Sessions>(phone, key).GetAsync(DateTime.Now, DateTime.Now.AddYears(1), company.Id)).Results)
            {
                // Each class is booked, a payment token is made, and a payment is tied to that
                // booking by id.
                var booking = await Api<Bookings>(phone, ann.Key).BookAsync(ann.AccountID, spin.Id, RegistrationTypes.ClientApp);
                var token = await Api<Tokens>(phone, ann.Key).CreateAsync(new CreatePaymentTokenOptions { AccountId = ann.AccountID });
                // The description uses the class date as "dd MMM", which the history rows show.
                var pay = await Api<Payments>(phone, ann.Key).CreateAsync(new CreatePaymentOptions { AccountId = ann.AccountID, Amount = 500, Currency = "GBP",
                    Description = $"Spin {spin.Start:dd MMM}", Token = token.Token, Booking = new BookingOptions { BookingId = booking.Id.ToString() } });
                // The card form is posted straight to the payment page, standing in for the member
                // typing it in.
                await Http.PostAsync(pay.PaymentUrl, new FormUrlEncodedContent(new Dictionary<string, string>
                    { ["card_number"] = "4242424242424242", ["expiry"] = "12/30", ["cvc"] = "123", ["name"] = "Ann Lee" }));
            }
            // The label of the first class, two days out, in the same format as the payment
            // descriptions.
            var first = $"Spin {DateTimeOffset.Now.AddDays(2):dd MMM}";

            // Eleven payments of 500 pence each give 5500, shown as £55.00.
            Assert.Contains("textPaymentBalance TextView \"£55.00\"", phone.Run("item listMenu 2", "tap btnPayments", "screen"));
            // The first page of history holds ten rows, [0] to [9], and the first class's payment
            // is not among them.
            var history = phone.Run("tap btnPaymentHistory", "screen");
            Assert.Contains("[9] Spin", history);
            Assert.DoesNotContain("[10]", history);
            Assert.DoesNotContain("No payments yet", history);
            Assert.DoesNotContain(first, history);
            // Scrolling loads the next page, where the first class's payment appears as row 10.
            Assert.Contains($"[10] {first} | Iron Gym", phone.Run("scroll listView", "screen"));
            // The last page was short: scrolling to the end again loads nothing more.
            Assert.DoesNotContain("[11]", phone.Run("scroll listView", "screen"));

            // Verification opens a web view on the server's verify path.
            Assert.Contains("webView WebView url=" + phone.Server.BaseUrl + "/company/v3/verify/", phone.Run("back", "tap btnVerification", "screen"));
            // The phone's web view posts no files, so the owner's document reaches the provider first; sending the form then ends the page.
            details.Individual.VerificationDocument = "file_passport";
            await Api<Companies>(phone, key).CreatePaymentOptionsAsync(company.Id, details);
            // Submitting the form after the document reached the provider ends verification, so
            // the button leaves the menu.
            var verified = phone.Run("submit webView", "screen");
            Assert.Contains("dialog \"Thank you\"", verified);
            Assert.DoesNotContain("btnVerification", verified);
        }
    }
}
