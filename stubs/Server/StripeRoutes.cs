// Stand-in for Stripe's token API (in memory), under /stripe, for Stripe.net pointed at it.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Dortebex.Stubs.Server
{
    internal static class StripeRoutes
    {
        private static IResult Error(int status, string message, string param = null) =>
            Http.J(new { error = new { type = "invalid_request_error", message, param } }, status);

        private static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public static void Map(WebApplication app, State s)
        {
            // Any Bearer value with at least one character after the prefix passes here, unlike
            // Stripe, which answers 401 to a key it did not issue.
            var stripe = app.MapGroup("/stripe/v1").AddEndpointFilter(async (ctx, next) =>
                ((string)ctx.HttpContext.Request.Headers.Authorization ?? "").StartsWith("Bearer ") && ((string)ctx.HttpContext.Request.Headers.Authorization).Length > 7
                    ? await next(ctx) : Error(401, "You did not provide an API key."));

            // A bank account token, checked against the country's account format.
            stripe.MapPost("/tokens", async (HttpContext c) =>
            {
                var f = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : null;
                string F(string k) => ((string)f?[$"bank_account[{k}]"] ?? "").Trim();
                var country = State.Countries.FirstOrDefault(x => x.Code == F("country").ToUpperInvariant());
                if (country == null) return Error(400, "The bank account country is not supported.", "bank_account[country]");
                if (State.CurrencyOf(F("currency")) == null) return Error(400, "The bank account currency is not supported.", "bank_account[currency]");
                var format = country.BankAccountFormat;
                if (!Regex.IsMatch(F("account_number"), format.AccountNumberRegex)) return Error(400, $"The {format.AccountNumberLabel} is not valid.", "bank_account[account_number]");
                if (format.RoutingNumberRequired && !Regex.IsMatch(F("routing_number"), format.RoutingNumberRegex))
                    return Error(400, $"The {format.RoutingNumberLabel} is not valid.", "bank_account[routing_number]");
                var id = "btok_" + Guid.NewGuid().ToString("N")[..24];
                lock (s) s.BankTokens.Add(id);
                return Http.J(new
                {
                    id, @object = "token", type = "bank_account", created = Now(), livemode = false, used = false,
                    bank_account = new
                    {
                        id = "ba_" + Guid.NewGuid().ToString("N")[..24], @object = "bank_account", country = country.Code, currency = F("currency").ToLowerInvariant(),
                        last4 = F("account_number")[^4..], routing_number = format.RoutingNumberRequired ? F("routing_number") : null, status = "new"
                    }
                });
            });
        }
    }
}
