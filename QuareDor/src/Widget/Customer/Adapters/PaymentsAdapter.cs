/*
 * Keeps the manager payments adapter's data and indexer but draws each row as the member's
 * PaymentListRow.
 */
using Android.App;
using Android.Views;
using QuareDor.Widget.Customer.ListRows;

namespace QuareDor.Widget.Customer.Adapters
{
    /// <summary>
    /// The manager's payments adapter with the member's own payment rows.
    /// </summary>
    public class PaymentsAdapter : Manager.Adapters.PaymentsAdapter
    {
        private Activity _context;

        public PaymentsAdapter(Activity context) : base(context)
        {
            _context = context;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A new row is built on every call; convertView is not reused.
            var listRow = new PaymentListRow(_context);
            listRow.SetContent(this[position]);
            return listRow;
        }
    }
}
