// Stand-in for the platform's API (in memory): everything the server holds, in plain collections behind one lock (the State itself).
using System;
using System.Collections.Generic;
using System.Linq;
using MelveDor.Api.Constants;
using MelveDor.Client.Payments;
using MelveDor.Client.v1.Model;
using MelveDor.Client.v1.Model.Payments;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

namespace Dortebex.Stubs.Server
{
    internal class Member { public Account Account; public string Password; public Guid CustomerId = Guid.NewGuid(); public HashSet<string> Agreed = new HashSet<string>(); }
    internal class Firm { public Company Company; public Subscription Subscription; public PaymentAccountDetails Payment; public byte[] Logo; public string LogoType; }
    internal class Link { public long Id, CompanyId, AccountId; public ConnectionTypes Type; public ConnectionStatuses Status; public string Message; }
    internal class Place { public long Id, AccountId; public string SessionId; public BookingTypes Status; public RegistrationTypes Method; public decimal Charge; }
    internal class Note { public Guid Id = Guid.NewGuid(); public NotificationTypes Type; public string Message; public DateTimeOffset SentOn = DateTimeOffset.Now; public long CompanyId; public string SessionId; public List<long> To; }
    internal class ApiKey { public long AccountId; public DateTimeOffset? Expires; public bool SingleUse; }
    internal class Pay { public Payment Payment; public long AccountId; public long? BookingId; public long? CompanyId; }
    internal class Charge { public PaymentCharge Item; public long AccountId, CompanyId; public bool PaidOut; }
    internal class Doc { public Guid Id; public long? AccountId, CompanyId; public byte[] Data; public string Type; }
    internal class Zoom { public Guid Id; public string Name, Type, AuthUrl, SuccessUrl; public long CompanyId; [JsonIgnore] public bool Connected; }

    internal class State
    {
        private long _next = 1;
        public long Next() => _next++;

        public Dictionary<long, Member> Members = new Dictionary<long, Member>();
        public Dictionary<string, ApiKey> Keys = new Dictionary<string, ApiKey>();
        public Dictionary<string, long> Devices = new Dictionary<string, long>();
        public Dictionary<long, Firm> Firms = new Dictionary<long, Firm>();
        public Dictionary<long, Link> Links = new Dictionary<long, Link>();
        public Dictionary<string, Session> Sessions = new Dictionary<string, Session>();
        public Dictionary<long, Place> Places = new Dictionary<long, Place>();
        public List<Note> Notes = new List<Note>();
        public Dictionary<string, (long AccountId, DateTimeOffset Expires)> PayTokens = new Dictionary<string, (long, DateTimeOffset)>();
        public Dictionary<Guid, Pay> Pays = new Dictionary<Guid, Pay>();
        public List<Charge> Charges = new List<Charge>();
        public Dictionary<Guid, Doc> Docs = new Dictionary<Guid, Doc>();
        public Dictionary<Guid, Zoom> Zooms = new Dictionary<Guid, Zoom>();
        public Dictionary<string, (long CompanyId, string Success)> VerifyLinks = new Dictionary<string, (long, string)>();
        public HashSet<string> BankTokens = new HashSet<string>();

        public static readonly Currency[] Currencies =
        {
            new Currency { Code = "GBP", Symbol = "£", Name = "Pound sterling" },
            new Currency { Code = "EUR", Symbol = "€", Name = "Euro" },
            new Currency { Code = "USD", Symbol = "$", Name = "US dollar" },
        };

        public static readonly Country[] Countries =
        {
            new Country { Code = "GB", Name = "United Kingdom", BankAccountFormat = new Country.BankAccountDetails {
                AccountNumberLabel = "Account number", AccountNumberExample = "00012345", AccountNumberRegex = "^[0-9]{8}$",
                RoutingNumberRequired = true, RoutingNumberLabel = "Sort code", RoutingNumberExample = "108800", RoutingNumberRegex = "^[0-9]{6}$" } },
            new Country { Code = "IE", Name = "Ireland", BankAccountFormat = new Country.BankAccountDetails {
                AccountNumberLabel = "IBAN", AccountNumberExample = "IE29AIBK93115212345678", AccountNumberRegex = "^IE[0-9]{2}[A-Z]{4}[0-9]{14}$" } },
            new Country { Code = "US", Name = "United States", BankAccountFormat = new Country.BankAccountDetails {
                AccountNumberLabel = "Account number", AccountNumberExample = "000123456789", AccountNumberRegex = "^[0-9]{4,17}$",
                RoutingNumberRequired = true, RoutingNumberLabel = "Routing number", RoutingNumberExample = "110000000", RoutingNumberRegex = "^[0-9]{9}$" } },
        };

        public static Currency CurrencyOf(string code) => Currencies.FirstOrDefault(c => string.Equals(c.Code, code, StringComparison.OrdinalIgnoreCase));

        /// <summary>The account of the request's x-melvedor-apikey; 401 without a live one.</summary>
        public long Me(HttpContext c)
        {
            var key = (string)c.Request.Headers["x-melvedor-apikey"];
            if (string.IsNullOrEmpty(key) || !Keys.TryGetValue(key, out var k) || (k.Expires != null && k.Expires < DateTimeOffset.Now))
                throw new Fail(401, 401, "A valid account key is required.");
            if (k.SingleUse) Keys.Remove(key);
            return k.AccountId;
        }

        public long? MeOrNull(HttpContext c) => string.IsNullOrEmpty(c.Request.Headers["x-melvedor-apikey"]) ? null : Me(c);

        public Member Member(long id) => Members.TryGetValue(id, out var m) ? m : throw Fail.NotFound($"Account {id}");
        public Firm Firm(long id) => Firms.TryGetValue(id, out var f) ? f : throw Fail.NotFound($"Company {id}");
        public Session Session(string id) => id != null && Sessions.TryGetValue(id, out var s) ? s : throw Fail.NotFound($"Session {id}");

        /// <summary>The company the account manages (its Member connection), if any.</summary>
        public long? ManagedCompany(long accountId) =>
            Links.Values.FirstOrDefault(l => l.AccountId == accountId && l.Type == ConnectionTypes.Member && l.Status == ConnectionStatuses.Complete)?.CompanyId;

        public Link AddLink(long companyId, long accountId, ConnectionTypes type, ConnectionStatuses status)
        {
            var link = new Link { Id = Next(), CompanyId = companyId, AccountId = accountId, Type = type, Status = status };
            Links[link.Id] = link;
            if (type == ConnectionTypes.Customer && status == ConnectionStatuses.Complete) Connected(link);
            return link;
        }

        public void Connected(Link link) => Notify(NotificationTypes.NewConnection, link.CompanyId, null,
            $"You are now connected to {Firm(link.CompanyId).Company.Name}.", new[] { link.AccountId });

        public void Notify(NotificationTypes type, long companyId, string sessionId, string message, IEnumerable<long> to) =>
            Notes.Add(new Note { Type = type, CompanyId = companyId, SessionId = sessionId, Message = message, To = to.Distinct().ToList() });

        public static bool Holds(BookingTypes s) => s == BookingTypes.Attendee || s == BookingTypes.Attended || s == BookingTypes.PendingPayment;
        public static bool Active(BookingTypes s) => Holds(s) || s == BookingTypes.WaitingList;
        public IEnumerable<Place> PlacesOn(string sessionId) => Places.Values.Where(p => p.SessionId == sessionId).OrderBy(p => p.Id);
        /// <summary>The places taken on a session: what the attendee count shows and the spaces are checked against.</summary>
        public int Held(string sessionId) => PlacesOn(sessionId).Count(p => Holds(p.Status));

        /// <summary>Moves the waiting list up while places are free; payment is due first on a paid class.</summary>
        public void Promote(Session s)
        {
            foreach (var p in PlacesOn(s.Id).Where(p => p.Status == BookingTypes.WaitingList).ToList())
            {
                if (Held(s.Id) >= s.TotalSpacesAvailable) break;
                var pay = s.OnlinePayment && s.Price > 0 && p.Method == RegistrationTypes.ClientApp;
                p.Status = pay ? BookingTypes.PendingPayment : BookingTypes.Attendee;
                p.Charge = pay ? s.Price : 0;
                Notify(NotificationTypes.SpacesAvailable, s.CompanyId, s.Id, pay
                    ? $"A space is free on {s.Name} at {s.Start:ddd dd MMM HH:mm}: pay to confirm your place."
                    : $"A space is free on {s.Name} at {s.Start:ddd dd MMM HH:mm}: you are now booked.", new[] { p.AccountId });
            }
        }

        public Company CompanyOut(long id, bool owners = false)
        {
            var f = Firm(id);
            var c = JsonConvert.DeserializeObject<Company>(JsonConvert.SerializeObject(f.Company));
            if (owners) c.AdditionalOwners = (f.Payment?.Business?.AddiitonalOwners ?? new List<IndividualEntity>()).ToArray();
            return c;
        }

        /// <summary>The stored session with its counts and company filled in.</summary>
        public Session SessionOut(Session s)
        {
            var c = Firm(s.CompanyId).Company;
            s.CompanyName = c.Name;
            s.AttendeeCount = Held(s.Id);
            s.ReserveCount = PlacesOn(s.Id).Count(p => p.Status == BookingTypes.WaitingList);
            s.PriceCurrency = c.Currency;
            return s;
        }

        public Booking BookingOut(Place p) => new Booking
        {
            Id = p.Id, Status = p.Status, ChargeAmount = p.Charge, Session = SessionOut(Session(p.SessionId)), Account = Member(p.AccountId).Account
        };

        public Connection ConnectionOut(Link l) => new Connection
        {
            Id = l.Id, Type = l.Type, Status = l.Status, Message = l.Message, Company = CompanyOut(l.CompanyId), Account = Member(l.AccountId).Account
        };

        public Notification NoteOut(Note n)
        {
            var s = n.SessionId != null && Sessions.TryGetValue(n.SessionId, out var x) ? x : null;
            return new Notification
            {
                Id = n.Id, Type = n.Type, Message = n.Message, SentOn = n.SentOn, Company = CompanyOut(n.CompanyId),
                SessionId = n.SessionId, SessionName = s?.Name, SessionStart = s?.Start
            };
        }
    }
}
