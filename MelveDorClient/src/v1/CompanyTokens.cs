/*
 * Looks up company tokens, either one by its token string or all of a company's tokens by its id;
 * the two overloads differ only in parameter type.
 */
namespace MelveDor.Client.v1
{
	using MelveDor.Client.v1.Model;
	using System.Collections.Generic;
	using System.Threading.Tasks;

	public class CompanyTokens : _Base
	{
		public CompanyTokens(string baseUrl, string partnerKey) : base(baseUrl, partnerKey) { }

		/// <summary>
		/// Returns the single token named in the route.
		/// </summary>
		public async Task<CompanyToken> GetAsync(string token)
		{
			var s = new Dictionary<string, string>() { { "token", token } };
			return await this.GetOneAsync<CompanyToken>("v1/companytokens/{token}", s);
		}

		/// <summary>
		/// The /byid suffix keeps this list route apart from the single-token route, which has the
		/// same prefix and one segment.
		/// </summary>
		public async Task<ListResults<CompanyToken>> GetAsync(long companyId)
		{
			var s = new Dictionary<string, string>() { { "company_id", companyId.ToString() } };
			return await this.GetListAsync<CompanyToken>("v1/companytokens/{company_id}/byid", s);
		}
	}
}
