/*
 * Shows one gym, chosen by a numeric id from the extras, with its contact details, logo and a
 * timetable for the coming days. LoadCompany runs on every resume. It awaits the company, its
 * sessions from today for TIMETABLE_DAYS, and the member's bookings over the same window, one
 * after another, then fills the views. The item-click handler is wired once in SetUI. It reads the
 * session from whatever TimetableAdapter the latest load installed and opens ClassDetailController
 * with its id. A failure in any of the three requests hides the spinner and goes to
 * HandleException, leaving the views as they were.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using DalraNix.Widgets;
using QuareDor.Controllers.Customer.Classes;
using QuareDor.Widget.Customer.Adapters;

namespace QuareDor.Controllers.Customer.Companies
{
    /// <summary>
    /// "About" a gym: its details and its timetable for the coming week; a class opens its details.
    /// </summary>
    [Activity(Label = "Gym", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CompanyController : _BaseCustomerController
    {
        public const string COMPANY_ID_KEY = "QuareDor.Controllers.Customer.Companies.CompanyController.CompanyId";
        /// <summary>
        /// Used as the day count for the session query and as the end of the bookings range, so
        /// both cover the same span; today to today plus 7.
        /// </summary>
        const int TIMETABLE_DAYS = 7;

        /// <summary>
        /// If the extras lack the key, GetLong yields 0 and that id is requested.
        /// </summary>
        long _companyId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.customer_company);
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);
            _companyId = extras.GetLong(COMPANY_ID_KEY);
        }

        protected override void SetUI()
        {
            base.SetUI();

            // The adapter is replaced on each load, so the cast here always reads the adapter
            // currently shown.
            FindListView(Resource.Id.company_timetable).ItemClick += (sender, e) =>
            {
                var session = ((TimetableAdapter)((ListView)sender).Adapter)[e.Position];
                // A position for which the adapter's indexer yields null opens nothing.
                if (session != null)
                {
                    var extras = new Bundle();
                    extras.PutString(ClassDetailController.SESSION_ID_KEY, session.Id);
                    LaunchActivity(typeof(ClassDetailController), extras);
                }
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Reloading on each resume refreshes the timetable and bookings when the member
            // returns from a class screen.
            LoadCompany();
        }

        async void LoadCompany()
        {
            ShowLoading();
            try
            {
                var customer = DortebexApp.Customer;
                var company = await customer.Companies.GetCompany(_companyId);
                var sessions = await customer.Classes.GetSessionsForCompany(_companyId, DateTime.Today, TIMETABLE_DAYS);
                // The bookings are passed with the sessions to TimetableAdapter, which pairs them
                // with the timetable rows.
                var bookings = await customer.Bookings.GetBookings(DateTime.Today, DateTime.Today.AddDays(TIMETABLE_DAYS));
                HideLoading();

                SetTitle(company.Name);
                FindTextView(Resource.Id.company_name).Text = company.Name;
                // The null-conditional leaves the address empty for a gym with no Location.
                FindTextView(Resource.Id.company_address).Text = company.Location?.Address;
                FindTextView(Resource.Id.company_telephone).Text = company.Telephone;
                FindTextView(Resource.Id.company_web).Text = company.Web;
                FindAsyncImageView(Resource.Id.company_logo).LoadImageFromURL(company.LogoUrl);

                var timetable = FindListView(Resource.Id.company_timetable);
                timetable.Adapter = new TimetableAdapter(this, sessions.Results, bookings);
                // The empty-state label shows only when no sessions came back; the list is still
                // assigned an empty adapter.
                FindTextView(Resource.Id.company_no_classes).Visibility = sessions.Results.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
            }
            catch (Exception ex)
            {
                HideLoading();
                HandleException(ex);
            }
        }
    }
}
