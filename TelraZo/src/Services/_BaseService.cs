/*
 * Base for the platform services: keeps session values in an injected storage service and hands
 * out lazily built API clients. Account id, company id, API token, feature flags, payment token
 * and customer id are not cached in fields. Each read and write goes to storage under a fixed key,
 * so services sharing one storage see each other's changes at once. Each client is built on first
 * use from the settings' API URL and partner key, and most re-apply the stored token on every
 * access.
 */
using MelveDor.Client.v1;
using MelveDor.Client.Files;
using MelveDor.Client.Payments;
using MelveDor.Client.v1.Model;
using MelveDor.Client.v1.Model.Payments;
using TelraZo.Utils;
using MelveDor.Api.Constants;

namespace TelraZo.Services
{
    public abstract class _BaseService
    {
        /// <summary>
        /// Holds all session state; the class itself keeps only this store and the cached clients.
        /// </summary>
        private IStorageService _storage;

        /// <summary>
        /// Storage keys used by the properties and the client getters; renaming one makes earlier
        /// saved values unreachable.
        /// </summary>
        private static readonly string KEY_API_TOKEN = "ApiToken";
        private static readonly string KEY_ACCOUNT_ID = "AccountID";
        private static readonly string KEY_COMPANY_ID = "CompanyID";
        private static readonly string KEY_LOGIN_EMAIL = "LoginEmail";

        /// <summary>
        /// Read from storage on every access and logged each time. Customer calls such as
        /// GetPayments and BookSession pass it to the API, so it must be saved before they run.
        /// </summary>
        protected long AccountID
        {
            get
            {
                long value = _storage.Get<long>(KEY_ACCOUNT_ID);
                LoggingUtils.LogInfo($"Getting AccountID of '{value}'");
                return value;
            }
            set
            {
                LoggingUtils.LogInfo($"Setting AccountID to '{value}'");
                _storage.Save<long>(value, KEY_ACCOUNT_ID);
            }
        }
        /// <summary>
        /// Returns an empty array instead of null when nothing is stored, so callers can enumerate
        /// it without a null check.
        /// </summary>
        protected string[] FeatureFlags {
            get
            {
                var value = _storage.Get<string[]>("FeatureFlags");
                if (value == null) value = new string[] {};
                return value;
            }
            set => _storage.Save<string[]>(value, "FeatureFlags");
        }
        /// <summary>
        /// A null, empty or whitespace value deletes the key instead of saving it, which is how
        /// ClearCredentials drops the token. The token itself is not written to the log.
        /// </summary>
        protected string ApiToken {
            get
            {
                string value = _storage.Get<string>(KEY_API_TOKEN);
                LoggingUtils.LogInfo("Getting ApiToken");
                return value;
            }
            set
            {
                LoggingUtils.LogInfo("Setting ApiToken");
				if (string.IsNullOrWhiteSpace(value))
				{
					_storage.Remove(KEY_API_TOKEN);
				}
				else
				{
					_storage.Save<string>(value, KEY_API_TOKEN);
				}
            }
        }
        /// <summary>
        /// Public read, protected write. Zero means no company and removes the key; the manager
        /// services pass this id as the company scope on their API calls.
        /// </summary>
        public long CompanyID
        {
            get
            {
                long value = _storage.Get<long>(KEY_COMPANY_ID);
                LoggingUtils.LogInfo($"Getting CompanyID of '{value}'");
                return value;
            }
            protected set
            {
                if (0 == value)
                {
                    LoggingUtils.LogInfo($"Removing CompanyID");
                    _storage.Remove(KEY_COMPANY_ID);
                }
                else
                {
                    LoggingUtils.LogInfo($"Setting CompanyID to '{value}'");
                    _storage.Save<long>(value, KEY_COMPANY_ID);
                    
                }
            }
        }

        /// <summary>
        /// Saved by StartPaymentAsync and passed explicitly to PaymentMethods.ListAsync, so
        /// GetPaymentMethodsAsync depends on a payment having been started first.
        /// </summary>
        protected string CurrentPaymentToken
        {
            get => _storage.Get<string>("CURRENT_PAYMENT_TOKEN");
            set => _storage.Save<string>(value, "CURRENT_PAYMENT_TOKEN");
        }

        /// <summary>
        /// Taken from the payment created in StartPaymentAsync and paired with CurrentPaymentToken
        /// when listing payment methods.
        /// </summary>
        protected System.Guid CustomerId {
            get => _storage.Get<System.Guid>("CURRENT_CUSTOMER_ID");
            set => _storage.Save<System.Guid>(value, "CURRENT_CUSTOMER_ID");
        }

        /// <summary>
        /// AccountID is saved as 0, ApiToken and CompanyID are removed through their setters' blank
        /// and zero rules, and feature flags are saved as an empty array.
        /// </summary>
        protected void ClearCredentials()
        {
            AccountID = 0;
            ApiToken = null;
            CompanyID = 0;
            FeatureFlags = new string[] { };
        }

        /// <summary>
        /// The constructor is internal, so only types in this assembly can derive from this base.
        /// </summary>
        internal _BaseService(IStorageService storage) => _storage = storage;

        /// <summary>
        /// Lets derived classes keep their own keys in the same store.
        /// </summary>
        protected IStorageService Storage => _storage;

        private Companies _cmp;
        /// <summary>
        /// The client is created once per service instance. The stored token is re-applied on every
        /// access, so a sign-in after creation is picked up, and after sign-out the client is
        /// anonymous again.
        /// </summary>
        protected Companies Companies
        {
            get
            {
                // Built once with the settings current at that moment; later changes to
                // SharedAppSettings.Current do not rebuild an existing client.
                if (_cmp == null)
                    _cmp = new Companies(SharedAppSettings.Current.PLATFORM_APIURL, SharedAppSettings.Current.PLATFORM_PARTNERKEY);
                _cmp.SetAccount(_storage.Get<string>(KEY_API_TOKEN));
                return _cmp;
            }
        }

        /// <summary>
        /// Same pattern as Companies: constructed once, with the stored token re-applied on each
        /// get.
        /// </summary>
        private Sessions _sesApi;
        protected Sessions Sessions
        {
            get
            {
                if (_sesApi == null)
                    _sesApi = new Sessions(SharedAppSettings.Current.PLATFORM_APIURL, SharedAppSettings.Current.PLATFORM_PARTNERKEY);
                _sesApi.SetAccount(_storage.Get<string>(KEY_API_TOKEN));
                return _sesApi;
            }
        }
        private Bookings _bknApi;
        protected Bookings Bookings
        {
            get
            {
                if (_bknApi == null)
                    _bknApi = new Bookings(SharedAppSettings.Current.PLATFORM_APIURL, SharedAppSettings.Current.PLATFORM_PARTNERKEY);
                _bknApi.SetAccount(_storage.Get<string>(KEY_API_TOKEN));
                return _bknApi;
            }
        }
        private Messages _msgApi;
        protected Messages Messages
        {
            get
            {
                if (_msgApi == null)
                    _msgApi = new Messages(SharedAppSettings.Current.PLATFORM_APIURL, SharedAppSettings.Current.PLATFORM_PARTNERKEY);
                _msgApi.SetAccount(_storage.Get<string>(KEY_API_TOKEN));
                return _msgApi;
            }
        }
        private Accounts _accApi;
        protected Accounts Accounts
        {
            get
            {
                if (_accApi == null)
                    _accApi = new Accounts(SharedAppSettings.Current.PLATFORM_APIURL, SharedAppSettings.Current.PLATFORM_PARTNERKEY);
                _accApi.SetAccount(_storage.Get<string>(KEY_API_TOKEN));
                return _accApi;
            }
        }
        /// <summary>
        /// Exposed as Documents; DocumentService_Mngr uses it to create file records and upload
        /// their contents.
        /// </summary>
        private Files _filesApi;
        protected Files Documents
        {
            get
            {
                if (_filesApi == null)
                    _filesApi = new Files(SharedAppSettings.Current.PLATFORM_APIURL, SharedAppSettings.Current.PLATFORM_PARTNERKEY);
                _filesApi.SetAccount(_storage.Get<string>(KEY_API_TOKEN));
                return _filesApi;
            }
        }
        /// <summary>
        /// Used both to list charges, by account or by company, and to create booking payments.
        /// </summary>
        private Payments _pytApi;
        protected Payments Payments
        {
            get
            {
                if (_pytApi == null)
                    _pytApi = new Payments(SharedAppSettings.Current.PLATFORM_APIURL, SharedAppSettings.Current.PLATFORM_PARTNERKEY);
                _pytApi.SetAccount(_storage.Get<string>(KEY_API_TOKEN));
                return _pytApi;
            }
        }
        /// <summary>
        /// Unlike the other clients, this one reads the token through ApiToken, which logs, and
        /// calls SetAccount only when the token is not blank.
        /// </summary>
        private Tokens _tokensApi;
        protected Tokens Tokens
        {
            get
            {
                if (_tokensApi == null)
                    _tokensApi = new Tokens(SharedAppSettings.Current.PLATFORM_APIURL, SharedAppSettings.Current.PLATFORM_PARTNERKEY);
                var tok = this.ApiToken;
                if(!string.IsNullOrWhiteSpace(tok)){
                    _tokensApi.SetAccount(tok);
                }
                return _tokensApi;
            }
        }
        /// <summary>
        /// Never given the account token; GetPaymentMethodsAsync passes the customer id and payment
        /// token on each call instead.
        /// </summary>
        private PaymentMethods _pytMthdApi;
        protected PaymentMethods PaymentMethods
        {
            get
            {
                if (_pytMthdApi == null)
                    _pytMthdApi = new PaymentMethods(SharedAppSettings.Current.PLATFORM_APIURL, SharedAppSettings.Current.PLATFORM_PARTNERKEY);

                return _pytMthdApi;
            }
        }
        private Currencies _curApi;
        protected Currencies Currencies
        {
            get
            {
                if(_curApi==null)
                    _curApi = new Currencies(SharedAppSettings.Current.PLATFORM_APIURL, SharedAppSettings.Current.PLATFORM_PARTNERKEY);
                _curApi.SetAccount(_storage.Get<string>(KEY_API_TOKEN));
                return _curApi;
            }
        }
        private Countries _cntApi;
        protected Countries Countries
        {
            get
            {
                if(_cntApi==null)
                    _cntApi = new Countries(SharedAppSettings.Current.PLATFORM_APIURL, SharedAppSettings.Current.PLATFORM_PARTNERKEY);
                _cntApi.SetAccount(_storage.Get<string>(KEY_API_TOKEN));
                return _cntApi;
            }
        }

        private Payouts _payoutsApi;
        protected Payouts Payouts
        {
            get
            {
                if(_payoutsApi==null)
                    _payoutsApi = new Payouts(SharedAppSettings.Current.PLATFORM_APIURL, SharedAppSettings.Current.PLATFORM_PARTNERKEY);
                _payoutsApi.SetAccount(_storage.Get<string>(KEY_API_TOKEN));
                return _payoutsApi;
            }
        }

        private Connections _connectionsApi;
        protected Connections Connections
        {
            get
            {
                if(_connectionsApi==null)
                    _connectionsApi = new Connections(SharedAppSettings.Current.PLATFORM_APIURL, SharedAppSettings.Current.PLATFORM_PARTNERKEY);
                _connectionsApi.SetAccount(_storage.Get<string>(KEY_API_TOKEN));
                return _connectionsApi;
            }
        }

        private Subscriptions _cntSub;
        protected Subscriptions Subscriptions
        {
            get
            {
                if(_cntSub==null)
                    _cntSub = new Subscriptions(SharedAppSettings.Current.PLATFORM_APIURL, SharedAppSettings.Current.PLATFORM_PARTNERKEY);
                _cntSub.SetAccount(_storage.Get<string>(KEY_API_TOKEN));
                return _cntSub;
            }
        }

        private AttendanceRules _attendanceRulesApi;
        protected AttendanceRules AttendanceRules
        {
            get
            {
                if(_attendanceRulesApi==null)
                    _attendanceRulesApi = new AttendanceRules(SharedAppSettings.Current.PLATFORM_APIURL, SharedAppSettings.Current.PLATFORM_PARTNERKEY);
                _attendanceRulesApi.SetAccount(_storage.Get<string>(KEY_API_TOKEN));
                return _attendanceRulesApi;
            }
        }
    }
}
