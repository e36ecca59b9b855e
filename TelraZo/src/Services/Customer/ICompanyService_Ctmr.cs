/*
 * Contract for customer company lookups; CompanyService_Ctmr implements it and scopes connection
 * lookups to the signed-in account.
 */
using MelveDor.Client.v1.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelraZo.Services.Customer
{
    /// <summary>
    /// Customer company lookups and attendance rules.
    /// </summary>
    public interface ICompanyService_Ctmr
    {
        Task<Company> GetCompany(long companyID);

        /// <summary>
        /// Returns connections, not companies; each connection carries its Company.
        /// </summary>
        Task<IList<Connection>> GetConnectedCompanies();

        Task<AttendanceRule> GetAttendanceRuleAsync(long companyId);
    }
}
