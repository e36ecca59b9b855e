// Stand-in for AndroidX.ViewPager.Widget on the phone stand-in: a pager that holds its adapter's current page.
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract bool IsViewFromObject (View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem (View container, int position) => throw new NotSupportedException ("Required method instantiateItem was not overridden");
        public virtual Java.Lang.Object InstantiateItem (ViewGroup container, int position) => InstantiateItem ((View)container, position);
        public virtual void DestroyItem (View container, int position, Java.Lang.Object @object) => throw new NotSupportedException ("Required method destroyItem was not overridden");
        public virtual void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object) => DestroyItem ((View)container, position, @object);
        public virtual void StartUpdate (ViewGroup container) { }
        public virtual void FinishUpdate (ViewGroup container) { }
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted (int position) => null;
    }

    public class ViewPager : ViewGroup
    {
        public const int ScrollStateIdle = 0;
        public const int ScrollStateDragging = 1;
        public const int ScrollStateSettling = 2;

        PagerAdapter _adapter;
        int _current, _shownPosition = -1;
        Java.Lang.Object _shown;
        bool _laidOut, _layoutPending;

        public ViewPager (Context context) : base (context) { }
        public ViewPager (Context context, IAttributeSet attrs) : base (context, attrs) { }

        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;

        public PagerAdapter Adapter
        {
            get => _adapter;
            set {
                if (_adapter != null && _shown != null) _adapter.DestroyItem (this, _shownPosition, _shown);
                _shown = null; _shownPosition = -1; _current = 0;
                _adapter = value;
                if (_laidOut) Populate (); else RequestLayout ();
            }
        }

        public int CurrentItem { get => _current; set => SetCurrentItem (value, true); }

        /// <summary>
        /// The smoothScroll argument is ignored and the page changes at once, with no animation,
        /// where AndroidX would scroll smoothly to it.
        /// </summary>
        public void SetCurrentItem (int item, bool smoothScroll)
        {
            if (_adapter == null) { _current = item; return; }
            _current = Math.Clamp (item, 0, Math.Max (0, _adapter.Count - 1));
            if (_laidOut) Populate ();
        }

        /// <summary>As on Android, a pager that has not been laid out yet makes its first page after the current UI work.</summary>
        void RequestLayout ()
        {
            if (_layoutPending) return;
            _layoutPending = true;
            AndroidStandIn.Device.Current.Post (() => { _layoutPending = false; _laidOut = true; Populate (); });
        }

        public override bool OnInterceptTouchEvent (MotionEvent ev) => _adapter != null;
        /// <summary>
        /// Returns true for any adapter, even one with no pages, unlike AndroidX, whose
        /// onTouchEvent returns false when the adapter is null or has zero pages.
        /// </summary>
        public override bool OnTouchEvent (MotionEvent e) => _adapter != null;

        /// <summary>A swipe to page <paramref name="item"/>: dragging, the page changes, settling, idle.</summary>
        internal void Swipe (int item)
        {
            ScrollState (ScrollStateDragging);
            SetCurrentItem (item, true);
            ScrollState (ScrollStateSettling);
            ScrollState (ScrollStateIdle);
        }

        void ScrollState (int state) => PageScrollStateChanged?.Invoke (this, new PageScrollStateChangedEventArgs (state));

        void Populate ()
        {
            if (_adapter == null || _adapter.Count == 0 || _shownPosition == _current) return;
            _adapter.StartUpdate (this);
            // Only the current page is instantiated and the previous one destroyed, unlike
            // AndroidX, which also keeps the neighbouring pages (one on each side by default)
            // instantiated.
            var page = _adapter.InstantiateItem (this, _current);
            if (_shown != null) _adapter.DestroyItem (this, _shownPosition, _shown);
            _shown = page; _shownPosition = _current;
            _adapter.FinishUpdate (this);
        }

        public class PageScrollStateChangedEventArgs : EventArgs
        {
            public PageScrollStateChangedEventArgs (int state) { State = state; }
            public int State { get; }
        }
    }
}
