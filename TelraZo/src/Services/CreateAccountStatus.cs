/*
 * Negative long codes that name failed account create and lookup outcomes.
 */
namespace TelraZo.Services
{
    public enum CreateAccountStatus : long
    {
        EmailExists = -1
    }

    public enum GetAccountStatus : long
    {
        AccountNotFound = -1,
        AccessDenied = -2
    }
}
