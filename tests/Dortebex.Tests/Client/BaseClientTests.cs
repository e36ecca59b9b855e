using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl.Http.Testing;
using MelveDor.Client;
using MelveDor.Client.v1;
using Xunit;

namespace Dortebex.Tests.Client
{
    public class BaseClientTests
    {
        [Fact]
        public async Task PlaceholdersAreFilledAndBothKeysSent()
        {
            using var http = new HttpTest();
            http.RespondWithJson(new { id = 7, firstName = "Ann" });
            var accounts = new Accounts("http://127.0.0.1:1/", "partner");
            accounts.SetAccount("key-1");

            var account = await accounts.GetAsync(7);

            Assert.Equal("Ann", account.FirstName);
            // The base address ends in a slash and the id 7 fills the path placeholder, yet the
            // expected URL has a single slash, so the client must join the two without doubling
            // it.
            http.ShouldHaveCalled("http://127.0.0.1:1/v1/accounts/7")
                .WithVerb(HttpMethod.Get)
                .WithHeader("x-melvedor-partnerkey", "partner")
                .WithHeader("x-melvedor-apikey", "key-1");
        }

        [Fact]
        public async Task QueryKeepsOnlyTheGivenFilters()
        {
            using var http = new HttpTest();
            http.RespondWithJson(new { results = new object[0], page = 1, perPage = 10, totalResults = 0 });

            await new Bookings("http://127.0.0.1:1", "partner").GetAsync(accountId: 3, sessionId: "5-0");

            // The status filter was left null and must be absent from the query, while page 1 and
            // per_page 10 appear without being passed, so they are the method's defaults; with no
            // SetAccount call, no apikey header may be sent.
            http.ShouldHaveCalled("http://127.0.0.1:1/v1/bookings")
                .WithQueryParam("account_id", 3).WithQueryParam("session_id", "5-0")
                .WithQueryParam("page", 1).WithQueryParam("per_page", 10)
                .WithoutQueryParam("status").WithoutHeader("x-melvedor-apikey");
        }

        [Fact]
        public async Task ErrorBodyBecomesApiExceptionWithFieldErrors()
        {
            using var http = new HttpTest();
            http.RespondWithJson(new { errorNumber = 2001, message = "Email in use", errors = new[] { new { field = "email", message = "taken" } } }, 400);

            var ex = await Assert.ThrowsAsync<ApiException>(() => new Accounts("http://127.0.0.1:1", "partner").CreateAsync(new MelveDor.Client.v1.Model.Account { Email = "a@b.c" }, "pw"));

            // The JSON error body's errorNumber and field errors land on ex.Error next to the HTTP
            // status, and ApiUri keeps the address that was called.
            Assert.Equal(System.Net.HttpStatusCode.BadRequest, ex.Error.HttpStatus);
            Assert.Equal(2001, ex.Error.ErrorNumber);
            Assert.Equal("taken", ex.Error.Errors.Single(e => e.Field == "email").Message);
            Assert.Equal("http://127.0.0.1:1/v1/accounts", ex.ApiUri);
        }

        [Fact]
        public async Task UnauthorizedWithoutBodyKeepsItsStatus()
        {
            using var http = new HttpTest();
            http.RespondWith("", 401);

            var ex = await Assert.ThrowsAsync<ApiException>(() => new Accounts("http://127.0.0.1:1", "partner").GetAsync());

            // With an empty body there is nothing to parse, so ErrorNumber is expected to fall
            // back to the status code 401 and Errors to be an empty list; Assert.Empty would throw
            // on null.
            Assert.Equal(System.Net.HttpStatusCode.Unauthorized, ex.Error.HttpStatus);
            Assert.Equal(401, ex.Error.ErrorNumber);
            Assert.Empty(ex.Error.Errors);
        }
    }
}
