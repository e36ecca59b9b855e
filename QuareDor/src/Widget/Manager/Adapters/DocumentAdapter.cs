/*
 * Pages through document images. The constructor keeps each document's URL in order, and the pager
 * calls InstantiateItem for each page it needs. That call builds an image view, starts loading the
 * page's URL and adds the view to the pager.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.ViewPager.Widget;
using MelveDor.Client.Files;
using Java.Lang;
using DalraNix.Widgets;
using System.Collections.Generic;

namespace QuareDor.Widget.Manager.Adapters
{
    class DocumentAdapter : PagerAdapter
    {
        private Context _context;
        private List<string> _imageUrls = new List<string>();

        public DocumentAdapter(Context context, IEnumerable<Document> documents)
        {
            _context = context;
            foreach (var document in documents)
            {
                _imageUrls.Add(document.Url);
            }
        }

        public override int Count => _imageUrls.Count;

        public override bool IsViewFromObject(global::Android.Views.View view, Java.Lang.Object obj)
        {
            // InstantiateItem returns the view itself as the page key, so a match is a plain
            // reference comparison.
            return view == obj as global::Android.Views.View;
        }

        public override Java.Lang.Object InstantiateItem(global::Android.Views.View container, int position)
        {
            var imageView = new AsyncImageView(_context);
            imageView.LoadImageFromURL(_imageUrls[position]);

            // The container is cast to ViewPager, so this adapter only works inside one.
            container.JavaCast<ViewPager>().AddView(imageView);
            return imageView;
        }

        public override void DestroyItem(global::Android.Views.View container, int position, Java.Lang.Object view)
        {
            container.JavaCast<ViewPager>().RemoveView(view as global::Android.Views.View);
        }

        public override ICharSequence GetPageTitleFormatted(int position)
        {
            // Titles are one-based, so position 0 shows "Document 1".
            return new Java.Lang.String($"Document {position + 1}");
        }
    }
}
