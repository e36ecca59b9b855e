/*
 * Shows each company's Name in a single-line text row, and reuses the recycled view when the list
 * supplies one.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;

namespace QuareDor.Widget.Customer.Adapters
{
    public class CompanySimpleAdapter : BaseAdapter<Company>
    {
        Activity _context;
        IList<Company> _items;

		public CompanySimpleAdapter(Activity context, IList<Company> items)
		{
            _context = context;
            // The list is kept by reference rather than copied, so changes the caller makes to it
            // show up in Count and the indexer.
            _items = items;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

        public override Company this[int position] => _items[position];

		public override int Count => _items.Count;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
            {
                view = _context.LayoutInflater.Inflate(Resource.Layout._ListItem_Text_1, null);
            }

            // The text is set on every call because a recycled view still shows the company it was
            // last bound to.
            view.FindViewById<TextView>(Resource.Id.text1).Text = this[position].Name;
            return view;
        }
    }
}
