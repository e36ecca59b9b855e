/*
 * Supplies Company rows to an Android list view. A row is inflated only when no recycled view is
 * offered, then each view is refilled with the company's name, address and logo at the requested
 * position.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using DalraNix.Widgets;

namespace QuareDor.Customer.Widget.Adapters
{
    public class CompanyAdapter : BaseAdapter<Company>
    {
        private Activity _context;
        private IList<Company> _items;

        /// <summary>
        /// Keeps the list reference rather than a copy, so Count and the indexer read later changes
        /// to that list. The adapter itself does not notify the view of those changes.
        /// </summary>
        public CompanyAdapter(Activity context, IList<Company> items) : base()
        {
            _context = context;
            _items = items;
        }

        public override long GetItemId(int position)
        {
            // The id is simply the position, so it does not stay with an item when items are
            // inserted or removed.
            return position;
        }

        public override Company this[int position]
        {
            get { return _items[position]; }
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView; // re-use an existing view, if one is available
            if (view == null) // otherwise create a new one
            {
                view = _context.LayoutInflater.Inflate(Resource.Layout.Rows_Company, null);
            }

            TextView itemName = view.FindViewById<TextView>(Resource.Id.txtRowClientName);
            TextView itemAddress = view.FindViewById<TextView>(Resource.Id.txtRowClientAdress);
            AsyncImageView itemImage = view.FindViewById<AsyncImageView>(Resource.Id.imgRowClient);
            var company = _items[position];
            itemName.Text = company.Name;
            // A company with no location gets a null address text instead of throwing.
            itemAddress.Text = company.Location?.Address;
            itemImage.LoadImageFromURL(company.LogoUrl);
            return view;
        }
    }
}
