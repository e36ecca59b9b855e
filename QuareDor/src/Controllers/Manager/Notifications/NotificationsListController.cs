/*
 * Shows the manager's notifications screen. Its one entry, member requests, carries a badge with
 * the number of new requests. SetUI makes the entry open NotificationsMembersController and clears
 * the badge. Every OnResume fetches the new member requests again, so the count also refreshes
 * when the user comes back from the members screen. The fetch continuation runs on the UI
 * synchronization context. It hides the loading indicator, then either sets the badge count or
 * passes the error to HandleException.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using DalraNix.Controllers;
using DalraNix.Extensions;
using DalraNix.Widgets;
using MelveDor.Client.v1.Model;

namespace QuareDor.Controllers.Manager.Notifications
{
    [Activity(Label = "Notifications", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class NotificationsListController : _BaseManagerController
    {
        /// <summary>
        /// Assigned in SetUI and updated by each LoadMemberRequests, so SetUI has to have run
        /// before the first load.
        /// </summary>
        private BadgeView _badge;

        public NotificationsListController() : base() { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ManagerNotifications);
        }

        protected override void SetUI()
        {
            base.SetUI();

            var btnMemberRequests = FindRelativeLayout(Resource.Id.managerNotifications_memberRequests);
            btnMemberRequests.Click += (sender, e) => {
                LaunchActivity(typeof(NotificationsMembersController));
            };

            var imgMemberRequests = FindImageView(Resource.Id.manager_notifications_memberRequests_image);
            imgMemberRequests.SetImageResource(Resource.Drawable.ic_account);
            imgMemberRequests.SetColorFilter(Resources.GetColor(Resource.Color.gray));

            _badge = FindViewById<BadgeView>(Resource.Id.managerNotifications_memberRequests_badge);
            // Clears the count until the first fetch finishes.
            _badge.SetCount(null);
        }

        protected override void OnResume()
        {
            base.OnResume();
            LoadMemberRequests();
        }

        private void LoadMemberRequests()
        {
            this.ShowLoading();
            DortebexApplication.Manager.Notifications.GetNewMemberRequests().ContinueWith((a) =>
            {
                this.HideLoading();
                if (a.Exception == null)
                {
                    _badge.SetCount(a.Result.TotalResults);
                    // A total of 0 hides the badge entirely; for example, 3 shows the badge with
                    // 3.
                    _badge.Visibility = (a.Result.TotalResults == 0) ? ViewStates.Gone : ViewStates.Visible;
                }
                else
                {
                    this.HandleException(a.Exception);
                }
            }
            , TaskScheduler.FromCurrentSynchronizationContext());

        }
    }
}
