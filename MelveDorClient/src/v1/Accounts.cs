/*
 * Wraps the account endpoints. Each method puts route values in a dictionary whose keys match the
 * braced placeholders in the route, adds query values in a second dictionary where needed, and
 * passes route, body and dictionaries to the inherited _Base helpers GetOneAsync, PostAsync,
 * PutAsync and DeleteAsync. Bodies are either model objects or anonymous objects, so the parameter
 * or property names set the field names sent. Routes mix v1, v2 and notifications/v3 prefixes. No
 * state is held here beyond what the base constructor receives.
 */
namespace MelveDor.Client.v1
{
	using MelveDor.Api.Constants;
	using MelveDor.Client.v1.Model;
	using System.Collections.Generic;
	using System.Threading.Tasks;

	public class Accounts : _Base
	{
		public Accounts(string baseUrl, string partnerKey) : base(baseUrl, partnerKey) { }

		/// <summary>
		/// Records that the account accepted the privacy statement named by tag; Accepted is always
		/// set to true, so this call cannot record a refusal.
		/// </summary>
		public async Task<bool> RegisterAgreement(long accountId, string tag)
		{
			var segs = new Dictionary<string, string>()
			{
				{ "account_id", accountId.ToString() }
			};

			return await PostAsync<bool>("v2/accounts/{account_id}/privacystatement", new PrivacyStatement()
			{
				Tag = tag,
				Accepted = true
			}, segs);
		}

		/// <summary>
		/// Reads the statement for one account and tag; both values go into the route.
		/// </summary>
		public async Task<PrivacyStatement> GetPrivacyAgreementAsync(long accountId, string tag)
		{
			var segs = new Dictionary<string, string>()
			{
				{ "account_id", accountId.ToString() },
				{ "tag", tag }
			};
			return await GetOneAsync<PrivacyStatement>("v2/accounts/{account_id}/privacystatement/{tag}", segs);
		}
		/// <summary>
		/// Same lookup without an account id, using the route that carries only the tag.
		/// </summary>
		public async Task<PrivacyStatement> GetPrivacyAgreementAsync(string tag)
		{
			var segs = new Dictionary<string, string>()
			{
				{ "tag", tag }
			};
			return await GetOneAsync<PrivacyStatement>("v2/accounts/privacystatement/{tag}", segs);
		}

		/// <summary>
		/// The anonymous body takes its field names, email and password, from the parameter names.
		/// </summary>
		public async Task<Login> LoginAsync(string email, string password)
		{
			return await PostAsync<Login>("v1/accounts/login", new { email, password });

		}
		/// <summary>
		/// Logout goes through GetOneAsync with all_devices as a query value; the bool result is
		/// awaited and discarded.
		/// </summary>
		public async Task LogoutAsync(long accountId, bool allDevices = false)
		{
			var segs = new Dictionary<string, string>();
			segs.Add("account_id", accountId.ToString());
			var p = new Dictionary<string, object>() { { "all_devices", allDevices } };
			await GetOneAsync<bool>("v1/accounts/{account_id}/logout", segs, p);
		}
		public async Task<Account> GetAsync()
		{
			// Null segments and parameters mean no account id is in the route.
			return await GetOneAsync<Account>("v1/accounts", null, null);
		}
		public async Task<Account> GetAsync(long accountId)
		{
			var segs = new Dictionary<string, string>();
			segs.Add("account_id", accountId.ToString());
			return await GetOneAsync<Account>("v1/accounts/{account_id}", segs, null);
		}
		/// <summary>
		/// Only the listed Account properties plus password and companyId are sent, so fields such
		/// as Id are left out; a null password or companyId is still a property of the body object.
		/// </summary>
		public async Task<Account> CreateAsync(Account account, string password = null, long? companyId = null)
		{
			return await this.PostAsync<Account>("v1/accounts", new
			{
				password,
				account.FirstName,
				account.LastName,
				account.MembershipNumber,
				account.Email,
				account.Telephone,
				account.JobTitle,
				companyId
			});
		}
		/// <summary>
		/// The route id comes from account.Id and the whole Account object is the body.
		/// </summary>
		public async Task<Account> UpdateAsync(Account account)
		{
			Dictionary<string, string> segs = new Dictionary<string, string>();
			segs.Add("account_id", account.Id.ToString());

			return await this.PutAsync<Account>("v1/accounts/{account_id}", account, segs);
		}
		/// <summary>
		/// The platform enum is sent through ToString, so its member name is sent rather than its
		/// number.
		/// </summary>
		public async Task RegisterDeviceAsync(long accountId, string deviceId, Api.Constants.DevicePlatforms os, string pushChannel)
		{
			await this.PostAsync("notifications/v3/device", new { deviceId, os = os.ToString(), accountId, pushChannel });
		}
		public async Task UnregisterDeviceAsync(string deviceId)
		{
			var segs = new Dictionary<string, string>() { { "device_id", deviceId } };
			await this.DeleteAsync("notifications/v3/device/{device_id}", segs);
		}
		/// <summary>
		/// Overload that sends the current and the new password in a ChangePassword body to the
		/// changepassword route.
		/// </summary>
		public async Task<bool> ChangePasswordAsync(long accountId, string currentPassword, string newPassword)
		{
			var segs = new Dictionary<string, string>();
			segs.Add("account_id", accountId.ToString());

			return await this.PutAsync<bool>("v1/accounts/{account_id}/changepassword", new ChangePassword()
			{
				CurrentPassword = currentPassword,
				NewPassword = newPassword
			}, segs);
		}
		/// <summary>
		/// Sets a password without the current one, on the setpassword route. The key account_Id
		/// matches the capitalised placeholder in this route, so both must change together.
		/// </summary>
		public async Task<bool> ChangePasswordAsync(long accountId, string newPassword)
		{
			var segs = new Dictionary<string, string>();
			segs.Add("account_Id", accountId.ToString());

			return await this.PutAsync<bool>("v1/accounts/{account_Id}/setpassword", new { newPassword }, segs);
		}
		public async Task<bool> SendNewPasswordAsync(string email)
		{
			return await this.PostAsync<bool>("v1/accounts/sendpassword", new { email });
		}
		/// <summary>
		/// ageInHours is widened to long? before AddOptional: 24 becomes 24L and null stays null.
		/// The body is null, so every value travels in the route or the query.
		/// </summary>
		public async Task<string> GenerateApiKeyAsync(long accountId, int? ageInHours = null)
		{
			var segs = new Dictionary<string, string>() { { "account_id", accountId.ToString() } };
			var p = new Dictionary<string, object>();
			AddOptional(p, "age_in_hours", ageInHours == null ? (long?)null : (long)ageInHours);
			return await this.PostAsync<string>("v1/accounts/{account_id}/apikey", null, segs, p);
		}

		/// <summary>
		/// The registration type is sent beside the email in an anonymous body.
		/// </summary>
		public async Task<bool> RequestPasswordResetAsync(string email, RegistrationTypes regType)
		{
			return await PutAsync<bool>("v2/accounts/resetpassword", new { email, regType });
		}
		/// <summary>
		/// Overload keyed by a token instead of an account id, sent with the new password to the
		/// setpassword route that has no account segment.
		/// </summary>
		public async Task<bool> ChangePasswordAsync(string newPassword, string token)
		{
			return await this.PutAsync<bool>("v1/accounts/setpassword", new
			{
				token,
				newPassword
			});
		}

	}
}
