/*
 * Shared account contract with an error callback type and status codes. Failures in changing a
 * password or updating an account use distinct negative long values. The interface covers sign-in,
 * privacy agreements, the company, payments, profile updates, reference lists and connections.
 */
using MelveDor.Api.Constants;
using MelveDor.Client.Payments;
using MelveDor.Client.v1.Model;
using MelveDor.Client.v1.Model.Payments;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelraZo.Services
{

/// <summary>
/// Callback type that receives the exception from a failed account operation.
/// </summary>
public delegate void AccountServiceError(Exception ex);

public enum ChangePasswordStatus : long
{
/// <summary>
/// The same name can carry different values in different enums; AccountNotFound is -2 here but -1
/// in UpdateAccountStatus.
/// </summary>
PasswordIncorrect = -1,
AccountNotFound = -2,
AccessDenied = -3
}

public enum UpdateAccountStatus : long
{
AccountNotFound = -1,
AccessDenied = -2,
EmailExists = -3
}

public interface IAccountService
{
long CompanyID { get; }

bool HasFeature(string feature);

Task<PrivacyStatement> GetPrivacyStatementAsync(string tag);
Task<bool> RegisterPrivacyAgreementAsync(string tag);

Task<bool> IsLoggedIn();

Task<bool> Logout();

Task<MelveDor.Client.v1.Model.Account> GetAsync();

Task<bool> Login(string email, string password);

/// <summary>
/// The lifetime is nullable, so callers may pass null instead of a number of hours.
/// </summary>
Task<string> GenerateNewTokenAsync(int? ageInHours);

bool HasCompany { get; }

/// <summary>
/// includeProperties defaults to null, so callers may omit it.
/// </summary>
Task<Company> GetCompanyAsync(string includeProperties = null);

Task<bool> CreatePaymentOptionsAsync(PaymentAccountDetails details);

Task<MelveDor.Client.v1.Model.Account> UpdateAsync(MelveDor.Client.v1.Model.Account account);

Task<IList<Currency>> GetCurrencies();

Task<IList<Country>> GetCountries();

Task<bool> ChangePasswordAsync(string currentPassword, string newPassword);

Task DeleteConnectionAsync(long connectionId);
}
}
