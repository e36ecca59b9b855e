/*
 * Shows one payment charge as a list row. The constructor inflates the payment layout. SetContent,
 * for PaymentCharge content only, fills the description, a long charged-on date and time, and the
 * formatted price. The background is set on every call, orange first and then grey when refunded,
 * so a row never keeps an earlier charge's color. Other content is ignored.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.App;
using MelveDor.Client.Payments;
using Java.Security;
using TelraZo.UI;
using DalraNix.Widgets.ListRows;

namespace QuareDor.Widget.Customer.ListRows
{
    public class PaymentListRow : RelativeLayout, IListRow
    {
        public PaymentListRow(Context context) : base(context) { Init(); }

        internal void Init()
        {
            LayoutInflater.From(base.Context).Inflate(Resource.Layout.customer_payment_listrow, this);
        }

        public void SetContent(object content)
        {
            if (content is PaymentCharge charge)
            {
                TextView txtView;

                txtView = FindViewById(Resource.Id.payment_description) as TextView;
                txtView.Text = charge.Description;

                txtView = FindViewById(Resource.Id.payment_date) as TextView;
                // Joins the weekday, the GetDateString text, the four-digit year and the time. A
                // Tuesday charge yields "Tuesday, " then the date text, then the year, then " at "
                // and the time text.
                txtView.Text = string.Format("{0}, {1} {2} at {3}", 
                    charge.ChargedOn.ToString("dddd"), Strings.GetDateString(charge.ChargedOn, false), 
                    charge.ChargedOn.ToString("yyyy"), Strings.GetTimeString(charge.ChargedOn));

                txtView = FindViewById(Resource.Id.payment_price) as TextView;
                txtView.Text = Strings.GetPriceString(charge.Amount, charge.Currency);

                // Set before the refund check so the refunded branch can override it.
                SetBackgroundColor(Resources.GetColor(Resource.Color.orange_soda));

                // if payment has been refunded
                if (charge.Refunded)
                {
                    // txtView still refers to the price view here, so " (refunded)" is appended to
                    // the price text.
                    txtView.Text += $" (refunded)";
                    SetBackgroundColor(Resources.GetColor(Resource.Color.dark_grey));
                }
            }
        }
    }
}
