/*
 * Shows a saved payment card as a list row. The constructor inflates the row layout into this
 * view. SetContent passes a PaymentMethod to the embedded CardDetailsView with its change button
 * hidden. Other content types, and null, are ignored.
 */
using DalraNix.Widgets.ListRows;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.App;
using MelveDor.Client.Payments;
using QuareDor.Widget.Customer.Widgets;

namespace QuareDor.Widget.Customer.ListRows
{
    public class CardListRow : RelativeLayout, IListRow
    {
        #region Constructor

        public CardListRow(Context context) : base (context) { Init(); }

        #endregion

        #region IListRow Implementation

        public void SetContent(object content)
        {
            if (content is PaymentMethod card)
            {
                CardDetailsView details = FindViewById(Resource.Id.carddetails_view) as CardDetailsView;
                // Passing false sets the change-card button to Gone inside the card view.
                details.SetCard(card, false);
            }
        }

        #endregion

        #region Private helper methods

        internal void Init()
        {
            LayoutInflater.From(base.Context).Inflate(Resource.Layout.customer_card_listrow, this);
        }

        #endregion
    }
}
