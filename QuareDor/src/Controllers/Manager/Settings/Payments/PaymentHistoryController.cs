/*
 * Lists the company's payments, loaded page by page. OnCreate shows the loading indicator and
 * starts the first LoadPayments. SetUI attaches the adapter and loads the next page each time the
 * list scrolls to the bottom while _hasMore is set. Each page is requested after the Id of the
 * last payment already shown, then appended to the adapter, and the list is made visible.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Util;
using Android.Widget;
using MelveDor.Client.Payments;
using DalraNix.Controllers;
using DalraNix.Extensions;
using DalraNix.Widgets;
using QuareDor.Widget.Manager.Adapters;
using TelraZo.UI;
using MelveDor.Client.v1.Model;

namespace QuareDor.Controllers.Manager.Settings.Payments
{
    [Activity(Label = "Payment History", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PaymentHistoryController : _BaseManagerController
    {
        public const string BUNDLEKEY_COMPANY = "BUNDLEKEY_COMPANY";

        /// <summary>
        /// Paging cursor: null requests the first page, and afterwards it holds the Id of the last
        /// payment appended.
        /// </summary>
        private string _lastPaymentId = null;
        private bool _hasMore = true;

        private Company _company;
        private AdvancedListView _list;
        private PaymentsAdapter _listAdapter;
        private Android.Views.View _noPayments;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ManagerPaymentsTotZero);

            ShowLoading();

            LoadPayments().ContinueWith(a => { HideLoading(); });
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);

            _company = extras.GetDataObject<Company>(BUNDLEKEY_COMPANY);
        }

        protected override void SetUI()
        {
            base.SetUI();

            _list = FindViewById(Resource.Id.listView) as AdvancedListView;
            _noPayments = FindViewById(Resource.Id.noPayments);

            _listAdapter = new PaymentsAdapter(this);
            _list.Adapter = _listAdapter;
            _list.OnScrolledToBottom += async (sender, e) =>
            {
                if (_hasMore)
                    await LoadPayments();
            };
        }

        private async Task LoadPayments()
        {
            var perPage = 10;
            // Cleared before the request, so scrolling to the bottom again while a page is loading
            // starts no second load. On an error it stays false and paging stops.
            _hasMore = false;
            try
            {
                var payments = await DortebexApp.Manager.Accounts.GetPaymentsAsync(_lastPaymentId);
                if (payments.Any())
                {
                    _lastPaymentId = payments.Last().Id;

                    _listAdapter.AppendData(payments);
                    _listAdapter.NotifyDataSetChanged();
                    _list.Visibility = Android.Views.ViewStates.Visible;
                }
                // A full page means more may follow. For example, 10 results keep paging and 7
                // stop it; a last page of exactly 10 costs one more request that returns nothing.
                _hasMore = payments.Count() == perPage;
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }
    }
}
