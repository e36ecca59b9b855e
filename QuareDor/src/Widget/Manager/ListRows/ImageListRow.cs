/*
 * A list row that loads an image from the URL it is given and makes the image view visible.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using DalraNix.Widgets;
using DalraNix.Widgets.ListRows;

namespace QuareDor.Widget.Manager.ListRows
{
    public class ImageListRow : RelativeLayout, IListRow
    {
        public ImageListRow(Context context) : base(context)
        {
            Init();
        }

        internal void Init()
        {
            LayoutInflater.From(Context).Inflate(Resource.Layout.Rows_AddImage, this);
        }

        public void SetContent(object content)
        {
            var itemImage = FindViewById<AsyncImageView>(Resource.Id.imgClient);
            // Any object is accepted and its ToString result is used as the URL; null content
            // throws.
            itemImage.LoadImageFromURL(content.ToString());
            itemImage.Visibility = ViewStates.Visible;
        }
    }
}
