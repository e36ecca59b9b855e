using System;
using System.Linq;
using System.Net;
using Android.Content;
using Android.OS;
using MelveDor.Client;
using TelraZo.Services.Exceptions;
using DalraNix.Controllers;

namespace QuareDor.Controllers.Shared
{
    /// <summary>
    /// Base of every app screen: reaches the application's services, shows errors, and signs out
    /// when the platform no longer accepts the stored sign-in.
    /// </summary>
    public abstract class _SharedBaseController : _CoreBaseController
    {
        public DortebexApplication DortebexApp
        {
            get { return (DortebexApplication)Application; }
        }

        public DortebexApplication DortebexApplication
        {
            get { return DortebexApp; }
        }

        /// <summary>
        /// Async failures arrive wrapped, so the innermost exception decides what is shown.
        /// </summary>
        public override void HandleException(Exception ex, bool logoutIfUnauthorised = true)
        {
            var origin = GetOriginException(ex);
            var apiException = origin as ApiException;

            if (apiException != null && apiException.Error != null && apiException.Error.HttpStatus == HttpStatusCode.Unauthorized && logoutIfUnauthorised)
            {
                SignOutUnauthorised();
                return;
            }

            if (apiException != null)
            {
                HandleApiException(apiException);
                return;
            }

            var message = origin is ServiceException ? ((ServiceException)origin).StatusMessage : origin.Message;
            ShowAlert(Resources.GetString(DalraNix.Resource.String.core_alert_title_error), message);
        }

        /// <summary>
        /// Shows the platform's message followed by each field error, each text once.
        /// </summary>
        public void HandleApiException(ApiException ex)
        {
            var error = ex.Error;
            var message = error == null ? ex.Message : error.Message;
            if (error != null && error.Errors != null)
                message = string.Join("\n", error.Errors.Select(e => e.Message).Prepend(message).Distinct());

            ShowAlert(Resources.GetString(DalraNix.Resource.String.core_alert_title_error), message);
        }

        public void SetTitle(string title)
        {
            Title = title;
        }

        /// <summary>
        /// The stored sign-in is dropped and the app starts again from its launcher.
        /// </summary>
        void SignOutUnauthorised()
        {
            DortebexApp.Customer.Accounts.Logout().ContinueWith(r =>
            {
                LaunchActivity(typeof(SyncController), ActivityFlags.ClearTask | ActivityFlags.NewTask);
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }
    }

    /// <summary>
    /// Base of every app fragment: the application's services, errors through the host screen, and
    /// the title.
    /// </summary>
    public abstract class _SharedFragmentController : _CoreBaseFragment
    {
        public DortebexApplication DortebexApplication
        {
            get { return (DortebexApplication)Activity.Application; }
        }

        public void HandleException(Exception ex, bool logoutIfUnauthorised = true)
        {
            (BaseActivity as _SharedBaseController)?.HandleException(ex, logoutIfUnauthorised);
        }

        protected virtual void SetTitle(string title)
        {
            Activity.Title = title;
        }
    }
}
