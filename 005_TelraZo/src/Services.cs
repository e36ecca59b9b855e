using System;
using TelraZo;
using TelraZo.Services;
using TelraZo.Services.Customer;

namespace TelraZo
{
    ///-------------------------------------------------------
    /// Singleton that serves up all registered services
    ///-------------------------------------------------------
    public class Services
    {
        /// <summary>
        /// Set only by Initialise; Default throws until then, so Initialise must run before any
        /// service is requested.
        /// </summary>
        static Services _instance = null;

        Services(IStorageService strSrv, IPushNotificationService pushSrv)
        {
            Customer = new CustomerServices(strSrv, pushSrv);
        }

        public static void Initialise(IStorageService strSrv, IPushNotificationService pushSrv)
        {
            // Calling Initialise again replaces the instance and every service built under it,
            // with nothing to guard against repeat calls.
            _instance = new Services(strSrv, pushSrv);
        }

        public static Services Default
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

        public CustomerServices Customer { get; private set; }

        #region Inline Classes 
        public class CustomerServices
        {
            public CustomerServices(IStorageService strSrv, IPushNotificationService pushSrv)
            {
                // The user service is only ever handed to the account service and is not exposed
                // as a property.
                var userSrv = new UserService_Ctmr(strSrv);
                Company = new CompanyService_Ctmr(strSrv);
                Account = new AccountService_Ctmr(userSrv, strSrv, pushSrv);
            }

            public ICompanyService_Ctmr Company { get; private set; }

            public IAccountService_Ctmr Account { get; private set; }
        }
        #endregion
    }
}
