/*
 * Lets a manager pick an existing member and book them onto a session that arrives in the intent
 * extras. SetUI hides the list and the "no results" text and then starts LoadMembers, which fills
 * the list sorted by last name. Tapping an account row calls BookSession with the staff
 * registration type. A Confirmed or Pending booking goes back to the calling activity under
 * RESULT_BOOKING with Result.Ok, and any other status shows an alert and keeps the screen open.
 * _session is set only by PopulateFromExtras, and the click handler reads its Id, so the extras
 * must have been applied before a row is tapped.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using TelraZo.Services;
using DalraNix.Extensions;
using QuareDor.Widget.Manager.Adapters;
using MelveDor.Client.v1.Model;
using MelveDor.Api;

namespace QuareDor.Controllers.Manager.AccountManagement
{
    [Activity(Label = "Choose a member", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ChooseAccountAndBookController : _BaseManagerController
    {
        // constants

        public const string KEY_SESSION = "QuareDor.Controllers.Customer.AccountManagement.ChooseAccountAndBookController.KeySession";
        /// <summary>
        /// The calling activity reads the returned booking from the result intent under this key.
        /// </summary>
        public const string RESULT_BOOKING = "QuareDor.Controllers.Manager.AccountManagement.ChooseAccountAndBookController.Booking";

        // private properties

        Session _session;

        // protected methods

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SetContentView(Resource.Layout.CheckinLayout);
        }

        protected override void SetUI()
        {
            base.SetUI();

            ListView list = FindViewById<ListView>(Resource.Id.list);
            list.Visibility = ViewStates.Gone;

            TextView noResults = FindViewById<TextView>(Resource.Id.noResults);
            noResults.Visibility = ViewStates.Gone;

            // Members are fetched from SetUI, after both views have been hidden, so the finished
            // load decides which view appears.
            LoadMembers();
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            _session = extras.GetDataObject<Session>(ChooseAccountAndBookController.KEY_SESSION);
        }

        // private methods

        void LoadMembers()
        {
            ShowLoading(-1);

            this.DortebexApplication.Manager.Accounts.GetMembersAsync().ContinueWith((r) =>
            {

                HideLoading();

                if (r.Exception == null)
                {
                    var resultsToBeDisplayed = r.Result;
                    // The stable sort orders rows by last name, and people who share a last name
                    // keep the order the server sent.
                    resultsToBeDisplayed = resultsToBeDisplayed.OrderBy(x => x.Account.LastName).ToList();

                    ListView list = FindListView(Resource.Id.list);
                    list.Adapter = new MembersAdapter(this, resultsToBeDisplayed.ToArray());
                    // The count comes from the unsorted source, which holds the same number of
                    // items as the sorted array, so exactly one of the two views ends up visible.
                    list.Visibility = r.Result.Count() > 0 ? ViewStates.Visible : ViewStates.Gone;

                    TextView noResults = this.FindViewById<TextView>(Resource.Id.noResults);
                    noResults.Visibility = r.Result.Count() == 0 ? ViewStates.Visible : ViewStates.Gone;

                    list.ItemClick += this.ListView_ItemClicked;
                }
                else
                {
                    HandleException(r.Exception, true);
                }

            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        void ListView_ItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            ListView list = sender as ListView;
            MembersAdapter adapter = list.Adapter as MembersAdapter;

            var item = adapter.GetRowItemAtPosition(e.Position);

            // A position with no row item is ignored.
            if (item == null)
            {
                return;
            }

            // Only rows of the Account type start a booking, and taps on rows of any other type do
            // nothing.
            if (item.Type == DalraNix.Widgets.ListRows.ListRowType.Account)
            {
                ShowLoading("Booking class...");

                this.DortebexApplication.Customer.Bookings
                    .BookSession(_session.Id, item.RowData.Account.Id, MelveDor.Api.Constants.RegistrationTypes.Staff)
                    .ContinueWith((r) =>
                    {

                        this.HideLoading();

                        if (r.Exception == null)
                        {
                            // Confirmed and Pending both count as success, and any other status
                            // falls to the alert.
                            if (r.Result.Status == MelveDor.Api.Constants.BookingTypes.Confirmed || r.Result.Status == MelveDor.Api.Constants.BookingTypes.Pending)
                            {
                                // This intent only carries data back: SetResult attaches it to the
                                // result, and Finish returns it to the activity that started this
                                // one.
                                var intent = new Intent(this, typeof(ClassManagement.AddAttendeeController));
                                intent.PutObjectExtra(Controllers.Manager.AccountManagement.ChooseAccountAndBookController.RESULT_BOOKING, r.Result);

                                SetResult(Result.Ok, intent);
                                Finish();
                            }
                            else
                            {
                                ShowAlert("Error", "Sorry, it was not possible to add this person.");
                            }
                        }
                        else
                        {
                            // A failed booking call goes to the shared exception handler, and the
                            // screen stays open.
                            HandleException(r.Exception, true);
                        }

                    }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
            }
        }
    }
}
