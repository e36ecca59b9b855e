/*
 * List row for one PaymentCharge showing the description, the payee, when it was charged as
 * weekday, date, year and time, and the amount in its currency. Refunded charges get a marker
 * after the amount and a different background. Content that is not a PaymentCharge leaves the row
 * unchanged.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using MelveDor.Client.Payments;
using TelraZo.UI;
using DalraNix.Widgets.ListRows;


namespace QuareDor.Widget.Manager.ListRows
{
public class PaymentListRow : RelativeLayout, IListRow
{
    public PaymentListRow(Context context)
        : base(context)
    {
        LayoutInflater.From(Context).Inflate(Resource.Layout.row_payment, this);
    }

    public void SetContent(Object content)
    {
        var charge = content as PaymentCharge;

        if (charge != null)
        {
            var lbl = FindViewById(Resource.Id.PaymentDescText) as TextView;
            lbl.Text = charge.Description;
            lbl = FindViewById(Resource.Id.SessionNameText) as TextView;
            lbl.Text = charge.Payee;
            lbl = FindViewById(Resource.Id.NoticeTimeText) as TextView;
            lbl.Text = string.Format("{0}, {1} {2} at {3}", charge.ChargedOn.ToString("dddd"), Strings.GetDateString(charge.ChargedOn, false),
                    charge.ChargedOn.ToString("yyyy"), Strings.GetTimeString(charge.ChargedOn));
            lbl = FindViewById(Resource.Id.PaymentAmountText) as TextView;
            lbl.Text = Strings.GetPriceString(charge.Amount, charge.Currency);
            // Reset to white on every bind, so a reused row does not keep a refunded background.
            SetBackgroundColor(Resources.GetColor(Resource.Color.white));
            if (charge.Refunded)
            {
                // lbl is the amount label at this point, so the marker follows the price.
                lbl.Text += " (refunded)";
                SetBackgroundColor(Resources.GetColor(Resource.Color.material_deep_purple_500));
            }

        }
    }
}
} //namespace
