/*
 * Gives the app one static access point to its customer-side services. Initialise builds a
 * Default, which creates a CustomerServices. That object builds the company and account services
 * from the given storage and push notification services, and the static Customer property returns
 * it. Reading Customer before Initialise throws, because the private Instance getter rejects a
 * null instance.
 */
using System;
using TelraZo;
using TelraZo.Services;
using TelraZo.Services.Customer;

namespace TelraZo.Services
{
    ///-------------------------------------------------------
    /// Singleton that serves up all registered services
    ///-------------------------------------------------------
    public class Default
    {
        /// <summary>
        /// Set only by Initialise; Customer throws until then, so Initialise must run before any
        /// service is requested.
        /// </summary>
        static Default _instance = null;

        Default(IStorageService storageSrv, IPushNotificationService pushSrv)
        {
            _customer = new CustomerServices(storageSrv, pushSrv);
        }

        public static void Initialise(IStorageService storageSrv, IPushNotificationService pushSrv)
        {
            // Calling this again replaces the instance. Later reads of Customer return newly built
            // services, while earlier references keep the old ones.
            _instance = new Default(storageSrv, pushSrv);
        }

        static Default Instance
        {
            get
            {
                if (_instance == null)
                {
                    throw new NullReferenceException("App instance has not been initialised");
                }

                return _instance;
            }
        }

        CustomerServices _customer;

        public static CustomerServices Customer => Instance._customer;

        #region Inline Classes 
        public class CustomerServices
        {
            public CustomerServices(IStorageService storageSrv, IPushNotificationService pushSrv)
            {
                // The user service is only an input to the account service and is not exposed as a
                // property.
                var userSrv = new UserService_Ctmr(storageSrv);
                Company = new CompanyService_Ctmr(storageSrv);
                Account = new AccountService_Ctmr(userSrv, storageSrv, pushSrv);
            }

            public ICompanyService_Ctmr Company { get; private set; }

            public IAccountService_Ctmr Account { get; private set; }
        }
        #endregion
    }
}
