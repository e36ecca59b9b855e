// Stand-in for the platform's API (in memory): payment tokens, card payments through a payment page, charges and payouts.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using MelveDor.Api.Constants;
using MelveDor.Client.Payments;
using MelveDor.Client.v1.Model.Payments;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;

namespace Dortebex.Stubs.Server
{
    internal static class PaymentRoutes
    {
        private static (long AccountId, DateTimeOffset) Token(State s, string token) =>
            token != null && s.PayTokens.TryGetValue(token, out var t) && t.Expires > DateTimeOffset.Now ? t : throw new Fail(401, 401, "The payment token is not valid.");

        private static IResult Form(Pay p, string error = null)
        {
            var y = p.Payment;
            var price = $"{State.CurrencyOf(y.Currency)?.Symbol}{y.Amount / 100m:0.00}";
            return Http.Html("Pay by card", (error == null ? "" : $"<p class=\"error\">{WebUtility.HtmlEncode(error)}</p>")
                + $"<p>{WebUtility.HtmlEncode(y.Description)}: {WebUtility.HtmlEncode(price)}</p><form method=\"post\">"
                + "<p><label>Card number <input name=\"card_number\" inputmode=\"numeric\"></label></p>"
                + "<p><label>Expiry (MM/YY) <input name=\"expiry\"></label></p>"
                + "<p><label>CVC <input name=\"cvc\" inputmode=\"numeric\"></label></p>"
                + "<p><label>Name on card <input name=\"name\"></label></p>"
                + $"<button type=\"submit\">Pay {WebUtility.HtmlEncode(price)}</button></form>", error == null ? 200 : 400);
        }

        /// <summary>Back to the app: the complete page carries {status, dataObject: Payment} in ?data=.</summary>
        private static IResult Complete(HttpContext c, Pay p) => Results.Redirect($"{Http.Base(c)}/payments/v3/payment/{p.Payment.Id}/complete?data="
            + Uri.EscapeDataString(JsonConvert.SerializeObject(new { status = p.Payment.Status.ToString(), dataObject = p.Payment }, Http.Json)));

        public static void Map(RouteGroupBuilder api, WebApplication app, State s)
        {
            api.MapPost("/payments/v3/token", async (HttpContext c) =>
            {
                var b = await Http.Body<CreatePaymentTokenOptions>(c);
                lock (s)
                {
                    if (s.Me(c) != b.AccountId) throw new Fail(401, 401, "A payment token is made only for the caller's own account.");
                    var token = "ptok_" + Guid.NewGuid().ToString("N");
                    s.PayTokens[token] = (b.AccountId, DateTimeOffset.Now.AddHours(1));
                    return Http.J(new PaymentToken { Token = token, ExpiresIn = 3600 });
                }
            });

            api.MapPost("/payments/v3/payment", async (HttpContext c) =>
            {
                var b = await Http.Body<CreatePaymentOptions>(c);
                lock (s)
                {
                    var me = s.Me(c);
                    if (Token(s, b.Token).AccountId != me) throw new Fail(401, 401, "The payment token belongs to another account.");
                    if (b.PaymentType != CreatePaymentOptions.PaymentTypes.SingleBooking) throw Fail.Invalid("paymentType", "Only booking payments are taken.");
                    var place = long.TryParse(b.Booking?.BookingId, out var id) && s.Places.TryGetValue(id, out var x) && x.AccountId == me ? x
                        : throw Fail.Invalid("booking.bookingId", "The booking was not found.");
                    if (place.Status != BookingTypes.PendingPayment) throw Fail.Invalid("booking.bookingId", "The booking has nothing to pay.");
                    var session = s.Session(place.SessionId);
                    var co = s.Firm(session.CompanyId).Company;
                    if (b.Amount != (long)place.Charge) throw Fail.Invalid("amount", $"The amount due is {place.Charge}.");
                    if (!string.Equals(b.Currency, co.Currency.Code, StringComparison.OrdinalIgnoreCase)) throw Fail.Invalid("currency", $"The class is paid in {co.Currency.Code}.");
                    if (b.DestinationCompanyId != null && b.DestinationCompanyId != co.Id) throw Fail.Invalid("destinationCompanyId", "The class belongs to another company.");
                    var pid = Guid.NewGuid();
                    var pay = new Pay
                    {
                        AccountId = me, BookingId = place.Id, CompanyId = co.Id, Payment = new Payment
                        {
                            Id = pid, Status = Payment.PaymentStatuses.in_progress, PaymentUrl = $"{Http.Base(c)}/payments/v3/payment/{pid}/pay",
                            Amount = b.Amount, Currency = co.Currency.Code, Description = b.Description, Metadata = b.Metadata, CustomerId = s.Member(me).CustomerId
                        }
                    };
                    s.Pays[pid] = pay;
                    return Http.J(pay.Payment);
                }
            });

            app.MapGet("/payments/v3/payment/{id:guid}/pay", (HttpContext c, Guid id) =>
            {
                lock (s)
                    return !s.Pays.TryGetValue(id, out var p) ? Http.Html("Payment not found", "", 404)
                        : p.Payment.Status == Payment.PaymentStatuses.in_progress ? Form(p) : Complete(c, p);
            });

            // A valid card (16 digits, not expired) pays, except one ending 0002, which is declined.
            app.MapPost("/payments/v3/payment/{id:guid}/pay", async (HttpContext c, Guid id) =>
            {
                var f = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : null;
                string F(string k) => ((string)f?[k] ?? "").Trim();
                lock (s)
                {
                    if (!s.Pays.TryGetValue(id, out var p)) return Http.Html("Payment not found", "", 404);
                    var y = p.Payment;
                    if (y.Status != Payment.PaymentStatuses.in_progress) return Complete(c, p);
                    var number = new string(F("card_number").Where(ch => ch != ' ' && ch != '-').ToArray());
                    var ok = DateTime.TryParseExact(F("expiry"), "MM/yy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var exp);
                    if (number.Length != 16 || !number.All(char.IsDigit)) return Form(p, "The card number must have 16 digits.");
                    if (!ok || exp.AddMonths(1) <= DateTime.Now) return Form(p, "The expiry date must be a month to come, as MM/YY.");
                    if (F("cvc").Length is < 3 or > 4 || !F("cvc").All(char.IsDigit)) return Form(p, "The CVC must have 3 or 4 digits.");
                    if (F("name").Length == 0) return Form(p, "The name on the card is required.");
                    var place = s.Places[p.BookingId.Value];
                    if (number.EndsWith("0002") || place.Status != BookingTypes.PendingPayment)
                    {
                        (y.Status, y.StatusMessage) = (Payment.PaymentStatuses.declined, place.Status != BookingTypes.PendingPayment ? "The booking has nothing to pay." : "Your card was declined.");
                        return Complete(c, p);
                    }
                    s.Charges.Add(new Charge
                    {
                        AccountId = p.AccountId, CompanyId = p.CompanyId.Value, Item = new PaymentCharge
                        {
                            Id = "ch_" + s.Next(), Amount = (int)y.Amount, ChargedOn = DateTimeOffset.Now, Description = y.Description,
                            Currency = State.CurrencyOf(y.Currency), Payee = s.Firm(p.CompanyId.Value).Company.Name
                        }
                    });
                    (place.Status, place.Charge) = (BookingTypes.Attendee, 0);
                    y.Status = Payment.PaymentStatuses.succeeded;
                    return Complete(c, p);
                }
            });

            app.MapGet("/payments/v3/payment/{id:guid}/complete", (Guid id) =>
            {
                lock (s)
                    return !s.Pays.TryGetValue(id, out var p) ? Http.Html("Payment not found", "", 404)
                        : p.Payment.Status == Payment.PaymentStatuses.succeeded ? Http.Html("Payment complete", "<p>Thank you: your place is booked.</p>")
                        : Http.Html("Payment not taken", $"<p>{WebUtility.HtmlEncode(p.Payment.StatusMessage)}</p>");
            });

            // Newest first; before is the id of the last charge the caller has.
            api.MapGet("/v1/payments", (HttpContext c) =>
            {
                lock (s)
                {
                    s.Me(c);
                    var account = Http.QLong(c, "account_id");
                    var company = Http.QLong(c, "company_id");
                    var before = Http.Q(c, "before");
                    var list = s.Charges.Where(x => (account == null || x.AccountId == account) && (company == null || x.CompanyId == company)).Reverse().Select(x => x.Item).ToList();
                    if (before != null) list = list.SkipWhile(x => x.Id != before).Skip(1).ToList();
                    return Http.J(list.Take((int)(Http.QLong(c, "per_page") ?? 10)));
                }
            });

            // The pending payout holds every charge not yet paid out.
            api.MapGet("/v1/payouts", (HttpContext c) =>
            {
                lock (s)
                {
                    var company = Http.QLong(c, "company_id") ?? throw Fail.Invalid("company_id", "company_id is required.");
                    if (s.ManagedCompany(s.Me(c)) != company) throw new Fail(401, 401, "Only the company's manager may see its payouts.");
                    var status = Http.QEnum<PayoutStatuses>(c, "status");
                    var total = s.Charges.Where(x => x.CompanyId == company && !x.PaidOut && !x.Item.Refunded).Sum(x => x.Item.Amount);
                    var payouts = total > 0 && (status == null || status == PayoutStatuses.Pending) ? new[] { new Payout { Id = company, Total = total } } : new Payout[0];
                    return Http.J(Http.Page(c, payouts));
                }
            });
        }
    }
}
