/*
 * Lists pending new-member requests and lets a manager approve or ignore each one. SetUI hides the
 * list and the empty panel and then starts LoadMemberRequests, which stores the results in
 * _requests. Populate then chooses between the filled list and the empty state. The adapter raises
 * approve and ignore events carrying a connection, and these go to AcceptNewMemberRequest or
 * DenyNewMemberRequest. An unexpected returned status shows an alert. NotificationLaunchController
 * declares no members of its own, and NoHistory keeps it out of the back stack.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MelveDor.Api;
using MelveDor.Client.v1.Model;
using QuareDor.Widget.Manager.Adapters;

namespace QuareDor.Controllers.Manager.Notifications
{
    [Activity(Label = "New people requests", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class NotificationsMembersController : _BaseManagerController
    {
        /// <summary>
        /// This is assigned only when the request load succeeds, and Populate reads it after that.
        /// </summary>
        private System.Collections.Generic.IList<Connection> _requests;

        // constructors

        public NotificationsMembersController()
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.CheckinLayout);
        }

        // protected methods

        protected override void SetUI()
        {
            base.SetUI();

            this.SetTitle("New people requests");

            ListView list = FindListView(Resource.Id.list);
            list.Visibility = ViewStates.Gone;

            LinearLayout noResult = FindLinearLayout(Resource.Id.lytNoRecords);
            noResult.Visibility = ViewStates.Gone;

            LoadMemberRequests();
        }

        void LoadMemberRequests()
        {
            ShowLoading(-1);

            this.DortebexApplication.Manager.Notifications
                .GetNewMemberRequests()
                .ContinueWith((requests) =>
                {
                    HideLoading();

                    if (requests.Exception == null)
                    {
                        // Only the Results collection of the response is kept.
                        _requests = requests.Result.Results;

                        Populate();
                    }
                    else
                    {
                        HandleException(requests.Exception, true);
                    }

                }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        void Populate()
        {
            // A request count above zero shows the list, and zero shows the empty panel.
            if (_requests.Count > 0)
            {
                SetMemberRequests();
            }
            else
            {
                SetNoMemberRequests();
            }
        }

        void SetMemberRequests()
        {
            // Each populate builds a new adapter and attaches the approve and ignore handlers to
            // that adapter.
            var adapter = new MemberRequestsAdapter(this, _requests.ToArray());

            adapter.OnApproved += this.MemberRequest_Approve;
            adapter.OnIgnored += this.MemberRequest_Deny;

            ListView list = FindListView(Resource.Id.list);
            list.Adapter = adapter;
            list.Visibility = ViewStates.Visible;

            LinearLayout noResult = FindLinearLayout(Resource.Id.lytNoRecords);
            noResult.Visibility = ViewStates.Gone;
        }

        void SetNoMemberRequests()
        {
            ListView list = FindListView(Resource.Id.list);
            list.Visibility = ViewStates.Gone;

            LinearLayout noResult = FindLinearLayout(Resource.Id.lytNoRecords);
            noResult.Visibility = ViewStates.Visible;
        }

        void HandleError(string message)
        {
            ShowAlert("Error", message, null);
        }

        /// <summary>
        /// No loading indicator is shown here, and the user gets feedback only when the call fails
        /// or returns an unexpected status.
        /// </summary>
        void MemberRequest_Approve(object sender, MemberRequestEventArgs e)
        {
            this.DortebexApplication.Manager.Accounts
                .AcceptNewMemberRequest(e.Connection)
                .ContinueWith((accept) =>
                {

                    if (accept.Exception == null)
                    {
                        // Any status other than Accepted is treated as a failed approval.
                        if (accept.Result.Status != MelveDor.Api.Constants.ConnectionStatuses.Accepted)
                        {
                            HandleError("We cannot approve the member request at this moment in time, please try again later.");
                        }
                    }
                    else
                    {
                        HandleException(accept.Exception, true);
                    }

                }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        void MemberRequest_Deny(object sender, MemberRequestEventArgs e)
        {
            this.DortebexApplication.Manager.Accounts
                .DenyNewMemberRequest(e.Connection)
                .ContinueWith((ignore) =>
                {

                    if (ignore.Exception == null)
                    {
                        // Any status other than Ignored is treated as a failed denial.
                        if (ignore.Result.Status != MelveDor.Api.Constants.ConnectionStatuses.Ignored)
                        {
                            HandleError("We cannot ignore the member request at this moment in time, please try again later.");
                        }
                    }
                    else
                    {
                        HandleException(ignore.Exception, true);
                    }

                }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }
    }

    /// <summary>
    /// NoHistory keeps this activity off the back stack once the user leaves it.
    /// </summary>
    [Activity(Label = "ManagerNotificationLaunchController", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, NoHistory = true)]
    public class NotificationLaunchController : _BaseManagerController
    {
        public NotificationLaunchController()
        {
        }
    }
}
