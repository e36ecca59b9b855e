/*
 * Fetches every country from v1/countries and returns only the Results list from the ListResults
 * wrapper.
 */
namespace MelveDor.Client.v1
{
	using MelveDor.Client.v1.Model;
	using System.Collections.Generic;
	using System.Threading.Tasks;

	public class Countries : _Base
	{
		public Countries(string baseUrl, string partnerKey) : base(baseUrl, partnerKey) { }

		public async Task<IList<Country>> GetAsync()
		{
			var results = await GetListAsync<Country>("v1/countries", null);
			return results.Results;
		}
	}
}
