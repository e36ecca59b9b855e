/*
 * Shows geocoder Address results in a list, one "feature, country" text row each, and reuses
 * recycled row views.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Locations;
using Android.Views;
using Android.Widget;
namespace DalraNix.Widgets.Adapters;

public class LocationAdapter : BaseAdapter<Address>
{

    private Activity _context;
    private IList<Address> _items;

    public LocationAdapter (Activity context, Address[] items)
    {
        _context = context;
        // ToList copies the array, so later changes to the caller's array do not reach the
        // adapter; a null array throws here.
        _items = items.ToList ();
    }

    public override long GetItemId (int position)
    {
        // The position doubles as the id, so ids follow row order rather than the address itself.
        return position;
    }

    public override Address this [int position] { get { return _items [position]; } }

    public override int Count => _items.Count;

    public override View GetView (int position, View convertView, ViewGroup parent)
    {
        View view = convertView;

        if (view == null) {
            // A new row is inflated only when the list has no recycled view to offer.
            view = _context.LayoutInflater.Inflate (Resource.Layout.listrow_location, null);
        }

        TextView txtLocation = view.FindViewById<TextView> (Resource.Id.listrow_location);

        Address address = this [position];
        // Joins the two fields with a comma, for example FeatureName "Paris" and CountryName
        // "France" give "Paris, France"; a null field formats as empty text, giving "Paris, ".
        txtLocation.Text = string.Format ("{0}, {1}", address.FeatureName, address.CountryName);

        return view;
    }
}
