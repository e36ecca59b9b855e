/*
 * Reads and replaces a company's attendance rule; both calls put company_id into the route, and
 * the update sends the whole AttendanceRule as its body.
 */
namespace MelveDor.Client.v1
{
	using MelveDor.Client.v1.Model;
	using System.Collections.Generic;
	using System.Threading.Tasks;

	public class AttendanceRules : _Base
	{
		public AttendanceRules(string baseUrl, string partnerKey) : base(baseUrl, partnerKey) { }
		/// <summary>
		/// The company is taken from the separate companyId parameter, not from the rule object.
		/// </summary>
		public async Task<AttendanceRule> UpdateAsync(AttendanceRule rule, long companyId)
		{
			Dictionary<string, string> segs = new Dictionary<string, string>();
			segs.Add("company_id", companyId.ToString());
			return await this.PutAsync<AttendanceRule>("/v1/companies/{company_id}/attendancerules", rule, segs);
		}
		/// <summary>
		/// Returns the single rule for the company through GetOneAsync.
		/// </summary>
		public async Task<AttendanceRule> GetForCompanyAsync(long companyId)
		{
			var segs = new Dictionary<string, string>() { { "company_id", companyId.ToString() } };
			return await this.GetOneAsync<AttendanceRule>("v1/companies/{company_id}/attendancerules", segs);
		}
	}
}
