/*
 * Lets a member pick a gym from one of three lists: the gyms they are connected to, gyms whose
 * name matches the search text, or gyms near the device. Each list goes through ShowCompanies,
 * which takes a heading and a loader delegate returning companies. It shows a spinner while
 * awaiting the loader, then swaps the results adapter and toggles the no-results label. Resume
 * always loads the connected gyms, replacing any earlier search result. Picking a row opens
 * CompanyController with that company's id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using DalraNix.Widgets;
using QuareDor.Controllers.Customer.Companies;
using QuareDor.Customer.Widget.Adapters;

namespace QuareDor.Controllers.Customer.FindClass
{
    /// <summary>
    /// "Find a class": the member's own gyms, then gyms found by name or near the phone; a gym opens
    /// its page and timetable.
    /// </summary>
    public class FindClassConnectionsFragment : _BaseCustomerFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_customer_find_class, container, false);
        }

        protected override void SetUI()
        {
            base.SetUI();
            SetTitle("Find a Class");

            var searchText = View.FindViewById<EditTextWithIcon>(Resource.Id.find_search_text);
            searchText.Hint = "Gym name";
            searchText.SetImage(Resource.Drawable.icon_bar_search);

            View.FindViewById<Button>(Resource.Id.find_search_button).Click += async (sender, e) =>
            {
                // Blank or whitespace-only text does nothing; otherwise the trimmed text is sent.
                // ContinueWith unwraps the paged response to its Results list. If the request
                // faults, reading t.Result throws an AggregateException that the await in
                // ShowCompanies catches and passes to HandleException.
                if (!string.IsNullOrWhiteSpace(searchText.Text))
                    await ShowCompanies("Found", () => DortebexApplication.Customer.Classes.GetCompaniesByName(searchText.Text.Trim()).ContinueWith(t => t.Result.Results));
            };

            View.FindViewById<Button>(Resource.Id.find_near_me).Click += (sender, e) => FindNearMe();

            FindListView(Resource.Id.find_results).ItemClick += (sender, e) =>
            {
                // The row's company comes from the adapter ShowCompanies last installed, whichever
                // of the three lists that was.
                var company = ((CompanyAdapter)((ListView)sender).Adapter)[e.Position];
                var extras = new Bundle();
                extras.PutLong(CompanyController.COMPANY_ID_KEY, company.Id);
                LaunchActivity(typeof(CompanyController), extras);
            };
        }

        public override async void OnResume()
        {
            base.OnResume();
            // Each connection is mapped to its Company so this list has the same shape as the
            // search results.
            await ShowCompanies("My gyms", async () => (await DortebexApplication.Customer.Companies.GetConnectedCompanies()).Select(c => c.Company).ToList());
        }

        void FindNearMe()
        {
            var locationService = DortebexApplication.CurrentLocationServiceShared;
            // When location can't be used, the member gets an alert and no request is made.
            if (!locationService.CanUseLocation())
            {
                ShowAlert("Location", "Your location is not available.");
                return;
            }

            // Both callbacks switch to the UI thread before touching views. Activity?. drops them
            // if the fragment has been detached by the time the location arrives.
            locationService.GetCurrentLocation(
                found => Activity?.RunOnUiThread(async () => await ShowCompanies("Near me", () => DortebexApplication.Customer.Classes.GetCompaniesByLocation(found.Latitude, found.Longitude).ContinueWith(t => t.Result.Results))),
                error => Activity?.RunOnUiThread(() => HandleException(error)));
        }

        /// <summary>
        /// Every caller goes through here, so spinner handling and the empty-state toggle stay in
        /// one place. Any exception from the loader, including an unwrapped faulted request, ends
        /// in the catch.
        /// </summary>
        async Task ShowCompanies(string title, Func<Task<IList<Company>>> load)
        {
            ShowLoading();
            try
            {
                var companies = await load();
                HideLoading();

                FindTextView(Resource.Id.find_results_title).Text = title;
                FindListView(Resource.Id.find_results).Adapter = new CompanyAdapter(Activity, companies);
                // An empty list still replaces the adapter, so earlier results are cleared and
                // only the label shows.
                FindTextView(Resource.Id.find_no_results).Visibility = companies.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
            }
            catch (Exception ex)
            {
                HideLoading();
                HandleException(ex);
            }
        }
    }
}
