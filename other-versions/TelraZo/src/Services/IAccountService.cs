/*
 * Declares the shared account contract together with negative status codes for account, password
 * and session failures.
 */
using MelveDor.Client.Payments;
using MelveDor.Client.v1.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelraZo.Services
{
    public delegate void AccountServiceError(Exception ex);
    /// <summary>
    /// Each status enum is based on long and uses only negative values. The same name can carry
    /// different values in different enums: AccountNotFound is -1 in GetAccountStatus but -2 in
    /// ChangePasswordStatus, so compare a value only against its own enum.
    /// </summary>
    public enum CreateAccountStatus : long { EmailExists = -1 }
    public enum GetAccountStatus : long { AccountNotFound = -1, AccessDenied = -2 }
    public enum UpdateAccountStatus : long { AccountNotFound = -1, AccessDenied = -2, EmailExists = -3 }
    public enum ChangePasswordStatus : long { PasswordIncorrect = -1, AccountNotFound = -2, AccessDenied = -3 }
    public enum GetSessionsStatus : long { CompanyNotFound = -1 }

    /// <summary>
    /// Shared account contract: login state, the current account and company, privacy statements by
    /// tag, feature checks, payment setup, currency and country lists, and password change.
    /// </summary>
    public interface IAccountService
    {
        long CompanyID { get; }
        Task<PrivacyStatement> GetPrivacyStatementAsync(string tag);
        Task<PrivacyStatement> PrivacyStatementAcceptedAsync(string tag);
        Task<bool> RegisterPrivacyAgreementAsync(string tag);
        bool HasFeature(string feature);
        Task<bool> IsLoggedIn();
        Task<bool> Logout();
        Task<MelveDor.Client.v1.Model.Account> GetAsync();
        Task<bool> Login(string email, string password);
        Task DeleteConnectionAsync(long connectionId);
        bool HasCompany { get; }
        Task<Company> GetCompanyAsync(string includeProperties = null);
        Task<bool> CreatePaymentOptionsAsync(MelveDor.Client.v1.Model.Payments.PaymentAccountDetails details);
        Task<Account> UpdateAsync(Account account);
        Task<System.Collections.Generic.IList<Currency>> GetCurrencies();
        Task<System.Collections.Generic.IList<Country>> GetCountries();
        Task<bool> ChangePasswordAsync(string currentPassword, string newPassword);
    }
}
