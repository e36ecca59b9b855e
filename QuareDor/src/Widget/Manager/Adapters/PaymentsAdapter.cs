/*
 * Holds payment charges that arrive in batches. It starts empty, AppendData adds each batch to the
 * end, and GetView renders the charge at a position with a new PaymentListRow.
 */
using Android.App;
using Android.Content;
using Android.Views;
using MelveDor.Client.Payments;
using QuareDor.Widget.Manager.Adapters;
using QuareDor.Widget.Manager.ListRows;
using System.Collections.Generic;

namespace QuareDor.Widget.Manager.Adapters
{
    public class PaymentsAdapter : Android.Widget.BaseAdapter<PaymentCharge>
    {
        private Activity _context;
        /// <summary>
        /// The reference is readonly; only the list's contents change, through AppendData.
        /// </summary>
        private readonly IList<PaymentCharge> _items;

        public PaymentsAdapter(Activity context) : base()
        {
            _items = new List<PaymentCharge>();
            _context = context;
        }

        public override PaymentCharge this[int position] => _items[position];

        public override int Count => _items.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PaymentListRow listRow = new PaymentListRow(_context);
            listRow.SetContent(_items[position]);
            return listRow;
        }

        /// <summary>
        /// Items are only ever appended, so charges already present keep their positions across
        /// calls, and an empty batch changes nothing.
        /// </summary>
        public void AppendData(IEnumerable<PaymentCharge> items)
        {
            foreach (var item in items)
                _items.Add(item);
        }
    }
}
