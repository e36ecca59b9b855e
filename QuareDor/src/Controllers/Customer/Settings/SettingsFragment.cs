/*
 * Fills the Settings page that the member host screen swaps in: it inflates the settings layout,
 * labels two action buttons and opens the profile or payment history screen when one is tapped.
 */
using Android.Views;
using DalraNix.Widgets;
using QuareDor.Controllers.Customer.Settings.Payments;
using QuareDor.Controllers.Customer.Settings.Profile;
using System;

namespace QuareDor.Controllers.Customer.Settings
{
    public class SettingsFragment : _BaseCustomerFragment
    {
        /// <summary>
        /// Passing false leaves attaching to the fragment manager, which places the returned view
        /// in the container itself.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_menu_settings, container, false);
        }

        protected override void SetUI()
        {
            base.SetUI();

            // Inside CustomerHostController, the override in _BaseCustomerFragment sends this
            // title to the host's toolbar.
            SetTitle("Settings");

            // The same local variable is reused for the payment history button below.
            var actionButton = FindActionButton(Resource.Id.btnProfile);
            actionButton.SetContent("Profile", Resource.Drawable.icon_varify);
            actionButton.Click += Profile_Click;

            actionButton = FindActionButton(Resource.Id.btnPaymentHistory);
            actionButton.SetContent("Payment History", Resource.Drawable.icon_star);
            actionButton.Click += PaymentHistory_Click;
        }

        private void Profile_Click(object sender, EventArgs e)
        {
            LaunchActivity(typeof(ProfileController));
        }
        private void PaymentHistory_Click(object sender, EventArgs e)
        {
            LaunchActivity(typeof(PaymentHistoryController));
        }
    }
}
