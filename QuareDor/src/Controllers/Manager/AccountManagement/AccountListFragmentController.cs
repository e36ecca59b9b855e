/*
 * Shows the manager's member connections in a list sorted by last name, with an empty-state panel
 * when there are none. SetUI hides both the list and the panel, and OnResume reloads the data
 * every time the fragment comes back to the foreground. The load runs asynchronously and its
 * continuation decides which of the two views to show. Tapping a row passes that row's connection
 * in a bundle to ViewConnectionController.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using DalraNix.Extensions;
using QuareDor.Widget.Manager.Adapters;

namespace QuareDor.Controllers.Manager.AccountManagement
{
    public class AccountListFragmentController : _BaseManagerFragment
    {
        public AccountListFragmentController()
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment's container attaches the returned view
            // itself.
            return inflater.Inflate(Resource.Layout.AccountListFragment, container, false);
        }

        protected override void SetUI()
        {
            base.SetUI();

            SetTitle("People");

            ListView list = FindListView(Resource.Id.list);
            // Both views start hidden, so neither the list nor the empty panel shows until the
            // load has finished.
            list.Visibility = ViewStates.Gone;

            LinearLayout noResults = FindLinearLayout(Resource.Id.lytNoRecords);
            noResults.Visibility = ViewStates.Gone;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Reloading here rather than once at creation refreshes the list whenever the user
            // returns to this fragment.
            LoadConnections();
        }

        void LoadConnections()
        {
            ShowLoading("Loading...");

            // The continuation is scheduled on the caller's synchronization context, the UI
            // thread, so it may touch views directly.
            this.DortebexApplication.Manager.Accounts.GetMembersAsync().ContinueWith((result) =>
            {
                HideLoading();

                // Exception is checked first because reading Result on a faulted task would
                // rethrow.
                if (result.Exception == null)
                {
                    ListView list = FindListView(Resource.Id.list);
                    LinearLayout noResults = FindLinearLayout(Resource.Id.lytNoRecords);

                    // A null result and an empty result both fall through to the empty-state
                    // branch.
                    if (result.Result != null && result.Result.Any())
                    {
                        var resultsToBeDisplayed = result.Result;
                        // OrderBy is a stable sort, so last names "Smith", "Adams", "Smith" come
                        // out as "Adams", "Smith", "Smith", and the two Smiths keep their server
                        // order.
                        resultsToBeDisplayed = resultsToBeDisplayed.OrderBy(x => x.Account.LastName).ToList();

                        list.Adapter = new ConnectionsAdapter(Activity, resultsToBeDisplayed.ToArray());
                        // LoadConnections runs on every resume, so removing the handler before
                        // adding it keeps one subscription; removing a handler that was never
                        // attached does nothing.
                        list.ItemClick -= this.ListView_ItemClicked;
                        list.ItemClick += this.ListView_ItemClicked;

                        list.Visibility = ViewStates.Visible;
                        noResults.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        list.Visibility = ViewStates.Gone;
                        noResults.Visibility = ViewStates.Visible;
                    }

                }
                else
                {
                    this.HandleException(result.Exception);
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        void ListView_ItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            var list = (ListView)sender;
            var adapter = (ConnectionsAdapter)list.Adapter;
            // The clicked position is resolved through the adapter's row item, and RowData is the
            // connection handed to the next screen.
            var connection = adapter.GetRowItemAtPosition(e.Position).RowData;

            var args = new Bundle();
            args.PutDataObject(MemberManagement.ViewConnectionController.KEY_ACCOUNT, connection);

            this.LaunchActivity(typeof(MemberManagement.ViewConnectionController), args);
        }
    }
}
