/*
 * Displays a payment card's masked number and expiry next to a change-card button. Every
 * constructor, including the two used for XML inflation, inflates the layout into this view. Each
 * also wires the button to raise ChangeCard with this view as sender. SetCard fills the text from
 * a PaymentMethod and shows or removes the button.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Plugin.CurrentActivity;
using System;

namespace QuareDor.Widget.Customer.Widgets
{
    public class CardDetailsView : RelativeLayout
    {
        /// <summary>
        /// Raised with EventArgs.Empty. The null-conditional invoke makes a click with no
        /// subscribers do nothing.
        /// </summary>
        public event EventHandler ChangeCard;

        public CardDetailsView(Context context)
            : base(context)
        {
            Initialize();
        }

        public CardDetailsView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        public CardDetailsView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            Inflate(Context, Resource.Layout.customer_carddetails, this);

            var btn = FindViewById(Resource.Id.carddetails_change_card_btn) as Button;
            // The handler is attached once per view and stays attached even while SetCard keeps
            // the button Gone.
            btn.Click += (object sender, EventArgs e) =>
            {
                ChangeCard?.Invoke(this, EventArgs.Empty);
            };
        }

        public void SetCard(MelveDor.Client.Payments.PaymentMethod card, bool showChange = true)
        {
            TextView txtView;

            txtView = FindViewById(Resource.Id.carddetails_number) as TextView;
            // A Last4 of "4242" displays as "xxxx-xxxx-xxxx-4242".
            txtView.Text = string.Format("xxxx-xxxx-xxxx-{0}", card.Card.Last4);

            txtView = FindViewById(Resource.Id.carddetails_expiry) as TextView;
            // Format adds no padding, so month 3 and year 2027 display as "3/2027".
            txtView.Text = string.Format("{0}/{1}", card.Card.ExpiryMonth, card.Card.ExpiryYear);

            var btn = FindViewById(Resource.Id.carddetails_change_card_btn) as Button;
            // Gone removes the button from the layout's space, not just from sight. The default
            // true keeps it shown.
            btn.Visibility = showChange ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
