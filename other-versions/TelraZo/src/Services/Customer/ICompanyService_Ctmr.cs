/*
 * Customer company lookups: one company by its ID, the list of connections, and a company's
 * attendance rule.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MelveDor.Client;
using MelveDor.Client.v1.Model;

namespace TelraZo.Services.Customer
{
	public interface ICompanyService_Ctmr
	{
		Task<Company> GetCompany(long companyID);
		Task<IList<Connection>> GetConnectedCompanies();
        Task<AttendanceRule> GetAttendanceRuleAsync(long companyId);
	}
}
