/*
 * Fetches every currency from v1/currencies and returns only the Results list, dropping the rest
 * of the wrapper.
 */
namespace MelveDor.Client.v1
{
	using MelveDor.Client.v1.Model;
	using System.Collections.Generic;
	using System.Threading.Tasks;

	public class Currencies : _Base
	{
		public Currencies(string baseUrl, string partnerKey) : base(baseUrl, partnerKey) { }

		public async Task<IList<Currency>> GetAsync()
		{
			var results = await GetListAsync<Currency>("v1/currencies", null);
			return results.Results;
		}
	}
}
