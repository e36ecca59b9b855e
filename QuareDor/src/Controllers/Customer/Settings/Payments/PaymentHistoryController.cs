/*
 * Shows the customer's payment history as a list that loads ten payments per page. The first page
 * loads on creation, and the next one loads whenever the list is scrolled to the bottom. The Id of
 * the last payment loaded serves as the cursor for the next request, and a flag stops further
 * requests once a page comes back short.
 */
using Android.App;
using Android.Content.PM;
using Android.Widget;
using Android.OS;
using Android.Views;
using MelveDor.Client.Payments;
using DalraNix.Widgets;
using QuareDor.Widget.Customer.Adapters;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace QuareDor.Controllers.Customer.Settings.Payments
{
    [Activity(Label = "Payment History", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PaymentHistoryController : _BaseCustomerController
    {
        AdvancedListView _list;
        PaymentsAdapter _listAdapter;
        View _noPayments;

        /// <summary>
        /// Cursor passed to GetPayments: null asks for the first page, and after that it holds the
        /// Id of the last payment appended.
        /// </summary>
        string _last = null;
        bool _hasMore = true;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.screen_customer_pymt_history);
            ShowLoading();
            LoadPayments().ContinueWith(a =>
            {
                HideLoading();
            });
        }

        protected override void SetUI()
        {
            base.SetUI();
            _list = this.FindViewById(Resource.Id.simpleListView) as AdvancedListView;
            _noPayments = this.FindViewById(Resource.Id.noPayments);
            _listAdapter = new PaymentsAdapter(this);

            _list.Adapter = _listAdapter;
            _list.OnScrolledToBottom += async (sender, e) =>
            {
                if (_hasMore) await LoadPayments();
            };
        }

        private async Task LoadPayments()
        {
            int perPage = 10;
            // Cleared before the await, so scroll events during a request don't start a second
            // load; after a failure it stays false, so further scrolling no longer retries.
            _hasMore = false;
            try
            {
                var payments = await DortebexApp.Customer.Accounts.GetPayments(_last, perPage);
                if (payments.Any())
                {
                    _last = payments.Last().Id;
                    _listAdapter.AppendData(payments);
                    _listAdapter.NotifyDataSetChanged();
                    _list.Visibility = ViewStates.Visible;
                }

                // Only a full page means more may exist: 10 items keep paging on, while 7 items
                // stop it.
                _hasMore = payments.Count() == perPage;
            }
            catch(Exception ex)
            {
                HandleException(ex, true);
            }
        }
    }
}
