/*
 * Creates, reads, lists, updates and deletes connections between a company and an account. Create
 * bodies are anonymous objects named after the parameters, single-item calls put connection_id
 * into the route, and the list call builds a query dictionary of paging, filters and sorting.
 */
namespace MelveDor.Client.v1
{
	using MelveDor.Api.Constants;
	using MelveDor.Client.v1.Model;
	using System.Collections.Generic;
	using System.Threading.Tasks;

	public class Connections : _Base
	{
		public Connections(string baseUrl, string partnerKey) : base(baseUrl, partnerKey) { }

		/// <summary>
		/// Identifies the account by id; status defaults to Pending when omitted.
		/// </summary>
		public async Task<Connection> CreateAsync(long companyId, long accountId, ConnectionTypes type, RegistrationTypes regType,
			ConnectionStatuses status = ConnectionStatuses.Pending)
		{
			return await PostAsync<Connection>("v1/connections", new
			{
				companyId,
				accountId,
				type,
				regType,
				status
			});
		}

		/// <summary>
		/// Same as the overload above, but identifies the account by email.
		/// </summary>
		public async Task<Connection> CreateAsync(long companyId, string email, ConnectionTypes type, RegistrationTypes regType,
			ConnectionStatuses status = ConnectionStatuses.Pending)
		{
			return await PostAsync<Connection>("v1/connections", new
			{
				companyId,
				email,
				type,
				regType,
				status
			});
		}
		public async Task<Connection> GetAsync(long connectionId)
		{
			var segs = new Dictionary<string, string>() { { "connection_id", connectionId.ToString() } };
			return await this.GetOneAsync<Connection>("v1/connections/{connection_id}", segs);
		}
		/// <summary>
		/// page and per_page always go into the dictionary as int values (defaults 1 and 10),
		/// unlike Companies, which casts them to long. Filters are then added through AddOptional,
		/// and sort through AddSorting.
		/// </summary>
		public async Task<ListResults<Connection>> GetAsync(long? companyId = null, long? accountId = null,
			string accountName = null,
			string accountMemberNumber = null,
			string accountTelephone = null,
			string accountEmail = null,
			string companyName = null,
			ConnectionTypes? type = null,
			ConnectionStatuses? status = null,
			int page = 1, int perPage = 10, string sort = null)
		{
			var p = new Dictionary<string, object>()
			{
				{ "page", page },
				{ "per_page", perPage }
			};
			AddOptional(p, "company_id", companyId);
			AddOptional(p, "account_id", accountId);
			AddOptional(p, "type", type);
			AddOptional(p, "status", status);
			AddOptional(p, "account_name", accountName);
			AddOptional(p, "account_email", accountEmail);
			AddOptional(p, "account_membernumber", accountMemberNumber);
			AddOptional(p, "account_telephone", accountTelephone);
			AddOptional(p, "company_name", companyName);
			AddSorting(p, sort);

			return await this.GetListAsync<Connection>("v1/connections", null, p);
		}
		/// <summary>
		/// Only Status and Message are sent, so changes to other Connection fields are not sent by
		/// this call.
		/// </summary>
		public async Task<Connection> UpdateAsync(Connection connection)
		{
			var seg = new Dictionary<string, string>() { { "connection_id", connection.Id.ToString() } };
			return await this.PutAsync<Connection>("v1/connections/{connection_id}", new
			{
				status = connection.Status,
				message = connection.Message,
			}, seg);
		}
		/// <summary>
		/// Resolves to the inherited DeleteAsync overload that takes a route and a segment
		/// dictionary.
		/// </summary>
		public async Task DeleteAsync(long connectionId)
		{
			var s = new Dictionary<string, string>() { { "connection_id", connectionId.ToString() } };
			await this.DeleteAsync("v1/connections/{connection_id}", s);
		}
	}
}
