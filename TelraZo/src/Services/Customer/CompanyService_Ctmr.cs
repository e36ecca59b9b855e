/*
 * Customer-side company lookups that pass through to client objects held by the base service.
 * GetConnectedCompanies asks for the current AccountID's member connections. It keeps only
 * accepted, pending or denied ones and orders them by company name.
 */
using MelveDor.Client.v1.Model;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Flurl;
using System;
using Flurl.Http;
using MelveDor.Api.Constants;
using System.Net.Http;

namespace TelraZo.Services.Customer
{
public class CompanyService_Ctmr : _BaseService, ICompanyService_Ctmr
{
public CompanyService_Ctmr(IStorageService storage) : base(storage)
{
}

public async Task<Company> GetCompany(long companyID)
{
return await Companies.GetAsync(companyID);
}

public async Task<IList<Connection>> GetConnectedCompanies()
{
return (await Connections
.GetAsync(accountId: AccountID, type: ConnectionTypes.member))
.Results
.Where(x => x.Status == ConnectionStatuses.accepted || x.Status == ConnectionStatuses.pending || x.Status == ConnectionStatuses.denied)
.OrderBy(x => x.Company.Name)
.ToList();
}

public async Task<AttendanceRule> GetAttendanceRuleAsync(long companyId)
{
return await AttendanceRules.GetForCompanyAsync(companyId);
}
}
}
